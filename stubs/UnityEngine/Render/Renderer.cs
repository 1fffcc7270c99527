// Stand-in for the Unity engine: renderers and materials keep their data (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Not copied by Instantiate: a clone makes its own instance.
		[NonSerialized]
		Material m_Instance;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		// The first read makes a per-renderer copy of the shared material, as the engine does.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial != m_Instance)
				{
					m_Instance = new Material(sharedMaterial);
					m_Instance.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = m_Instance;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_Instance = value; }
		}

		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				if (filter == null || filter.sharedMesh == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return Mesh.WorldBounds(filter.sharedMesh.bounds, transform);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Unlike Unity, which returns null for a shader it cannot find, this stub gives a new
		/// shader for any name.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Shader m_Shader;

		public Material(Shader shader)
		{
			m_Shader = shader;
			color = Color.white;
			renderQueue = 2000;
		}

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }

		/// <summary>
		/// Does no setup and always returns true, unlike Unity's pass activation.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float value;
			return m_Floats.TryGetValue(propertyName, out value) ? value : 0;
		}
	}
}
