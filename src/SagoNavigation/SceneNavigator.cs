using System.Collections;
using UnityEngine;

namespace SagoNavigation
{
	// Leaves the current scene through an out transition, loads the next one and enters it through an in transition.
	public class SceneNavigator : MonoBehaviour
	{
		// The default fade prefab (a FadeTransition); a FadeTransition made in code when it is missing.
		public const string DEFAULT_TRANSITION_PATH = "SagoNavigation/FadeTransition";

		static SceneNavigator s_Instance;

		bool m_IsNavigating;

		public static SceneNavigator Instance
		{
			get
			{
				if (!s_Instance)
				{
					var obj = new GameObject("SceneNavigator");
					DontDestroyOnLoad(obj);
					s_Instance = obj.AddComponent<SceneNavigator>();
				}
				return s_Instance;
			}
		}

		// Raised with the new scene's controller once it is loaded, before the in transition.
		public event System.Action<SceneController> OnWillNavigateToScene;

		public void NavigateToScene(string sceneName)
		{
			NavigateToScene(sceneName, CreateDefaultTransition(), CreateDefaultTransition(), null, false, false);
		}

		// The last three are accepted for the callers; this navigator does not use them.
		public void NavigateToScene(string sceneName, SceneTransition outTransition, SceneTransition inTransition, object loadingIndicator, bool unloadUnusedAssets, bool loadAsync)
		{
			// A request made while another navigation runs is ignored.
			if (m_IsNavigating)
			{
				Destroy(outTransition.gameObject);
				Destroy(inTransition.gameObject);
				return;
			}
			StartCoroutine(Navigate(sceneName, outTransition, inTransition));
		}

		IEnumerator Navigate(string sceneName, SceneTransition outTransition, SceneTransition inTransition)
		{
			m_IsNavigating = true;
			try
			{
				DontDestroyOnLoad(outTransition.gameObject);
				DontDestroyOnLoad(inTransition.gameObject);

				var current = FindObjectOfType<SceneController>();
				if (current)
					current.OnSceneWillTransitionOut(current, outTransition);

				// Transitions run inline, so one that completes at once costs no frame.
				var run = outTransition.Run(true);
				while (run.MoveNext())
					yield return run.Current;

				if (current)
					current.OnWillBeDestroyed();

				// The level loads at the end of this frame.
				Application.LoadLevel(sceneName);
				yield return null;

				var next = FindObjectOfType<SceneController>();
				if (next && OnWillNavigateToScene != null)
					OnWillNavigateToScene(next);

				if (outTransition != inTransition)
					Destroy(outTransition.gameObject);
				run = inTransition.Run(false);
				while (run.MoveNext())
					yield return run.Current;
				Destroy(inTransition.gameObject);
			}
			finally
			{
				m_IsNavigating = false;
			}
		}

		static SceneTransition CreateDefaultTransition()
		{
			var prefab = Resources.Load(DEFAULT_TRANSITION_PATH, typeof(GameObject)) as GameObject;
			if (prefab)
				return Instantiate(prefab).GetComponent<FadeTransition>();
			return new GameObject("FadeTransition").AddComponent<FadeTransition>();
		}
	}
}
