/*
 * Lets touches pull a monster's face parts off its face. A touch on a face part grabs it, and each
 * frame the part eases toward the finger. On release the part springs back to its anchor, or, if
 * it has snapped off, falls into the slime and is destroyed once it sinks. Four lazily created
 * collections carry each part through these stages: held parts keyed by touch, parts springing
 * back, parts dropping, and parts still able to trigger a pull reaction. Update runs the stages in
 * a fixed order, with the drag placed between the head controller's anchor capture and its spring
 * step so drag forces land in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;
using SagoTouch;

namespace BelreVo
{
	public class MonsterFacePartDragger : MonoBehaviour
	{
		#region CONSTANTS

		/// <summary>
		/// Grabbed and springing parts get their anchor's z minus this value; ligament end points
		/// add 2 back on top of that depth.
		/// </summary>
		private const float DRAG_DEPTH_OFFSET = 15f;
		/// <summary>
		/// An absolute z rather than an offset from the anchor, so every detached part shares one
		/// depth.
		/// </summary>
		private const float DETACHED_DEPTH = 20f;
		/// <summary>
		/// Fraction of the remaining gap to the drag target covered each frame; a 30 unit gap gives
		/// a step of about 10.
		/// </summary>
		private const float DRAG_EASING = 0.333f;
		
		/// <summary>
		/// Each spring-back frame, velocity gains strength times the offset from rest and is then
		/// scaled by damping.
		/// </summary>
		private const float SPRING_DAMPING = 0.55f;
		private const float SPRING_STRENGTH = 0.3f;
		
		private const float SOFT_SPRING_DAMPING = 0.88f;
		private const float SOFT_SPRING_STRENGTH = 0.02f;
		
		/// <summary>
		/// Spring-back finishes once CalculatePartEnergy drops below this value.
		/// </summary>
		private const float SPRING_MIN_ENERGY = 0.1f;
		/// <summary>
		/// Equals 19600, a distance of 140 units; it is compared with a squared xy offset, so no
		/// square root is needed.
		/// </summary>
		private const float SPRING_SNAP_DISTANCE_SQUARED = 196f * 100f;

		/// <summary>
		/// A held part must be farther than this from its anchor before it can fire a pull
		/// reaction.
		/// </summary>
		private const float REACTION_TRIGGER_DISTANCE = 28f;

		/// <summary>
		/// Downward speed added per frame while a dropping part is above the slime surface;
		/// SLIME_GRAVITY and SLIME_FRICTION apply below it.
		/// </summary>
		private const float GRAVITY = 1.5f;

		private const float SLIME_GRAVITY = 0.3f;
		private const float SLIME_FRICTION = 0.95f;
		private const float SLIME_SURFACE = -275f;
		private const float SLIME_BOTTOM = -525f;

		public enum SpringModes
		{
			Firm,
			Soft
		}

		#endregion
		#region PROPERTIES

		/// <summary>
		/// Optional; while it is null the monster is always allowed to look at and react to grabbed
		/// parts.
		/// </summary>
		public IMonsterFacePartDraggerDelegate Delegate { get; set; }
		/// <summary>
		/// Created on first access and bound to the Monster found at that moment.
		/// </summary>
		public MonsterFacePartDraggerHeadController HeadController
		{
			get
			{
				if(mHeadController == null)
				{
					mHeadController = new MonsterFacePartDraggerHeadController();
					mHeadController.Monster = Monster;
				}
				
				return mHeadController;
			}
		}
		public Monster Monster
		{
			get
			{
				// Unity's overloaded truth test treats a destroyed component as missing, so the
				// lookup runs again in that case.
				mMonster = mMonster ? mMonster : GetComponent<Monster>();
				return mMonster;
			}
		}
		public SpringModes SpringMode { get; set; }

		private Camera Camera
		{
			get
			{
				mCamera = mCamera ? mCamera : Camera.main;
				return mCamera;
			}
		}
		/// <summary>
		/// These collections are created on first use, so callers never handle null.
		/// </summary>
		private Dictionary<ITouch, MonsterFacePart> FacePartsByTouch
		{
			get
			{
				mFacePartsByTouch = mFacePartsByTouch != null ? mFacePartsByTouch : new Dictionary<ITouch, MonsterFacePart>();
				return mFacePartsByTouch;
			}
		}
		private HashSet<MonsterFacePart> FacePartsToDrop
		{
			get
			{
				mFacePartsToDrop = mFacePartsToDrop != null ? mFacePartsToDrop : new HashSet<MonsterFacePart>();
				return mFacePartsToDrop;
			}
		}
		private HashSet<MonsterFacePart> FacePartsToSpringBack
		{
			get
			{
				mFacePartsToSpringBack = mFacePartsToSpringBack != null ? mFacePartsToSpringBack : new HashSet<MonsterFacePart>();
				return mFacePartsToSpringBack;
			}
		}
		private HashSet<MonsterFacePart> FacePartsThatCanTriggerReaction
		{
			get
			{
				mFacePartsThatCanTriggerReaction = mFacePartsThatCanTriggerReaction != null ? mFacePartsThatCanTriggerReaction : new HashSet<MonsterFacePart>();
				return mFacePartsThatCanTriggerReaction;
			}
		}
		private SlimeLayer SlimeLayer
		{
			get
			{
				return GameManager.Instance.Slime.Middle;
			}
		}
		/// <summary>
		/// Soft mode damps less and pulls more weakly; DetectTouch resets the mode to Firm on every
		/// touch.
		/// </summary>
		private float SpringDamping
		{
			get
			{
				return SpringMode == SpringModes.Soft ? SOFT_SPRING_DAMPING : SPRING_DAMPING;
			}
		}
		private float SpringStrength
		{
			get
			{
				return SpringMode == SpringModes.Soft ? SOFT_SPRING_STRENGTH : SPRING_STRENGTH;
			}
		}

		private Camera mCamera;
		private Dictionary<ITouch, MonsterFacePart> mFacePartsByTouch;
		private HashSet<MonsterFacePart> mFacePartsToDrop;
		private HashSet<MonsterFacePart> mFacePartsToSpringBack;
		private HashSet<MonsterFacePart> mFacePartsThatCanTriggerReaction;
		private MonsterFacePartDraggerHeadController mHeadController;
		private Monster mMonster;
		
		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Returns true only when the touch hit a face part and started a grab. SagoTouch.Touch
		/// instances are refused while the face revealer is enabled; other ITouch implementations
		/// pass through.
		/// </summary>
		public bool DetectTouch(ITouch touch)
		{
			SagoTouch.Touch gestureTouch = touch as SagoTouch.Touch;
			if(Monster.FaceRevealer.enabled && gestureTouch != null)
			{
				return false;
			}

			SpringMode = SpringModes.Firm;

			MonsterPart part = Monster.HitDetector.Detect(touch.Position, false);
			// A hit on a part that is not a face part counts as no hit.
			MonsterFacePart facePart = part && part is MonsterFacePart ? (MonsterFacePart)part : null;
			bool wasFacePartDetected = facePart;

			if(wasFacePartDetected)
			{
				GrabFacePart(facePart, touch);
			}

			return wasFacePartDetected;
		}
		/// <summary>
		/// Forces a part off without a drag: runs the full snap (sound, reaction, delegate
		/// callback), then moves the part from the spring-back queue to the drop queue.
		/// </summary>
		public void DetachPart(MonsterFacePart part)
		{
			MovePartToDetachedDepth(part);
			SnapLigamentForFacePart(part);
			if(!FacePartsToDrop.Contains(part))
			{
				FacePartsToDrop.Add(part);
			}
			if(FacePartsToSpringBack.Contains(part))
			{
				FacePartsToSpringBack.Remove(part);
			}
		}
		public void GrabPart(MonsterFacePart part, ITouch touch)
		{
			GrabFacePart(part, touch);
		}
		/// <summary>
		/// The pairs are copied first because ReleaseFacePart removes entries from
		/// FacePartsByTouch, and changing a Dictionary while enumerating it throws.
		/// </summary>
		public void ReleaseAll()
		{
			HashSet<KeyValuePair<ITouch, MonsterFacePart>> facePartTouches = new HashSet<KeyValuePair<ITouch, MonsterFacePart>>();
			foreach(KeyValuePair<ITouch, MonsterFacePart> pair in FacePartsByTouch) {
				facePartTouches.Add(pair);
			}
			foreach(KeyValuePair<ITouch, MonsterFacePart> facePartTouch in facePartTouches)
			{
				ReleaseFacePart(facePartTouch.Value, facePartTouch.Key);
			}
		}
		
		#endregion

		#region PRIVATE METHODS

		private void Start()
		{
		}
		
		/// <summary>
		/// The anchor is read from the head before drag forces are added, and the head spring runs
		/// after them. Ligaments of held parts are redrawn last, after every position for the frame
		/// is settled.
		/// </summary>
		private void Update()
		{
			HeadController.UpdateAnchor();
			UpdateDrag();
			HeadController.Update();
			UpdateSpringBack();
			UpdateDrop();
			UpdateDraggedLigaments();
		}
		private void UpdateDrag()
		{
			// Ended touches are collected and released after the loop, because releasing edits the
			// dictionary being enumerated.
			HashSet<KeyValuePair<ITouch, MonsterFacePart>> releasedTouches = new HashSet<KeyValuePair<ITouch, MonsterFacePart>>();
			foreach(KeyValuePair<ITouch, MonsterFacePart> pair in FacePartsByTouch) {
				if(DragFacePart(pair.Value, pair.Key))
				{
					releasedTouches.Add(pair);
				}
			}
			foreach(KeyValuePair<ITouch, MonsterFacePart> removedTouch in releasedTouches)
			{
				ReleaseFacePart(removedTouch.Value, removedTouch.Key);
			}
		}
		private void UpdateSpringBack()
		{
			HashSet<MonsterFacePart> readyParts = new HashSet<MonsterFacePart>();
			foreach(MonsterFacePart part in FacePartsToSpringBack) {
				if(SpringBackFacePart(part))
				{
					readyParts.Add(part);
				}
			}
			// Finished parts are placed exactly on the anchor, their ligament is hidden and their
			// state is cleared; removal waits until enumeration is over.
			foreach(MonsterFacePart part in readyParts)
			{
				part.DragState = MonsterFacePart.DragStates.None;
				part.Ligament.Active = false;
				part.Transform.position = part.AnchorPoint;
				part.OnReturnToFace();
				FacePartsToSpringBack.Remove(part);
			}
		}
		private void UpdateDrop()
		{
			HashSet<MonsterFacePart> outOfTheSlime = new HashSet<MonsterFacePart>();
			foreach(MonsterFacePart part in FacePartsToDrop) {
				if(DropFacePart(part))
				{
					outOfTheSlime.Add(part);
				}
			}
			// The asset loader queue is refreshed once per frame, and only when at least one part
			// was destroyed.
			bool hadPartsToDestroy = outOfTheSlime.Count > 0;
			foreach(MonsterFacePart part in outOfTheSlime)
			{
				FacePartsToDrop.Remove(part);
				Destroy(part.gameObject);
			}
			if(hadPartsToDestroy)
			{
				Monster.AssetLoader.RefreshQueue();
			}
		}

		/// <summary>
		/// Returns true when the touch ended or was cancelled, which tells UpdateDrag to release
		/// the part. Otherwise the part moves toward the finger and either snaps off or pushes on
		/// the head.
		/// </summary>
		private bool DragFacePart(MonsterFacePart part, ITouch touch)
		{
			if(touch.Phase == SagoTouch.TouchPhase.Cancelled || touch.Phase == SagoTouch.TouchPhase.Ended)
			{
				return true;
			}
			
			part.DragTarget = CalculateDragTarget(part, touch);
			part.Velocity = DRAG_EASING * (part.DragTarget - part.Transform.position);
			part.Transform.position += part.Velocity;
			// ShouldSnapLigamentForFacePart returns false for Snapped parts, so the snap is not
			// repeated while the part stays Snapped.
			if(ShouldSnapLigamentForFacePart(part))
			{
				SnapLigamentForFacePart(part);
			}
			else
			{
				HeadController.AddForceForDraggedFacePart(part);
			}

			if(FacePartCanTriggerReaction(part))
			{
				PlayMonsterPullReaction(part);
			}
			
			return false;
		}
		/// <summary>
		/// Returns true only when the part's bounds centre has sunk below the slime bottom.
		/// Otherwise it applies gravity, which is stronger above the surface, and friction, which
		/// acts only inside the slime.
		/// </summary>
		private bool DropFacePart(MonsterFacePart part)
		{
			Vector3 partCenter = part.Bounds.center;
			bool sankUnderTheSlime = partCenter.y < SlimeLayer.Bottom.y;
			if(sankUnderTheSlime)
			{
				PlayPartSunkSound(part);
				return true;
			}
			
			bool abovetheSlime = partCenter.y > SlimeLayer.Surface.y;
			float friction = abovetheSlime ? 1f : SLIME_FRICTION;
			Vector3 dragForce = Vector3.down * (abovetheSlime ? GRAVITY : SLIME_GRAVITY);
			
			part.Velocity *= friction;
			part.Velocity += dragForce;
			// The projection subtracts the surface height, so a y of zero or less means this step
			// reaches the surface. Example: surface at -275, centre at -270 and velocity -8 give a
			// projected y of -278 and a travel y of -3.
			Vector3 projectedPartCenter = partCenter + part.Velocity;
			Vector3 projectedImmersionTravel = projectedPartCenter - SlimeLayer.Surface.y * Vector3.up;
			bool isSubmergingUnderSurface = projectedImmersionTravel.y <= 0f;
			
			part.Transform.position += part.Velocity;
			if(abovetheSlime && isSubmergingUnderSurface)
			{
				PlayPartDropSound(part);
				// The travel y is at most zero, so this lifts the part by the overshoot; in the
				// example above it rises 3 units, its centre rests on the surface and its speed is
				// cleared.
				part.Transform.position += projectedImmersionTravel.y * Vector3.down;
				SlimeLayer.SplashItem(part);
				part.Velocity = Vector3.zero;
			}
			UpdateLigamentForPart(part);
			return false;
		}
		/// <summary>
		/// A part already held by any touch is ignored, so a second finger cannot grab it.
		/// Dictionary.Add throws if this touch already holds another part.
		/// </summary>
		private void GrabFacePart(MonsterFacePart part, ITouch touch)
		{
			if(!FacePartsByTouch.ContainsValue(part))
			{
				MovePartToDragDepth(part);
				part.OnGrab(CalculateGrabOffset(part, touch));
				FacePartsByTouch.Add(touch, part);
				FacePartsToSpringBack.Remove(part);
				LookAtFacePart(part);
				PlayPartPullSound();
				NotifyDelegatePartGrabbed(part);
				
				SetFacePartCanTriggerReaction(part, true);
			}
		}
		private void NotifyDelegatePartGrabbed(MonsterFacePart part)
		{
			if(Delegate != null)
			{
				Delegate.FacePartDraggerDidGrabPart(this, part);
			}
		}
		/// <summary>
		/// Snapped parts go to the drop queue and all others spring back. The touch is removed
		/// first, so the abort check counts only the touches that remain.
		/// </summary>
		private void ReleaseFacePart(MonsterFacePart part, ITouch touch)
		{
			FacePartsByTouch.Remove(touch);
			
			bool wasDetached = part.DragState == MonsterFacePart.DragStates.Snapped;
			HashSet<MonsterFacePart> partQueue = wasDetached ? FacePartsToDrop : FacePartsToSpringBack;
			partQueue.Add(part);
			if(!wasDetached)
			{
				part.DragState = MonsterFacePart.DragStates.SpringingBack;
			}
			part.OnRelease();
			
			SetFacePartCanTriggerReaction(part, false);
			PlayMonsterAbortReaction(part);
		}
		/// <summary>
		/// Plays the pop sound, moves the part to detached depth, disables further pull reactions,
		/// queues the delayed regenerate sound, and tells the delegate the part was removed.
		/// </summary>
		private void SnapLigamentForFacePart(MonsterFacePart part)
		{
			part.SoundPack.Play(MonsterPartSoundController.States.Pop, 0.5f);
			
			MovePartToDetachedDepth(part);
			part.OnDetach();
			
			SetFacePartCanTriggerReaction(part, false);
			PlayMonsterPullCompleteReaction(part);
			PlayMonsterRegenSound();
			
			if(Delegate != null)
			{
				Delegate.FacePartDraggerDidRemovePart(this, part);
			}
		}
		/// <summary>
		/// Eases the part toward its anchor at drag depth and restores the anchor rotation each
		/// frame. Returns true once energy falls below SPRING_MIN_ENERGY. Firm example: a part 10
		/// units out and at rest gains velocity 3, which damping reduces to 1.65.
		/// </summary>
		private bool SpringBackFacePart(MonsterFacePart part)
		{
			Vector3 returnTarget = GetDragDepthPosition(part.AnchorPoint, part.AnchorPoint);
			Vector3 springForce = returnTarget - part.Transform.position;
			Vector3 accelleration = springForce * SpringStrength;
			
			part.Velocity += accelleration;
			part.Velocity *= SpringDamping;
			part.Transform.position += part.Velocity;
			part.Transform.localEulerAngles = part.LocalAnchorEuler;
			UpdateLigamentForPart(part);
			float energy = CalculatePartEnergy(part);
			return energy < SPRING_MIN_ENERGY;
		}

		/// <summary>
		/// True only for parts still flagged for this grab and more than 28 units from their
		/// anchor.
		/// </summary>
		private bool FacePartCanTriggerReaction(MonsterFacePart part)
		{
			if(FacePartsThatCanTriggerReaction.Contains(part)) {
				return (part.Transform.position - part.AnchorPoint).magnitude > REACTION_TRIGGER_DISTANCE;
			}
			return false;
		}
		private void SetFacePartCanTriggerReaction(MonsterFacePart part, bool value)
		{
			if(!value)
			{
				FacePartsThatCanTriggerReaction.Remove(part);
			}
			else if(!FacePartsThatCanTriggerReaction.Contains(part))
			{
				FacePartsThatCanTriggerReaction.Add(part);
			}
		}
		private void UpdateDraggedLigaments()
		{
			foreach(MonsterFacePart part in FacePartsByTouch.Values) {
				UpdateLigamentForPart(part);
			}
		}
		/// <summary>
		/// Stretches the ligament from the anchor to the centre of the joint bounds, both at drag
		/// depth plus 2 in z. Its width tapers from the part's base width to the joint's width.
		/// </summary>
		private void UpdateLigamentForPart(MonsterFacePart part)
		{
			Bounds ligamentJointBounds = part.LigamentJointBounds;
			float jointWidth = ligamentJointBounds.size.x;
			float partWidth = part.LigamentBaseWidth;
			
			Vector3 anchorPoint = CalculateLigamentPosition(part.AnchorPoint, part.AnchorPoint);
			Vector3 jointPosition = CalculateLigamentPosition(ligamentJointBounds.center, part.AnchorPoint);
			
			MonsterLigament ligament = part.Ligament;
			ligament.Active = true;
			ligament.PointA = anchorPoint;
			ligament.PointB = jointPosition;
			ligament.WidthA = partWidth;
			ligament.WidthB = jointWidth;
			ligament.Update();
		}
		/// <summary>
		/// The look target is set only when the delegate allows it and the monster is not already
		/// looking at this part.
		/// </summary>
		private void LookAtFacePart(MonsterFacePart part)
		{
			bool monsterCanLook = Delegate == null || Delegate.FacePartDraggerCanSetLookTarget(this);
			bool alreadyLookingAtPart = Monster.Animator.LookTarget == part.Transform;
			if(monsterCanLook && !alreadyLookingAtPart)
			{
				Monster.Animator.SetLookTarget(part.Transform);
			}
		}
		/// <summary>
		/// Exits when reactions are not allowed or any face part is already in a Pull state;
		/// otherwise it clears the flag, so the trigger fires once per grab.
		/// </summary>
		private void PlayMonsterPullReaction(MonsterFacePart pulledPart)
		{
			bool monsterCanReact = Delegate == null || Delegate.FacePartDraggerCanAnimateMonster(this);
			if(!monsterCanReact || MonsterIsReacting()) { return; }

			SetFacePartCanTriggerReaction(pulledPart, false);

		}
		private void PlayMonsterAbortReaction(MonsterFacePart part)
		{
			bool monsterCanReact = Delegate == null || Delegate.FacePartDraggerCanAnimateMonster(this);
			bool partWillRegen = part.DragState != MonsterFacePart.DragStates.Snapped;
			bool playAbortReaction = partWillRegen && FacePartsByTouch.Count == 0;
			if(!monsterCanReact || !playAbortReaction) { return; }
		}
		private void PlayMonsterPullCompleteReaction(MonsterFacePart part)
		{
			bool monsterCanReact = Delegate == null || Delegate.FacePartDraggerCanAnimateMonster(this);
			if(!monsterCanReact) { return; }

		}

		/// <summary>
		/// Tests state names for the text "Pull" instead of comparing enum values.
		/// </summary>
		private bool MonsterIsReacting()
		{
			foreach(MonsterFacePart part in Monster.GetAllFaceParts()) {
				if(part.CurrentState.ToString().Contains("Pull"))
				{
					return true;
				}
			}

			return false;
		}
		private Monster.States PullReactionState(MonsterFacePart part)
		{
			return part.CurrentState;
		}
		private Vector3 CalculateDragTarget(MonsterFacePart part, ITouch touch)
		{
			// The touch's world xy keeps the part's current z, and the grab offset is subtracted
			// so the point first touched stays under the finger.
			Vector3 screenPosition = (Vector3)(Vector2)Camera.ScreenToWorldPoint(touch.Position) + part.Transform.position.z * Vector3.forward;
			return screenPosition - (Vector3)part.GrabOffset;
		}
		private Vector2 CalculateGrabOffset(MonsterFacePart part, ITouch touch)
		{
			Vector2 worldPosition = (Vector2)Camera.ScreenToWorldPoint(touch.Position);
			return worldPosition - (Vector2)part.Transform.position;
		}
		/// <summary>
		/// Energy is 0.5 × (k × offset² + speed²) over xy only. Firm example: offset 1 and speed
		/// 0.2 give 0.5 × (0.3 + 0.04) = 0.17, which is still above 0.1.
		/// </summary>
		private float CalculatePartEnergy(MonsterFacePart part)
		{
			Vector2 position = (Vector2)(part.Transform.position - part.AnchorPoint);
			Vector2 velocity = (Vector2)part.Velocity;
			return 0.5f * (SpringStrength * position.sqrMagnitude + velocity.sqrMagnitude);
		}
		private Vector3 CalculateLigamentPosition(Vector3 position, Vector3 anchorPoint)
		{
			Vector3 transformZ = 2f * Vector3.forward;
			Vector3 adjustedPosition = GetDragDepthPosition(position, anchorPoint);
			return adjustedPosition + transformZ;
		}

		private Vector3 GetDragDepthPosition(Vector3 position, Vector3 anchorPoint)
		{
			position.z = anchorPoint.z - DRAG_DEPTH_OFFSET;
			return position;
		}

		private Vector3 GetDetachedDepthPosition(Vector3 position)
		{
			position.z = DETACHED_DEPTH;
			return position;
		}

		private void MovePartToDragDepth(MonsterFacePart part)
		{
			part.Transform.position = GetDragDepthPosition(part.Transform.position, part.AnchorPoint);
		}
		private void MovePartToDetachedDepth(MonsterFacePart part)
		{
			part.Transform.position = GetDetachedDepthPosition(part.Transform.position);
		}

		/// <summary>
		/// Soft mode and parts that are already snapped never snap. Otherwise the part must be more
		/// than 140 units from its anchor and the ligament's inner width must be under 1.
		/// </summary>
		private bool ShouldSnapLigamentForFacePart(MonsterFacePart part)
		{
			if(SpringMode == SpringModes.Soft) {
				return false;
			}
			
			if(part.DragState == MonsterFacePart.DragStates.Snapped)
			{
				return false;
			}
			
			Vector2 partVector = (Vector2)(part.Transform.position - part.AnchorPoint);
			bool partHasMovedFarEnough = partVector.sqrMagnitude > SPRING_SNAP_DISTANCE_SQUARED;
			bool ligamentIsFullyStreched = part.Ligament.InnerWidth < 1f;
			
			return partHasMovedFarEnough && ligamentIsFullyStreched;
		}
		/// <summary>
		/// The clip is loaded before each play, so the first pull does not depend on it being
		/// loaded earlier.
		/// </summary>
		private void PlayPartPullSound()
		{
			Monster.AudioController.LoadAudioClip(MonsterAudioController.States.FacepartPull);
			Monster.AudioController.Play(MonsterAudioController.States.FacepartPull);
		}
		private void PlayPartSunkSound(MonsterFacePart part)
		{
			part.SoundPack.Play(MonsterPartSoundController.States.Sink, 0.25f);
		}
		private void PlayPartDropSound(MonsterFacePart part)
		{
			part.SoundPack.Play(MonsterPartSoundController.States.Drop, 0.5f);
		}
		private void PlayMonsterRegenSound()
		{
			float delay = 0.75f;
			Monster.AudioController.PlayAfterDelay(MonsterAudioController.States.FacepartRegenerate, delay);
		}
		
		#endregion
	}
}
