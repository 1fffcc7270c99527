/*
 * Renders a stretchy slime strand as two mirrored SlimeLineSegment halves, found under children
 * named SegmentA and SegmentB. While the strand is not snapped, each half spans half the distance
 * between PointA and PointB and gets thinner as the strand lengthens. Once IsSnapped is set, the
 * halves shrink back on a damped spring. When the spring's energy falls below a threshold, the
 * line goes back to the pool and removes its components. Awake and Update both disable the
 * component, so Unity does not keep calling Update; the owner calls it directly.
 */
using UnityEngine;

public class SlimeLine : MonoBehaviour 
{
	protected const float SPRING_DAMPING = 0.3f;
	protected const float SPRING_STRENGTH = 0.5f;
	protected const float SPRING_MIN_ENERGY = 0.05f;

	protected SlimeLineSegment mSegmentA;
	protected SlimeLineSegment mSegmentB;
	protected Transform mTransform;

	public void Update() 
	{
		if (!DoneSnapping) {
			if (IsSnapped) {
				UpdateSnap();
			}
			else {
				UpdateStretch();
			}
		}
		// Leaving the component enabled would let Unity call Update again each frame, on top of
		// the owner's direct calls.
		enabled = false;
	}

	public virtual void OnDoneSnapping() 
	{
		// The guard makes repeated calls harmless, so the line is returned to the pool and
		// destroyed only once.
		if (DoneSnapping == false) {
			Active = false;
			DoneSnapping = true;
			Pool.PutLine(Transform);
			Destroy(SegmentA.GetComponent<SlimeLineSegment>());
			Destroy(SegmentB.GetComponent<SlimeLineSegment>());
			Destroy(this);
		}
	}

	public bool Active{ get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }
	/// <summary>
	/// Set only by OnDoneSnapping. After that, Update draws nothing.
	/// </summary>
	public bool DoneSnapping { get; protected set; }
	public bool IsSnapped { get; set; }
	public float FullLength { get; set; }
	public float InnerWidth { get { return SegmentA.InnerWidth; } }

	public Vector3 PointA { get { return SegmentA.Position; } set { SegmentA.Position = value; } }
	public Vector3 PointB { get { return SegmentB.Position; } set { SegmentB.Position = value; } }

	public SlimeLayerPartsPool Pool { get; set; }
	public Transform Transform { get { mTransform = mTransform ? mTransform : transform; return mTransform; } }

	public float WidthA { get { return SegmentA.Width; } set { SegmentA.Width = value; } }
	public float WidthB { get { return SegmentB.Width; } set { SegmentB.Width = value; } }
	/// <summary>
	/// The spring's velocity term. It starts at zero and only changes while snapping.
	/// </summary>
	protected float DeltaLength { get; set; }

	protected virtual SlimeLineSegment SegmentA 
	{ 
		get { 
			mSegmentA = mSegmentA ? mSegmentA : Transform.Find("SegmentA").gameObject.AddComponent<SlimeLineSegment>();
			return mSegmentA; 
		}
	}

	protected virtual SlimeLineSegment SegmentB 
	{
		get { 
			mSegmentB = mSegmentB ? mSegmentB : Transform.Find("SegmentB").gameObject.AddComponent<SlimeLineSegment>();
			return mSegmentB;
		}
	}

	void Awake() {
		Active = false;
		enabled = false;
	}

	protected virtual void UpdateSnap() 
	{
		var angle = CalculateSegmentAngle();
		var length = CalculateSegmentLengthSnap();
		var innerWidth = CalculateSegmentInnerWidth(length, FullLength);
		UpdateLayout(angle, length, innerWidth);
		var energy = CalculateSpringEnergy(length);
		if (energy < SPRING_MIN_ENERGY) {
			OnDoneSnapping();
		}
	}

	protected virtual void UpdateStretch() 
	{
		var angle = CalculateSegmentAngle();
		var length = CalculateSegmentLengthStretch();
		var innerWidth = CalculateSegmentInnerWidth(length, FullLength);
		UpdateLayout(angle, length, innerWidth);
	}

	protected virtual void UpdateLayout(float angle, float length, float innerWidth) 
	{
		SegmentA.Angle = angle;
		SegmentA.InnerWidth = innerWidth;
		SegmentA.Length = length;
		SegmentA.UpdateLayout();
		// SegmentB points the opposite way, so the two halves reach from their own ends toward the
		// middle and meet there.
		SegmentB.Angle = angle + 180;
		SegmentB.InnerWidth = innerWidth;
		SegmentB.Length = length;
		SegmentB.UpdateLayout();
	}
			
	float CalculateSegmentAngle() 
	{
		var direction = (Vector2)(PointB - PointA);
		var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		return angle;
	}

	float CalculateSegmentLengthStretch() 
	{
		var delta = (Vector2)(PointB - PointA);
		var length = 0.5f * delta.magnitude;
		return length;
	}

	/// <summary>
	/// Each step pulls the length back by half its value, then damps the change by 0.3. Starting
	/// from length 10 with DeltaLength 0, the delta becomes -1.5 and the length 8.5. The next step
	/// gives a delta of -1.725 and a length of 6.775.
	/// </summary>
	float CalculateSegmentLengthSnap() 
	{
		var length = SegmentA.Length;
		DeltaLength -= length * SPRING_STRENGTH;
		DeltaLength *= SPRING_DAMPING;
		return length + DeltaLength;
	}

	float CalculateSegmentInnerWidth(float length, float fullLength) 
	{
		if (fullLength == 0) return 0;
		// A fully relaxed strand keeps the narrower end width, and it thins to nothing at half of
		// FullLength. With FullLength 60, a half-length of 15 gives t = 0.5 and half the width; 30
		// or more gives zero.
		var t = Mathf.Clamp(2f * length / fullLength, 0, 1);
		var width = Mathf.Min(WidthA, WidthB);
		return (1 - t) * width;
	}

	float CalculateSpringEnergy(float length) 
	{
		// A length of 10 with DeltaLength 0 gives 25. Snapping ends once this drops below 0.05.
		return 0.5f * (SPRING_STRENGTH * length * length + DeltaLength * DeltaLength);
	}
}
