/*
 * Base behaviour for items that rise out of a stash, float and bob on the slime, can be dragged by
 * touch, and fall back when released. A state enum picks which update step runs each frame, and
 * subclasses override those steps and the lifecycle hooks. Movement is done by hand each frame
 * through Velocity and the transform, not by physics. Results go out through the
 * IActivityItemDelegate, and slime effects through GameManager's front slime.
 */
using SagoTouch;
using Touch = SagoTouch.Touch;
using UnityEngine;
using System.Collections.Generic;

public class ActivityItem : MonoBehaviour, ISplashSlime, IPullSlime
{
	//*******************************************************************************
	// Public Enums
	//*******************************************************************************
	public enum States
	{
		Stashed,
		Reveal,
		Float,
		Drag,
		Drop,
		Feed,
		Stamped,
	};
	
	//*******************************************************************************
	// Protected Const
	//*******************************************************************************
	protected const int BOB_PERIOD = 100;
	/// <summary>
	/// Frames per full rock cycle.
	/// </summary>
	protected const int ROCK_PERIOD = 175;
	/// <summary>
	/// Fraction of the remaining distance moved each frame by StepPositionToward.
	/// </summary>
	protected const float REVEAL_EASING = .2f;
	protected const float DRAG_EASING = .2f;
	/// <summary>
	/// Downward speed added each frame above the float line. The slime values apply at or below it.
	/// </summary>
	protected const float GRAVITY = 1.5f;
	protected const float SLIME_GRAVITY = .24f;
	/// <summary>
	/// Velocity is multiplied by this each frame while in the slime.
	/// </summary>
	protected const float SLIME_FRICTION = .9f;

	//*******************************************************************************
	// Private
	//*******************************************************************************
	private Camera mCamera;
	private States mCurrentState;
	private Renderer mRenderer;
	private List<System.Action> mStateUpdateActions;
	private List<Transform> mSlimeAnchorList;
	private Transform mSlimeAnchors;
	private Transform mTransform;

	//*******************************************************************************
	// Protected
	//*******************************************************************************
	protected int mBobT;
	protected int mRockT;

	//*******************************************************************************
	// Public Props
	//*******************************************************************************
	
	public virtual Bounds Bounds { get { return Renderer.bounds; } }
	public Camera Camera
	{
		get
		{
			mCamera = mCamera ? mCamera : Camera.main;
			return mCamera;
		}
	}
	
	public virtual Mesh CurrentMesh { get { return null; } }
	
	public States CurrentState
	{
		get
		{
			return mCurrentState;
		}
		protected set
		{
			mCurrentState = value;
			// Any state but Stashed turns the component on so Update runs; Stashed turns it off.
			enabled = value != States.Stashed;
		}
	}

	protected Touch CurrentTouch { get; set; }
	public IActivityItemDelegate Delegate { get; set; }
	/// <summary>
	/// The rest point for floating. Reveal sets it, and it is shifted sideways when a drop lands on
	/// screen.
	/// </summary>
	public Vector3 FloatPosition { get; set; }
	/// <summary>
	/// Captured in OnAwake from the starting position. Stash returns the item here, and falling
	/// below this y counts as sinking.
	/// </summary>
	public Vector3 StashedPosition { get; set; }

	private List<System.Action> StateUpdateActions
	{
		get
		{
			if (mStateUpdateActions == null)
			{
				// A null slot means no per-frame work, as for Stashed and Stamped.
				mStateUpdateActions = new List<System.Action>()
				{
					null,
					UpdateReveal,
					UpdateFloat,
					UpdateDrag,
					UpdateDrop,
					UpdateFeed,
					null // stamped
				};
			}
			return mStateUpdateActions;
		}
	}

	public List<Transform> SlimeAnchorList
	{
		get
		{
			if(mSlimeAnchorList == null)
			{
				mSlimeAnchorList = new List<Transform>();

				// Read once; anchors added later are not listed.
				foreach(Transform anchor in SlimeAnchors)
				{
					mSlimeAnchorList.Add(anchor);
				}
			}
			return mSlimeAnchorList;
		}
	}

