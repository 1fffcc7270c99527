using UnityEngine;

namespace SagoEngine
{
	public class MeshSetElement
	{
		internal MeshSetElement(GameObject gameObject)
		{
			GameObject = gameObject;
		}

		internal GameObject GameObject { get; private set; }

		public MeshAnimator Animator { get { return GameObject.GetComponent<MeshAnimator>(); } }

		public Renderer Renderer { get { return GameObject.GetComponent<Renderer>(); } }
	}
}
