/*
 * Callbacks that receive the MeshAnimator on a frame, when it plays and when it stops.
 */
namespace SagoEngine
{
	/// <summary>
	/// Animator delegate.
	/// </summary>
	public interface IMeshAnimatorDelegate {
		void OnMeshAnimatorFrame (MeshAnimator animator);
		void OnMeshAnimatorPlay (MeshAnimator animator);
		void OnMeshAnimatorStop (MeshAnimator animator);
	}
}
