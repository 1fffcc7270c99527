/*
 * Lays out one half of a slime strand from five children: two caps, an upper edge, a lower edge
 * and a centre square. UpdateLayout turns Width, Length and InnerWidth into local positions and
 * scales. Positions use these sizes directly, while scales use 0.01 of them. Setting Angle rotates
 * the whole half about z. Width is stored as an absolute value, and reads of it never exceed
 * Length.
 */
using UnityEngine;
using SagoEngine;
using SagoTouch;

public class SlimeLineSegment : MonoBehaviour
{
	protected const float BASE_SIZE = 100f;

	Transform mCapLeft;
	Transform mCapRight;
	Transform mEdgeLower;
	Transform mEdgeUpper;
	Transform mSquare;
	Transform mTransform;
	float mWidth;

	public void UpdateLayout() 
	{
		var scale = 0.01f;
		var w = Width * scale;
		var l = Length * scale;
		var iw = InnerWidth * scale;
		// Each edge is as thick as half the gap between outer and inner width. With Width 40 and
		// InnerWidth 20, that gives a scale of 0.1.
		var ww = 0.5f * (Width - InnerWidth) * scale;
		CapLeft.localScale = w * Vector3.one;
		// The left cap stays at the segment's origin with the full width. The right cap sits at
		// Length with only the inner width, which tapers the strand toward the middle.
		CapRight.localPosition = Length * Vector3.right;
		CapRight.localScale    = iw * Vector3.one;
		EdgeLower.localPosition = 0.5f * InnerWidth * Vector3.down;
		EdgeLower.localScale    = l * Vector3.right + ww * Vector3.up;
		EdgeUpper.localPosition = 0.5f * InnerWidth * Vector3.up;
		EdgeUpper.localScale    = EdgeLower.localScale;
		Square.localScale = l * Vector3.right + iw * Vector3.up;
	}

	public float Angle { get { return Transform.localEulerAngles.z; } set { Transform.localEulerAngles = value * Vector3.forward; } }
	public Vector3 CapScale { get { return CapLeft.localScale; } }
	public Vector3 Position { get { return Transform.position; } set { Transform.position = value; } }
	public Vector3 LocalPosition { get { return Transform.localPosition; } set { Transform.localPosition = value; } }
	public Transform Transform { get { mTransform = mTransform ? mTransform : transform; return mTransform; } }
	public float Length { get; set; }
	/// <summary>
	/// The getter clamps to Length: a stored 40 with Length 25 reads as 25. Negative assignments
	/// are stored as positive.
	/// </summary>
	public float Width { get { return Mathf.Min(mWidth, LengthBoundOnWidth); } set { mWidth = Mathf.Abs(value); } }
	public float InnerWidth { get; set; }
	protected Transform CapLeft { get { mCapLeft = mCapLeft ? mCapLeft : Transform.Find("CapLeft"); return mCapLeft; } }
	protected Transform CapRight { get { mCapRight = mCapRight ? mCapRight : Transform.Find("CapRight"); return mCapRight; } }
	protected Transform EdgeLower { get { mEdgeLower = mEdgeLower ? mEdgeLower : Transform.Find("EdgeLower"); return mEdgeLower; } }
	protected Transform EdgeUpper { get { mEdgeUpper = mEdgeUpper ? mEdgeUpper : Transform.Find("EdgeUpper"); return mEdgeUpper; } }
	protected Transform Square { get { mSquare = mSquare ? mSquare : Transform.Find("Square"); return mSquare; } }
	protected float LengthBoundOnWidth { get { return Length; } }
}
