/*
 * A serialized list of mesh frames played at Framerate frames per second.
 */
using UnityEngine;

namespace SagoEngine
{
	public class MeshAnimationAsset : ScriptableObject
	{
		[SerializeField]
		public Mesh[] Frames = new Mesh[0];

		[SerializeField]
		public int Framerate = 24;
	}
}
