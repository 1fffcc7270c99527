/*
 * Exposes the bounds and current velocity of a splashing slime.
 */
using UnityEngine;

public interface ISplashSlime {
	Bounds Bounds { get; }
	Vector3 Velocity { get; }
}
