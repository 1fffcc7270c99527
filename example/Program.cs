// The host's part, as the engine does it: sets the screen, the device and its stored prefs, registers the
// placeholder content, loads the first scene (Title), then runs frames at 1/60 s. Lines on standard input become input:
//   tap X Y | drag X1 Y1 X2 Y2 | shake | wait SECONDS | pause SECONDS | dump | quit   (screen pixels, origin bottom-left)
// Arguments: KEY=VALUE are stored prefs, e.g. appTheme=halloween; --gl-renderer NAME and --os-level N set the device.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	const float FrameTime = 1f / 60f;
	static string s_Scene;

	static void Main(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--gl-renderer")
				EngineHost.AndroidGLRenderer = args[++i];
			else if (args[i] == "--os-level")
				EngineHost.AndroidOSVersion = int.Parse(args[++i]);
			else if (args[i].Contains('='))
				EngineHost.Prefs[args[i].Split('=')[0]] = args[i].Split('=')[1];
		}
		EngineHost.Logged += message => Console.WriteLine("log: " + message);
		EngineHost.SetScreen(1024, 768);
		Placeholders.Content.Register();
		EngineHost.LoadScene(GameManager.TITLE_SCENE);
		Frames(1);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			var n = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			switch (words[0])
			{
				case "tap":
					Touch(TouchPhase.Began, n[0], n[1]);
					Touch(TouchPhase.Ended, n[0], n[1]);
					break;
				case "drag":
					Touch(TouchPhase.Began, n[0], n[1]);
					for (int i = 1; i <= 20; i++)
						Touch(TouchPhase.Moved, n[0] + (n[2] - n[0]) * i / 20, n[1] + (n[3] - n[1]) * i / 20);
					Touch(TouchPhase.Ended, n[2], n[3]);
					break;
				case "shake":
					foreach (var x in new[] { 8f, -8f, 0f })
					{
						EngineHost.Acceleration = new Vector3(x, -1, 0);
						Frames(1);
					}
					break;
				case "wait":
					Frames(Mathf.CeilToInt(n[0] / FrameTime));
					break;
				case "pause":
					EngineHost.ApplicationPause(true);
					Frames(Mathf.CeilToInt(n[0] / FrameTime));
					EngineHost.ApplicationPause(false);
					break;
				case "dump":
					Dump();
					break;
				case "quit":
					EngineHost.ApplicationQuit();
					return;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
	}

	static void Touch(TouchPhase phase, float x, float y)
	{
		EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) });
		Frames(1);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Step(FrameTime);
			if (Application.loadedLevelName != s_Scene)
			{
				s_Scene = Application.loadedLevelName;
				Console.WriteLine("scene: " + s_Scene + " [" + string.Join(", ", Roots().Select(r => r.name + Children(r))) + "]");
			}
		}
	}

	static Transform[] Roots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().ToArray();
	}

	static string Children(Transform t)
	{
		var names = t.Cast<Transform>().Select(c => c.name).ToArray();
		return names.Length == 0 ? "" : " (" + string.Join(", ", names) + ")";
	}

	static void Dump()
	{
		foreach (var root in Roots())
			Dump(root, "");
	}

	static void Dump(Transform t, string indent)
	{
		var camera = Camera.main;
		var screen = camera ? " screen " + (Vector2)camera.WorldToScreenPoint(t.position) : "";
		Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " at " + t.position + screen);
		foreach (Transform child in t)
			Dump(child, indent + "  ");
	}
}
