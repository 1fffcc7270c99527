// Stand-in for the Unity engine: base of engine objects (identity, destroyed-as-null, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_Destroying;

		// A component's name is its GameObject's.
		public string name
		{
			get
			{
				var component = this as Component;
				return (object)component != null ? component.m_GameObject.m_Name : m_Name;
			}
			set
			{
				var component = this as Component;
				if ((object)component != null)
				{
					component.m_GameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		public static implicit operator bool (Object exists)
		{
			return (object)exists != null && !exists.m_Destroyed;
		}

		// A destroyed object equals null (and any other destroyed object), as in the engine.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !x, yNull = !y;
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			// Equals is reference identity only, so a destroyed object does not equal null here;
			// Unity's Equals follows the == rule, where a destroyed object equals null.
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		// Deferred to the end of the frame.
		public static void Destroy(Object obj)
		{
			// The queued object is destroyed at the end of the frame, after OnGUI; Unity destroys
			// it after the current Update loop, before rendering.
			if (obj && !EngineHost.s_DestroyQueue.Contains(obj))
			{
				EngineHost.s_DestroyQueue.Add(obj);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			// Assets are destroyed with no check; Unity refuses to destroy an asset unless
			// allowDestroyingAssets is passed.
			DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj || obj.m_Destroying)
			{
				return;
			}
			if (obj is GameObject)
			{
				((GameObject)obj).DestroyTree();
			}
			else if (obj is Component)
			{
				((Component)obj).DestroyComponent();
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_GameObject : null);
			if (go)
			{
				go.transform.root.gameObject.m_DontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// Components of type T on active scene objects.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in GameObject.SceneObjects)
			{
				if (go.activeInHierarchy)
				{
					// Only components are collected, so FindObjectsOfType<GameObject>() gives an
					// empty array here; Unity returns the active GameObjects.
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		// Deep-clones a GameObject hierarchy (or a component's), copying serialized fields and remapping references into
		// the source hierarchy to the clone. The clone is a root; its scripts wake once the whole clone is built.
		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if ((object)source == null)
			{
				Object copy;
				if (original is ScriptableObject)
				{
					copy = ScriptableObject.CreateInstance(original.GetType());
					CopyFields(original, copy, map, 0);
				}
				else
				{
					copy = (Object)original.MemberwiseClone();
				}
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var behaviours = new List<MonoBehaviour>();
			GameObject root = CloneTree(source, null, map, behaviours);
			root.m_Name += "(Clone)";
			Transform from = source.m_Transform, to = root.m_Transform;
			to.m_LocalPosition = placed ? position : from.position;
			to.m_LocalRotation = placed ? rotation : from.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			EngineHost.Lifecycle(behaviours);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<MonoBehaviour> behaviours)
		{
			var go = new GameObject(source.m_Name) { m_ActiveSelf = source.m_ActiveSelf, layer = source.layer, m_Tag = source.m_Tag };
			Transform from = source.m_Transform, to = go.m_Transform;
			map[source] = go;
			map[from] = to;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			if ((object)parent != null)
			{
				to.m_Parent = parent;
				parent.m_Children.Add(to);
			}
			foreach (Component component in source.m_Components)
			{
				if (!(component is Transform))
				{
					Component copy = go.Attach(component.GetType());
					map[component] = copy;
					if (copy is MonoBehaviour)
					{
						behaviours.Add((MonoBehaviour)copy);
					}
				}
			}
			foreach (Transform child in from.m_Children)
			{
				CloneTree(child.m_GameObject, to, map, behaviours);
			}
			return go;
		}

		// Game types copy public and [SerializeField] fields of serializable types; engine types copy every field but
		// [NonSerialized] ones. The bookkeeping of Object/Component/Behaviour is not copied, except `enabled`.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type type = source.GetType(); !IsBookkeeping(type); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in type.GetFields(kFields))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || !engine && (field.IsInitOnly || !field.IsPublic && !field.IsDefined(typeof(SerializeField), false) || !IsSerializable(field.FieldType)))
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
				}
			}
			if (source is Behaviour)
			{
				((Behaviour)target).m_Enabled = ((Behaviour)source).m_Enabled;
			}
		}

		static bool IsBookkeeping(Type type)
		{
			return type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// Below a depth of 8, the source value itself is kept and shared with the copy, and a
			// null plain class stays null. Unity's serializer stops at a depth of 10 and fills
			// null plain-class fields with new instances.
			if (value == null || value is string || depth > 8)
			{
				return value;
			}
			var obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			var array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (IsList(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth + 1));
				}
				return list;
			}
			if (!type.IsPrimitive && !type.IsEnum && IsPlainSerializable(type))
			{
				// A boxed struct is already a fresh copy; a class gets a new instance.
				object copy = type.IsValueType ? value : type.GetConstructor(kFields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		// What the engine serializes in a script field.
		static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			}
			if (IsList(type))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			return type.IsValueType && type.Assembly == typeof(Object).Assembly || IsPlainSerializable(type);
		}

		// A [Serializable] class or struct of the game's own.
		static bool IsPlainSerializable(Type type)
		{
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
				&& type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System");
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			// This only constructs the object; Unity also sends Awake and OnEnable to the new
			// instance.
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}
}
