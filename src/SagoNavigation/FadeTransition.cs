using System.Collections;
using SagoApp;
using UnityEngine;

namespace SagoNavigation
{
	// Fades a full-screen quad in front of the main camera, in the colour of its Material.
	public class FadeTransition : SceneTransition
	{
		const float DURATION = 0.3f; // seconds
		const float DEPTH = 1f;      // distance in front of the camera

		MeshRenderer m_Renderer;
		Material m_Material;

		// Built on first use, so a sibling's Awake can tint it before this one wakes.
		public Material Material
		{
			get
			{
				if (!m_Material)
					m_Material = Renderer.material;
				return m_Material;
			}
		}

		MeshRenderer Renderer
		{
			get
			{
				if (!m_Renderer)
					m_Renderer = ScreenQuad.Add(gameObject);
				return m_Renderer;
			}
		}

		void Awake()
		{
			Renderer.enabled = false;
		}

		public override IEnumerator Run(bool isOut)
		{
			Renderer.enabled = true;
			for (var time = 0f; ; time += Time.deltaTime)
			{
				var t = Mathf.Clamp01(time / DURATION);
				ScreenQuad.Place(transform, 0, 0, Screen.width, Screen.height, DEPTH);
				var color = Material.color;
				color.a = isOut ? t : 1 - t;
				Material.color = color;
				if (t >= 1)
					break;
				yield return null;
			}
			// After the out fade the quad stays opaque until the navigator destroys it.
			Renderer.enabled = isOut;
		}
	}
}
