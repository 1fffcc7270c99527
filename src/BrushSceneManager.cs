/*
 * Runs the toothbrushing scene: a brush is drawn from a stash, dragged over the monster, and its
 * contact with teeth, eyes, head and mouth drives the monster's animations, sounds and the fading
 * of tooth colour. Start wires this object in as delegate for the monster's animator, asset loader
 * and face-part dragger, and registers it for touches. Touches flow from OnTouchBegan/OnTouchMoved
 * into GrabBrush, then the brush reports each drag through OnBrushMove, which sets the brushing
 * flags that Update turns into cleaning time. Releasing the brush goes through DropBrush, and once
 * both rows are clean the reveal animation's completion moves on to the accessory scene.
 */
using UnityEngine;
using System;
using BelreVo;
using System.Collections.Generic;
using SagoTouch;
using SagoNavigation;
using Touch = SagoTouch.Touch;

public class BrushSceneManager : SceneController,
    ISingleTouchObserver,
    IMonsterAnimatorDelegate,
    IMonsterAssetLoaderDelegate,
    IMonsterFacePartDraggerDelegate,
    IActivityItemDelegate,
    IToothBrushDelegate
{
    #region Constants
    /// <summary>
    /// Seconds of brushing each row needs before the scene counts as done; also the base for the
    /// per-step colour thresholds in Update.
    /// </summary>
    const float SECONDS_UNTIL_CLEAN = 2f;
    const float NUM_BRUSHING_EYE_TICKS = 30f;
    /// <summary>
    /// A brush drag shorter than this between two touch positions stops both rows from counting as
    /// brushed.
    /// </summary>
    const float MIN_DIST_FOR_BRUSH = 20;
    /// <summary>
    /// Slime and idle-audio waits are whole numbers multiplied by 60 and compared with counters
    /// that grow by one per Update, so they are measured in frames.
    /// </summary>
    const int SLIME_WAIT_MIN = 5;
    const int SLIME_WAIT_MAX = 8;

    const int IDLE_AUDIO_TIMER_WAIT_MIN = 4;
    const int IDLE_AUDIO_TIMER_WAIT_MAX = 6;

    /// <summary>
    /// Applied multiplicatively on touch-down; OnTouchEnded restores the scale to Vector3.one
    /// rather than dividing it back.
    /// </summary>
    const float BRUSH_TOUCH_SCALE = 1.05f;
    #endregion

    #region Instance variables
    float mTimeSpentCleaningUpper, mTimeSpentCleaningLower;
    bool mIsBrushingTeethUpper, mIsBrushingTeethLower, mBrushingComplete;

    MonsterTeeth.ColorState mTeethUpperState, mTeethLowerState;
    float mTicksNotOnEye = 0f;
    SlimeBubbleManager mSlimeBubbleManager;

    /// <summary>
    /// Maps a touch that began on the brush to that brush, so OnTouchMoved only grabs with touches
    /// that started on it.
    /// </summary>
    Dictionary<Touch, ToothBrush> mBrushByTouch;

    /// <summary>
    /// Animation frame numbers returned by LoadAudioClip, at which OnMonsterPartFrame starts the
    /// matching mouth audio.
    /// </summary>
    float mBrushingIntroAudioTriggerFrame;
    float mBrushingRevealAudioTriggerFrame;

    #endregion

    #region Properties
    Monster Monster { get; set; }
    ToothBrush ToothBrush { get; set; }
    BrushItemStash BrushStash { get; set; }
    ShakePartController ShakeController { get; set; }
    MonsterItemAvoider MonsterAvoider { get; set; }
    GameObject Sparkles { get; set; }

    float SlimeTimer { get; set; }
    bool IsMonsterBeingBrushed { get; set; }

    SlimeBubbleManager SlimeBubbleMgr
    {
        get
        {
            // Looked up lazily on first use and cached afterwards.
            mSlimeBubbleManager = mSlimeBubbleManager == null ? gameObject.GetComponent<SlimeBubbleManager>() : mSlimeBubbleManager;
            return mSlimeBubbleManager;
        }
    }

    Dictionary<Touch, ToothBrush> BrushByTouch
    {
        get
        {
            mBrushByTouch = mBrushByTouch != null ? mBrushByTouch : new Dictionary<Touch, ToothBrush>();
            return mBrushByTouch;
        }
    }
    #endregion

    /// <summary>
    /// Must run before any touch or brush callback, since those dereference Monster, BrushStash,
    /// MonsterAvoider and ShakeController set up here.
    /// </summary>
    void Start()
    {
        if (GameManager.Instance.IsHalloweenMode) {
            Halloween.Halloweenify(gameObject);
        }

        Monster = GameManager.Instance.Monster;
        Monster.Animator.AddDelegate(this);
        Monster.AssetLoader.Delegate = this;
        Monster.FacePartDragger.Delegate = this;

        Monster.AudioController.IdleAudioTimer = 0;

        PlayMonsterIntro();
        Monster.AssetLoader.RequiredAssetGroups = new List<MonsterAssetLoader.AssetGroups> { MonsterAssetLoader.AssetGroups.Brush, MonsterAssetLoader.AssetGroups.Accessories };
        BrushStash = transform.Find("BrushStash").gameObject.AddComponent<BrushItemStash>();
        TouchDispatcher.Instance.Add(this, 0, true);
        MonsterAvoider = gameObject.AddComponent<MonsterItemAvoider>();
        MonsterAvoider.Monster = Monster;
        ShakeController = gameObject.AddComponent<ShakePartController>();
        ShakeController.MonsterPart = Monster.Head;
        mTimeSpentCleaningUpper = 0f;
        mTimeSpentCleaningLower = 0f;
        mIsBrushingTeethLower = false;
        mIsBrushingTeethUpper = false;
        mBrushingComplete = false;
        mTicksNotOnEye = 0f;

        mTeethUpperState = MonsterTeeth.ColorState.DarkBeige;
        mTeethLowerState = MonsterTeeth.ColorState.DarkBeige;

        var mouth = Monster.Mouth;

        var teethUpper = mouth.TeethUpper;
        teethUpper.ActiveColor = teethUpper.GetColorFromState(mTeethUpperState);
        teethUpper.TargetColorState = MonsterTeeth.ColorState.DarkBeige;

        var teethLower = mouth.TeethLower;
        teethLower.ActiveColor = teethUpper.GetColorFromState(mTeethUpperState);
        teethLower.TargetColorState = MonsterTeeth.ColorState.DarkBeige;

        // Comes last because it uses BrushStash and MonsterAvoider, created above.
        RevealBrush();
    }

    void Update()
    {
        // Update can run before Start has assigned Monster, so nothing happens until then.
        if (Monster == null) {
            return;
        }

        var teethUpper = Monster.Mouth.TeethUpper;
        var teethLower = Monster.Mouth.TeethLower;

        // Completion needs at least two seconds on each row; nothing in Update sets the flag back
        // to false, so it stays set once reached.
        if (mTimeSpentCleaningLower >= SECONDS_UNTIL_CLEAN && mTimeSpentCleaningUpper >= SECONDS_UNTIL_CLEAN) {
            mBrushingComplete = true;
        }

        if (mIsBrushingTeethUpper) {
            mTimeSpentCleaningUpper += Time.deltaTime;
            if (teethUpper.ActiveColor != Color.white) {
                // The threshold grows as the state index drops, and the time total is never reset,
                // so steps fire at rising cumulative times; e.g. with four colours and state 3,
                // the first step comes after 2/3 × 1 ≈ 0.67 s, the next (state 2) after 1.33 s,
                // then (state 1) after 2.0 s, until the colour is white.
                float timeToClean = SECONDS_UNTIL_CLEAN / 3f * (MonsterTeeth.Colors.Count - (int)mTeethUpperState);
                if (mTimeSpentCleaningUpper > timeToClean) {
                    teethUpper.StepTargetColorState(-1);
                    mTeethUpperState--;
                }
            }
        }

        if (mIsBrushingTeethLower) {
            mTimeSpentCleaningLower += Time.deltaTime;
            if (teethLower.ActiveColor != Color.white) {
                float timeToClean = SECONDS_UNTIL_CLEAN / 3f * (MonsterTeeth.Colors.Count - (int)mTeethLowerState);
                if (mTimeSpentCleaningLower > timeToClean) {
                    teethLower.StepTargetColorState(-1);
                    mTeethLowerState--;
                }
            }
        }

        UpdateSlimeEvents();
        UpdateIdleSounds();
    }

    #region Brushing/Catching methods

    void CleanTeeth()
    {

    }

    void RevealBrush()
    {
        if (!ToothBrush || ToothBrush.CurrentState == ActivityItem.States.Stashed) {
            ToothBrush = BrushStash.RevealNextItem();
            ToothBrush.Delegate = this;
            MonsterAvoider.Item = ToothBrush.gameObject;
            Monster.AudioController.LoadAudioClip(MonsterAudioController.States.ItemAppear);
            Monster.AudioController.Play(MonsterAudioController.States.ItemAppear);
        }
    }
    #endregion

    #region ISingleTouchObserver

    /// <summary>
    /// Tries the brush first, then draggable face parts, and only then passes the touch to the
    /// slime bubbles; it returns true in every case, so this observer claims every touch.
    /// </summary>
    public bool OnTouchBegan(Touch touch)
    {
        var detectedBrush = ToothBrush.DetectTouch(touch);
        if (detectedBrush) {
            // Guards against adding the same touch twice, which Dictionary.Add would reject with
            // an exception.
            if (!BrushByTouch.ContainsKey(touch)) {
                BrushByTouch.Add(touch, ToothBrush);
            }

            ToothBrush.Transform.localScale *= BRUSH_TOUCH_SCALE;
            return true;
        }

        var facePartDetected = Monster.FacePartDragger.DetectTouch(touch);

        if (facePartDetected) {
            return true;
        }

        SlimeBubbleMgr.OnTouchBegan(touch);

        return true;
    }

    public void OnTouchMoved(Touch touch)
    {
        ToothBrush brush = null;
        BrushByTouch.TryGetValue(touch, out brush);
        // Grabs only with a touch that began on the brush, has moved more than 5 pixels, and while
        // the brush is floating, so a tap or a second move after grabbing does not grab again.
        if (brush != null && touch.DistanceMovedInPixels > 5f && ToothBrush.CurrentState == ActivityItem.States.Float) {
            GrabBrush(touch);
        }

        SlimeBubbleMgr.OnTouchMoved(touch);
    }

    public void OnTouchEnded(Touch touch)
    {
        // Resets the brush scale on every touch end, including touches that never hit the brush.
        ToothBrush.Transform.localScale = Vector3.one;
        SlimeBubbleMgr.OnTouchEnded(touch);
    }

    public void OnTouchCancelled(Touch touch)
    {
        OnTouchEnded(touch);
    }

    #endregion

    #region IMonsterAnimatorDelegate
    /// <summary>
    /// Called per part and frame; the audio trigger frames were stored when the intro or reveal
    /// animation was started.
    /// </summary>
    public void OnMonsterPartFrame(MonsterPart part)
    {
        Monster.States state = part.CurrentState;
        switch (state) {
            case Monster.States.BrushingIntro:
            if (part.Id == Monster.Parts.Mouth && mBrushingIntroAudioTriggerFrame == part.CurrentFrame) {
                Monster.AudioController.Play(MonsterAudioController.States.BrushingIntro);
            }
            break;
            case Monster.States.BrushingLoop:
            // During the brushing loop each eye leaves the loop on its own at frame 2 and eases
            // back to idle.
            if (part.Id == Monster.Parts.Eye1 || part.Id == Monster.Parts.Eye2 || part.Id == Monster.Parts.Eye3) {
                if (part.CurrentFrame == 2) {
                    Monster.Animator.Play(part, Monster.States.BrushingToIdle, 0);
                }
            }
            break;
            case Monster.States.BrushingReveal:
            if (part.Id == Monster.Parts.Mouth && mBrushingRevealAudioTriggerFrame == part.CurrentFrame) {
                Monster.AudioController.Play(MonsterAudioController.States.BrushingReveal);
            }
            break;
        }
    }

    /// <summary>
    /// Chains the monster's states: intro leads to awaiting brushing, both ways into brushing lead
    /// to the loop, brushing-to-idle settles into idle, and a completed reveal leaves the scene
    /// only if brushing is done.
    /// </summary>
    public void OnMonsterStateComplete(Monster monster)
    {
        Monster.States state = monster.Animator.CurrentState;
        switch (state) {
            case Monster.States.BrushingIntro:
            PlayMonsterAwaitBrushing();
            break;

            case Monster.States.BrushingIdleToBrushing:
            case Monster.States.BrushingMouthOpening:
            PlayMonsterBrushingLoop();
            break;

            case Monster.States.BrushingReveal:
            if (mBrushingComplete) {
                GameManager.Instance.GoToScene("AccessoryScene", 0.5f);
            }
            break;

            case Monster.States.BrushingToIdle:
            PlayMonsterBrushingIdle();
            break;

            case Monster.States.BrushingLoop:
            break;
        }
    }
    #endregion

    #region IMonsterFacePartDragger
    public bool FacePartDraggerCanAnimateMonster(MonsterFacePartDragger facePartDragger)
    {
        return true;
    }

    public bool FacePartDraggerCanSetLookTarget(MonsterFacePartDragger facePartDragger)
    {
        // Lets the face-part dragger steer the monster's gaze unless an item is being avoided and
        // the brush is being dragged.
        return MonsterAvoider.Item == null || !(ToothBrush.CurrentState == ActivityItem.States.Drag);
    }

    public void FacePartDraggerDidGrabPart(MonsterFacePartDragger facePartDragger, MonsterFacePart part)
    {
        return;
    }

    public void FacePartDraggerDidRemovePart(MonsterFacePartDragger facePartDragger, MonsterFacePart part)
    {
        return;
    }

    #endregion

    #region IMonsterAssetLoaderDelegate

    public void OnMonsterLoadQueueEmpty(MonsterAssetLoader loader)
    {

    }

    public void OnMonsterLoadQueueRefreshed(MonsterAssetLoader loader)
    {

    }

    #endregion

    #region IActivityItemDelegate

    public void OnActivityItemAppear(ActivityItem item)
    {

    }

    /// <summary>
    /// Clears the touch driving the head shake before dropping the brush, so the shake stops
    /// following the released finger.
    /// </summary>
    public void OnActivityItemRelease(ActivityItem item)
    {
        ShakeController.CurrentTouch = null;
        DropBrush();
    }

    /// <summary>
    /// Once brushing is complete no new brush is offered; otherwise the next one comes from the
    /// stash.
    /// </summary>
    public void OnActivityItemSank(ActivityItem item)
    {
        if (!mBrushingComplete) {
            RevealBrush();
        }
    }

    public void OnActivityItemSplash(ActivityItem item)
    {

    }

    public void OnActivityItemDropping(ActivityItem item)
    {

    }

    #endregion

    #region IToothBrushDelegate
    /// <summary>
    /// Called as the brush is dragged; it decides which parts the brush touches and so which teeth
    /// Update counts as being brushed.
    /// </summary>
    public void OnBrushMove(Touch touch, Bounds brushBounds)
    {
        if (Monster == null) {
            return;
        }

        var delta = Vector3.Distance(touch.Position, touch.PreviousPosition);

        if (delta < MIN_DIST_FOR_BRUSH) {
            mIsBrushingTeethLower = false;
            mIsBrushingTeethUpper = false;
            return;
        }

        var mouth = Monster.Mouth;
        var eye1 = Monster.GetPart(Monster.Parts.Eye1);
        mIsBrushingTeethUpper = BrushIntersectsTeeth(brushBounds, mouth.TeethUpper);
        mIsBrushingTeethLower = BrushIntersectsTeeth(brushBounds, mouth.TeethLower);

        // Gives the touch point a z offset equal to the distance from the main camera to this
        // scene object before hit-testing the monster's parts.
        var touchWorldPosition = (Vector3)touch.Position + ((transform.position.z - Camera.main.transform.position.z) * Vector3.forward);
        var hitPart = Monster.HitDetector.Detect(touchWorldPosition, false);
        var headHit = false;
        var eyeHit = false;
        var teethHit = false;
        if (hitPart != null) {
            switch (hitPart.Id) {
                case Monster.Parts.Eye1:
                case Monster.Parts.Eye2:
                case Monster.Parts.Eye3:
                eyeHit = true;
                break;
                case Monster.Parts.Head:
                // A head hit is confirmed by a second, part-specific detection call rather than
                // taken from the first result.
                headHit = Monster.HitDetector.Detect(touchWorldPosition, Monster.Parts.Head, true);
                break;
                case Monster.Parts.Mouth:
                teethHit = true;
                break;
            }
        }

        IsMonsterBeingBrushed = mIsBrushingTeethUpper || mIsBrushingTeethLower || headHit || eyeHit || teethHit;

        if (IsMonsterBeingBrushed) {
            ShakeController.EaseAmount = 0.25f;
            ShakeController.CurrentTouch = touch;
            // plays the uncomfortable sound only sometimes
            var annoyed = UnityEngine.Random.Range(0f, 1f);
            // Roughly one qualifying brush move in twenty triggers the uncomfortable sound.
            if (annoyed > 0.95f) {
                Monster.AudioController.LoadAudioClip(MonsterAudioController.States.BrushingUncomfortable);
                Monster.AudioController.Play(MonsterAudioController.States.BrushingUncomfortable);
            }

            ToothBrush.Effects.PlayRandom(0.5f);
            // Counts brush-move calls since the last eye hit, not frames; after more than 30, eyes
            // still in the mouth-opening state are sent back to idle.
            mTicksNotOnEye++;
            if (mTicksNotOnEye > NUM_BRUSHING_EYE_TICKS && eye1.CurrentState == Monster.States.BrushingMouthOpening) {
                PlayEyeAnimations(Monster.States.BrushingToIdle, 0);
            }

            if (mIsBrushingTeethUpper || mIsBrushingTeethLower) {
                ToothBrush.Sud();
                // When both rows are touched, the upper row wins the orientation.
                ToothBrush.CurrentOrientation = mIsBrushingTeethUpper ? ToothBrush.BrushOrientation.ThreeQuarterUp : ToothBrush.BrushOrientation.ThreeQuarterDown;
            } else if (eyeHit) {
                mTicksNotOnEye = 0;
                // Touching an eye restarts the eye count and replays the mouth-opening eye
                // animation from frame 10.
                PlayEyeAnimations(Monster.States.BrushingMouthOpening, 10);
            } else {
                ToothBrush.CurrentOrientation = ToothBrush.BrushOrientation.BackFacing;
            }
        } else {
            mTicksNotOnEye++;
            if (mTicksNotOnEye > NUM_BRUSHING_EYE_TICKS && eye1.CurrentState == Monster.States.BrushingMouthOpening) {
                PlayEyeAnimations(Monster.States.BrushingToIdle, 0);
            }
        }
    }
    #endregion

    #region Brushing control methods
    void GrabBrush(Touch touch)
    {
        ToothBrush.Grab(touch);
        MonsterAvoider.Item = ToothBrush.gameObject;
        // The anticipation animation picks its variant from the monster's current state.
        PlayMonsterBrushAnticipate();
    }

    void DropBrush()
    {
        mIsBrushingTeethUpper = false;
        mIsBrushingTeethLower = false;
        // Uses the scene-long time totals, so once any brushing has happened every later drop
        // shows touched toothpaste.
        var didBrushTeeth = mTimeSpentCleaningUpper != 0 || mTimeSpentCleaningLower != 0;
        ToothBrush.CurrentPasteState = didBrushTeeth ? ToothBrush.ToothPasteState.ToothPasteStateTouched : ToothBrush.ToothPasteState.ToothPasteStateUntouched;

        if (mBrushingComplete) {

            // When done, the brush sinks with finished paste; OnActivityItemSank then offers no
            // replacement because mBrushingComplete is set.
            ToothBrush.ShouldSink = true;
            ToothBrush.CurrentPasteState = ToothBrush.ToothPasteState.ToothPasteStateFinished;

            PlayMonsterBrushingReveal();
        } else {
            PlayMonsterBrushingToIdle();
        }
        // The touch map is cleared on each drop, so the next grab needs a fresh touch that begins
        // on the brush.
        BrushByTouch.Clear();
        ToothBrush.Drop();
    }

    #endregion

    #region Monster animation playback convenience methods
    void PlayMonsterIntro()
    {
        mBrushingIntroAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.BrushingIntro);
        Monster.Animator.Play(Monster.States.BrushingIntro);
    }

    void PlayMonsterBrushingIdle()
    {
        Monster.Animator.Play(Monster.States.BrushingIdle);
    }

    void PlayMonsterAwaitBrushing()
    {
        Monster.Animator.Play(Monster.States.BrushingAwaitingBrushing);
    }

    void PlayMonsterBrushAnticipate()
    {
        // From the intro or awaiting states the mouth-opening animation plays; from anywhere else
        // the idle-to-brushing one; both end in the brushing loop via OnMonsterStateComplete.
        if (Monster.Animator.CurrentState == Monster.States.BrushingIntro || Monster.Animator.CurrentState == Monster.States.BrushingAwaitingBrushing) {
            Monster.Animator.Play(Monster.States.BrushingMouthOpening);
        } else {
            Monster.Animator.Play(Monster.States.BrushingIdleToBrushing);
        }
        Monster.AudioController.LoadAudioClip(MonsterAudioController.States.BrushingUncomfortable);
        Monster.AudioController.Play(MonsterAudioController.States.BrushingUncomfortable);

    }

    void PlayMonsterBrushingLoop()
    {
        Monster.Animator.Play(Monster.States.BrushingLoop);
    }

    void PlayMonsterBrushingToIdle()
    {
        Monster.Animator.Play(Monster.States.BrushingToIdle);
    }

    void PlayMonsterBrushingReveal()
    {
        // Stores the audio trigger frame before starting the animation so OnMonsterPartFrame can
        // match it on the first frames.
        mBrushingRevealAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.BrushingReveal);
        Monster.Animator.Play(Monster.States.BrushingReveal);
        // Clearing the avoided item means FacePartDraggerCanSetLookTarget allows gaze changes
        // again.
        MonsterAvoider.Item = null;

        var mouth = Monster.Mouth;
        Sparkles = Instantiate(Resources.Load("PersistentAssets/Sparkle")) as GameObject;
        Sparkles.transform.parent = mouth.transform;
        // Set after parenting, so this is a world-space position, not one relative to the mouth.
        Sparkles.transform.position = new Vector3(0, 0, -1);
        Sparkles.GetComponent<SoundEffect>().PlayRandom();
    }
    #endregion

    #region Idle functions

    void UpdateSlimeEvents()
    {
        SlimeTimer++;
        // The wait is redrawn on every call; Random.Range with integers excludes its upper bound,
        // hence the +1, giving 5 to 8 and so 300 to 480 frames.
        var timeToWait = UnityEngine.Random.Range(SLIME_WAIT_MIN, SLIME_WAIT_MAX + 1);
        if (SlimeTimer > (timeToWait * 60)) {
            SlimeBubbleMgr.PlayIdle();
            SlimeTimer = 0;
        }
    }

    void UpdateIdleSounds()
    {
        if (Monster == null) {
            return;
        }

        Monster.States state = Monster.Animator.CurrentState;

        // Idle audio counts up only while idle, awaiting the brush, or in the loop without
        // contact; IsMonsterBeingBrushed keeps the value from the last OnBrushMove call.
        if (state == Monster.States.BrushingIdle || state == Monster.States.BrushingAwaitingBrushing ||
            (state == Monster.States.BrushingLoop && !IsMonsterBeingBrushed)) {
            Monster.AudioController.IdleAudioTimer++;
            int timeToWait = UnityEngine.Random.Range(IDLE_AUDIO_TIMER_WAIT_MIN, IDLE_AUDIO_TIMER_WAIT_MAX + 1);
            if (Monster.AudioController.IdleAudioTimer > (timeToWait * 60)) {
                float chanceToPlaySound = UnityEngine.Random.Range(0f, 1f);
                // About 60% of elapsed waits play a sound; the timer resets either way.
                if (chanceToPlaySound > 0.4f) {
                    Monster.AudioController.LoadAudioClip(MonsterAudioController.States.RandomSound);
                    Monster.AudioController.Play(MonsterAudioController.States.RandomSound);
                }
                Monster.AudioController.IdleAudioTimer = 0;
            }
        } else {
            Monster.AudioController.IdleAudioTimer = 0;
        }
    }
    #endregion

    #region Collision detection/utility
    /// <summary>
    /// Compares the two boxes in 2D by flattening both centres to z = 0.
    /// </summary>
    bool BrushIntersectsTeeth(UnityEngine.Bounds brushBounds, MonsterTeeth teeth)
    {
        brushBounds.center = (Vector2)brushBounds.center;
        var teethBounds = teeth.Bounds;
        // Bounds.Expand adds to the full size, so each half-extent grows by a sixth; e.g. extents
        // 3 become 3.5, giving the brush some slack around the teeth.
        teethBounds.Expand(teethBounds.extents / 3.0f);
        teethBounds.center = (Vector2)teethBounds.center;
        return teethBounds.Intersects(brushBounds);
    }

    /// <summary>
    /// Same flattened comparison as for teeth, without the enlargement, and false when the monster
    /// has no such part.
    /// </summary>
    bool BrushIntersectsPart(UnityEngine.Bounds brushBounds, Monster.Parts partId)
    {
        var part = Monster.GetPart(partId);
        if (part) {
            brushBounds.center = (Vector2)brushBounds.center;
            var partBounds = part.Bounds;
            partBounds.center = (Vector2)partBounds.center;
            return partBounds.Intersects(brushBounds);
        }
        return false;
    }

    void PlayEyeAnimations(Monster.States state, int frame)
    {
        var eyes = Monster.GetAllEyes();

        foreach (var eye in eyes) {
            Monster.Animator.Play(eye, state, frame);
        }
    }
    #endregion

    #region Scene life cycle

    /// <summary>
    /// Detaches from the monster and touch input as the scene starts to leave, so no callbacks
    /// reach this object during the transition.
    /// </summary>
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
        Monster.Animator.RemoveDelegate(this);
        TouchDispatcher.Instance.Remove(this);
        SlimeBubbleMgr.enabled = false;
        MonsterAvoider.enabled = false;

        // Only clears delegates still pointing here, so one already set by another scene is left
        // alone.
        if (Monster.AssetLoader.Delegate == this) {
            Monster.AssetLoader.Delegate = null;
        }

        if (Monster.FacePartDragger.Delegate == this) {
            Monster.FacePartDragger.Delegate = null;
        }
    }

    /// <summary>
    /// Runs at destruction, after Disable, to stop the brush and remove the sparkle effect.
    /// </summary>
    void Cleanup()
    {
        ToothBrush.enabled = false;
        DestroyObject(Sparkles);
    }

    #endregion
}
