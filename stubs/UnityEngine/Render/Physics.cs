// Stand-in for the Unity engine: colliders with real ray tests (oriented boxes, mesh triangles) and layers.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "ColorUI": return 8;
				case "DrawSurface": return 9;
				case "MonsterHitDetector": return 10;
				default: return -1;
			}
		}
	}

	public class Physics
	{
		// The nearest hit among enabled colliders on active scene objects whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (var go in GameObject.SceneObjects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (var collider in go.GetComponents<Collider>())
				{
					RaycastHit hit;
					if (collider.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
					{
						hitInfo = hit;
						found = true;
					}
				}
			}
			return found;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public abstract Bounds bounds { get; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float distance;
			if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			hitInfo.point = ray.GetPoint(distance);
			hitInfo.distance = distance;
			hitInfo.collider = this;
			return true;
		}

		// Distance along the ray (in world units) to the nearest surface ahead of its origin.
		internal abstract bool Intersect(Ray ray, out float distance);

		// The mesh of a MeshFilter on the same object, used to fit a collider added beside it.
		internal Mesh FilterMesh
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				return filter != null ? filter.sharedMesh : null;
			}
		}
	}

	public sealed class BoxCollider : Collider
	{
		bool m_Fitted;
		Vector3 m_Center;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { Fit(); return m_Center; } set { Fit(); m_Center = value; } }
		public Vector3 size { get { Fit(); return m_Size; } set { Fit(); m_Size = value; } }

		// Fits to the mesh beside it on first use, as the engine does when the box is added.
		void Fit()
		{
			if (m_Fitted)
			{
				return;
			}
			m_Fitted = true;
			Mesh mesh = FilterMesh;
			if (mesh != null)
			{
				m_Center = mesh.bounds.center;
				m_Size = mesh.bounds.size;
			}
		}

		public override Bounds bounds { get { return Mesh.WorldBounds(new Bounds(center, size), transform); } }

		// Slab test in local space; the affine map keeps the order of hits, so the world distance is measured after.
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = Axis(o, i), di = Axis(d, i), low = Axis(lo, i), high = Axis(hi, i);
				if (float.IsNaN(oi) || float.IsInfinity(oi))
				{
					return false;
				}
				if (di == 0)
				{
					if (oi < low || oi > high)
					{
						return false;
					}
					continue;
				}
				float t1 = (low - oi) / di, t2 = (high - oi) / di;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			// As in the engine, a ray starting inside the box does not hit it.
			if (near > far || near < 0)
			{
				return false;
			}
			distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * near));
			return true;
		}

		static float Axis(Vector3 v, int i)
		{
			return i == 0 ? v.x : i == 1 ? v.y : v.z;
		}
	}

	public sealed class MeshCollider : Collider
	{
		bool m_Fitted;
		Mesh m_Mesh;

		// Takes the mesh beside it on first use, as the engine does when the collider is added.
		public Mesh sharedMesh
		{
			get
			{
				if (!m_Fitted)
				{
					m_Fitted = true;
					m_Mesh = FilterMesh;
				}
				return m_Mesh;
			}
			set { m_Fitted = true; m_Mesh = value; }
		}

		public override Bounds bounds
		{
			get { return sharedMesh != null ? Mesh.WorldBounds(sharedMesh.bounds, transform) : new Bounds(transform.position, Vector3.zero); }
		}

		// Moller-Trumbore against each world-space triangle, both faces.
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = float.PositiveInfinity;
			Mesh mesh = sharedMesh;
			if (mesh == null)
			{
				return false;
			}
			Vector3[] v = mesh.Vertices;
			int[] tris = mesh.Triangles;
			var world = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++)
			{
				world[i] = transform.TransformPoint(v[i]);
			}
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = world[tris[i]], e1 = world[tris[i + 1]] - a, e2 = world[tris[i + 2]] - a;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-12f)
				{
					continue;
				}
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				float t = Vector3.Dot(e2, q) / det;
				if (u >= 0 && w >= 0 && u + w <= 1 && t >= 0 && t < distance)
				{
					distance = t;
				}
			}
			return distance < float.PositiveInfinity;
		}
	}
}
