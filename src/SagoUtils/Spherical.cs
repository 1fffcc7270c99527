using UnityEngine;

namespace SagoUtils
{
	/// <summary>
	/// Spherical coordinates.
	/// </summary>
	public struct Spherical {
		public float Radius;
		/// <summary>
		/// No unit or range is fixed for Theta and Phi; callers must agree.
		/// </summary>
		public float Theta;
		public float Phi;
	}
}
