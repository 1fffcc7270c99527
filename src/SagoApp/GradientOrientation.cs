/*
 * Chooses between the two gradient orientations, horizontal and vertical.
 */
namespace SagoApp
{
	public enum GradientOrientation {
		Horizontal,
		Vertical,
	}
}
