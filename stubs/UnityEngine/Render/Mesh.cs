// Stand-in for the Unity engine: meshes keep their data and bounds (nothing is rendered).

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Color[] m_Colors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		// As in the engine, assigning triangles recalculates the bounds.
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = Copy(value); RecalculateBounds(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
		public Bounds bounds { get; set; }

		internal Vector3[] Vertices { get { return m_Vertices; } }
		internal int[] Triangles { get { return m_Triangles; } }

		static T[] Copy<T>(T[] source)
		{
			return source == null ? new T[0] : (T[])source.Clone();
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_Colors = new Color[0];
			bounds = default(Bounds);
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = default(Bounds);
				return;
			}
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (var v in m_Vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		public void Optimize() { }

		public void MarkDynamic() { }

		// World-space AABB of local bounds under a transform (the 8 corners transformed).
		internal static Bounds WorldBounds(Bounds local, Transform t)
		{
			Vector3 min = local.min, max = local.max;
			Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				result.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			}
			return result;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Unlike Unity, which gives the filter its own copy of a shared mesh on the first read,
		/// this stub returns the same object as sharedMesh.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
