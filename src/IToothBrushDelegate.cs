/*
 * Adds a brush-move callback, given the touch and bounds, to the activity item callbacks.
 */
using SagoTouch;
using UnityEngine;

public interface IToothBrushDelegate : IActivityItemDelegate {
	void OnBrushMove(SagoTouch.Touch touch, Bounds bounds);
}
