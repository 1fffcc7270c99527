// Stand-in for the Unity engine: game objects (components, active state, tags, layers, Find, destruction).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// Created while the resource resolver ran: a prefab, not part of the scene, never woken.
		internal readonly bool m_IsAsset;
		internal bool m_DontDestroy;
		internal string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			m_IsAsset = EngineHost.s_ResolverDepth > 0;
			m_Transform = (Transform)Attach(typeof(Transform));
			if (!m_IsAsset)
			{
				EngineHost.s_Objects.Add(this);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public int layer { get; set; }
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		// Every live scene object (not assets), in creation order.
		internal static IEnumerable<GameObject> SceneObjects
		{
			get { return EngineHost.s_Objects.FindAll(go => !go.m_Destroyed); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf != value)
			{
				m_ActiveSelf = value;
				EngineHost.Lifecycle(TreeBehaviours());
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Required components first; a script on an active scene object gets Awake and OnEnable before this returns.
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			Component component = Attach(type);
			if (component is MonoBehaviour)
			{
				EngineHost.Lifecycle((MonoBehaviour)component);
			}
			return component;
		}

		internal Component Attach(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			if (!m_IsAsset && component is MonoBehaviour)
			{
				EngineHost.s_Behaviours.Add((MonoBehaviour)component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_Components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			return m_Components.Find(type.IsInstanceOfType);
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component component in m_Components)
			{
				if (component is T)
				{
					found.Add((T)(object)component);
				}
			}
			return found.ToArray();
		}

		// Active scene objects only; "a/b" matches an object b whose parent is a, "/a/b" also requires a to be a root.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			foreach (GameObject go in SceneObjects)
			{
				Transform t = go.m_Transform;
				int i = parts.Length - 1;
				for (; i >= 0 && (object)t != null && t.m_GameObject.m_Name == parts[i]; i--)
				{
					t = t.m_Parent;
				}
				if (i < 0 && parts.Length > 0 && (!name.StartsWith("/") || (object)t == null) && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		// Runs the scripts' OnPostRender-style callbacks on this object (enabled scripts only).
		internal void SendEngineMessage(string message)
		{
			foreach (Component component in m_Components.ToArray())
			{
				var script = component as MonoBehaviour;
				if ((object)script != null && script.m_Enabled && !script.m_Destroyed)
				{
					script.Send(message);
				}
			}
		}

		// This object and its descendants, depth first (optionally only active ones).
		internal List<GameObject> Tree(bool activeOnly = false)
		{
			var tree = new List<GameObject>();
			AddTree(tree, activeOnly);
			return tree;
		}

		void AddTree(List<GameObject> tree, bool activeOnly)
		{
			if (activeOnly && !m_ActiveSelf)
			{
				return;
			}
			tree.Add(this);
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.AddTree(tree, activeOnly);
			}
		}

		internal List<MonoBehaviour> TreeBehaviours()
		{
			var scripts = new List<MonoBehaviour>();
			foreach (GameObject go in Tree())
			{
				scripts.AddRange(go.GetComponents<MonoBehaviour>());
			}
			return scripts;
		}

		// OnDisable for the whole tree, then OnDestroy, then everything is marked destroyed and detached.
		internal void DestroyTree()
		{
			List<GameObject> tree = Tree();
			tree.ForEach(go => go.m_Destroying = true);
			List<MonoBehaviour> scripts = TreeBehaviours();
			scripts.ForEach(script => script.Disable());
			foreach (MonoBehaviour script in scripts)
			{
				if (script.m_Awoken)
				{
					script.Send("OnDestroy");
				}
			}
			Transform parent = m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(m_Transform);
				m_Transform.m_Parent = null;
			}
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				go.m_Components.ForEach(component => component.m_Destroyed = true);
			}
		}
	}
}
