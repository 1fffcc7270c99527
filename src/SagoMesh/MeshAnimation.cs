/*
 * Mesh frames that the SagoMesh animator loops at Framerate per second.
 */
using UnityEngine;

namespace SagoMesh
{
	public class MeshAnimation : ScriptableObject
	{
		[SerializeField]
		public Mesh[] Frames = new Mesh[0];

		[SerializeField]
		public int Framerate = 24;
	}
}
