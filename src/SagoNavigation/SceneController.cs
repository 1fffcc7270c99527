using UnityEngine;

namespace SagoNavigation
{
	// The controller at the root of a scene; the navigator finds it when leaving and entering scenes.
	public class SceneController : MonoBehaviour
	{
		Transform m_Transform;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		// The scene this controller was loaded with.
		public string SceneName { get; private set; }

		// Called before the out transition runs.
		public virtual void OnSceneWillTransitionOut(SceneController sceneController, SceneTransition transition)
		{
		}

		// Called after the out transition, just before the next scene replaces this one.
		public virtual void OnWillBeDestroyed()
		{
		}

		// Protected so that the engine finds it on the subclasses, none of which declares an Awake.
		protected void Awake()
		{
			SceneName = Application.loadedLevelName;
		}
	}
}
