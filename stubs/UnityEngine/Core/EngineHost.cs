// Stand-in for the Unity engine: the host-facing side (not a Unity type). The host (example or test) registers
// content, loads the first scene, sets input, screen and device settings, and steps frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Content: path -> asset. Called once per path; the result is cached like a loaded asset. Objects created
		// inside the call are assets (prefabs): not in the scene, no Awake/Update. Null for a missing path.
		public static Func<string, Object> ResourceResolver;

		// Scenes: builds the scene's objects. Returns false for an unknown scene. Awake/OnEnable of everything
		// built run after the builder returns, in creation order, as when the engine loads a scene.
		public static Func<string, bool> SceneBuilder;

		// The world: scene objects and scripts in creation order (destroyed ones are dropped after each frame).
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> s_BuildQueue = new List<MonoBehaviour>();
		internal static int s_Frame;
		internal static int s_ResolverDepth;
		internal static bool s_InFrame;
		static bool s_Building;
		internal static string s_PendingScene;

		// Loads a scene as the engine does: roots not marked DontDestroyOnLoad are destroyed, the new one is built.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in GameObject.SceneObjects)
			{
				if ((object)go.m_Transform.m_Parent == null && !go.m_DontDestroy)
				{
					Object.DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			bool built;
			s_Building = true;
			try
			{
				built = SceneBuilder != null && SceneBuilder(name);
			}
			finally
			{
				s_Building = false;
			}
			if (!built)
			{
				Write("Error: Scene '" + name + "' couldn't be loaded.");
			}
			MonoBehaviour[] scripts = s_BuildQueue.ToArray();
			s_BuildQueue.Clear();
			Lifecycle(scripts);
			Compact();
		}

		// Runs one frame: Start queue, Update, coroutines, LateUpdate, OnRenderObject, OnGUI, a pending scene load,
		// then deferred destroys.
		public static void Step(float deltaTime = 1f / 60f)
		{
			if (s_InFrame)
			{
				throw new InvalidOperationException("EngineHost.Step called inside a frame.");
			}
			s_InFrame = true;
			try
			{
				s_Frame++;
				Time.deltaTime = deltaTime * Time.timeScale;
				Time.s_Time += Time.deltaTime;
				Input.NextFrame();
				// Scripts woken by a Start get their own Start in the same pass.
				for (int i = 0; i < s_Behaviours.Count; i++)
				{
					StartOnce(s_Behaviours[i]);
				}
				// Scripts added during Update begin next frame.
				foreach (MonoBehaviour script in s_Behaviours.ToArray())
				{
					StartOnce(script);
					if (script.m_Live)
					{
						script.Send("Update");
					}
				}
				foreach (Coroutine coroutine in s_Coroutines.ToArray())
				{
					if (coroutine.Ready)
					{
						coroutine.Resume();
					}
				}
				s_Coroutines.RemoveAll(coroutine => coroutine.m_Done || coroutine.m_Stopped);
				Broadcast("LateUpdate");
				Broadcast("OnRenderObject");
				Broadcast("OnGUI");
				if (s_PendingScene != null)
				{
					string scene = s_PendingScene;
					s_PendingScene = null;
					LoadScene(scene);
				}
				while (s_DestroyQueue.Count > 0)
				{
					Object obj = s_DestroyQueue[0];
					s_DestroyQueue.RemoveAt(0);
					Object.DestroyNow(obj);
				}
				Compact();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		static void StartOnce(MonoBehaviour script)
		{
			if (script.m_Live && !script.m_Started)
			{
				script.m_Started = true;
				script.Send("Start");
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
			{
				if (script.m_Live && script.m_Started)
				{
					script.Send(message);
				}
			}
		}

		static void Compact()
		{
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(script => script.m_Destroyed);
		}

		// Wakes, enables or disables scripts after a change; while a scene is being built, this waits for the end.
		internal static void Lifecycle(IEnumerable<MonoBehaviour> scripts)
		{
			if (s_Building)
			{
				s_BuildQueue.AddRange(scripts);
				return;
			}
			foreach (MonoBehaviour script in scripts)
			{
				script.UpdateState();
			}
		}

		internal static void Lifecycle(MonoBehaviour script)
		{
			Lifecycle(new[] { script });
		}

		// Sent to the scripts of active scene objects.
		public static void ApplicationPause(bool paused)
		{
			Send("OnApplicationPause", paused);
		}

		public static void ApplicationQuit()
		{
			Send("OnApplicationQuit", null);
		}

		static void Send(string message, object argument)
		{
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
			{
				if (script.m_Awoken && !script.m_Destroyed && script.m_GameObject.activeInHierarchy)
				{
					script.Send(message, argument);
				}
			}
		}

		// Input from the next frame on. Touches not set again age each frame: Began/Moved turn Stationary, Ended and
		// Canceled ones go away. The mouse button's down/up edges are seen in the next frame.
		public static void SetTouches(params Touch[] touches)
		{
			Input.SetTouches(touches);
		}

		public static void SetMouse(Vector3 position, bool held)
		{
			Input.SetMouse(position, held);
		}

		public static Vector3 Acceleration;

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static readonly Dictionary<string, string> Prefs = new Dictionary<string, string>();
		public static int SystemMemorySize = 2048;
		public static string PersistentDataPath;

		// The Android device stand-in answers from these and records the calls it is given.
		public static string AndroidGLRenderer = "";
		public static int AndroidOSVersion = 19;
		public static readonly List<string> AndroidCalls = new List<string>();

		// Debug.Log/LogWarning and exceptions thrown inside messages (which are logged, and the frame goes on).
		public static event Action<string> Logged;

		internal static void Write(string text)
		{
			if (Logged != null)
			{
				Logged(text);
			}
		}

		// For tests: destroys every object (without messages), clears caches, time, input, prefs and device settings.
		// The resolver, scene builder, persistent data path and Logged handlers stay.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				go.m_Components.ForEach(component => component.m_Destroyed = true);
			}
			s_Coroutines.ForEach(coroutine => coroutine.m_Stopped = true);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_BuildQueue.Clear();
			Resources.s_Cache.Clear();
			s_Frame = 0;
			s_ResolverDepth = 0;
			s_Building = false;
			s_PendingScene = null;
			Time.s_Time = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Clear();
			Acceleration = Vector3.zero;
			SetScreen(1024, 768);
			Prefs.Clear();
			SystemMemorySize = 2048;
			AndroidGLRenderer = "";
			AndroidOSVersion = 19;
			AndroidCalls.Clear();
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
		}
	}
}
