// Stand-in for the Unity engine: time, screen, application, device, prefs, input and logging, set by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;

		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)s_Time; } }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1024 by 768 unless the host sets it; Unity reports the real
		/// screen or window size.
		/// </summary>
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		/// <summary>
		/// These autorotate flags are only stored and change no orientation here; in Unity they
		/// decide which orientations the device may rotate to.
		/// </summary>
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		public static string persistentDataPath
		{
			get
			{
				// The path is the host's path or a folder under the system temp directory; Unity
				// gives a per-application folder chosen by the platform.
				string path = EngineHost.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// Loads at the end of the current frame, or at once between frames.
		public static void LoadLevel(string name)
		{
			if (EngineHost.s_InFrame)
			{
				EngineHost.s_PendingScene = name;
			}
			else
			{
				EngineHost.LoadScene(name);
			}
		}
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return EngineHost.SystemMemorySize; } }
	}

	public static class PlayerPrefs
	{
		public static string GetString(string key, string defaultValue)
		{
			string value;
			// This reads the host's in-memory table, which no call here writes; Unity reads
			// preferences saved on the device between runs.
			return EngineHost.Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static bool s_TouchesNew, s_MouseHeld, s_MouseHeldNext, s_MouseDown, s_MouseUp;

		public static int touchCount { get { return s_Touches.Length; } }
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get { return EngineHost.Acceleration; } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			// Only button 0 can ever report held, down or up here; Unity also reports buttons 1
			// and 2.
			return button == 0 && s_MouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_MouseUp;
		}

		internal static void SetTouches(Touch[] touches)
		{
			s_Touches = (Touch[])touches.Clone();
			s_TouchesNew = true;
		}

		internal static void SetMouse(Vector3 position, bool held)
		{
			mousePosition = position;
			s_MouseHeldNext = held;
		}

		// At the start of a frame: touches not set again since the last frame age (Began/Moved become Stationary,
		// Ended/Canceled go away); the mouse button's down and up edges are taken.
		internal static void NextFrame()
		{
			if (!s_TouchesNew)
			{
				var aged = new List<Touch>();
				foreach (Touch touch in s_Touches)
				{
					if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					{
						aged.Add(new Touch { fingerId = touch.fingerId, position = touch.position, phase = TouchPhase.Stationary });
					}
				}
				s_Touches = aged.ToArray();
			}
			s_TouchesNew = false;
			s_MouseDown = s_MouseHeldNext && !s_MouseHeld;
			s_MouseUp = !s_MouseHeldNext && s_MouseHeld;
			s_MouseHeld = s_MouseHeldNext;
		}

		internal static void Clear()
		{
			s_Touches = new Touch[0];
			s_TouchesNew = s_MouseHeld = s_MouseHeldNext = s_MouseDown = s_MouseUp = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Write(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			EngineHost.Write("Warning: " + (message == null ? "Null" : message.ToString()));
		}

		internal static void LogException(Exception e, string context)
		{
			EngineHost.Write("Exception in " + context + ": " + e);
		}
	}
}
