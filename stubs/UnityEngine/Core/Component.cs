// Stand-in for the Unity engine: components, behaviours and scripts (messages dispatched by name, lifecycle state).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public Transform transform { get { return m_GameObject.m_Transform; } }
		public GameObject gameObject { get { return m_GameObject; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		// Depth first, this object first; inactive objects are skipped.
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			if (m_GameObject.activeInHierarchy)
			{
				foreach (GameObject go in m_GameObject.Tree(true))
				{
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		internal void DestroyComponent()
		{
			if (this is Transform)
			{
				Debug.LogWarning("Destroying the Transform of '" + name + "' is not allowed; destroy the GameObject instead.");
				return;
			}
			m_Destroying = true;
			var script = this as MonoBehaviour;
			if ((object)script != null)
			{
				script.Disable();
				if (script.m_Awoken)
				{
					script.Send("OnDestroy");
				}
			}
			m_GameObject.m_Components.Remove(this);
			m_Destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value)
				{
					m_Enabled = value;
					if (this is MonoBehaviour)
					{
						EngineHost.Lifecycle((MonoBehaviour)this);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		const BindingFlags kMethods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

		internal bool m_Awoken;
		// OnEnable was sent and OnDisable not since: the script is awake, enabled and active in the scene.
		internal bool m_Live;
		internal bool m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		// Runs the routine up to its first yield now; the frame loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!this || m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			m_Coroutines.Add(coroutine);
			EngineHost.s_Coroutines.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		// Brings Awake/OnEnable/OnDisable in line with the object's active state and the enabled flag.
		internal void UpdateState()
		{
			if (m_Destroyed || m_Destroying || m_GameObject.m_Destroying || m_GameObject.m_IsAsset)
			{
				return;
			}
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				Send("Awake");
				if (m_Destroyed || m_Destroying || m_GameObject.m_Destroying)
				{
					return;
				}
				active = m_GameObject.activeInHierarchy;
			}
			if (active && m_Enabled)
			{
				if (!m_Live)
				{
					m_Live = true;
					Send("OnEnable");
				}
			}
			else if (m_Live)
			{
				m_Live = false;
				Send("OnDisable");
			}
			if (!active)
			{
				StopRoutines();
			}
		}

		internal void Disable()
		{
			if (m_Live)
			{
				m_Live = false;
				Send("OnDisable");
			}
			StopRoutines();
		}

		internal void StopRoutines()
		{
			foreach (Coroutine coroutine in m_Coroutines)
			{
				coroutine.m_Stopped = true;
			}
			m_Coroutines.Clear();
		}

		// Calls the most derived method of that name (any access) and starts it as a coroutine if it returns one.
		// Exceptions are logged and do not propagate.
		internal void Send(string message, object argument = null)
		{
			object[] arguments = argument == null ? null : new[] { argument };
			MethodInfo method = FindMessage(GetType(), message, arguments == null ? 0 : 1);
			if (method == null)
			{
				return;
			}
			try
			{
				var routine = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null) as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(routine);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e, GetType().Name + "." + message);
			}
		}

		static MethodInfo FindMessage(Type type, string message, int arity)
		{
			MethodInfo found;
			if (!s_Messages.TryGetValue((type, message), out found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(kMethods))
					{
						if (method.Name == message && !method.IsGenericMethodDefinition && method.GetParameters().Length == arity)
						{
							found = method;
							break;
						}
					}
				}
				s_Messages[(type, message)] = found;
			}
			return found;
		}
	}
}