	private Transform SlimeAnchors
	{
		get
		{
			if (!mSlimeAnchors)
			{
				// Found by name, or an empty one is created, so callers always get a container.
				mSlimeAnchors = Transform.Find("SlimeAnchors");

				if (!mSlimeAnchors)
				{
					mSlimeAnchors = new GameObject("SlimeAnchors").transform;
					mSlimeAnchors.parent = Transform;
				}
			}
			return mSlimeAnchors;
		}
	}

	public ActivityItemSoundController SoundPack { get; protected set; }
	
	public Renderer Renderer
	{
		get
		{
			mRenderer = mRenderer ? mRenderer : GetComponent<Renderer>();
			return mRenderer;
		}
	}
	
	//*******************************************************************************
	// Public Props
	//*******************************************************************************
	public float BobAmplitude = 10f;
	public float RockAmplitude = 5f;

	public ActivityItemSubmerged SubmergedItem { get; protected set; }
	
	public Transform Transform
	{
		get
		{
			mTransform = mTransform ? mTransform : transform;
			return mTransform;
		}
	}

	public Vector3 Velocity { get; set; }

	//*******************************************************************************
	// Public Methods
	//*******************************************************************************
	public virtual bool DetectTouch(Touch touch)
	{
		// The test uses the renderer's axis-aligned world bounds. The touch is placed at the
		// item's own z, so the depth check is made at that z.
		bool value = Renderer.bounds.Contains(TouchToWorldPosition(touch));
		return value;
	}
	
	public virtual void Drop()
	{
		CurrentState = States.Drop;
		GameManager.Instance.Slime.Front.StopPullSlime(this);
	}
	
	public virtual void Grab(Touch touch)
	{
		// Slime pulling starts only when the item is grabbed from Float; a grab from Drop skips
		// it.
		if (CurrentState == States.Float)
		{
			GameManager.Instance.Slime.Front.StartPullSlime(this);
		}

		SoundPack.Play(ActivityItemSoundController.States.Pickup);
		
		CurrentTouch = touch;
		CurrentState = States.Drag;
	}
	
	public virtual void Reveal(Vector3 targetPosition)
	{
		// Ignored unless the item is stashed, so revealing an item already in play changes
		// nothing.
		if (CurrentState == States.Stashed)
		{
			FloatPosition = targetPosition;
			CurrentState = States.Reveal;
			
			enabled = true;
			
			// Restarts the bob and rock phases.
			mBobT = 0;
			mRockT = 0;
		}
	}

	//*******************************************************************************
    // Unity Events
    //*******************************************************************************
	
	private void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
		CurrentState = States.Stashed;
		StashedPosition = Transform.position;
		SubmergedItem = CreateSubmergedItem();

		SlimeAnchors.gameObject.SetActive(false);
		SlimeAnchors.localPosition = Vector3.forward;

		SoundPack = CreateSoundPack();

