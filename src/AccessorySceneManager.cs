/*
 * Runs the accessory activity. Items are revealed from two stashes, dragged by touch, and stamped
 * onto whichever monster part their contact points land on; in Halloween mode they can also land
 * on the spiderweb. Start wires up the monster, buttons, camera, shake controller and touch
 * dispatcher, and Update drives frame-counted timers for idle audio, the done-button pulse,
 * polaroid dismissal and slime bubbles. Stamped items live in the Accessories list, which caps its
 * size, feeds device shakes, and is trimmed when items sink or face parts are removed. The photo
 * button leads through CaptureImage, SceneRendered and a fade to the polaroid; dismissing it, or
 * pressing Done, calls ActivityComplete, whose outro loads the start scene when the scared-slime
 * animation stops.
 */
using UnityEngine;
using BelreVo;
using System.Collections;
using System.Collections.Generic;
using System;
using SagoEngine;
using SagoTouch;
using SagoNavigation;
using System.Xml.Serialization;
using Touch = SagoTouch.Touch;

/// <summary>
/// The controller registers itself as delegate for the monster animator, face-part dragger, device
/// shake, fades, mesh animators, rendering camera, polaroid and each revealed item, so most
/// behaviour arrives as callbacks into the methods below.
/// </summary>
public class AccessorySceneManager : SceneController,
	IMeshAnimatorDelegate,
	ISingleTouchObserver,
	IMonsterAnimatorDelegate,
	IMonsterFacePartDraggerDelegate,
	IAccessorySceneRenderingCameraDelegate,
	IAccessoryItemDelegate,
	IActivityItemDelegate,
	IDeviceShakeDelegate,
	IFadeDelegate,
	IPolaroidDelegate {
	
	/// <summary>
	/// Depth step between consecutive stamps; ApplyAccessory subtracts it per stamp and gives it
	/// back when the cap removes an item.
	/// </summary>
	private const float Z_INCREMENT = 0.1f;
	/// <summary>
	/// Count of Update calls the polaroid must stay visible before a touch can dismiss it.
	/// </summary>
	private const int NUM_POLAROID_PREVIEW_TICKS = 90;
	/// <summary>
	/// Multiplied by 60 and compared against IdleTimer, which counts Update calls rather than
	/// seconds.
	/// </summary>
	private const int NUM_SECONDS_TILL_IDLE = 3;
	/// <summary>
	/// Bounds in units of 60 Update calls, redrawn every frame in UpdateSlimeEvents; the max is
	/// passed as SLIME_WAIT_MAX + 1 because Unity's integer Random.Range excludes its upper bound.
	/// </summary>
	private const int SLIME_WAIT_MIN = 5;
	private const int SLIME_WAIT_MAX = 8;
	/// <summary>
	/// Same redraw-each-frame pattern, used by UpdateIdleSounds.
	/// </summary>
	private const int IDLE_AUDIO_TIMER_WAIT_MIN = 4;
	private const int IDLE_AUDIO_TIMER_WAIT_MAX = 7;
	
	/// <summary>
	/// Values line up with the Stashes indices that Start fills: 0 for props, 1 for stickers.
	/// </summary>
	private enum StashType {
		StashTypeProps,
		StashTypeStickers
	}
	
	private Monster Monster { get; set; }
	/// <summary>
	/// Item currently offered from the prop stash; RevealAccessories replaces it once it is stashed
	/// or stamped.
	/// </summary>
	private AccessoryItem ActivePropItem { get; set; }
	private AccessoryItem ActiveStickerItem { get; set; }
	private Transform ActiveAccessoryTransform { get; set; }
	private ActivityButton PhotoButton { get; set; }
	private ActivityButton DoneButton { get; set; }
	private Camera RenderingCamera { get; set; }
	private Polaroid Polaroid { get; set; }
	private RenderTexture PolaroidRenderTexture { get; set; }
	private GameObject FadeOverlay { get; set; }
	private Transform Watermark {get; set;}
	/// <summary>
	/// Counts Update calls since the last touch began.
	/// </summary>
	private float IdleTimer {get; set;}
	private float SlimeTimer {get; set;}
	private bool IsActivityComplete {get; set;}
	private DeviceShakeController DeviceShake {get; set;}
	private SlimeBubbleManager mSlimeBubbleManager;
	/// <summary>
	/// Looks up the SlimeBubbleManager on this object on first use and caches it.
	/// </summary>
	private SlimeBubbleManager SlimeBubbleMgr {
		get {
			mSlimeBubbleManager = (mSlimeBubbleManager == null) ? gameObject.GetComponent<SlimeBubbleManager>() : mSlimeBubbleManager;
			return mSlimeBubbleManager;
		}
	}
	private int MaxStickers {get; set;}
	private int MaxShookOffItems {get; set;}
	/// <summary>
	/// Makes the scared-animation shake in OnMonsterPartFrame happen once.
	/// </summary>
	private bool MonsterScared {get; set;}
	
	
	private List<AccessoryItemStash> mStashes;
	/// <summary>
	/// Created on first access; Start adds the prop stash at index 0 and the sticker stash at index
	/// 1.
	/// </summary>
	private List<AccessoryItemStash> Stashes {
		get {
			mStashes = (mStashes != null) ? mStashes : new List<AccessoryItemStash>();
			return mStashes;
		}
	}
	
		
	private List<AccessoryItem> mAccessories;
	/// <summary>
	/// Stamped items in stamp order, oldest first; the cap in ApplyAccessory and the newest-first
	/// walk in OnDeviceShook rely on that order.
	/// </summary>
	private List<AccessoryItem> Accessories {
		get {
			mAccessories = (mAccessories != null) ? mAccessories : new List<AccessoryItem>();
			return mAccessories;
		}
	}
	
	private MeshAnimator mOutroSlimeAnimator;
	/// <summary>
	/// Depth handed to the next stamp; starts at 350 in Start and falls by Z_INCREMENT per stamp.
	/// </summary>
	private float mRunningZOrder;
	/// <summary>
	/// These hold the frames returned by LoadAudioClip; OnMonsterPartFrame starts the matching clip
	/// when the head part reaches that frame.
	/// </summary>
	private float mSelectItemAudioTriggerFrame;
	private float mAccessoriesRxnTriggerFrame;
	private float mScaredAudioTriggerFrame;	
	private float mOutroAudioTriggerFrame;
	private int mNumPolaroidActiveTicks;
	
	/// <summary>
	/// Items stamped onto the Halloween spiderweb, a subset of Accessories that
	/// DropSpiderwebAccessories drops during the scare.
	/// </summary>
	private List<AccessoryItem> mItemsAttachedToSpiderweb;
	private List<AccessoryItem> ItemsAttachedToSpiderweb {
		get {
			mItemsAttachedToSpiderweb = (mItemsAttachedToSpiderweb != null) ? mItemsAttachedToSpiderweb : new List<AccessoryItem>();
			return mItemsAttachedToSpiderweb;
		}
	}
	
	
	/* Initialization
	 ******************/
	void Start () {
		if (GameManager.Instance.IsHalloweenMode) {
			Halloween.Halloweenify(gameObject);
		}
		
		// Order matters: RevealAccessories and Cleanup address the stashes by index.
		AccessoryItemStash propStash = transform.Find("PropStash").gameObject.AddComponent<AccessoryItemStash>();	
		AccessoryItemStash stickerStash = transform.Find("StickerStash").gameObject.AddComponent<AccessoryItemStash>();				
		Stashes.Add(propStash);
		Stashes.Add(stickerStash);
		
		ActiveAccessoryTransform = transform.Find("ActiveAccessories");
		Monster = GameManager.Instance.Monster;
		// Routes OnMonsterPartFrame and OnMonsterStateComplete here; the intro's completion then
		// chains into the anticipate animations.
		Monster.Animator.AddDelegate(this);
		Monster.FacePartDragger.Delegate = this;
		PlayMonsterAccessoryIntro();
		Monster.AssetLoader.RequiredAssetGroups = new List<MonsterAssetLoader.AssetGroups>() {
		MonsterAssetLoader.AssetGroups.Accessories };
		
		RenderingCamera = transform.Find("RenderingCamera").GetComponent<Camera>();
		// A disabled camera does not draw on its own; CaptureImage drives it through its
		// AccessorySceneRenderingCamera component.
		RenderingCamera.enabled = false;
		
		DoneButton = transform.Find("DoneButton").GetComponent<ActivityButton>();
		PhotoButton = transform.Find("PhotoButton").GetComponent<ActivityButton>();
		PhotoButton.HitAreaScale = 2f;

		mRunningZOrder = 350;
		
		DeviceShake = gameObject.AddComponent<DeviceShakeController>();
		DeviceShake.Delegate = this;
		DeviceShake.ShakeAllowance = 1.5f;
		// make sure the overlay covers the screen, always
		FadeOverlay = transform.Find("FadeOverlay").gameObject;
		// An orthographic view is 2 times size high and aspect times that wide; with size 5 and
		// aspect 1.5 the overlay is scaled to 15 by 10.
		float width = 2.0f * Camera.main.aspect * Camera.main.orthographicSize;
		float height = 2.0f * Camera.main.orthographicSize;
		FadeOverlay.transform.localScale = new Vector3(width, height, 0);
		
		Polaroid = transform.Find("Polaroid").GetComponent<Polaroid>();
		Watermark = transform.Find("Watermark");
		
		TouchDispatcher.Instance.Add(this, 0, true);

		IsActivityComplete = false;
		IdleTimer = 0;
		MonsterScared = false;
		// Both limits are halved on slow devices.
		MaxStickers = (GameManager.Instance.IsSlowDevice) ? 50 : 100;
		MaxShookOffItems = (GameManager.Instance.IsSlowDevice) ? 6 : 12;
		
		// Offers the first prop and sticker.
		RevealAccessories();
	}
	
	private void Update() {
		UpdateIdleSounds();
		UpdatePolaroid();
		UpdateDoneButton();
		UpdateSlimeEvents();
	}
	
	/// <summary>
	/// A slot is refilled only when it has no item (Unity's bool conversion also treats a destroyed
	/// item as missing) or its item is stashed or stamped; an item in any other state stays active.
	/// </summary>
	private void RevealAccessories() {
		if(!ActivePropItem || ActivePropItem.CurrentState == ActivityItem.States.Stashed 
			|| ActivePropItem.CurrentState == ActivityItem.States.Stamped) {
			ActivePropItem = Stashes[0].RevealNextItem();			
			ActivePropItem.Delegate = this;
		}
		
		if(!ActiveStickerItem || ActiveStickerItem.CurrentState == ActivityItem.States.Stashed 
			|| ActiveStickerItem.CurrentState == ActivityItem.States.Stamped) {
			ActiveStickerItem = Stashes[1].RevealNextItem();
			ActiveStickerItem.Delegate = this;
		}
	}
	
	/* Touch
	 ********/
	public bool OnTouchBegan (Touch touch)
	{
		// After ActivityComplete every touch is refused.
		if(IsActivityComplete) {
			return false;
		}
		
		// Any accepted touch resets the idle count and stops the done-button pulse.
		IdleTimer = 0;
		DoneButton.Pulse(false);
		
		// While the polaroid shows, every touch stops here. Once the preview period has passed, a
		// touch runs a fade from 1 to 0; its completion reaches OnFadeComplete with 0 and ends the
		// activity.
		if(Polaroid && Polaroid.GetComponent<Renderer>().enabled) {
			if(Polaroid.CanBeDismissed) {
				Polaroid.PlaySound(1);
				OverlayFade(1.0f, 0.0f, 0.5f);				
				Polaroid.Reset();			
				RenderTexture.ReleaseTemporary(PolaroidRenderTexture);
				// Cleared after release so a later dismissal does not release the same texture
				// again.
				PolaroidRenderTexture = null;				
				
				ActiveAccessoryTransform.gameObject.SetActive(false);
				
				DoneButton.Renderer.enabled = false;
			}
			
			return false;
		}
		
		if(DoneButton.DetectTouch(touch)) {
			SoundEffect doneSound = DoneButton.GetComponent<SoundEffect>();
			doneSound.PlayRandom();

			DoneButton.Hide();
			ActivityComplete();
			return false;
		}
		
		if(PhotoButton.DetectTouch(touch)) {
			SoundEffect photoSound = PhotoButton.GetComponent<SoundEffect>();
			photoSound.PlayRandom();
			
			PhotoButton.Hide();
			// The capture returns through SceneRendered, which loads the still-hidden polaroid;
			// the fade's completion at 1 then brings it on screen.
			CaptureImage(false);
			//Queue up the fade
			OverlayFade(0.0f, 1.0f, 0.5f);	

			return false;
		}		
		
		// Stamped items and both active items are tested together; the active items are appended
		// last, so the reverse loop tests them first.
		List<AccessoryItem> allItems = new List<AccessoryItem>(Accessories);
		if(ActiveStickerItem != null) {
			allItems.Add(ActiveStickerItem);
		}
		if(ActivePropItem != null) {
			allItems.Add(ActivePropItem);
		}
		bool detected = false;
		//last objects first
		for(int i = allItems.Count-1; i > -1; i--) {
			AccessoryItem item = allItems[i];
			if(item == null)
				continue;
			
			detected = item.DetectTouch(touch);
			if(detected) {
				DoneButton.Show();
				PhotoButton.Show();
				
				// On a hit the buttons appear, the monster looks at the item, and the item is
				// grabbed; returning true keeps the touch.
				Monster.Animator.SetLookTarget(item.transform);
				GrabAccessory(touch, item);
				return true;
			}
		}
		
		// Touches that miss every item go to the face-part dragger, then to the slime bubbles.
		detected = Monster.FacePartDragger.DetectTouch(touch);
		if(detected) {
			return true;
		}

		SlimeBubbleMgr.OnTouchBegan(touch);
        return true; 
	}
	public void OnTouchMoved (Touch touch)
	{
		// Moves and ends are forwarded only to the slime bubble manager.
		SlimeBubbleMgr.OnTouchMoved(touch);
	}
	public void OnTouchEnded (Touch touch)
	{
		SlimeBubbleMgr.OnTouchEnded(touch);
	}
	public void OnTouchCancelled (Touch touch)
	{
		// A cancelled touch is handled as an ended one.
		OnTouchEnded(touch);
	}
	
	
	/*
	 * Monster callbacks
	 */
	public void OnMonsterPartFrame (BelreVo.MonsterPart part)
	{
		// Audio cues fire only on the head part, when its frame equals the frame stored by
		// PlaySelectItemReaction, PlayAccessoriesReaction or PlayOutroSequence.
		switch(part.CurrentState) {
		case Monster.States.AccessoriesSelectItem :
			if(part.Id == Monster.Parts.Head && mSelectItemAudioTriggerFrame == part.CurrentFrame) {
				this.Monster.AudioController.Play(MonsterAudioController.States.AccessoriesSelectItem);
			}
			break;
		case Monster.States.AccessoriesReaction :
			if(part.Id == Monster.Parts.Head && mAccessoriesRxnTriggerFrame == part.CurrentFrame) {
				this.Monster.AudioController.Play(MonsterAudioController.States.AccessoriesReaction);
			}
			break;
		case Monster.States.Scared:
			// At head frame 20 the scared animation jumps to frame 41, skipping frames 21 to 40.
			if(part.Id == Monster.Parts.Head && part.CurrentFrame == 20) {
				Monster.Animator.Play(Monster.States.Scared, 41);
			}
			// Fires once per scene: at head frame 7 or later, a shake of magnitude 2.5 throws off
			// stamped items. In Halloween mode the spiderweb items then drop with whatever sound
			// budget is left.
			if(part.Id == Monster.Parts.Head && part.CurrentFrame >= 7 && !MonsterScared ) {
				MonsterScared = true;
				int numDeviceShakeItems = OnDeviceShook(2.5f);
				if(GameManager.Instance.IsHalloweenMode) {
					DropSpiderwebAccessories(numDeviceShakeItems);
				}
			}
			if(part.Id == Monster.Parts.Head && part.CurrentFrame == mScaredAudioTriggerFrame) {
				this.Monster.AudioController.Play(MonsterAudioController.States.Scared);
			}
			if(part.Id == Monster.Parts.Head && part.CurrentFrame == mOutroAudioTriggerFrame) {
				this.Monster.AudioController.Play(MonsterAudioController.States.Outro);
			}
			break;
        default:
            break;
		}
	}
	
	public void OnMonsterStateComplete (Monster monster)
	{
		// Chains the intro into the anticipate animation and that into its loop; a finished
		// select-item animation moves into its loop.
		switch(monster.Animator.CurrentState) {
			case Monster.States.AccessoriesIntro:
				PlayMonsterAccessoryAnticipate();
				break;
			case Monster.States.AccessoriesSelectItem:
				PlayMonsterAccessorySelectLoop();
				break;		
	        case Monster.States.AccessoriesAnticipateAccessories:
	            PlayMonsterAccessoryAnticipateLoop();				
	            break;
	        default :
	            break;
		}
	}
	
	public void OnMeshAnimatorFrame (MeshAnimator animator)
	{
		// Only the outro slime animator counts; PlayOutroSequence sets it. From its frame 35 until
		// frame 74 the shared slime's front and back are hidden.
		if(animator.name == mOutroSlimeAnimator.name) {
			if(animator.CurrentFrame == 35) {
				GameManager.Instance.Slime.Back.Renderer.enabled = false;
				GameManager.Instance.Slime.Front.Renderer.enabled = false;
			}
			else if(animator.CurrentFrame == 74) {
				GameManager.Instance.Slime.Back.Renderer.enabled = true;
				GameManager.Instance.Slime.Front.Renderer.enabled = true;
			}
		}
	}
	
	public void OnMeshAnimatorPlay (MeshAnimator animator)
	{
		
	}
	
	public void OnMeshAnimatorStop (MeshAnimator animator)
	{
		// The outro ends when the scared-slime animation stops, by loading the start scene.
		if(animator.name == mOutroSlimeAnimator.name) {
			GameManager.Instance.GoToScene(GameManager.GAME_START_SCENE, 0);
		}
	}
		
	/*
	 * Accessory callbacks
	 */
	public void OnActivityItemAppear (ActivityItem item) {
	}
	public void OnActivityItemRelease (ActivityItem item)
	{
		// Placement priority: a monster part first; then the spiderweb, only in Halloween mode on
		// a fast device; otherwise the item drops and its scale resets to one.
		MonsterPart part = GetMonsterIntersect((AccessoryItem)item);		
		bool spiderwebIntersect = false;
		if(GameManager.Instance.IsHalloweenMode) {
			 spiderwebIntersect = GetSpiderwebIntersect((AccessoryItem)item);
		}
		
		if(part != null) {
			PlayMonsterAccessoryApply();
			ApplyAccessory((AccessoryItem)item, part.gameObject);
		}
		else if( spiderwebIntersect && !GameManager.Instance.IsSlowDevice) {
			// The item is parented to the GameManager's web before stamping and is tracked for the
			// scare. After stamping it is pushed 70 units further along z.
			item.transform.parent = GameManager.Instance.transform.Find("Spiderweb");
			PlayMonsterAccessoryApply();
			ApplyAccessory((AccessoryItem)item, GameManager.Instance.transform.Find("Spiderweb").gameObject);
			ItemsAttachedToSpiderweb.Add((AccessoryItem)item);
			item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, item.transform.position.z + 70);
		}
		else {
			DropAccessory((AccessoryItem)item);
			item.transform.localScale = Vector3.one;
		}
	}
	public void OnActivityItemSank(ActivityItem item) {
		// A sunk item leaves the stamped list; the stash slots are refilled unless the activity is
		// over.
		Accessories.Remove((AccessoryItem)item);
		if(!IsActivityComplete) {
			RevealAccessories();
		}
	}
	public void OnActivityItemSplash(ActivityItem item) {
	}			
	public void OnActivityItemDropping(ActivityItem item) {		
	}	
	
	/// <summary>
	/// Each stamp takes the next lower depth: the first gets 349.9, the second 349.8. The item is
	/// then appended and the stash slots are refilled.
	/// </summary>
	private void ApplyAccessory(AccessoryItem accessory, GameObject part) {
		if(accessory == null) {
			return;
		}
		
		mRunningZOrder -= Z_INCREMENT;
		accessory.Stamp(part, mRunningZOrder);			
		Accessories.Add(accessory);
		
		// Keeps at most MaxStickers stamped items; the oldest is destroyed and every remaining
		// item, and mRunningZOrder with them, moves forward by one Z_INCREMENT to give back the
		// depth it took, so the stamps never run out of room.
		if(Accessories.Count > MaxStickers) {
			// Index 0 is the oldest because items are appended.
			AccessoryItem oldestAccessory = Accessories[0];
			Accessories.Remove(oldestAccessory);
			if(ItemsAttachedToSpiderweb.Contains(oldestAccessory)) {
				ItemsAttachedToSpiderweb.Remove(oldestAccessory);
			}
			DestroyObject(oldestAccessory.gameObject);
			//don't let our sticker items run out of z-order space (almost never during a playthrough, but could happen with smart monster.
			foreach(AccessoryItem otherAccessory in Accessories) {
				otherAccessory.Transform.position += Vector3.forward * Z_INCREMENT;
			}
			mRunningZOrder += Z_INCREMENT;
		}
		
		RevealAccessories();
	}
	
	private void DropAccessory(AccessoryItem item)
	{
		// Keeps ItemsAttachedToSpiderweb in step when a web item falls.
		item.Drop();
		if(ItemsAttachedToSpiderweb.Contains(item)) {
			ItemsAttachedToSpiderweb.Remove(item);
		}
	}
	
	/// <summary>
	/// Regrabbing a stamped item moves it back under ActiveAccessories and removes it from both
	/// lists, so its next release stamps or drops it afresh. A fresh item may instead trigger the
	/// monster's select reaction.
	/// </summary>
	void GrabAccessory(Touch touch, ActivityItem accessory)
	{		
		if(accessory.CurrentState == ActivityItem.States.Stamped) {
			accessory.Transform.parent = ActiveAccessoryTransform;
			Accessories.Remove((AccessoryItem)accessory);
			if(GameManager.Instance.IsHalloweenMode && ItemsAttachedToSpiderweb.Contains((AccessoryItem)accessory) ) {
				ItemsAttachedToSpiderweb.Remove((AccessoryItem)accessory);
			}
		}
		else {
			PlayMonsterAccessorySelect();
		}
			
		accessory.Grab(touch);
	}
	
	//Monster Animation Helpers
	void PlayMonsterAccessoryIntro() {
		Monster.Animator.Play(Monster.States.AccessoriesIntro);
	}
	void PlayMonsterAccessoryAnticipate() {
		Monster.Animator.Play(Monster.States.AccessoriesAnticipateAccessories);
	}
	void PlayMonsterAccessoryAnticipateLoop() {
		Monster.Animator.Play(Monster.States.AccessoriesAnticipateAccessoriesLoop);
	}
	void PlayMonsterAccessorySelect() {
		// One chance value is drawn per call. The reaction always plays in the intro, anticipate
		// or regenerate states. It plays 45% of the time in back-to-idle, or in the reaction state
		// when the head is not playing. In any other mouth state it never plays.
		float chance = UnityEngine.Random.Range(0.0f,1.0f);
		MonsterPart mouthPart = Monster.GetPart(Monster.Parts.Mouth);
		switch(mouthPart.CurrentState) {
			case Monster.States.AccessoriesAnticipateAccessories :
			case Monster.States.AccessoriesAnticipateAccessoriesLoop :
			case Monster.States.AccessoriesIntro :
			case Monster.States.Regenerate :
				PlaySelectItemReaction();
			break;
			case Monster.States.AccessoriesBackToIdle :
				if(chance < 0.45f) {
					PlaySelectItemReaction();
				}
			break;
			case Monster.States.AccessoriesReaction :
				if(!Monster.Head.IsPlaying && chance < 0.45f) {
					PlaySelectItemReaction();
				}
			break;
		}
	}
	void PlayMonsterAccessorySelectLoop() {
		// Every part except the mouth restarts in the select loop at frame 0; the mouth keeps its
		// current animation.
		MonsterPart [] allParts = Monster.GetAllParts();
		foreach(MonsterPart part in allParts) {
			if(part.Id != Monster.Parts.Mouth) {
				Monster.Animator.Play(part, Monster.States.AccessoriesSelectItemLoop, 0);
			}
		}
	}
	void PlayMonsterAccessoryApply() {
		// With 25% chance, a mouth in select-item or its loop sends the monster into the reaction;
		// otherwise the mouth heads back to idle.
		float chance = UnityEngine.Random.Range(0.0f, 1.0f);
		MonsterPart mouthPart = Monster.GetPart(Monster.Parts.Mouth);
		if(chance < 0.25f) {
			if(mouthPart.CurrentState == Monster.States.AccessoriesSelectItem 
				|| mouthPart.CurrentState == Monster.States.AccessoriesSelectItemLoop) 
			{
				PlayAccessoriesReaction();
			}
		}
		else if(mouthPart.CurrentState == Monster.States.AccessoriesSelectItemLoop) {
			Monster.Animator.Play(mouthPart, Monster.States.AccessoriesBackToIdle, 0);
		}
		else if(mouthPart.CurrentState == Monster.States.AccessoriesSelectItem) {
			// Mirrors the current frame: with 20 total frames and current frame 5, back-to-idle
			// starts at frame 14; a negative result plays nothing.
			int startFrame = (mouthPart.TotalFrames - 1) - mouthPart.CurrentFrame;
			if(startFrame >= 0) {
				Monster.Animator.Play(mouthPart, Monster.States.AccessoriesBackToIdle, startFrame);
			}
		}
	}
	
	private void ActivityComplete() {
		// Set first so touches and stash refills stop during the outro.
		IsActivityComplete = true;
		ActivePropItem.Drop();
		ActiveStickerItem.Drop();
		PhotoButton.Hide();
		PlayOutroSequence();
	}
	
	void PlayOutroSequence() {
		// These trigger frames are compared in the Scared case of OnMonsterPartFrame.
		mScaredAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.Scared);
		mOutroAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.Outro);
		
		//roar
		Monster.AudioController.LoadAudioClip(MonsterAudioController.States.Roar);
		Monster.AudioController.Play(MonsterAudioController.States.Roar, 1.5f);
		
		//monster scared
		float delay = 0.5f;
		// The scared animation starts 0.5 seconds later; its head frames then drive the shake and
		// audio.
		StartCoroutine(PlayScaredAnimation(delay));
		
		//slime
		GameObject outroSlime = Instantiate(Resources.Load("PersistentAssets/ScaredSlime")) as GameObject;		
		outroSlime.transform.parent = transform;
		mOutroSlimeAnimator = outroSlime.GetComponent<MeshAnimator>();
		// Routes this slime's frame and stop events to OnMeshAnimatorFrame and OnMeshAnimatorStop.
		mOutroSlimeAnimator.Delegate = this;
		mOutroSlimeAnimator.Play();
		
		GameObject outroSlimeBg = Instantiate(Resources.Load("PersistentAssets/ScaredSlimeBG")) as GameObject;
		outroSlimeBg.transform.parent = transform;
		Vector3 pos = outroSlimeBg.transform.position;
		// Placed at the depth of the shared slime's back surface.
		outroSlimeBg.transform.position = new Vector3(pos.x, pos.y, GameManager.Instance.Slime.Back.Surface.z);
		outroSlimeBg.GetComponent<MeshAnimator>().Play();				
	}
	
	/// <summary>
	/// The watermark is shown only for captures with includeWatermark, which UnveilPhoto requests.
	/// The result comes back through SceneRendered.
	/// </summary>
	private void CaptureImage(bool includeWatermark) {
		if(includeWatermark) {
			Watermark.gameObject.SetActive(true);
		}

		AccessorySceneRenderingCamera camera = RenderingCamera.GetComponent<AccessorySceneRenderingCamera>();
		camera.Delegate = this;
		camera.Capture();
		RenderTexture.active = null;//reset the active RenderTexture
		
		if(includeWatermark) {
			Watermark.gameObject.SetActive(false);
		}
	}
	
	private void SavePolaroid(Texture2D screenShot) {
		bool observeOrientation;
		if(GameManager.Instance.IsSlowDevice) {
			observeOrientation = false;
		}
		else {
			observeOrientation = true;
		}
		Screenshot.SaveScreenshot(screenShot);
	}
	
	/// <summary>
	/// Enables the overlay renderer before fading; OnFadeComplete receives the target value.
	/// </summary>
	private void OverlayFade(float fadeFrom, float fadeTo, float fadeDuration) {
		Fade fade = FadeOverlay.GetComponent<Fade>();
		fade.Delegate = this;
		fade.GetComponent<MeshRenderer>().enabled = true;
		fade.Duration = fadeDuration;
		fade.From = fadeFrom;
		fade.To = fadeTo;
		fade.StartFade = true;
	}
	
	/*
	 * Polaroid callbacks
	 */		
	public void UnveilPhoto ()
	{
		CaptureImage (true);
	}
	
	public void SceneRendered (Texture2D tex)
	{
		// A hidden polaroid means this is the photo-button capture, so the picture is loaded. Once
		// the polaroid is visible, the watermarked capture from UnveilPhoto is saved instead.
		if(!Polaroid.GetComponent<Renderer>().enabled) {
			Polaroid.Init(tex);
		}
		else {	
			SavePolaroid(tex);
		}
	}
	
	/*
	 * Fade delegates
	 */
	public void OnFadeComplete(float toValue) {
		// A target of 1 means the screen is covered after the photo, so the polaroid moves in; any
		// other target is the dismissal fade, which ends the activity.
		if(toValue == 1.0f) {
			Polaroid.Delegate = this;
			Polaroid.MoveToScreen = true;
			Polaroid.PlaySound(0);
		}
		else {
			ActivityComplete();
		}
	}
	
	/// <summary>
	/// Returns the number of items counted for shaking, or 0 when nothing is stamped.
	/// </summary>
	public int OnDeviceShook(float shakeMag)
	{
		if(Accessories.Count == 0) {
			return 0;
		}
		
		// Unity's integer Random.Range excludes its max, so with 5 stamped items this draws 1 to 4
		// before capping at MaxShookOffItems.
		int numAccessoriesToShakeOff = UnityEngine.Random.Range(1, Accessories.Count);
		if(numAccessoriesToShakeOff > MaxShookOffItems) {
			numAccessoriesToShakeOff = MaxShookOffItems;
		}		
		float numAccessoriesShaken = 0;
		// Walks newest to oldest. Every visited item counts, stamped or not, so a count of 3
		// considers only the newest three and drops just the stamped ones among them.
		for(int i = Accessories.Count - 1; i >= 0; i--) {		
			numAccessoriesShaken++;
			if(numAccessoriesShaken > numAccessoriesToShakeOff) {
				return numAccessoriesToShakeOff;
			}
			AccessoryItem accessory = Accessories[i];				
			if(accessory.CurrentState == ActivityItem.States.Stamped) {
				int randomDirection = UnityEngine.Random.Range(0, 2);
				randomDirection = (randomDirection == 0) ? -1 : 1;
				MonsterHead head = Monster.Head;	
				Vector3 currentHeadPosition = head.transform.position;//applying physics force to accessories based on dist from head. we want a horizontal original push force
				float dist = Vector3.Distance(accessory.transform.position, currentHeadPosition);
				// The push grows with distance from the head: 200 units at magnitude 2.5 gives 5
				// to the left or right.
				float forceFactor = ((dist * shakeMag) / 100) * randomDirection;
				accessory.Velocity += Vector3.right * forceFactor;
				// When the count reached the cap, the dropped items get LimitSounds.
				if(numAccessoriesToShakeOff == MaxShookOffItems) {
					accessory.LimitSounds = true;
				}
				DropAccessory(accessory);
			}
		}
		return numAccessoriesToShakeOff;
	}
	
	private void UpdateIdleSounds() {
		if(Monster == null) {
			return;
		}
		
		if(IsActivityComplete) {
			return;
		}
		
		MonsterPart mouthPart = Monster.GetPart(Monster.Parts.Mouth);

		// The timer ticks only while the mouth is idle or in one of these loops; any other state
		// resets it.
		if(mouthPart.CurrentState == Monster.States.None 
			|| mouthPart.CurrentState == Monster.States.AccessoriesAnticipateAccessoriesLoop 
			|| mouthPart.CurrentState == Monster.States.AccessoriesSelectItemLoop 
			|| mouthPart.CurrentState == Monster.States.AccessoriesBackToIdle)
		{
			Monster.AudioController.IdleAudioTimer++;
			// The threshold is redrawn each frame between 240 and 420 calls. Once passed, a random
			// sound plays 45% of the time, and the timer restarts either way.
			int randNum = UnityEngine.Random.Range(IDLE_AUDIO_TIMER_WAIT_MIN, IDLE_AUDIO_TIMER_WAIT_MAX + 1);
			if(Monster.AudioController.IdleAudioTimer > (randNum * 60))
			{ 
				float chance = UnityEngine.Random.Range(0.0f, 1.0f);
				if(chance > 0.55f) {
					Monster.AudioController.LoadAudioClip(MonsterAudioController.States.RandomSound);
					Monster.AudioController.Play(MonsterAudioController.States.RandomSound);
				}
				Monster.AudioController.IdleAudioTimer = 0;
			}
		}
		else {
			Monster.AudioController.IdleAudioTimer = 0;
		}
	}
	
	private void UpdatePolaroid() {
		if(Polaroid && Polaroid.GetComponent<Renderer>().enabled) {
			mNumPolaroidActiveTicks++;
			// After more than 90 visible frames the polaroid becomes dismissable and the count
			// restarts.
			if(mNumPolaroidActiveTicks > NUM_POLAROID_PREVIEW_TICKS) {
				Polaroid.CanBeDismissed = true;
				mNumPolaroidActiveTicks = 0;
			}
		}
	}
	
	private void UpdateDoneButton() {
		IdleTimer++;
		// After more than 180 calls with no touch the done button pulses, provided something is
		// stamped.
		if(IdleTimer > NUM_SECONDS_TILL_IDLE * 60) {
			if(Accessories.Count > 0) {
				DoneButton.Pulse(true);
			}
			IdleTimer = 0;
		}
	}
	
	private void UpdateSlimeEvents() {
		SlimeTimer++;
		// The threshold is redrawn each frame between 300 and 480, so the idle bubble is certain
		// once the timer passes 480.
		int numSeconds = UnityEngine.Random.Range(SLIME_WAIT_MIN, SLIME_WAIT_MAX + 1);
		if(SlimeTimer > (numSeconds * 60)) {
			SlimeBubbleMgr.PlayIdle();
			SlimeTimer = 0;
		}
	}
	
	
	/// <summary>
	/// Each contact point is projected to screen coordinates and tested by the hit detector. Neck
	/// hits below the middle slime surface are ignored. Returns the highest-ranked part hit, or
	/// null.
	/// </summary>
	private MonsterPart GetMonsterIntersect(AccessoryItem item)
	{		
		Vector3 middleSlimePosition = GameManager.Instance.Slime.Middle.Surface;
		MonsterPart intersectedPart = null;
		foreach(Transform contactPt in item.ContactPoints) {
			Vector2 screenCoords = Camera.main.WorldToScreenPoint(contactPt.position);
			MonsterPart part = Monster.HitDetector.Detect(screenCoords, true);		
			if(part == Monster.Neck)	{ //ignore neck intersections under slime
				if(contactPt.position.y < middleSlimePosition.y)
				{
					part = null;
				}
			}
			if(part == null) {
				continue;
			}			
			intersectedPart = GetPartHigherPriority(part, intersectedPart);
		}
		return intersectedPart;
	}
	
	private bool GetSpiderwebIntersect(AccessoryItem item) {		
		Spiderweb spiderweb = transform.root.Find("/GameManager/Spiderweb").gameObject.GetComponent<Spiderweb>();	
		foreach (Transform contactPt in item.ContactPoints) {
			Vector2 screenCoords = Camera.main.WorldToScreenPoint(contactPt.position);
			if(spiderweb.IsHit(screenCoords)) {
				return true;
			}
		}
		return false;		
	}
	
	/// <summary>
	/// The part with the larger Id wins; on a tie inPart is returned.
	/// </summary>
	private MonsterPart GetPartHigherPriority(MonsterPart inPart, MonsterPart leader) 
	{
		if(leader == null) {
			return inPart;
		}
		return (leader.Id > inPart.Id) ? leader : inPart;
	}
	
	/// <summary>
	/// Waits delay seconds, then plays Scared from frame 0 and releases any held face parts.
	/// </summary>
	private IEnumerator PlayScaredAnimation(float delay) {
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		Monster.Animator.Play(Monster.States.Scared, 0);
		Monster.FacePartDragger.ReleaseAll();
		yield break;
	}
	
	// Stuff relating to MonsterFacePartDragger
	public bool FacePartDraggerCanAnimateMonster (MonsterFacePartDragger facePartDragger)
	{
		return true;
	}


	public bool FacePartDraggerCanSetLookTarget (MonsterFacePartDragger facePartDragger)
	{
		return true;
	}
	
	public void FacePartDraggerDidGrabPart (MonsterFacePartDragger facePartDragger, MonsterFacePart part)
	{
	}
	
	public void FacePartDraggerDidRemovePart (MonsterFacePartDragger facePartDragger, MonsterFacePart part)
	{
		// Items stamped on a removed face part leave Accessories, so the cap and shakes stop
		// counting them.
		foreach (AccessoryItem accessoryItem in part.AccessoryItems)
		{
			Accessories.Remove (accessoryItem);
		}
	}
	
	
	/// <summary>
	/// On transition out, Disable unhooks this controller; on destruction, Cleanup disables the
	/// items and stashes.
	/// </summary>
	public override void OnSceneWillTransitionOut (SceneController sceneController, SceneTransition transition)
	{
		Disable ();
	}
	
	public override void OnWillBeDestroyed ()
	{
		Cleanup ();
	}
	
	
	void Disable ()
	{
		DoneButton.Hide();
		PhotoButton.Hide();
		Monster.Animator.RemoveDelegate (this);
		TouchDispatcher.Instance.Remove (this);
		
		Monster.FacePartDragger.ReleaseAll ();
		// Delegates are cleared only while they still point here; the object casts compare
		// references directly, bypassing Unity's overloaded ==.
		if ((object)Monster.FacePartDragger.Delegate == (object)this)
		{
			Monster.FacePartDragger.Delegate = null;
		}
		
		if ((object)Monster.AssetLoader.Delegate == (object)this)
		{
			Monster.AssetLoader.Delegate = null;
		}
		
		SlimeBubbleMgr.enabled = false;
		DeviceShake.enabled = false;
		
		
		if(mOutroSlimeAnimator && (object)mOutroSlimeAnimator.Delegate == (object)this) {
			mOutroSlimeAnimator.Delegate = null;
		}
	}
	
	
	void Cleanup ()
	{
		Accessories.Clear ();
		
		if (ActivePropItem) {
			ActivePropItem.enabled = false;
		}

		if (ActiveStickerItem) {
			ActiveStickerItem.enabled = false;
		}
		
		
		Stashes [0].enabled = false;
		Stashes [1].enabled = false;
		
	}
	
	void PlaySelectItemReaction() {
		mSelectItemAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.AccessoriesSelectItem);
		Monster.Animator.Play(Monster.States.AccessoriesSelectItem);
	}
	
	void PlayAccessoriesReaction() {
		mAccessoriesRxnTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.AccessoriesReaction);
		Monster.Animator.Play(Monster.States.AccessoriesReaction);
	}
	
	void DropSpiderwebAccessories(int itemsShook) {	
		// Sound budget: with MaxShookOffItems at 12 and 5 items shaken, the first 7 web items keep
		// their sounds and later ones are muted. The list is emptied afterwards.
		int maxItemsToMute = MaxShookOffItems - itemsShook;
		int numMuted = 0;
		foreach(AccessoryItem accessory in ItemsAttachedToSpiderweb) {
			if(accessory != null) {
				numMuted++;
				if(numMuted > maxItemsToMute) {
					accessory.MuteSounds = true;
				}
				accessory.Drop();
			}		
		}		
		ItemsAttachedToSpiderweb.Clear();
	}
	
}
