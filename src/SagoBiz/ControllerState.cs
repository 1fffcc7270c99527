/*
 * Controller states: unknown, started, and the will and did stages of a scene appearing or
 * disappearing.
 */
namespace SagoBiz
{
	/// <summary>
	/// State.
	/// </summary>
	public enum ControllerState {
		Unknown,

		Started,
		SceneWillAppear,
		SceneDidAppear,
		SceneWillDisappear,
		SceneDidDisappear
	}
}
