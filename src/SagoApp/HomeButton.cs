/*
 * Create builds a scene-surviving object with a screen quad before adding the component, so Awake
 * finds the MeshRenderer it hides; Awake then registers this as a swallowing observer at priority
 * 1000. Show enables the renderer, and Update keeps the quad on the corner square each frame. A
 * touch is claimed only while the button is shown and the touch is inside that square, and Action
 * runs only if the touch also ends there.
 */
using SagoTouch;
using Touch = SagoTouch.Touch;
using UnityEngine;

namespace SagoApp
{
	// A persistent button in the top-left corner of the screen that runs Action when tapped.
	public class HomeButton : MonoBehaviour, ISingleTouchObserver
	{
		const float SIZE = 100;          // pixels, square
		const float DEPTH = 1;           // distance in front of the camera
		const int TOUCH_PRIORITY = 1000; // ahead of the scenes, which use 0

		Transform m_Transform;
		MeshRenderer m_Renderer;
		bool m_IsShown;

		public static HomeButton Create()
		{
			var obj = new GameObject("HomeButton");
			DontDestroyOnLoad(obj);
			ScreenQuad.Add(obj);
			return obj.AddComponent<HomeButton>();
		}

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public System.Action Action { get; set; }

		public void Show()
		{
			m_IsShown = true;
			m_Renderer.enabled = true;
			Update();
		}

		public void HideImmediate()
		{
			m_IsShown = false;
			m_Renderer.enabled = false;
		}

		void Awake()
		{
			m_Renderer = GetComponent<MeshRenderer>();
			m_Renderer.enabled = false;
			TouchDispatcher.Instance.Add(this, TOUCH_PRIORITY, true);
		}

		void Update()
		{
			if (m_IsShown)
				ScreenQuad.Place(Transform, 0, Screen.height - SIZE, SIZE, Screen.height, DEPTH);
		}

		bool Contains(Touch touch)
		{
			var position = touch.Position;
			// On a 1024 x 768 screen the square is x 0 to 100 and y 668 to 768, edges included.
			return position.x >= 0 && position.x <= SIZE && position.y >= Screen.height - SIZE && position.y <= Screen.height;
		}

		public bool OnTouchBegan(Touch touch)
		{
			return m_IsShown && Contains(touch);
		}

		public void OnTouchMoved(Touch touch)
		{
		}

		public void OnTouchEnded(Touch touch)
		{
			if (m_IsShown && Contains(touch) && Action != null)
				Action();
		}

		public void OnTouchCancelled(Touch touch)
		{
		}
	}
}
