/*
 * Drives an accessory that rises from its stash, can be dragged, and is either stamped onto a
 * monster part or dropped back into the slime, where it sinks and is destroyed. It builds on
 * ActivityItem's per-state update loop: it overrides Grab and the reveal and drop steps, and adds
 * Stamp. Stamping records the MonsterPart and swaps the materials on the item and its submerged
 * copy; a later Grab undoes both. The item is its own sound-pack delegate, so the end of the sink
 * sound is what destroys it.
 */
using System.Collections.Generic;
using BelreVo;
using SagoTouch;
using Touch = SagoTouch.Touch;
using UnityEngine;


public class AccessoryItem : ActivityItem, IActivityItemSoundController
{
	//*******************************************************************************
	// Private Const
	//*******************************************************************************
	private const float ACCESSORY_SLIME_GRAVITY = .16f;

	//*******************************************************************************
	// Public
	//*******************************************************************************

	public Material StampedMaterial;
	public Material DefaultMaterial;

	//*******************************************************************************
	// Private
	//*******************************************************************************

	private MeshFilter mMeshFilter;
	/// <summary>
	/// This is the child named ContactPoints. If it is absent, an empty one is created under the
	/// item, so the getter does not return null.
	/// </summary>
	private Transform mContactPointContainer;
	/// <summary>
	/// Filled once, on the first read, from the container's children. Children added later are not
	/// listed.
	/// </summary>
	private List<Transform> mContactPoints;
	/// <summary>
	/// Lets the appear sound play only once per reveal. It is cleared when the item reaches its
	/// float position.
	/// </summary>
	private bool mAppearSoundDidPlay;

	//*******************************************************************************
	// Public Properties
	//*******************************************************************************
	public override Mesh CurrentMesh { get { return MeshFilter.sharedMesh; } }

	private MeshFilter MeshFilter
	{
		get
		{
			// Looks the component up once and caches it. Unity's bool test also looks it up again
			// if the cached one was destroyed.
			mMeshFilter = mMeshFilter ? mMeshFilter : GetComponent<MeshFilter>();
			return mMeshFilter;
		}
	}

	private MonsterPart Parent { get; set; }
	private Material UnstampedSubmergedItemMaterial { get; set; }

	private Transform ContactPointContainer
	{
		get
		{
			if (!mContactPointContainer)
			{
				mContactPointContainer = Transform.Find("ContactPoints");

				if (!mContactPointContainer)
				{
					mContactPointContainer = new GameObject("ContactPoints").transform;
					mContactPointContainer.parent = Transform;
				}
			}
			return mContactPointContainer;
		}
	}

	public List<Transform> ContactPoints
	{
		get
		{
			if (mContactPoints == null)
			{
				mContactPoints = new List<Transform>();

				foreach(Transform contactPoint in ContactPointContainer)
				{
					mContactPoints.Add(contactPoint);
				}
			}
			return mContactPoints;
		}
	}

	//*******************************************************************************
	// Public Methods
	//*******************************************************************************
	public override void Grab(Touch touch)
	{
		base.Grab(touch);

		if(Parent)
		{
			Parent.RemoveAccessoryItem(this);
			Parent = null;
		}

		// Keeps x and y but puts z back at the stash depth, undoing the z that Stamp set.
		Transform.position = (Vector3)(Vector2)Transform.position + StashedPosition.z * Vector3.forward;
		// A dragged accessory is shown at 1.15 times its size. Stamp and Stash later set their own
		// scale.
		Transform.localScale = Vector3.one * 1.15f;
		Renderer.material = DefaultMaterial;

		// Restores the material captured in OnAwake, undoing the part material that Stamp copied
		// on.
		SubmergedItem.Renderer.material = UnstampedSubmergedItemMaterial;

		Transform.localEulerAngles = Vector3.zero;
	}

	public void Stamp(GameObject part, float z)
	{
		SoundPack.Play(ActivityItemSoundController.States.Stamp);
		GameManager.Instance.Slime.Front.StopPullSlime(this);

		Renderer.material = StampedMaterial;

		MonsterPart monsterPart = part.GetComponent<MonsterPart>();

		if(monsterPart)
		{
			Parent = monsterPart;
			Parent.AddAccessoryItem(this);

			if(monsterPart.SubmergedPart != null)
			{
				// The submerged copy takes the part's submerged material, so it matches the part
				// it sits on.
				SubmergedItem.Renderer.material = monsterPart.SubmergedPart.Renderer.sharedMaterial;
			}
		}

		Transform.position = (Vector3)(Vector2)Transform.position + z * Vector3.forward;
		// x and y are divided by the part's x scale and z is 1. For example, a part scaled 2 gives
		// (0.5, 0.5, 1).
		Transform.localScale = (Vector3)(Vector2.one / part.transform.localScale.x) + Vector3.forward;

		// Stamped has no update action in ActivityItem, so the item stays still until it is
		// grabbed again.
		CurrentState = States.Stamped;
	}

