using SagoTouch;
using SagoNavigation;
using Touch = SagoTouch.Touch;

// The Title's play: a tap on the title starts the game at the first activity scene.
public class TitleSceneController : SceneController, ISingleTouchObserver
{
	void Start()
	{
		TouchDispatcher.Instance.Add(this, 0, true);
	}

	public override void OnSceneWillTransitionOut(SceneController sceneController, SceneTransition transition)
	{
		TouchDispatcher.Instance.Remove(this);
	}

	public bool OnTouchBegan(Touch touch)
	{
		return true;
	}

	public void OnTouchMoved(Touch touch)
	{
	}

	// Not GameManager.GoToScene, which counts the start as a finished round.
	public void OnTouchEnded(Touch touch)
	{
		SceneNavigator.Instance.NavigateToScene(GameManager.GAME_START_SCENE);
	}

	public void OnTouchCancelled(Touch touch)
	{
	}
}
