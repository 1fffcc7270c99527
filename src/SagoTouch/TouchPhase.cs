namespace SagoTouch
{
	/// <summary>
	/// Phase.
	/// </summary>
	public enum TouchPhase {
		/// <summary>
		/// A separate type from UnityEngine.TouchPhase, so values need explicit conversion.
		/// </summary>
		Began,
		Moved,
		Stationary,
		Ended,
		Cancelled
	}
}
