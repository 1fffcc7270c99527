/*
 * Drives a mouth built from three child layers, a hole plus lower and upper teeth. Each play,
 * jump, stop, flip and asset-pack call is passed to all three layers, while frame, bounds, mesh
 * and playing state are read from the hole alone. Only the hole gets this mouth as its animator
 * delegate, so its frames are the ones that reach the part's own Delegate through
 * OnMeshAnimatorFrame. A separate padding stencil is hidden while the mouth is grabbed or detached
 * and shown again on release. Replacing a mouth copies the old teeth colours and, for brushing and
 * eating states, resumes the old animation at its frame.
 */
using System;
using System.Linq;
using UnityEngine;
using SagoEngine;

namespace BelreVo
{
	public class MonsterMouth : MonsterFacePart, IMeshAnimatorDelegate
	{
		MonsterSubPart mHole;
		MonsterTeeth mTeethLower;
		MonsterTeeth mTeethUpper;

		public MonsterMouth() {
		}

		public override void Jump(Monster.States state, int frame) {
			// Nothing is played or recorded unless every layer has the state loaded. This keeps
			// the three layers in step, and CurrentState only ever names a state that all three
			// hold.
			if (StateIsLoaded(state)) {
				Hole.Jump(state, frame);
				TeethLower.Jump(state, frame);
				TeethUpper.Jump(state, frame);

				CurrentState = state;
			}
		}

		public override void Play(Monster.States state, int frame) {
			if (StateIsLoaded(state)) {
				Hole.Play(state, frame);
				TeethLower.Play(state, frame);
				TeethUpper.Play(state, frame);

				CurrentState = state;
			}
		}

		public override void Stop() {
			Hole.Stop();
			TeethLower.Stop();
			TeethUpper.Stop();
		}

		public override void OnDetach() {
			base.OnDetach();
			// These three handlers assume PaddingStencil has been assigned, which the stencil's
			// Mouth setter does.
			PaddingStencil.gameObject.SetActive(false);
		}

		public override void OnGrab(Vector2 grabTarget) {
			base.OnGrab(grabTarget);
			PaddingStencil.gameObject.SetActive(false);
		}

		public override void OnRelease() {
			base.OnRelease();
			PaddingStencil.gameObject.SetActive(true);
		}

		public override void OnReplacePart(MonsterFacePart oldPart) {
			base.OnReplacePart(oldPart);

			// The cast throws InvalidCastException if the replaced part is not a mouth.
			var mouth = (MonsterMouth)oldPart;
			TeethLower.ActiveColor = mouth.TeethLower.ActiveColor;
			TeethLower.TargetColorState = mouth.TeethLower.TargetColorState;
			TeethUpper.ActiveColor = mouth.TeethUpper.ActiveColor;
			TeethUpper.TargetColorState = mouth.TeethUpper.TargetColorState;

			// Only these five states are continued on the new mouth at the old mouth's frame; any
			// other state leaves the new mouth as it was.
			switch (mouth.CurrentState) {
				case Monster.States.BrushingLoop:
				case Monster.States.BrushingMouthOpening:
				case Monster.States.Eat:
				case Monster.States.EatAnticipateIn:
				case Monster.States.EatAnticipateLoop:
					Play(mouth.CurrentState, mouth.CurrentFrame);
					break;
			}
		}

		public override void PopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
			// The group check turns repeat calls into no-ops, and base runs before the three
			// layers are filled.
			if (!AssetGroupIsLoaded(assetPack.AssetGroup)) {
				base.PopulateFromAssetPack(assetPack);
				Hole.PopulateFromAssetPack(assetPack);
				TeethLower.PopulateFromAssetPack(assetPack);
				TeethUpper.PopulateFromAssetPack(assetPack);
			}
		}

		public override void DepopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
			if (AssetGroupIsLoaded(assetPack.AssetGroup)) {
				base.DepopulateFromAssetPack(assetPack);
				Hole.DepopulateFromAssetPack(assetPack);
				TeethLower.DepopulateFromAssetPack(assetPack);
				TeethUpper.DepopulateFromAssetPack(assetPack);
			}
		}

	// Asset group states

		public override bool StateIsLoaded(Monster.States state) {
			// A layer with no animator for the state counts as loaded, so only an animator still
			// missing its animation blocks the state.
			return Hole.StateIsLoaded(state) && TeethLower.StateIsLoaded(state) && TeethUpper.StateIsLoaded(state);
		}

	// Properties

		public override Bounds Bounds { get { return Hole.Bounds; } }

		public override int CurrentFrame { get { return Hole.CurrentFrame; } }

		public MonsterSubPart Hole {
			get {				
				if (mHole == null) {
					// Transform.Find returns null if there is no child named "Hole", and the next
					// access then throws. The delegate is set here, before any state is activated,
					// because activation copies it onto each element's animator.
					mHole = Transform.Find("Hole").gameObject.AddComponent<MonsterSubPart>();
					mHole.Delegate = this;
				}
				return mHole;
			}
		}

		public override bool IsFlipped {
			get { return Hole.IsFlipped; }
			set {
				Hole.IsFlipped = value;
				TeethLower.IsFlipped = value;
				TeethUpper.IsFlipped = value;
			}
		}

		public override bool IsOnLastFrame { get { return Hole.IsOnLastFrame; } }

		public override bool IsPlaying { get { return Hole.IsPlaying; } }

		public override float LigamentBaseWidth { get { return 40; } }

		public override Bounds LigamentJointBounds {
			get {
				var bounds = Bounds;
				// Builds a square half the length of the smaller side: bounds of 100 by 60 give 30
				// by 30, with z set to 0 by the Vector2 conversion.
				bounds.size = 0.5f * Mathf.Min(bounds.size.x, bounds.size.y) * Vector2.one;
				return bounds;
			}
		}

		public override Bounds LocalMeshBounds { get { return Hole.LocalMeshBounds; } }

		public override MeshCollider MeshCollider {
			get {
				var mesh = Hole.MeshFilter.sharedMesh;
				var collider = base.MeshCollider;
				// The mesh is reassigned on every read, so the collider follows the hole's current
				// mesh.
				collider.sharedMesh = mesh;
				return collider;
			}
		}

		public MonsterMouthPaddingStencil PaddingStencil { get; set; }

		public Mesh PaddingStencilMesh {
			get {
				// The stencil mesh is the hole's mesh, and it is offered only while both teeth
				// layers have an animator for their current state.
				if (TeethLower.CurrentAnimator == null) { return null; }
				if (TeethUpper.CurrentAnimator == null) { return null; }
				return SubmergedMesh;
			}
		}

		public override Mesh SubmergedMesh { get { return Hole.MeshFilter ? Hole.MeshFilter.sharedMesh : null; } }

		public MonsterTeeth TeethLower {
			get {
				mTeethLower = mTeethLower ? mTeethLower : Transform.Find("TeethLower").gameObject.AddComponent<MonsterTeeth>();
				return mTeethLower;
			}
		}

		public MonsterTeeth TeethUpper {
			get {
				mTeethUpper = mTeethUpper ? mTeethUpper : Transform.Find("TeethUpper").gameObject.AddComponent<MonsterTeeth>();
				return mTeethUpper;
			}
		}

		public override int TotalFrames { get { return Hole.TotalFrames; } }

	// IMeshAnimatorDelegate implementation

		public void OnMeshAnimatorFrame(MeshAnimator animator) {
			if (Delegate != null) { Delegate.OnMonsterPartFrame(this); }
		}

		public void OnMeshAnimatorPlay(MeshAnimator animator) { }

		public void OnMeshAnimatorStop(MeshAnimator animator) { }
	}
}
