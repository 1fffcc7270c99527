/*
 * A touch that exposes its 2D position and a phase, which here is SagoTouch.TouchPhase and not
 * Unity's, because the namespace's own type wins.
 */
using UnityEngine;

namespace SagoTouch
{
	public interface ITouch
	{
		TouchPhase Phase { get; }
		Vector2 Position { get; }
	}
}
