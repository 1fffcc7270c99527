using UnityEngine;

namespace SagoApp
{
	// Draws a two-colour quad on its MeshFilter: From at the top (or left), To at the bottom (or right).
	public class Gradient : MonoBehaviour
	{
		[SerializeField]
		Color m_From = Color.white;
		[SerializeField]
		Color m_To = Color.white;
		[SerializeField]
		GradientOrientation m_Orientation;

		Mesh m_Mesh;

		public Color From
		{
			get { return m_From; }
			set { m_From = value; Apply(); }
		}

		public Color To
		{
			get { return m_To; }
			set { m_To = value; Apply(); }
		}

		void Awake()
		{
			Apply();
		}

		void Apply()
		{
			if (!m_Mesh)
			{
				var filter = GetComponent<MeshFilter>();
				if (!filter)
					filter = gameObject.AddComponent<MeshFilter>();
				m_Mesh = ScreenQuad.CreateMesh();
				filter.sharedMesh = m_Mesh;
			}
			// Quad vertices: bottom-left, bottom-right, top-left, top-right.
			m_Mesh.colors = m_Orientation == GradientOrientation.Vertical
				? new[] { m_To, m_To, m_From, m_From }
				: new[] { m_From, m_To, m_From, m_To };
		}
	}
}
