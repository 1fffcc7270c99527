/*
 * Shifts and tilts the monster's head away from a held item each frame. The item's position is
 * mirrored through the origin and clamped to the camera's view; beyond a dead zone of radius 200
 * the remainder, scaled by 0.1, becomes a target offset that the head eases toward by 20% per
 * frame from the position it had when Update began. A z tilt grows with the head's distance from
 * its map position and peaks on diagonals. Assigning Item also aims the monster's eyes at it.
 */
using UnityEngine;
using BelreVo;

public class MonsterItemAvoider : MonoBehaviour
{
	const float TILT = 7;
	const float TILT_MIN_DIST = 50;
	const float TILT_MAX_DIST = 300;
	
	public Monster Monster { get; set; }
	/// <summary>
	/// The setter calls UpdateEyeTarget, which dereferences Monster, so Monster must be set before
	/// Item.
	/// </summary>
	public GameObject Item { get { return mItem; } set { mItem = value; UpdateEyeTarget(); } }
	public bool ShakeEnabled { get; set; }
	
	private Camera mCamera;
	private GameObject mItem;
	private BelreVo.MonsterBodyPart mHead;
	private Vector3 Anchor { get; set; }
	private Vector3 AnchorEuler { get; set; }
	private Vector2 PositionOffset { get; set; }
	private Vector2 PositionOffsetTarget { get; set; }
	private Vector3 RotationOffset { get; set; }
	private Vector3 RotationOffsetTarget { get; set; }
	
	private float EASING = 0.2f;
	private float TRACKING = 0.1f;
	private float MIN_TRACKING_RADIUS = 200.0f;
	
	private Camera Camera
	{
		get
		{
			// Unity's object truth test refetches Camera.main if the cached camera was destroyed.
			mCamera = mCamera ? mCamera : Camera.main;
			return mCamera;
		}
	}
	
	private Vector3 ItemPosition
	{
		get
		{
			if (Item != null)
			{
				// Negating x and y mirrors the item through the origin, pushing the head the
				// opposite way.
				var p = new Vector3(Item.transform.position.x * -1, Item.transform.position.y * -1, Item.transform.position.z);
				return ClampItemPosition(p);
			}
			return Origin;
		}
	}
	
	private Vector3 Origin { get { return Vector2.zero; } }
	
	private MonsterBodyPart Head { get { mHead = (mHead != null) ? mHead : (Monster ? Monster.Head : null); return mHead; } }
	
	private void Update ()
	{
		// The head is cached lazily from Monster; nothing happens until a Monster with a head is
		// assigned.
		if (!Head) return;
		
		this.Anchor = Head.Transform.position;
		this.AnchorEuler = Head.Transform.localEulerAngles;
		
		Head.WillAffectTransform();
		Head.Transform.position = CalculateHeadPosition();
		Head.Transform.localEulerAngles = CalculateHeadRotation();
		Head.DidAffectTransform();
	}
	
	private Vector3 CalculateHeadPosition ()
	{
		// Example: an item at (-500, 0) mirrors to (500, 0); outside radius 200 that leaves (300,
		// 0), a target of 30, and a first-frame step of 6.
		Vector2 p = ItemPosition - Origin;
		if (p.magnitude < MIN_TRACKING_RADIUS)
		{
			p = Vector2.zero;
		}
		else
		{
			p = p - (MIN_TRACKING_RADIUS * p.normalized);
		}
		PositionOffsetTarget = TRACKING * p;
		PositionOffset += EASING * (PositionOffsetTarget - PositionOffset);
		return Anchor + (Vector3)PositionOffset;
	}
	
	private Vector3 CalculateHeadRotation ()
	{
		// Dividing by TRACKING undoes the 0.1 scaling so the distance is compared in the same
		// units as TILT_MIN_DIST and TILT_MAX_DIST.
		Vector2 v = (Vector2)(Head.Transform.position - Head.MapPosition) / TRACKING;
		var a = Mathf.Atan2( v.y, v.x );
		// Example: a distance of 200 gives (200 - 50) / 300 = 0.5 before clamping.
		var tiltAmount = (v.magnitude - TILT_MIN_DIST) / TILT_MAX_DIST;
		tiltAmount = Mathf.Clamp( tiltAmount, 0, 1);
		// Sin(2a) is zero straight along an axis and largest on diagonals; 0.5 at 45 degrees
		// yields a 3.5-degree target about z.
		RotationOffsetTarget = TILT * tiltAmount * Mathf.Sin( 2*a ) * Vector3.forward;
		RotationOffset += EASING * (RotationOffsetTarget - RotationOffset);
		return AnchorEuler + RotationOffset;
	}
	
	private void UpdateEyeTarget ()
	{
		var target = Item ? Item.transform : null;
		Monster.Animator.SetLookTarget( target );
	}
	
	private Vector3 ClampItemPosition (Vector3 point)
	{
		float xbound = Camera.orthographicSize * Camera.aspect;
		float ybound = Camera.orthographicSize;
		float absX = Mathf.Abs(point.x);
		float absY = Mathf.Abs(point.y);
		// Each axis is scaled separately to the view's half-extent: with xbound 8, x = -12 becomes
		// -8.
		point.x *= absX > xbound ? xbound/absX : 1.0f;
		point.y *= absY > ybound ? ybound/absY : 1.0f;
		return point;
	}
}
