/*
 * Animates one layer of a face part, holding a MeshSet of elements looked up by the state string
 * the Monster builds for this layer's face part. Play and Jump both go through ActivateState,
 * which then records the state. ActivateState gives MeshSet two blocks: one shows, centres and
 * starts or seeks an element, and the other hides one. Populate and depopulate fill or clear each
 * state's MeshAnimator.Animation from an asset pack by file name, expanding mouth-dependent states
 * to one animator per mouth type. Frame, bounds and playing queries read the active element.
 */
using SagoEngine;
using System.IO;
using UnityEngine;

namespace BelreVo {
	public class MonsterSubPart : MonoBehaviour
	{
		MonsterFacePart mFacePart;
		MeshSet mMeshSet;
		Transform mTransform;

		// PUBLIC NON-STATIC //////////////////////////////////////////////

		public void Jump(Monster.States state, int frame) {
			ActivateState(state, frame, false);
		}

		public void Play(Monster.States state) { Play(state, 0); }

		public void Play(Monster.States state, int frame) {
			ActivateState(state, frame, true);
		}

		public void Stop() {
			// Stops only when the active element's animator is playing.
			if (IsPlaying) { MeshSet.ActiveElement.Animator.Stop(); }
		}

	// Asset group

		public void PopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
			// The dictionary indexer throws KeyNotFoundException for a group it lacks.
			var states = MonsterAssetLoader.StatesByAssetGroup[assetPack.AssetGroup];
			foreach (var state in states) {
				PopulateStateFromAssetPack(state, assetPack);
			}
		}

