using UnityEngine;

namespace SagoEngine
{
	// Marks a child of a MeshSet as one of its elements.
	public class MeshSetElement : MonoBehaviour
	{
		public MeshAnimator Animator { get { return GetComponent<MeshAnimator>(); } }

		public Renderer Renderer { get { return GetComponent<Renderer>(); } }
	}
}
