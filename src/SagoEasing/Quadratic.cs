/*
 * Quadratic ease-out: at t = 0.5 it covers 75% of the way.
 */
using UnityEngine;

namespace SagoEasing
{
	public static class Quadratic
	{
		public static Vector3 EaseOut(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * (t * (2 - t));
		}
	}
}
