using UnityEngine;

public static class DrawingLineToolHelper
{
	//MARK: Variable
	
	// Since we are using quads instead of lines, we need enough space for two triangles to be offset over the joint. This is also needed so that we can continue the color gradient beyond the point so that the whole triangle has the same gradient color.
	public static float Overdraw = 1;
	/// <summary>
	/// Weights are clamped by the caller's own code; these only document a speed range that the
	/// smoothing below does not use itself.
	/// </summary>
	public static float VelocityMax = 5;
	public static float VelocityMin = 1;
	/// <summary>
	/// The two smoothing factors sum to 1, so the running average stays a weighted mean; changing
	/// one without the other scales the average.
	/// </summary>
	public static float VelocitySmoothing = 0.2f;
	public static float VelocityInverseSmoothing = 0.8f;
	public static float RadiusScale = 5;

	//MARK: Struct
	public class DrawingLineToolVertex
	{
		public Color color;
		public Vector2 position;
	}

	public class DrawingLineToolCircleSegment
	{
		public DrawingLineToolVertex a;
		public DrawingLineToolVertex b;
		public DrawingLineToolVertex c;
		public DrawingLineToolVertex f;
		public DrawingLineToolVertex g;

		public DrawingLineToolCircleSegment()
		{
			a = new DrawingLineToolVertex();
			b = new DrawingLineToolVertex();
			c = new DrawingLineToolVertex();
			f = new DrawingLineToolVertex();
			g = new DrawingLineToolVertex();
		}
	}

	public class DrawingLineToolLineSegment
	{
		public DrawingLineToolVertex a;
		public DrawingLineToolVertex b;
		public DrawingLineToolVertex c;
		public DrawingLineToolVertex d;
		public DrawingLineToolVertex f;
		public DrawingLineToolVertex g;
		public DrawingLineToolVertex h;
		public DrawingLineToolVertex i;


		public DrawingLineToolLineSegment()
		{
			a = new DrawingLineToolVertex();
			b = new DrawingLineToolVertex();
			c = new DrawingLineToolVertex();
			d = new DrawingLineToolVertex();
			f = new DrawingLineToolVertex();
			g = new DrawingLineToolVertex();
			h = new DrawingLineToolVertex();
			i = new DrawingLineToolVertex();
		}
	}
	
	public class DrawingLineToolVelocity
	{
		public float average;
		public Vector2 position;
		public float speed;
	}
	
	//MARK: Function
	public static DrawingLineToolCircleSegment DrawingLineToolCircleSegmentMake(Vector2 center, Vector2 pointA, Vector2 pointB, Color color)
	{
		var a = (pointA - center).normalized;
		var b = (pointB - center).normalized;
		var segment = new DrawingLineToolCircleSegment();
		
		// Define our points for a segment of a line. The order of our triangles are designed to take
		// advantage of seperating the points by a half circle.
		
		// Our triangle pointing into our half circle
		segment.a.position = center;
		segment.b.position = pointA;
		segment.c.position = pointB;
		
		// Assign our color
		segment.a.color = segment.b.color = segment.c.color = color;
		
		// Our triangle pointing away into our half circle
		
		// Push our second point out a bit and add some triangles.
		segment.f.position = pointA + a * Overdraw;
		segment.g.position = pointB + b * Overdraw;
		// Same RGB with alpha 0 keeps the gradient from shifting hue as it fades out.
		segment.f.color = segment.g.color = new Color(color.r, color.g, color.b, 0);
		
		return segment;
	}

	/// <summary>
	/// Builds a quad of width weight * RadiusScale on each side of the line, e.g. weight 0.5 gives
	/// 2.5 units each side, plus transparent fringe vertices one Overdraw further out.
	/// </summary>
	public static DrawingLineToolLineSegment DrawingLineToolLineSegmentMake(
		Vector2 positionA,
		Vector2 positionB,
		float weightA,
		float weightB,
		Color color)
	{
		// Find a normal to use for thickness.
		var normal = SGMath.Vector2Perp(positionB - positionA).normalized;
		// Push our points out into two triangles.
		var segment = new DrawingLineToolLineSegment();
		var radiusScale = RadiusScale;
		
		segment.a.position = positionA + normal * weightA * radiusScale;
		segment.b.position = positionA - normal * weightA * radiusScale;
		segment.c.position = positionB + normal * weightB * radiusScale;
		segment.d.position = positionB - normal * weightB * radiusScale;
		
		segment.a.color = segment.b.color = segment.c.color = segment.d.color = color;
		
		// Push our points beyond the extents of our line to create our blurry edges. Also offset our
		// point a bit, to give the illusion a nifty bump in our line.
		segment.f.position = segment.a.position + normal * Overdraw;
		segment.g.position = segment.c.position + normal * Overdraw;
		segment.h.position = segment.b.position - normal * Overdraw;
		segment.i.position = segment.d.position - normal * Overdraw;
		segment.f.color = segment.g.color = segment.h.color = segment.i.color = new Color(color.r, color.g, color.b, 0);
		
		return segment;
	}

	// Join two adjacent Segments by Moving A, B, F and H of segmentB to segmentA's C, D, G and I.
	public static DrawingLineToolLineSegment DrawingLineToolLineSegmentJoin(
		DrawingLineToolLineSegment segmentA, 
		DrawingLineToolLineSegment segmentB)
	{
		segmentB.a.position = segmentA.c.position;
		segmentB.b.position = segmentA.d.position;
		segmentB.f.position = segmentA.g.position;
		segmentB.h.position = segmentA.i.position;
		
		segmentB.a.color = segmentA.c.color;
		segmentB.b.color = segmentA.d.color;
		segmentB.f.color = segmentA.g.color;
		segmentB.h.color = segmentA.i.color;
		
		return segmentB;
	}

	public static DrawingLineToolVelocity DrawingLineToolVelocityMake(Vector2 position)
	{
		var velocity = new DrawingLineToolVelocity();
		velocity.position = position;
		
		return velocity;
	}

	/// <summary>
	/// The average uses the previous step's values, so it lags one sample behind speed; e.g.
	/// previous speed 10 and average 0 gives 2.
	/// </summary>
	public static DrawingLineToolVelocity DrawingLineToolVelocityUpdate(
		DrawingLineToolVelocity previous,
		Vector2 position)
	{
		var velocity = new DrawingLineToolVelocity();
		velocity.average = VelocitySmoothing * previous.speed + VelocityInverseSmoothing * previous.average;
		velocity.position = position;
		velocity.speed = (position - previous.position).magnitude;
		
		return velocity;
	}

	/// <summary>
	/// Quadratic Bezier with control point b: t 0 returns a, t 1 returns c, t 0.5 returns a/4 + b/2
	/// + c/4.
	/// </summary>
	public static Vector2 DrawingLineToolQuadraticPoint(Vector2 a, Vector2 b, Vector2 c, float t)
	{
		var rev = 1 - t;
		Vector2 rv;
		rv.x = rev * rev * a.x + 2.0f * t * rev * b.x + t * t * c.x;
		rv.y = rev * rev * a.y + 2.0f * t * rev * b.y + t * t * c.y;
		return rv;
	}

	public static float DrawingLineToolQuadraticWeight(float a, float b, float c, float t)
	{
		float rev = 1 - t;
		float v = rev * rev * a + 2.0f * t * rev * b + t * t * c;
		return v;
	}
}
