/*
 * Observer callbacks that receive the MeshAnimator when it jumps, plays or stops.
 */
using UnityEngine;

namespace SagoMesh
{
	/// <summary>
	/// Animator observer.
	/// </summary>
	public interface IMeshAnimatorObserver {
		void OnMeshAnimatorJump (MeshAnimator animator);
		void OnMeshAnimatorPlay (MeshAnimator animator);
		void OnMeshAnimatorStop (MeshAnimator animator);
	}
}
