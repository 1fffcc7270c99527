using UnityEngine;

namespace SagoMesh
{
	public class MeshAnimationSource : MonoBehaviour, IMeshAnimatorSource
	{
		[SerializeField]
		public MeshAnimation m_Animation;

		// Setting it restarts the animator on this object with the new animation.
		public MeshAnimation Animation
		{
			get { return m_Animation; }
			set
			{
				m_Animation = value;
				MeshAnimator animator = GetComponent<MeshAnimator>();
				if (animator)
				{
					animator.Play();
				}
			}
		}
	}
}