    /// <summary>
    /// One-shot flags read by UpdateDrop. Both are cleared after the next sink.
    /// </summary>
    public bool LimitSounds { get; set; }
    public bool MuteSounds { get; set; }

	//*******************************************************************************
	// Protected
	//*******************************************************************************

	protected override void OnAwake()
	{
		// Must run first: it creates SubmergedItem and SoundPack, which the lines below use.
		base.OnAwake();
		// Lets OnSoundComplete hear when the sink sound ends.
		SoundPack.Delegate = this;
		ContactPointContainer.gameObject.SetActive(false);
		ContactPointContainer.localPosition = Vector3.zero;

		UnstampedSubmergedItemMaterial = SubmergedItem.Renderer.sharedMaterial;
	}

    private void Start(){
        LimitSounds = false;
        MuteSounds = false;

        // Start runs after Awake, so this replaces the Stashed state set there and turns the
        // component back on, letting UpdateReveal run.
        CurrentState = States.Reveal;
    }

	protected override void UpdateReveal()
	{
		Rock();

		bool intoFloatState = StepPositionToward(FloatPosition, REVEAL_EASING);

		Vector3 shortestPath = Transform.position - FloatPosition;
		const float MAGNITUDE_OFFSET = 20.0f;

		// Unlike the base class, the appear sound starts once the item is within 20 units of its
		// float position, before it arrives.
		if(Mathf.Abs(shortestPath.magnitude) < MAGNITUDE_OFFSET && !mAppearSoundDidPlay)
		{
			SoundPack.Play(ActivityItemSoundController.States.Appear);
			mAppearSoundDidPlay = true;
		}

		if(intoFloatState)
		{
			CurrentState = States.Float;
			Delegate.OnActivityItemAppear(this);
            mAppearSoundDidPlay = false;
		}
	}

	protected override void UpdateDrop()
	{
		bool rollback = Transform.position.y < StashedPosition.y;
        // orthographicSize times aspect is half the view width, so the off-screen test treats the
        // view as centred on x = 0.
        float cameraWidth =  Camera.main.aspect * Camera.main.orthographicSize;
        bool isOffScreen = Mathf.Abs(Transform.position.x) > cameraWidth;
            

		if(rollback && CurrentState != States.Stashed)
		{
			if (!LimitSounds || !isOffScreen)
            {
                if(!MuteSounds)
                {
		            SoundPack.Play(ActivityItemSoundController.States.Sink, 0.35f);
                }
            }
            // With no sink sound, no OnSoundComplete comes to destroy the item, so it goes now.
            if ((LimitSounds && isOffScreen) || MuteSounds)
            {
                Destroy(gameObject);
            }

            LimitSounds = false;
            MuteSounds = false;

			// The sink sound must start before the item is destroyed: OnSoundComplete destroys the
			// item when that sound ends, else it is destroyed at the end of this frame.
			Stash();
			Delegate.OnActivityItemSank(this);

			return;
		}

		// Above the float line the item falls under full GRAVITY with no friction. At or below it,
		// slime friction and the lighter accessory gravity apply.
		bool floatToRest = Transform.position.y > FloatPosition.y;

		float frictionModifier = floatToRest ? 1f : SLIME_FRICTION;
		Vector3 gravity = Vector3.down * (floatToRest ? GRAVITY : ACCESSORY_SLIME_GRAVITY);

		Velocity = Velocity * frictionModifier;
		Velocity = Velocity + gravity;

		Vector3 targetPosition = Transform.position + Velocity;
		Vector3 vectorFromFloat = targetPosition - FloatPosition;
		bool contactWithFloatLine = vectorFromFloat.y < 0;

		Transform.position = targetPosition;

		// Landing is the first frame on which the fall crosses the float line from above.
		if(floatToRest && contactWithFloatLine)
		{
			float volume = VelocityToVolume();

	        if (!LimitSounds || !isOffScreen) 
            {
		        SoundPack.Play(ActivityItemSoundController.States.Drop, volume);
            }

			Delegate.OnActivityItemSplash(this);

			//splash the monster pose
			GameManager.Instance.Slime.Front.SplashItem(this);
			
			// vectorFromFloat.y is negative here, so this lifts the item back onto the line: a
			// target y of -3 against a float y of 0 moves it up 3. Unlike the base class, the
			// state stays Drop, so from the next frame the item sinks slowly until it is stashed.
			Transform.position += vectorFromFloat.y * Vector3.down;
			Velocity = Velocity * 0f;
		}

		if(contactWithFloatLine)
		{
			Rock();
		}
	}

    // IActivityItemSoundController
    public void OnSoundComplete(ActivityItemSoundController.States state)
    {
        // Only the end of the sink sound destroys the item; other sounds are ignored.
        if(state == ActivityItemSoundController.States.Sink)
        {
            Destroy(gameObject);
        }
    }
}
