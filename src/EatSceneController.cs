/*
 * Runs the feeding scene: food items come out of a stash one at a time, the player drags each one
 * into the monster's mouth, and after three items are eaten the monster burps and the game loads
 * BrushScene. Touches pass through OnTouchBegan, OnTouchMoved and OnTouchEnded to food grabbing,
 * face-part dragging or slime trails. The food item and the monster animator call back into this
 * class, and its state-completion handlers start the next animation or reveal the next item.
 * Update drives random idle sounds and slime bubbles, and Disable detaches every callback before
 * the scene leaves.
 */
using System.Collections.Generic;
using BelreVo;
using SagoNavigation;
using SagoTouch;
using Touch = SagoTouch.Touch;
using UnityEngine;

public class EatSceneController : SceneController, ISingleTouchObserver, IMonsterAnimatorDelegate,
    IMonsterAssetLoaderDelegate, IMonsterFacePartDraggerDelegate,
    IActivityItemDelegate, IFoodItemDelegate
{
    /// <summary>
    /// Number of items fed before the monster burps and the scene moves on; OnMonsterEatComplete
    /// compares m_NumItemsEaten against it.
    /// </summary>
    const int MAX_FOODS = 3;

    const int SLIME_WAIT_MIN = 5;                   // seconds
    const int SLIME_WAIT_MAX = 8;                   // seconds
    const int IDLE_AUDIO_TIMER_WAIT_MIN = 4;        // seconds
    const int IDLE_AUDIO_TIMER_WAIT_MAX = 6;        // seconds
    const float EAT_TOUCH_SCALE = 1.05f;            // scale of food when its being touched
    /// <summary>
    /// Compared with touch.DistanceMovedInPixels, so the unit is screen pixels; a touch that moves
    /// 20 pixels or less never grabs the food.
    /// </summary>
    const float MIN_DIST_FOR_EAT = 20;              // touchmoved distance for initiating eat

    FoodItemStash FoodStash { get; set; }
    /// <summary>
    /// The one item currently out of the stash; every touch, drop and feed step acts on it, and
    /// RevealFood replaces it only when it is null or back in the Stashed state.
    /// </summary>
    FoodItem FoodItem { get; set; }
    Transform FoodBitInner { get; set; }
    Transform FoodBitOuter { get; set; }
    Monster Monster { get; set; }
    /// <summary>
    /// Counts successful feeds and is incremented in FeedFood; once it reaches MAX_FOODS, the next
    /// eat completion plays the burp instead of revealing food.
    /// </summary>
    int m_NumItemsEaten;
    /// <summary>
    /// Counts frames, not seconds: UpdateSlimeEvents adds one per Update and resets it after each
    /// idle bubble.
    /// </summary>
    float SlimeTimer { get; set; }

    MonsterFoodTracker MonsterFoodTracker { get; set; }
    SlimeBubbleManager m_SlimeBubbleManager;
    /// <summary>
    /// Fetched lazily from this GameObject and then cached, so the touch handlers and Disable can
    /// use it without a lookup in Start.
    /// </summary>
    SlimeBubbleManager SlimeBubbleManager { get { m_SlimeBubbleManager = m_SlimeBubbleManager ?? GetComponent<SlimeBubbleManager>() ; return m_SlimeBubbleManager; } }
    Dictionary<Touch, FoodItem> m_FoodByTouch;
    /// <summary>
    /// Maps touches that began on the current food item to that item; only DropFood clears it, and
    /// OnTouchMoved uses it to ignore touches that started elsewhere.
    /// </summary>
    Dictionary<Touch, FoodItem> FoodByTouch { get { m_FoodByTouch = m_FoodByTouch ?? new Dictionary<Touch,FoodItem>(); return m_FoodByTouch; } }

    /// <summary>
    /// Each trigger frame holds the value LoadAudioClip returned for that clip; OnMonsterPartFrame
    /// plays the sound when the head part reaches exactly this frame in the matching state.
    /// </summary>
    float m_EatIntroAudioTriggerFrame;
    float m_EatDroppedFoodAudioTriggerFrame;
    float m_EatBurpAudioTriggerFrame;
    float m_EatChewAudioTriggerFrame;

    void Start ()
    {
        // HALLOWEEN SUPPORT
        if(GameManager.Instance.IsHalloweenMode == true)
        {
            Halloween.Halloweenify(gameObject);
        }

        // monster

        Monster = GameManager.Instance.Monster;
        // Registers for animator, asset loader and face-part dragger callbacks; Disable undoes
        // each of these registrations.
        Monster.Animator.AddDelegate(this);
        Monster.AssetLoader.Delegate = this;
        Monster.FacePartDragger.Delegate = this;
        Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.Idle;
        Monster.Head.SubmergedPart.FalloffMode = MonsterPartSubmerged.FalloffModes.Normal;
        // Jumps to frame 0 of the anticipation state so the monster starts out standing by, which
        // ShouldRevealNextFoodItem treats as ready for new food.
        Monster.Animator.Jump(Monster.States.EatAnticipateIn, 0);
        Monster.AssetLoader.RequiredAssetGroups = new List<MonsterAssetLoader.AssetGroups>() { MonsterAssetLoader.AssetGroups.Eat, MonsterAssetLoader.AssetGroups.Brush };
        // The tracker is added at runtime and given the monster; the food callbacks below set and
        // clear its FoodItem.
        MonsterFoodTracker = gameObject.AddComponent<MonsterFoodTracker>();
        MonsterFoodTracker.Monster = Monster;
        Monster.AudioController.IdleAudioTimer = 0;
        m_NumItemsEaten = 0;

        // food

        FoodStash = Transform.Find("FoodStash").gameObject.AddComponent<FoodItemStash>();
        // The food bits must exist before the first feed, because PlayMonsterEat colours and
        // animates them.
        AddFoodBits();
        // FoodItem is still null here, so RevealFood takes the first item from the stash and
        // registers this controller as its delegate.
        RevealFood();

        // first item animates in, the rest are just preloaded

        Monster.AudioController.LoadAudioClip(MonsterAudioController.States.ItemAppear);
        Monster.AudioController.Play(MonsterAudioController.States.ItemAppear);

        // touch

        TouchDispatcher.Instance.Add(this);
    }



	void Update()
	{
        // Both helpers count Update calls, so their waits are measured in frames.
        UpdateIdleSounds();
        UpdateSlimeEvents();
	}

    public override void OnSceneWillTransitionOut(SceneController sceneController, SceneTransition transition)
    {
        Disable();
    }

    public override void OnWillBeDestroyed()
    {
        Cleanup();
    }

    void Disable()
    {
        TouchDispatcher.Instance.Remove(this);
        Monster.Animator.RemoveDelegate(this);

        // Each delegate is cleared only if it still points here, so a delegate that another owner
        // has already installed is kept.
        if (Monster.AssetLoader.Delegate == this)
        {
            Monster.AssetLoader.Delegate = null;
        }

        if (Monster.FacePartDragger.Delegate == this)
        {
            Monster.FacePartDragger.Delegate = null;
        }

        // The tracker and bubble manager stop updating but stay attached.
        MonsterFoodTracker.enabled = false;
        SlimeBubbleManager.enabled = false;
    }

    void Cleanup()
    {
        // Runs on destruction; the delegates were already released in Disable, so only the food
        // item is switched off here.
        FoodItem.enabled = false;
    }

    // single touch

    public bool OnTouchBegan(Touch touch)
    {
        // grab food
        if (FoodItem)
        {
            // DetectTouch decides whether the touch hit the food; a hit claims the touch and skips
            // face parts and slime.
            bool touchIsValidForItem = FoodItem.DetectTouch(touch);
            if(touchIsValidForItem)
            {
                // Guards against adding the same touch twice, which Dictionary.Add would reject
                // with an exception.
                if(FoodByTouch.ContainsKey(touch) == false)
                {
                    FoodByTouch.Add(touch, FoodItem);
                }

                FoodItem.Transform.localScale *= EAT_TOUCH_SCALE;

                return true;
            }
        }

        // grab face part
        bool gotFacePart = Monster.FacePartDragger.DetectTouch(touch);
        if (gotFacePart)
        {
            return true;
        }

        // start a slime trail that will turn into a bubble on touch end
        SlimeBubbleManager.OnTouchBegan(touch);

        // The touch is claimed with true whether it hit the food, a face part or started a slime
        // trail.
        return true;
    }

    public void OnTouchMoved(Touch touch)
    {
        FoodItem correspondingFoodItem = null;
        FoodByTouch.TryGetValue(touch, out correspondingFoodItem);

        bool touchIsValidForItem = correspondingFoodItem != null;
        // Grabbing waits until the touch has moved past MIN_DIST_FOR_EAT while the item is still
        // floating; a touch that began on the food and has moved 25 pixels grabs it, while one
        // that moved 15 does nothing yet.
        bool needsToGrabFood = touch.DistanceMovedInPixels > MIN_DIST_FOR_EAT &&
                               FoodItem.CurrentState == ActivityItem.States.Float;

        if(touchIsValidForItem && needsToGrabFood)
        {
            GrabFood(touch);
        }

        // Slime trails receive every moved touch, including touches that are tracking food.
        SlimeBubbleManager.OnTouchMoved(touch);
    }

    public void OnTouchEnded(Touch touch)
    {
        // restore food scale
        FoodItem.Transform.localScale = Vector3.one;

        // The scale is set back to one rather than divided by EAT_TOUCH_SCALE, so repeated touches
        // never compound the enlargement.
        SlimeBubbleManager.OnTouchEnded(touch);
    }

    public void OnTouchCancelled(Touch touch)
    {
        // A cancelled touch is handled as an ended one, so the scale and the slime trail are
        // restored the same way.
        OnTouchEnded(touch);
    }

    // monster animator delegates

    public void OnMonsterPartFrame(MonsterPart part)
    {
        // Only the head part triggers sounds, so each clip starts once per pass instead of once
        // for every animated part.
        switch (part.CurrentState)
        {
            case Monster.States.EatIntro:
                if (part.Id == Monster.Parts.Head && m_EatIntroAudioTriggerFrame == part.CurrentFrame)
                {
                    Monster.AudioController.Play(MonsterAudioController.States.EatIntro);
                }
                break;

            case Monster.States.EatDroppedFood:
                if (part.Id == Monster.Parts.Head && m_EatDroppedFoodAudioTriggerFrame == part.CurrentFrame)
                {
                    Monster.AudioController.Play(MonsterAudioController.States.EatDroppedFood);
                }
                break;

            case Monster.States.EatBurp:
            {
                if (part.Id == Monster.Parts.Head && m_EatBurpAudioTriggerFrame == part.CurrentFrame)
                {
                    Monster.AudioController.Play(MonsterAudioController.States.EatBurp, 1.5f);
                }
            }
                break;

            case Monster.States.Eat:
            {
                if(part.Id == Monster.Parts.Head && m_EatChewAudioTriggerFrame == part.CurrentFrame)
                {
                    // The chew sound depends on the mouth type and matches the clip that
                    // PlayMonsterEat loaded.
                    MonsterAudioController.States audioEatState = GetAudioEatStateForMouth();
                    Monster.AudioController.Play(audioEatState);
                }
            }
                break;

            default:
                break;
        }
    }

    public void OnMonsterStateComplete(Monster monster)
    {
        // Each finished state starts the next step: intro and dropped food end in blinking eyes,
        // anticipation moves into its loop, eating leads to the next item or the burp, and the
        // burp leaves the scene.
        switch (monster.Animator.CurrentState)
        {
            case Monster.States.EatIntro:
                PlayBlinkingEyes();
                break;

            case Monster.States.EatAnticipateIn:
                PlayMonsterAnticipateLoop();
                break;

            case Monster.States.EatBurp:
                OnMonsterBurpComplete();
                break;

            case Monster.States.EatDroppedFood:
                PlayBlinkingEyes();
                // The reveal may still wait here if the dropped item has not sunk back into the
                // stash yet; OnActivityItemSank tries again later.
                RevealFoodIfReady();
                break;

            case Monster.States.Eat:
                OnMonsterEatComplete();
                break;

            default:
                break;
        }
    }

    // monster asset loader delegates

    public void OnMonsterLoadQueueEmpty(MonsterAssetLoader loader)
    {
    }

    public void OnMonsterLoadQueueRefreshed(MonsterAssetLoader loader)
    {
    }

    // activity item delegates

    public void OnActivityItemAppear(ActivityItem item)
    {
        // The item has finished animating in, so the monster plays its intro and the tracker
        // starts following the item.
        PlayMonsterIntro();
        MonsterFoodTracker.FoodItem = FoodItem;
    }

    public void OnActivityItemRelease(ActivityItem item)
    {
        // Releasing the food drops it; OnActivityItemDropping decides later whether it gets eaten.
        DropFood();
    }

    public void OnActivityItemDropping(ActivityItem item)
    {
        MonsterMouth mouth = Monster.Mouth;

        Bounds bounds = mouth.Bounds;
        // The bounds are flattened to the x-y plane, so a depth difference between mouth and food
        // does not affect the hit test.
        bounds.center = (Vector2)bounds.center;
        // A mouth with zero-size bounds falls back to a 300 by 200 box centred on the mouth's
        // position.
        if (bounds.extents.sqrMagnitude == 0)
        {
            bounds.center = (Vector2)mouth.Transform.position;
            bounds.size = 300 * Vector3.right + 200 * Vector3.up;
        }

        Vector3 center = (Vector2)item.Transform.position;
        // Feeding needs the item inside the mouth box and a speed below 40, compared as squares:
        // velocity (30, 20) gives 1300 < 1600 and is eaten, while (30, 30) gives 1800 and is not.
        bool shouldConsumeItem = FoodItem.Velocity.sqrMagnitude < 40 * 40 && bounds.Contains(center);
        if (shouldConsumeItem)
        {
            FeedFood();
        }
    }

    public void OnActivityItemSank(ActivityItem item)
    {
        // The sunk item is no longer tracked; the next item appears only if the monster has also
        // finished its dropped-food reaction.
        MonsterFoodTracker.FoodItem = null;
        RevealFoodIfReady();
    }

    public void OnActivityItemSplash(ActivityItem item)
    {
        // The splashed item is tracked again while the dropped-food animation plays.
        MonsterFoodTracker.FoodItem = (FoodItem)item;
        PlayMonsterDroppedFood();
    }

    // food item delegates

    public void OnFoodEaten(FoodItem item)
    {
        MonsterFoodTracker.FoodItem = null;
    }

    // private

    void DropFood()
    {
        // Clearing every mapping means no later move can grab the item again until a new touch
        // begins on it.
        FoodByTouch.Clear();
        FoodItem.Drop();
    }

    void GrabFood(Touch touch)
    {
        FoodItem.Grab(touch);
        MonsterFoodTracker.FoodItem = FoodItem;
        PlayMonsterAnticipate();
    }

    void FeedFood()
    {
        // Counted before the eat animation starts, so OnMonsterEatComplete already sees this item
        // included.
        m_NumItemsEaten++;

        PlayMonsterEat();
        StainMonsterTeeth();
        // The item is given the mouth transform as its destination.
        FoodItem.Feed(Monster.GetPart(Monster.Parts.Mouth).Transform);
    }

    void RevealFood()
    {
        // A new item is taken only when there is none or the current one is back in the stash, so
        // calling this while food is out does nothing.
        if (null == FoodItem || FoodItem.CurrentState == ActivityItem.States.Stashed)
        {
            FoodItem = FoodStash.RevealNextItem();
            FoodItem.Delegate = this;
        }
    }

    void RevealFoodIfReady()
    {
        if (ShouldRevealNextFoodItem())
        {
            RevealFood();
        }
    }

    bool ShouldRevealNextFoodItem()
    {
        // Both conditions must hold: the item is stashed or absent, and the monster is either
        // waiting in an anticipation state or on the last head frame of its dropped-food
        // animation. The last-frame check lets the call from the EatDroppedFood completion handler
        // succeed, while a sink that happens mid-animation waits for that handler.
        bool isFoodStashedInFoodStash = FoodItem == null || FoodItem.CurrentState == ActivityItem.States.Stashed;
        bool isMonsterStandingBy = Monster.Animator.CurrentState == Monster.States.EatAnticipateIn || Monster.Animator.CurrentState == Monster.States.EatAnticipateLoop;
        bool isMonsterDonePuttingDownOldFood = (Monster.Animator.CurrentState == Monster.States.EatDroppedFood && Monster.Head.IsOnLastFrame) || isMonsterStandingBy;

        return isFoodStashedInFoodStash && isMonsterDonePuttingDownOldFood;
    }

    void OnMonsterBurpComplete()
    {
        // adding a little transition delay so that the monster has a chance to close his mouth

        GameManager.Instance.GoToScene("BrushScene", 0.25f);
    }

    void OnMonsterEatComplete()
    {
        // With MAX_FOODS at 3, the completions after the first and second feed reveal another
        // item; the third removes the food bits and plays the burp.
        if (m_NumItemsEaten < MAX_FOODS)
        {
            Monster.AudioController.LoadAudioClip(MonsterAudioController.States.ItemAppear);
            Monster.AudioController.Play(MonsterAudioController.States.ItemAppear);
            RevealFood();
        }
        else
        {
            RemoveFoodBits();
            PlayMonsterBurp();
        }
    }

    // monster animation

    void PlayMonsterIntro()
    {
        // The returned frame is stored so OnMonsterPartFrame can start the intro sound in sync
        // with the head.
        m_EatIntroAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.EatIntro);
        Monster.Animator.Play(Monster.States.EatIntro);
    }

    void PlayMonsterAnticipate()
    {
        Monster.AudioController.LoadAudioClip(MonsterAudioController.States.AccessoriesSelectItem);
        Monster.AudioController.Play(MonsterAudioController.States.AccessoriesSelectItem);
        Monster.Animator.Play(Monster.States.EatAnticipateIn);
        // Grabbing food makes the head excited during the anticipation animation; the dropped-food
        // and eat paths set it back to Idle.
        Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.Excited;
    }

    void PlayMonsterAnticipateLoop()
    {
        Monster.Animator.Play(Monster.States.EatAnticipateLoop);
    }

    void PlayMonsterDroppedFood()
    {
        var state = Monster.Animator.CurrentState;
        // The dropped-food reaction plays only from an anticipation state; in any other state,
        // such as the intro, the splash changes no animation.
        bool alreadyAnticipatingFood = state == Monster.States.EatAnticipateIn || state == Monster.States.EatAnticipateLoop;

        if (alreadyAnticipatingFood)
        {
            m_EatDroppedFoodAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.EatDroppedFood);
            Monster.Animator.Play(Monster.States.EatDroppedFood);
            Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.Idle;
        }
    }

    void PlayMonsterEat()
    {
        //get the audio state for the current mouth type:
        MonsterAudioController.States audioState = GetAudioEatStateForMouth();
        m_EatChewAudioTriggerFrame = Monster.AudioController.LoadAudioClip(audioState);

        // The bits take the colour of the item being eaten before their mesh animations start.
        SetFoodBitsColor();
        FoodBitInner.GetComponent<SagoEngine.MeshAnimator>().Play();
        FoodBitOuter.GetComponent<SagoEngine.MeshAnimator>().Play();
        Monster.Animator.Play(Monster.States.Eat);
        Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.Idle;
    }

    void PlayMonsterBurp()
    {
        m_EatBurpAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.EatBurp);
        Monster.Animator.Play(Monster.States.EatBurp);
    }

    void StainMonsterTeeth()
    {
        MonsterMouth mouth = Monster.Mouth;
        // Every item eaten moves both rows of teeth one colour state further.
        mouth.TeethLower.StepTargetColorState(1);
        mouth.TeethUpper.StepTargetColorState(1);
    }

    void AddFoodBits()
    {
        MonsterMouth mouth = Monster.Mouth;

        // food bits

        GameObject foodBits = Instantiate(Resources.Load("PersistentAssets/FoodBits/FoodBitsMouth" + mouth.TypeIndex)) as GameObject;
        foodBits.transform.parent = mouth.TeethLower.Transform;
        foodBits.transform.localPosition = Vector3.zero;
        foodBits.transform.localEulerAngles = Vector3.zero;
        foodBits.transform.localScale = Vector3.one;

        FoodBitInner = foodBits.transform.Find("Inner");
        // Inner sits one unit forward along z from the bits root, and Outer one unit back.
        FoodBitInner.transform.localPosition = Vector3.forward;

        FoodBitOuter = foodBits.transform.Find("Outer");
        FoodBitOuter.transform.localPosition = Vector3.back;
    }

    void RemoveFoodBits()
    {
        // Inner's parent is the instantiated bits root, so destroying it removes both Inner and
        // Outer.
        var foodBits = FoodBitInner.transform.parent.gameObject;
        DestroyObject(foodBits);
    }

    void SetFoodBitsColor()
    {
        FoodBitInner.gameObject.GetComponent<Renderer>().material.color = FoodItem.FoodColor;
        FoodBitOuter.gameObject.GetComponent<Renderer>().material.color = FoodItem.FoodColor;
    }

    public bool FacePartDraggerCanAnimateMonster(MonsterFacePartDragger facePartDragger)
    {
        return true;
    }

    public bool FacePartDraggerCanSetLookTarget(MonsterFacePartDragger facePartDragger)
    {
        // Returns false only while the tracked item is being dragged, so the dragger does not set
        // the look target during that time.
        return MonsterFoodTracker.FoodItem == null || MonsterFoodTracker.FoodItem.CurrentState != ActivityItem.States.Drag;
    }

    public void FacePartDraggerDidGrabPart(MonsterFacePartDragger facePartDragger, MonsterFacePart part)
    {
    }

    public void FacePartDraggerDidRemovePart(MonsterFacePartDragger facePartDragger, MonsterFacePart part)
    {
        // Swapping the mouth stops the old bits' animations and builds new bits for the new mouth,
        // which replaces the references in FoodBitInner and FoodBitOuter.
        if (part.Id == Monster.Parts.Mouth)
        {
            if (FoodBitInner)
            {
                FoodBitInner.GetComponent<SagoEngine.MeshAnimator>().Stop();
            }

            if (FoodBitOuter)
            {
                FoodBitOuter.GetComponent<SagoEngine.MeshAnimator>().Stop();
            }

            AddFoodBits();
        }
    }

    // random slime events

    void UpdateSlimeEvents()
    {
        SlimeTimer += 1;

        // Random.Range with ints excludes the maximum, so the +1 gives 5 to 8; the threshold is
        // drawn again every frame and multiplied by 60 to compare with the frame count, giving 300
        // to 480.
        int slimeTimeNext = Random.Range(SLIME_WAIT_MIN, SLIME_WAIT_MAX + 1);

        if (SlimeTimer > slimeTimeNext * 60)
        {
            SlimeBubbleManager.PlayIdle();

            SlimeTimer = 0;
        }
    }

    void UpdateIdleSounds()
    {
        // Guards the per-frame update in case Start has not yet assigned the monster.
        if(Monster == null)
        {
            return;
        }

        //sound event
        switch (Monster.Animator.CurrentState)
        {
            case Monster.States.EatIntro:
            case Monster.States.EatAnticipateLoop:
            case Monster.States.EatDroppedFood:
            {
                Monster.AudioController.IdleAudioTimer += 1;

                // In the waiting states the timer counts frames; the wait is drawn again every
                // frame from 4 to 6, which is 240 to 360 frames after multiplying by 60.
                int timeToIdle = Random.Range(IDLE_AUDIO_TIMER_WAIT_MIN, IDLE_AUDIO_TIMER_WAIT_MAX + 1);

                if (Monster.AudioController.IdleAudioTimer > timeToIdle * 60)
                {
                    float randomChance = Random.Range(0f, 1f);
                    // About 60 percent of expirations play a random sound, and the timer resets
                    // either way.
                    if(randomChance > 0.4f)
                    {
                        Monster.AudioController.LoadAudioClip(MonsterAudioController.States.RandomSound);
                        Monster.AudioController.Play(MonsterAudioController.States.RandomSound);
                    }

                    Monster.AudioController.IdleAudioTimer = 0;
                }

            }
                break;

            default:
            {
                // Any other state holds the timer at zero, so the wait starts fresh whenever the
                // monster enters a waiting state.
                Monster.AudioController.IdleAudioTimer = 0;
            }
                break;
        }
    }

    MonsterAudioController.States GetAudioEatStateForMouth()
    {
        int mouthType = Monster.CurrentMouthType();
        // Mouth types outside 1 to 6 keep this default and play the intro clip.
        MonsterAudioController.States audioState = MonsterAudioController.States.EatIntro;
        switch(mouthType)
        {
            case 1: audioState = MonsterAudioController.States.EatMouth1; break;
            case 2: audioState = MonsterAudioController.States.EatMouth2; break;
            case 3: audioState = MonsterAudioController.States.EatMouth3; break;
            case 4: audioState = MonsterAudioController.States.EatMouth4; break;
            case 5: audioState = MonsterAudioController.States.EatMouth5; break;
            case 6: audioState = MonsterAudioController.States.EatMouth6; break;
        }

        return audioState;

    }

    void PlayBlinkingEyes()
    {
        MonsterEye[] eyes = Monster.GetAllEyes();
        foreach (MonsterEye eye in eyes)
        {
            // Each eye is set to frame 0 of BrushingAwaitingBrushing.
            Monster.Animator.Play(eye, Monster.States.BrushingAwaitingBrushing, 0);
        }
    }
}
