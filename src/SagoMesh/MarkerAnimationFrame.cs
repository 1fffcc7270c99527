/*
 * Serializable marker state for one frame: 2D position, scale and skew, a rotation value and an
 * active flag.
 */
using System;
using UnityEngine;

namespace SagoMesh
{
	[Serializable]
	public struct MarkerAnimationFrame {
		[SerializeField]
		public Vector2 Position;
		
		[SerializeField]
		public Vector2 Scale;
		
		[SerializeField]
		public Vector2 Skew;
		
		[SerializeField]
		public float Rotation;
		
		[SerializeField]
		public bool Active;
	}
}