		public void DepopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
			var states = MonsterAssetLoader.StatesByAssetGroup[assetPack.AssetGroup];
			foreach (var state in states) {
				DepopulateState(state);
			}
		}

		public bool StateIsLoaded(Monster.States state) {
			var animator = AnimatorForState(state);
			// No animator for the state counts as loaded, since there is nothing to fill.
			return !animator || animator.IsLoaded;
		}

		public void SetMaterial(Material material) {
			// Walks direct children only. SetMaterial shares one material across them, while
			// SetRenderQueue edits each renderer's own instance.
			foreach (Transform element in Transform) {
				var renderer = element.GetComponent<Renderer>();
				if (renderer) { renderer.sharedMaterial = material; }
			}
		}

		public void SetRenderQueue(int value) {
			foreach (Transform element in Transform) {
				var renderer = element.GetComponent<Renderer>();
				if (renderer) { renderer.material.renderQueue = value; }
			}
		}

		// PROPERTIES /////

		public Bounds Bounds {
			get { return MeshSet.ActiveElement != null ? MeshSet.ActiveElement.Renderer.bounds : new Bounds(Transform.position, Vector3.zero);  }
		}

		public MeshAnimator CurrentAnimator { get { return AnimatorForState(CurrentState); } }

		public int CurrentFrame { get { return MeshSet.ActiveElement != null ? MeshSet.ActiveElement.Animator.CurrentFrame : 0; } }

		public Monster.States CurrentState { get; private set; }


		public IMeshAnimatorDelegate Delegate { get; set; }
			
		public MonsterFacePart FacePart {
			get {
				mFacePart = mFacePart ? mFacePart : Transform.parent.GetComponent<MonsterFacePart>();
				return mFacePart;
			}
		}

		public bool IsFlipped {
			// True for an x rotation of 180 degrees, where the cosine is -1. The setter writes the
			// whole euler vector, so y and z are reset to 0.
			get { return Mathf.Cos(Transform.localEulerAngles.x * Mathf.Deg2Rad) < 0; }
			set {
				Transform.localEulerAngles = Vector3.right * (value ? 180 : 0);
			}
		}

		public bool IsOnLastFrame {
			// With no active element the layer counts as being on its last frame.
			get { return MeshSet.ActiveElement != null ? CurrentFrame == MeshSet.ActiveElement.Animator.LastFrame : true; }
		}

		public bool IsPlaying {
			get { return MeshSet.ActiveElement != null ? MeshSet.ActiveElement.Animator.IsPlaying : false; }
		}

		public Bounds LocalMeshBounds {
			// Uses the MeshFilter captured by the most recently set-up element.
			get { return MeshSet.ActiveElement != null && MeshFilter.sharedMesh != null ? MeshFilter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero); }
		}

		public MeshFilter MeshFilter { get; private set; }

		public MeshSet MeshSet {
			get {
				mMeshSet = mMeshSet ? mMeshSet : gameObject.AddComponent<MeshSet>();
				return mMeshSet;
			}
		}

		public Monster Monster { get { return FacePart ? FacePart.Monster : null; } }

		/// <summary>
		/// LastFrame is zero-based, so a last frame of 23 gives 24 frames.
		/// </summary>
		public int TotalFrames { get { return CurrentAnimator ? CurrentAnimator.LastFrame + 1 : 0; } }

		public Transform Transform {
			get {
				mTransform = mTransform ? mTransform : transform;
				return mTransform;
			}
		}

		// PROTECTED NON-STATIC //////////////////////////////////////////////

		protected virtual void ActivateState(Monster.States state, int frame, bool play) {
			MeshSet.Block setUpElement = new MeshSet.Block(element => {
				// The delegate is copied at activation, so it must already be set, as MonsterMouth
				// does for its hole.
				element.Animator.Delegate = Delegate;
				element.Renderer.gameObject.SetActive(true);
				element.Renderer.transform.localPosition = Vector3.zero;
				// This captured filter feeds LocalMeshBounds and, through MonsterMouth, the
				// collider and stencil meshes.
				MeshFilter = element.Renderer.GetComponent<MeshFilter>();
				if (play) {
					element.Animator.Play(frame);
				}
				else {
					element.Animator.Jump(frame);
				}
			});

			MeshSet.Block hideElement = new MeshSet.Block(element => {
				element.Renderer.gameObject.SetActive(false);
			});

			MeshSet.Activate(Monster.StateStringForPart(state, FacePart), setUpElement, hideElement);

			CurrentState = state;
		}

		// PRIVATE NON-STATIC //////////////////////////////////////////////

		void PopulateStateFromAssetPack(Monster.States state, MonsterFacePartAssetPack assetPack) {
			if (Monster.StateForPartDependsOnMouth(state, FacePart)) {
				PopulateMouthDependentStateFromAssetPack(state, assetPack);
			}
			else {
				PopulateAnimator(AnimatorForState(state), assetPack);
			}
		}

		void PopulateMouthDependentStateFromAssetPack(Monster.States state, MonsterFacePartAssetPack assetPack) {
			int numMouthTypes = Monster.AssetLibrary.NumMouthTypes;
			// Starts at 1, so mouth type 0 is skipped: with NumMouthTypes 4, the animators for
			// types 1, 2 and 3 are filled.
			for (int mouthType = 1; mouthType < numMouthTypes; mouthType++) {
				string name = Monster.StateStringForFacePart(state, FacePart, mouthType);
				MeshAnimator animator = AnimatorForStateString(name);
				PopulateAnimator(animator, assetPack);
			}
		}

		void DepopulateState(Monster.States state) {
			if (Monster.StateForPartDependsOnMouth(state, FacePart)) {
				DepopulateMouthDependentState(state);
			}
			else {
				MeshAnimator animator = AnimatorForState(state);
				if ( animator ) {
					animator.Animation = null;
				}
			}
		}

		void DepopulateMouthDependentState(Monster.States state) {
			int numMouthTypes = Monster.AssetLibrary.NumMouthTypes;
			for (int mouthType = 1; mouthType < numMouthTypes; mouthType++) {
				string name = Monster.StateStringForFacePart(state, FacePart, mouthType);
				MeshAnimator animator = AnimatorForStateString(name);
				DepopulateAnimator(animator);
			}			
		}

		void PopulateAnimator(MeshAnimator animator, MonsterFacePartAssetPack assetPack) {
			if ( animator ) { 
				var filename = Path.GetFileNameWithoutExtension(animator.AnimationAssetPath);
				// The key is the asset path's file name without extension, so "Anim/Eat.asset"
				// looks up "Eat". If there is no match, the current Animation stays in place.
				if ( assetPack.AnimationsByName.ContainsKey(filename) ) {
					animator.Animation = assetPack.AnimationsByName[filename];
				}
			}
		}

		void DepopulateAnimator(MeshAnimator animator) {
			if ( animator ) { 
				animator.Animation = null;
			}
		}

		MeshAnimator AnimatorForState(Monster.States state) {
			return AnimatorForStateString(Monster.StateStringForPart(state, FacePart));
		}

		MeshAnimator AnimatorForStateString(string stateString) {
			var element = MeshSet.Find(stateString);
			// Null when MeshSet has no element for the string.
			return element != null ? element.Animator : null;
		}
	}
}
