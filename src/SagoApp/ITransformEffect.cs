using UnityEngine;

namespace SagoApp
{
	/// <summary>
	/// Simple interface that can be used for any component that
	/// offsets a transform's local position or scales its
	/// local scale.
	/// </summary>
	public interface ITransformEffect
	{
		/// <summary>
		/// The offset adds to the position and the factor multiplies the scale, so zero and one
		/// leave a transform unchanged.
		/// </summary>
		Vector3 LocalPositionOffset { get; }
		Vector3 LocalScaleFactor { get; }
	}
}