		Stash();
	}
	
	private void Update()
	{
		System.Action action = StateUpdateActions[(int)CurrentState];

		// Nothing moves until a Delegate is set, because the update steps report through it.
		if(action != null && Delegate != null)
		{
			action();
		}
	}
	
	//*******************************************************************************
	// Protected Methods
	//*******************************************************************************
	
	protected virtual void UpdateReveal()
	{
		Rock();

		// Returns true on the frame the item snaps onto its float position.
		bool intoFloatState = StepPositionToward(FloatPosition, REVEAL_EASING);

		if(intoFloatState)
		{
			SoundPack.Play(ActivityItemSoundController.States.Appear);
			CurrentState = States.Float;
			Delegate.OnActivityItemAppear(this);
		}
	}
	
	protected virtual void UpdateFloat()
	{
		Bob();
		Rock();
	}
	
	protected virtual void UpdateDrag()
	{
		// The touch ended on an earlier frame, so this waits for the state to change.
		if (CurrentTouch == null)
            return;
		
		if (CurrentTouch.IsCancelledOrEnded)
		{
			// Clearing the touch makes the release get reported only once.
			Delegate.OnActivityItemRelease(this);
			CurrentTouch = null;
			return;
		}
		
		StepPositionToward(TouchToWorldPosition(CurrentTouch), DRAG_EASING);

		// Keeps the dragged item from going below the float line.
		Transform.position = ClampedDragPosition(Transform.position);
	}

	protected virtual void UpdateDrop()
	{
		bool rollback = Transform.position.y < StashedPosition.y;

		if(rollback)
		{
			Stash();
			SoundPack.Play(ActivityItemSoundController.States.Sink, 0.35f);
			Delegate.OnActivityItemSank(this);
			return;
		}

		bool floatToRest = Transform.position.y > FloatPosition.y;
		// orthographicSize times aspect is half the view width, measured from x = 0.
		float cameraWidth = Camera.main.aspect * Camera.main.orthographicSize;
		bool isOffScreen = Mathf.Abs(Transform.position.x) > cameraWidth;

		float frictionModifier = floatToRest ? 1f : SLIME_FRICTION;
		Vector3 gravity = Vector3.down * (floatToRest ? GRAVITY : SLIME_GRAVITY);

		Velocity = Velocity * frictionModifier;
		Velocity = Velocity + gravity;

		Vector3 targetPosition = Transform.position + Velocity;
		Vector3 vectorFromFloat = targetPosition - FloatPosition;
		// Unlike AccessoryItem, lying exactly on the line also counts as contact.
		bool contactWithFloatLine = vectorFromFloat.y <= 0;

		Transform.position = targetPosition;

		if(floatToRest && contactWithFloatLine)
		{
			float volume = VelocityToVolume();

			SoundPack.Play(ActivityItemSoundController.States.Drop, volume);
			
			Delegate.OnActivityItemSplash(this);
			
			//splash the monster pose
			GameManager.Instance.Slime.Front.SplashItem(this);
			
			// Off screen, the item is held on the float line with no speed and stays in Drop, so
			// from then on it sinks through the slime and is stashed. On screen, it settles into
			// Float.
			if(isOffScreen)
			{
				Transform.position += vectorFromFloat.y * Vector3.down;
				Velocity = Velocity * 0f;
			}
			else
			{
				CurrentState = States.Float;
				// Moves the rest point sideways to where the item landed, keeping its y and z.
				FloatPosition += (Transform.position - FloatPosition).x * Vector3.right;
				Transform.position = FloatPosition;
				// Starts the bob half a cycle in, where 1 - cos is 2. The next Bob therefore puts
				// the item about 2 x BobAmplitude (20 by default) below FloatPosition.
				mBobT = BOB_PERIOD/2;
			}
		}

		if(contactWithFloatLine)
		{
			Rock();
		}

		// Sent on every Drop frame except the one on which the item sinks.
		Delegate.OnActivityItemDropping(this);

	}
	
	protected virtual void UpdateFeed()
	{
		
	}
	
	//*******************************************************************************
	// Private Methods
	//*******************************************************************************
	
	protected virtual void Bob()
	{
        Vector3 dir = Vector3.down;
        // 1 - cos runs from 0 to 2, so the item only sits on or below FloatPosition: 0 at mBobT 0,
        // and 2 x BobAmplitude at mBobT 50.
        Vector3 bob = BobAmplitude * dir * (1f - Mathf.Cos(2 * Mathf.PI * (++mBobT) / BOB_PERIOD));

        Transform.position = FloatPosition + (bob);
	}	
	
	protected virtual void Rock()
	{
        Vector3 dir = Vector3.forward;
        // Tilts about z by up to RockAmplitude degrees each way, replacing any other rotation.
        Vector3 rock = RockAmplitude * dir *Mathf.Sin(2 * Mathf.PI * (++mRockT) / ROCK_PERIOD);
        Transform.localEulerAngles = rock;
	}	
	
	protected virtual bool StepPositionToward(Vector3 target, float easing)
	{
		Vector3 toward = target - Transform.position;
        // easing also serves as the snap distance. From 10 units away with .2, the steps are 2,
        // 1.6, 1.28, and so on until the item is within .2; then the last step lands exactly.
        bool withinEasingDistance = toward.magnitude <= easing;
        // Velocity keeps this frame's step, so a drop that follows a drag starts at that speed.
        Velocity = withinEasingDistance ? toward : easing * toward;
        Transform.position += Velocity;
		
        return withinEasingDistance;
	}
	
	protected virtual float PullPositionToward(Vector3 targetPosition, float strength, float damping)
	{
        Vector3 vec = targetPosition - Transform.position;
        Vector3 pulling = strength * vec.normalized;
        Velocity = Velocity + pulling;
        Velocity = Velocity * damping;
        Transform.position += Velocity;
		
		// Progress counts only along z, from StashedPosition.z to the target's z. For example,
		// stash z 0, target z 10 and item z 4 give 1 - 6/10 = 0.4.
		float percentToTarget = 1f - (vec.z / (targetPosition.z - StashedPosition.z));
		
		return Mathf.Clamp(percentToTarget, 0, 1);
	}
	
	protected virtual void UpdateScale(float startScale, float targetScale, float t)
	{
	    // Cosine ease: t of 0 gives startScale, t of 1 gives targetScale, and t of 0.5 gives the
	    // midpoint. For example, going from 1 to .66 passes .83.
	    float f = (0.5f * (startScale - targetScale) * (Mathf.Cos(Mathf.PI * t) - 1f)) + startScale;
	    Transform.localScale = f * Vector3.one;
	}
	
	protected virtual ActivityItemSubmerged CreateSubmergedItem()
	{
		// The first child with the component is reused; otherwise a prefab is loaded and given
		// one.
		foreach(Transform child in transform)
		{
			ActivityItemSubmerged childItem = child.gameObject.GetComponent<ActivityItemSubmerged>();

			if(childItem != null)
			{
				// Setting Item parents the submerged object to this item and resets its offset and
				// scale.
				childItem.Item = this;
				return childItem;
			}
		}

		ActivityItemSubmerged submergedItem = ((GameObject)Instantiate(Resources.Load("PersistentAssets/SubmergedItem",typeof(GameObject))) ).AddComponent<ActivityItemSubmerged>();
		submergedItem.Item = this;

		return submergedItem;
	}

	protected virtual ActivityItemSoundController CreateSoundPack()
	{
		foreach(Transform child in transform)
		{
			// A child's controller is used; with none among the children, a new sound pack is
			// created.
			ActivityItemSoundController childSoundPack = child.gameObject.GetComponent<ActivityItemSoundController>();

			if(childSoundPack != null)
			{
				return childSoundPack;
			}
		}

		var soundPackObject = Instantiate(Resources.Load("AudioAssets/Abstract/ActivityItemSounds")) as GameObject;
		ActivityItemSoundController soundPack = soundPackObject.GetComponent<ActivityItemSoundController>();
		// A newly made pack is parented to the item.
		soundPackObject.transform.parent = transform;
		return soundPack;
	}

	protected virtual void Stash()
	{
		Transform.position = StashedPosition;
		Transform.localScale = Vector3.one;
		CurrentState = States.Stashed;
		enabled = false;
	}
	
	protected virtual Vector3 ClampedDragPosition(Vector3 worldPoint)
	{
		Vector3 offset = FloatPosition - worldPoint;
		// Points below the float line are lifted to one unit above it: float y 0 and point y -5
		// give an offset of 5, a lift of 6, and a final y of 1. Points at or above the line are
		// unchanged.
		Vector3 up = Vector3.up * (offset.y > 0 ? (offset.y + 1) : 0);
		Vector3 clamped = worldPoint + up;
		
		return clamped;
	}
	
	protected Vector3 TouchToWorldPosition(Touch touch)
	{
		Vector3 point = Camera.ScreenToWorldPoint((Vector3)touch.Position);
		// Puts the point at the item's depth, so bounds tests and drag steps are made in the
		// item's plane.
		point.z = Transform.position.z;

		return point;
	}

	protected float VelocityToVolume()
	{
		float maxVelocity = 75f;
		// Not clamped: a speed of 75 gives .75, 100 gives 1, and faster speeds go above 1.
		float speedFraction = Velocity.magnitude / maxVelocity;
		float value = speedFraction * .75f;

		return value;
	}
}
