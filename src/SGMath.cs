using UnityEngine;

/// <summary>
/// 2D helpers: Perp rotates a vector 90° counterclockwise and RPerp clockwise; Project projects v1
/// onto v2 and gives NaN for a zero v2.
/// </summary>
public static class SGMath
{
	public static Vector2 Vector2Perp(Vector2 v)
	{
		return new Vector2(-v.y, v.x);
	}
	
	public static Vector2 Vector2RPerp(Vector2 v)
	{
		return new Vector2(v.y, -v.x);
	}
	
	public static Vector2 Vector2Project(Vector2 v1, Vector2 v2)
	{
		return v2 * (Vector2.Dot(v1,v2) / Vector2.Dot(v2,v2));
	}
}
