namespace SagoBiz
{
	/// <summary>
	/// Animation direction.
	/// </summary>
	public enum ContentAnimationDirection {
		/// <summary>
		/// None is 0; the directions then run clockwise: Right, Down, Left, Up.
		/// </summary>
		None,
		Right,
		Down,
		Left,
		Up
	}
}
