// Stand-in for the Unity engine: the transform hierarchy (ordered children, local and world pose, Find by path).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		protected Transform()
		{
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		// Euler angles read back in [0, 360).
		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return IsRoot ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = IsRoot ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return IsRoot ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = IsRoot ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// Exact without rotated non-uniform scale in the parents, as in the engine.
		public Vector3 lossyScale
		{
			get { return IsRoot ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		bool IsRoot { get { return (object)m_Parent == null; } }

		// Keeps the world pose; the transform goes last among the new parent's children.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Transform target = value ? value : null;
				if (ReferenceEquals(target, m_Parent))
				{
					return;
				}
				for (Transform t = target; (object)t != null; t = t.m_Parent)
				{
					if (t == this)
					{
						Debug.LogWarning("Cannot parent '" + name + "' under its own child '" + target.name + "'.");
						return;
					}
				}
				bool wasActive = m_GameObject.activeInHierarchy;
				Vector3 worldPosition = position, worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				if (!IsRoot)
				{
					m_Parent.m_Children.Remove(this);
				}
				m_Parent = target;
				if (!IsRoot)
				{
					m_Parent.m_Children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = IsRoot ? worldScale : Divide(worldScale, m_Parent.lossyScale);
				if (wasActive != m_GameObject.activeInHierarchy)
				{
					EngineHost.Lifecycle(m_GameObject.TreeBehaviours());
				}
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!t.IsRoot)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		// '/' separates levels; each level takes the first direct child of that name, active or not. A leading '/'
		// starts from the scene's root objects.
		public Transform Find(string name)
		{
			string[] parts = name.Split('/');
			Transform t = this;
			int i = 0;
			if (name.StartsWith("/"))
			{
				t = null;
				foreach (GameObject go in GameObject.SceneObjects)
				{
					if (go.m_Transform.IsRoot && go.m_Name == parts[1])
					{
						t = go.m_Transform;
						break;
					}
				}
				i = 2;
			}
			for (; (object)t != null && i < parts.Length; i++)
			{
				if (parts[i].Length > 0)
				{
					t = t.m_Children.Find(child => child.m_GameObject.m_Name == parts[i]);
				}
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return IsRoot ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = IsRoot ? position : m_Parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		static Vector3 Divide(Vector3 v, Vector3 scale)
		{
			return new Vector3(scale.x == 0 ? 0 : v.x / scale.x, scale.y == 0 ? 0 : v.y / scale.y, scale.z == 0 ? 0 : v.z / scale.z);
		}

		// Direct children in order; changing the hierarchy while iterating is safe.
		public IEnumerator GetEnumerator()
		{
			// This iterates a snapshot taken now, so reparenting or destroying children during the
			// loop skips none of them. Unity walks the live child list by index, so such changes
			// can skip children there.
			return m_Children.ToArray().GetEnumerator();
		}
	}
}
