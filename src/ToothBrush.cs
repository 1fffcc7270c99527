/*
 * A draggable toothbrush that shows a different mesh for each orientation and paste state and
 * sprays bubbles from Sud. Start sets bob and rock amplitudes, shows the pasted mesh, enters
 * Reveal and builds a pool of 100 circle bubbles on the BubbleManager on the same object. Grab
 * turns it back-facing; Drop picks the front mesh from CurrentPasteState. While held it reports
 * each move and its Bounds child's box to the delegate; after release UpdateDrop applies gravity
 * and slime friction until it stashes, floats or settles.
 */
using UnityEngine;

public class ToothBrush : ActivityItem
{
	public enum BrushOrientation
	{
		DefaultToothpaste,
		DefaultNoToothpaste,
		DefaultHalfPaste,
		BackFacing,
		ThreeQuarterUp,
		ThreeQuarterDown
	}
	
	public enum ToothPasteState
	{
		ToothPasteStateUntouched,
		ToothPasteStateTouched,
		ToothPasteStateFinished
	}
	
	public override Bounds Bounds { get { return mActiveBrush != null ? mActiveBrush.Renderer.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
	/// <summary>
	/// Returns mBrushEffect when set, otherwise looks up SoundEffect on this object on each call.
	/// </summary>
	public SoundEffect Effects { get { return ( mBrushEffect == null ) ? GetComponent<SoundEffect>() : mBrushEffect; } }
	public override Mesh CurrentMesh { get { return (mActiveBrush != null) ? mActiveBrush.Animator.GetComponent<MeshFilter>().sharedMesh : null; } }
	public bool ShouldSink { get; set; }
	public ToothPasteState CurrentPasteState { get; set; }
	
	private BrushOrientation mCurrentOrientation;
	public BrushOrientation CurrentOrientation
	{
		get { return mCurrentOrientation; }
		set
		{
			mCurrentOrientation = value;
			// GetAnimatorName covers all six orientations; the matching MeshSet element is
			// activated and its animator started if idle.
			string animator_name = GetAnimatorName(mCurrentOrientation);
			var meshset = GetComponent<SagoEngine.MeshSet>();
			meshset.Activate(animator_name, delegate(SagoEngine.MeshSetElement element) {
				if (element.Animator && !element.Animator.IsPlaying)
				{
					element.Animator.Play();
					element.Animator.Loop = 0;
				}
			});
			// Bounds, CurrentMesh and DetectTouch all read this cached element; until the first
			// orientation is set Bounds is a zero-size box.
			mActiveBrush = meshset.ActiveElement;
		}
	}
	
	private SagoEngine.MeshSetElement mActiveBrush;
	
	private BubbleManager mBubbleManager;
	
	private SoundEffect mBrushEffect;
	
	// DELEGATOR INTERFACE --------------------------------------------
	
	public override bool DetectTouch(SagoTouch.Touch touch)
	{
		// The hit test uses the active mesh's world-space bounding box, so it needs an orientation
		// set first.
		return mActiveBrush.Renderer.bounds.Contains(TouchToWorldPosition(touch));
	}
	
	public override void Grab(SagoTouch.Touch touch)
	{
		base.Grab(touch);
		// Rotation is reset so the back-facing mesh shows upright while held.
		Transform.localEulerAngles = Vector3.zero;
		CurrentOrientation = BrushOrientation.BackFacing;
	}
	
	public override void Drop ()
	{
		base.Drop ();
		switch (CurrentPasteState)
		{
			case ToothPasteState.ToothPasteStateUntouched:
				CurrentOrientation = BrushOrientation.DefaultToothpaste;
				break;
			case ToothPasteState.ToothPasteStateTouched:
				CurrentOrientation = BrushOrientation.DefaultHalfPaste;
				break;
			case ToothPasteState.ToothPasteStateFinished:
				CurrentOrientation = BrushOrientation.DefaultNoToothpaste;
				break;
		}
	}
	
	// SUD ------------------------------------------------------------
	public void Sud()
	{
		// Each channel is a 0-255 value divided by 255; the Color converts to Color32 on
		// assignment.
		Color32 BubbleColor = new Color(197.0f / 255.0f, 249.0f / 255.0f, 251.0f / 255.0f);	//197, 249, 251
		// The brush needs a child named Bounds; bubbles appear at random points in its box, with
		// speed from CurrentTouch's movement.
		var bounds_gameobject = transform.Find("Bounds").gameObject;
		mBubbleManager.SpawnNewBubbles(CurrentTouch, BubbleColor, bounds_gameobject);
	}
	
	// MonoBehavior methods -------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	void Start ()
	{
		ShouldSink = false;
		BobAmplitude = 5.0f;
		RockAmplitude = 1.0f;
		CurrentOrientation = BrushOrientation.DefaultToothpaste;
		
		CurrentState = States.Reveal;
		// Runs after the orientation is set, configuring size, scale and type before the pool is
		// built from them.
		InitBubbleManager();
	}
	
	protected override void UpdateDrag()
	{
		if (CurrentTouch == null) return;
		
		if (CurrentTouch.IsCancelledOrEnded)
		{
			// An ended or cancelled touch releases the brush to the delegate and stops the drag.
			Delegate.OnActivityItemRelease(this);
			CurrentTouch = null;
		}
		else
		{
			// The cast requires Delegate to implement IToothBrushDelegate; it receives the Bounds
			// child's renderer box each frame.
			var enclosure = this.transform.Find("Bounds").gameObject;
			((IToothBrushDelegate)Delegate).OnBrushMove(CurrentTouch, enclosure.GetComponent<Renderer>().bounds);
			StepPositionToward(TouchToWorldPosition(CurrentTouch), DRAG_EASING);
			Transform.position = ClampedDragPosition(Transform.position);
		}
	}
	
	protected override void UpdateDrop()
	{
		// Below the stash line the brush is stashed, plays the sink sound at quarter volume and
		// skips the rest of this frame.
		bool is_stashed = (Transform.position.y < StashedPosition.y);
		
		if (is_stashed)
		{
			Stash();
			SoundPack.Play(ActivityItemSoundController.States.Sink, 0.25f);
			Delegate.OnActivityItemSank(this);
			return;
		}
		
		// Half the view's width; past it horizontally, the brush counts as having fallen off the
		// slime.
		float screenwidth = Camera.main.aspect * Camera.main.orthographicSize;
		bool is_dropped = (Mathf.Abs(Transform.position.x) > screenwidth);
		bool is_falling = (Transform.position.y > FloatPosition.y);
		
		// Above the float line it falls freely with no friction; at or below it the slime gravity
		// and friction apply instead.
		float friction = is_falling ? 1.0f : SLIME_FRICTION;
		Vector3 gravity = Vector3.down * ( is_falling ? GRAVITY : SLIME_GRAVITY);
		
		Velocity *= friction;
		Velocity += gravity;
		
		Vector3 new_position = Transform.position + Velocity;
		Vector3 position_delta = new_position - FloatPosition;
		// Example: with FloatPosition.y at 0 and a new y of -3, the delta is -3 and the brush has
		// landed.
		bool did_land = (position_delta.y <= 0);
		Transform.position = new_position;
		
		if (is_falling && did_land)
		{
			float volume = VelocityToVolume();
			SoundPack.Play(ActivityItemSoundController.States.Drop, volume);
			Delegate.OnActivityItemSplash(this);
			
			GameManager.Instance.Slime.Front.SplashItem(this);
			
			if (is_dropped || ShouldSink)  // fell off of slime or is not a floater
			{
				// Adding the negated delta lifts it exactly onto the float line with zero
				// velocity; since it is then not above the line, later frames use slime gravity
				// and friction.
				Transform.position += position_delta.y * Vector3.down;
				Velocity = Velocity * 0;
			}
			else  // not dropped, is a floater
			{
				CurrentState = States.Float;
				// Keeps the landing x but pins y and z to the float line.
				FloatPosition += ((Transform.position - FloatPosition).x * Vector3.right);
				Transform.position = FloatPosition;
				mBobT = 50;
			}
		}
		// Rocks on every frame at or below the float line, not only on impact.
		if (did_land) Rock();
		
		// Called every drop frame, including landing, but not on the frame the brush is stashed.
		Delegate.OnActivityItemDropping(this);
	}
	
	// Bubble Manager --------------------------------------------------------
	private void InitBubbleManager ()
	{
		mBubbleManager = gameObject.GetComponent<BubbleManager>();
		mBubbleManager.MaxBubbles = 100;
		mBubbleManager.MaxScaleSize = 4.0f;
		mBubbleManager.BubbleSet = BubbleManager.BubbleType.BubbleTypeCircle;
		mBubbleManager.CreateBubbleObjectPool();
	}

	// Helper Functions ----------------------------------------
	private string GetAnimatorName(BrushOrientation state)
	{
		// Returns null for any value the switch does not match.
		string animator = null;
		
		switch (state)
		{
			case BrushOrientation.DefaultToothpaste:
				animator = "Toothpaste";
				break;
			case BrushOrientation.DefaultNoToothpaste:
				animator = "NoToothpaste";
				break;
			case BrushOrientation.ThreeQuarterUp:
				animator = "ThreeQuarterUp";
				break;
			case BrushOrientation.ThreeQuarterDown:
				animator = "ThreeQuarterDown";
				break;
			case BrushOrientation.DefaultHalfPaste:
				animator = "HalfPaste";
				break;
			case BrushOrientation.BackFacing:
				animator = "Back";
				break;
		}
		return animator;
	}
}
