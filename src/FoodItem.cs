/*
 * A food item that, once fed, is pulled toward a target and shrinks on the way, then tells its
 * delegate it was eaten and returns to its stash. Feed switches it to the Feed state, whose update
 * step this class supplies.
 */
using SagoTouch;
using Touch = SagoTouch.Touch;
using UnityEngine;

public class FoodItem : ActivityItem
{
	//*******************************************************************************
	// Private Constants
	//*******************************************************************************
	private const float EAT_SCALE = .66f;
	private const float EAT_PULL_STRENGTH = 8f;
	private const float EAT_PULL_DAMPING = .88f;
	
	//*******************************************************************************
	// Public Props
	//*******************************************************************************
	public Color32 FoodColor;
	
	// state
	private Transform FeedTarget { get; set; }
	
	// asset
	private MeshFilter mMeshFilter;
	private MeshFilter MeshFilter
	{
		get
		{
			mMeshFilter = mMeshFilter ? mMeshFilter : GetComponent<MeshFilter>();
			return mMeshFilter;
		}
	}
	
	//*******************************************************************************
	// Public Methods
	//*******************************************************************************
	public override bool DetectTouch(Touch touch)
	{
		// An item that is being eaten, or is falling below the float line, cannot be grabbed.
		bool feeding = CurrentState == States.Feed;
		
		if (feeding)
		{
			return false;
		}
		
		bool dropping = CurrentState == States.Drop && Transform.position.y < FloatPosition.y;
		
		if (dropping)
		{
			return false;
		}
		
		return base.DetectTouch(touch);
	}
	
	public void Feed(Transform target)
	{
		FeedTarget = target;
		CurrentState = States.Feed;	
	}
	
	//*******************************************************************************
	// ActivityItem Methods
	//*******************************************************************************
	public override Mesh CurrentMesh { get { return MeshFilter.sharedMesh; } }
	
	protected override void UpdateFeed()
	{
		// t is the progress in z from the stash depth to the target, clamped to 0..1.
		float t = PullPositionToward(FeedTarget.position, EAT_PULL_STRENGTH, EAT_PULL_DAMPING);
		
		// Shrinks from full size to .66 as t rises.
		UpdateScale(1, EAT_SCALE, t);

		// Clamping makes t exactly 1 once the item reaches or passes the target's z. The Delegate
		// must implement IFoodItemDelegate, or the cast throws.
		if (t == 1)
		{
			((IFoodItemDelegate)Delegate).OnFoodEaten(this);
		    Stash();
		}
	}
}
