namespace SagoMesh
{
	/// <summary>
	/// Flip.
	/// </summary>
	public enum MarkerAnimationFlip {
		/// <summary>
		/// None is 0, so a zeroed frame setting means unflipped.
		/// </summary>
		None,
		Horizontal,
		Vertical
	}
}
