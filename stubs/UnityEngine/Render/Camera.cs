// Stand-in for the Unity engine: orthographic cameras (conversions, main, Render with OnPostRender).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_Aspect = -1;

		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.SceneObjects)
				{
					if (go.activeInHierarchy && go.tag == "MainCamera")
					{
						foreach (var camera in go.GetComponents<Camera>())
						{
							if (camera.enabled)
							{
								return camera;
							}
						}
					}
				}
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0);
		public RenderTexture targetTexture { get; set; }

		// The target's pixel size: the target texture, else the screen.
		float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public float aspect
		{
			get { return m_Aspect >= 0 ? m_Aspect : PixelWidth / PixelHeight; }
			set { m_Aspect = value; }
		}

		/// <summary>
		/// This stub always uses the orthographic mapping, whereas Unity uses a perspective
		/// projection when the camera is not orthographic.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / PixelWidth * 2 - 1) * orthographicSize * aspect;
			float y = (position.y / PixelHeight * 2 - 1) * orthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (orthographicSize * aspect) + 1) * 0.5f * PixelWidth, (local.y / orthographicSize + 1) * 0.5f * PixelHeight, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}

		// Nothing is drawn but the background; the camera's scripts get OnPostRender with its target active.
		public void Render()
		{
			RenderTexture previous = RenderTexture.active;
			RenderTexture.active = targetTexture;
			RenderTexture.Target(targetTexture).Fill(backgroundColor);
			try
			{
				gameObject.SendEngineMessage("OnPostRender");
			}
			finally
			{
				RenderTexture.active = previous;
			}
		}
	}
}
