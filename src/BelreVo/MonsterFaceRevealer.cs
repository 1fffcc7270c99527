/*
 * Reveals a monster's face parts one after another, knocks each outward as it appears, and plays a
 * chosen animation once everything settles. RevealAndPlay queues the horns, the other eyes, the
 * mouth and finally Eye1, switches the face part dragger to soft springs, and enables the
 * component. Each Update regenerates the next queued part every 15 frames, pushes parts through
 * simulated grabs once their frame callback reports that regeneration is done, feeds spring
 * forces, and checks whether to finish; finishing restores the dragger and disables the component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SagoTouch;

// This beauty class reveals the monster face parts gradually
// using tricks not supported by the fancy scripted solutions.
// These tricks include MonsterPart.Jump() and the
// MonsterFacePartDragger, which is fed simulated touches.

namespace BelreVo {
	public class MonsterFaceRevealer : MonoBehaviour, IMonsterPartDelegate, IMonsterFacePartDraggerDelegate {
		private const int REVEAL_INTERVAL = 15;
		private Monster mMonster;
		private List<InvisibleFinger> mFingersToDrag;
		private List<MonsterFacePart> mPartsToReveal;

		public void RevealAndPlay(Monster.States state) {
			// Only the first call has any effect; later calls, even with a different state, are
			// ignored.
			if (DidReveal == false) {
				DidReveal = true;
				FinishState = state;
				Init();
			}
		}

		// -------------------------------------------------------
		// Accessors
		// -------------------------------------------------------

		Camera Camera {
			get { return Monster.HitDetector.Camera; }
		}

		bool DidReveal {
			get; set;
		}

		Monster.States FinishState {
			get; set;
		}

		int FramesBeforeNextReveal {
			get; set;
		}

		Monster Monster {
			get { mMonster = (mMonster) ? mMonster : GetComponent<Monster>(); return mMonster; }
		}

		List<MonsterFacePart> PartsToReveal {
			get { mPartsToReveal = (mPartsToReveal != null) ? mPartsToReveal : new List<MonsterFacePart>(); return mPartsToReveal; }
		}

		int PushCount {
			get; set;
		}

		// -------------------------------------------------------
		// MonoBehaviour
		// -------------------------------------------------------

		void Awake() {
			// The component stays off until Init, so Update does nothing before a reveal is
			// requested.
			enabled = false;
		}

		void Update() {
			UpdateReveal();
			UpdatePush();
			PollFinish();
		}

		// -------------------------------------------------------
		// IMonsterPartDelegate
		// -------------------------------------------------------

		public void OnMonsterPartFrame(MonsterPart part) {
			MonsterFacePart facePart = (MonsterFacePart)part;
			if (ShouldPushPart(facePart)) {
				// Dropping the delegate before the push keeps later frame callbacks from pushing
				// the same part again.
				part.Delegate = null;
				PushPart(facePart, PushForceForPart(facePart));
			}
		}

		// -------------------------------------------------------
		// IMonsterFacePartDraggerDelegate
		// -------------------------------------------------------

		public bool FacePartDraggerCanAnimateMonster(MonsterFacePartDragger facePartDragger) {
			// During the reveal, the dragger may steer the look target but may not animate the
			// monster.
			return false;
		}

		public bool FacePartDraggerCanSetLookTarget(MonsterFacePartDragger facePartDragger) {
			return true;
		}

		public void FacePartDraggerDidGrabPart(MonsterFacePartDragger facePartDragger, MonsterFacePart part) {
		}

		public void FacePartDraggerDidRemovePart(MonsterFacePartDragger facePartDragger, MonsterFacePart part) {
		}

		// -------------------------------------------------------
		// Protected
		// -------------------------------------------------------

		void Init() {
			foreach (MonsterHorn horn in Monster.GetAllHorns()) {
				PartsToReveal.Add(horn);
			}
			foreach (MonsterEye eye in Monster.GetAllEyes()) {
				// Eye1 is held back here so it is queued after the mouth and revealed last.
				if (eye.Id != Monster.Parts.Eye1) {
					PartsToReveal.Add(eye);
				}
			}
			MonsterFacePart mouth = (MonsterFacePart)Monster.GetPart(Monster.Parts.Mouth);
			PartsToReveal.Add(mouth);
			MonsterEye eye1 = (MonsterEye)Monster.GetPart(Monster.Parts.Eye1);
			PartsToReveal.Add(eye1);
			foreach (MonsterFacePart e in PartsToReveal) {
				e.Jump(Monster.States.Regenerate, 1);
			}
			Monster.FacePartDragger.Delegate = this;
			Monster.FacePartDragger.SpringMode = MonsterFacePartDragger.SpringModes.Soft;
			enabled = true;
		}

		void UpdateReveal() {
			if (PartsToReveal.Count > 0) {
				// FramesBeforeNextReveal starts at 0, so the first part is revealed on the first
				// Update and the rest follow 15 frames apart.
				if (--FramesBeforeNextReveal < 1) {
					MonsterFacePart part = PartsToReveal[0];
					PartsToReveal.Remove(part);
					FramesBeforeNextReveal = REVEAL_INTERVAL;
					RevealPart(part);
				}
			}
		}

		void RevealPart(MonsterFacePart part) {
			part.Delegate = this;
			part.Regenerate();
		}

		void UpdatePush() {
			foreach (MonsterFacePart part in Monster.GetAllFaceParts()) {
				if (part.DragState == MonsterFacePart.DragStates.SpringingBack) {
					Monster.FacePartDragger.HeadController.AddForceForFacePart(part, 1);
					if (ShouldDetachPart(part)) {
						Monster.FacePartDragger.DetachPart(part);
					}
				}
			}
		}

		void PushPart(MonsterFacePart part, Vector3 force) {
			InvisibleFinger finger = new InvisibleFinger(Camera);
			finger.Phase = SagoTouch.TouchPhase.Began;
			finger.WorldPosition = part.Transform.position;
			// The grab receives the finger in the Began phase at the part's own position; the
			// finger is then marked Ended and the part's velocity is replaced by the push force.
			Monster.FacePartDragger.GrabPart(part, finger);
			finger.Phase = SagoTouch.TouchPhase.Ended;
			part.Velocity = force;
			PushCount++;
		}

		Vector3 PushForceForPart(MonsterFacePart part) {
			// Eye1 is pushed twice as hard as the other parts.
			int magnitude = (part.Id == Monster.Parts.Eye1) ? 40 : 20;
			Bounds bounds = Monster.Head.Bounds;
			Vector3 center = bounds.center;
			Vector2 direction = ((Vector2)(part.Transform.position - center)).normalized;
			// The int overload of Random.Range excludes its maximum, so the tilt about z runs from
			// -15 to 14 degrees; a part straight right of center, tilted 10 degrees at magnitude
			// 20, gets about (19.7, 3.5).
			Vector2 v = magnitude * (Quaternion.Euler(UnityEngine.Random.Range(-15, 15) * Vector3.forward) * direction);
			return v;
		}
		
		bool ShouldPushPart(MonsterFacePart part) {
			return (part != Monster.Mouth && part.IsRegenerating == false);
		}

		bool ShouldDetachPart(MonsterFacePart part) {
			if (part.Id == Monster.Parts.Eye1) {
				// See if the eye has been knocked loose... in which case we should just detach it.
				Vector2 toCurrent = part.Transform.position - part.AnchorPoint;
				// A negative dot product means the eye is moving back toward its anchor.
				return (Vector2.Dot(part.Velocity, toCurrent) < 0);
			}
			return false;
		}

		void PollFinish() {
			if (PushCount == 0) {
				// Don't even bother until you've pushed something.
				return;
			}
			if (PartsToReveal.Count > 0) {
				// Haven't revealed all parts yet... if ya know what I mean.
				return;
			}
			// Everything looks so far so good: Continue checking for conditions.
			foreach (MonsterFacePart part in Monster.GetAllFaceParts()) {
				if (part.IsRegenerating) {
					// There's a part currently regenerating...
					return;
				}
				if (part.DragState == MonsterFacePart.DragStates.SpringingBack) {
					// There's a part still springing back into position...
					return;
				}
			}
			// OK! Yikes!! We've got to finish!
			OnFinish();
		}

		void OnFinish() {
			// The finish animation plays, and the dragger returns to firm springs with no
			// delegate.
			Monster.Animator.Play(FinishState);
			Monster.FacePartDragger.Delegate = null;
			Monster.FacePartDragger.SpringMode = MonsterFacePartDragger.SpringModes.Firm;
			enabled = false;
		}
	}
}
