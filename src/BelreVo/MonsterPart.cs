/*
 * Base component for monster parts, holding the shared plumbing. It lazily builds child containers
 * for colliders and accessories, captures an anchor point at Awake, and offers virtual animation
 * members whose defaults describe a still part with no frames. Colliders live two levels down,
 * under Colliders/Box or Colliders/Mesh, and PartFromCollider relies on that layout to climb back
 * to the owning part. Subclasses override the bounds, frame and flip members and extend Init.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelreVo
{
	public class MonsterPart : MonoBehaviour
	{
		Transform mAccessoryContainer;
		List<AccessoryItem> mAccessoryItems;
		BoxCollider mBoxCollider;
		Transform mBoxColliderContainer;
		Transform mColliderContainer;
		MeshCollider mMeshCollider;
		Transform mMeshColliderContainer;
		Transform mTransform;

		public static MonsterPart PartFromCollider(Collider collider) {
			// Needs a collider placed two levels below its part. A collider with no parent makes
			// the next line throw, and a grandparent without a MonsterPart gives null.
			var colliderContainer = collider.transform.parent;
			var partTransform = colliderContainer.parent;
			return partTransform.GetComponent<MonsterPart>();
		}

		public void AddAccessoryItem(AccessoryItem item) {
			// Items are parented to the part itself, not to AccessoryContainer.
			item.Transform.parent = Transform;
			AccessoryItems.Add(item);
		}

		public void RemoveAccessoryItem(AccessoryItem item) {
			// Only drops the list entry; the item keeps its parent.
			AccessoryItems.Remove(item);
		}

		public void BoxColliderEnable(bool value) {
			// Reading BoxCollider creates the container and the component if they are missing, so
			// disabling also builds them.
			BoxCollider.enabled = value;
			BoxColliderContainer.gameObject.SetActive(value);
		}

		public void MeshColliderEnable(bool value) {
			MeshCollider.enabled = value;
			MeshColliderContainer.gameObject.SetActive(value);
		}

		public virtual void Jump(Monster.States state, int frame) { }

		/// <summary>
		/// Plays from frame 0.
		/// </summary>
		public virtual void Play(Monster.States state) { Play(state, 0); }

		public virtual void Play(Monster.States state, int frame) { }

		// PROPERTIES /////////////////////////////////////////////////////

		public Transform AccessoryContainer {
			get {
				// Unity's null test also treats a destroyed container as missing, so a new one is
				// built in that case.
				if (!mAccessoryContainer) {
					mAccessoryContainer = new GameObject("AccessoryContainer").transform;
					mAccessoryContainer.parent = Transform;
					mAccessoryContainer.localPosition = Vector3.zero;
					mAccessoryContainer.localScale = Vector3.one;
					mAccessoryContainer.localEulerAngles = Vector3.zero;
				}
				return mAccessoryContainer;
			}
		}

		public List<AccessoryItem> AccessoryItems {
			get {
				mAccessoryItems = mAccessoryItems != null ? mAccessoryItems : new List<AccessoryItem>();
				return mAccessoryItems;
			}
		}

		/// <summary>
		/// LocalAnchorPoint is a local position taken in Init, but it is mapped through the
		/// monster's FacePartsContainer rather than this part's parent.
		/// </summary>
		public Vector3 AnchorPoint { get { return Monster.FacePartsContainer.TransformPoint(LocalAnchorPoint); } }

		public virtual Bounds Bounds { get { return new Bounds(Transform.position, Vector3.zero); } }

		public virtual BoxCollider BoxCollider {
			get {
				var meshBounds = LocalMeshBounds;
				// The box is refitted to LocalMeshBounds on every read, so with the default zero
				// bounds it has zero size.
				mBoxCollider = mBoxCollider ? mBoxCollider : BoxColliderContainer.gameObject.AddComponent<BoxCollider>();
				mBoxCollider.center = meshBounds.center;
				mBoxCollider.size = meshBounds.size;
				return mBoxCollider;
			}
		}

		public Transform BoxColliderContainer {
			get {
				if (!mBoxColliderContainer) {
					mBoxColliderContainer = new GameObject("Box").transform;
					mBoxColliderContainer.parent = ColliderContainer;
					mBoxColliderContainer.localEulerAngles = Vector3.zero;
					mBoxColliderContainer.localPosition = Vector3.zero;
					mBoxColliderContainer.localScale = Vector3.one;
				}
				return mBoxColliderContainer;
			}
		}

		public Transform ColliderContainer {
			get {
				if (!mColliderContainer) {
					mColliderContainer = new GameObject("Colliders").transform;
					mColliderContainer.parent = Transform;
					mColliderContainer.localEulerAngles = Vector3.zero;
					mColliderContainer.localPosition = Vector3.zero;
					mColliderContainer.localScale = Vector3.one;
				}
				return mColliderContainer;
			}
		}

		public virtual int CurrentFrame { get { return 0; } }

		public virtual int TotalFrames { get { return 0; } }

		public Monster.States CurrentState { get; protected set; }

		public IMonsterPartDelegate Delegate { get; set; }

		public Monster.Parts Id { get; set; }

		public virtual bool IsFlipped {
			get { return false; }
			set { }
		}

		/// <summary>
		/// These defaults say a part without animation is always on its last frame and never
		/// playing.
		/// </summary>
		public virtual bool IsOnLastFrame { get { return true; } }

		public virtual bool IsPlaying { get { return false; } }

		public virtual Vector3 LocalAnchorPoint { get; protected set; }

		public virtual Bounds LocalMeshBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

		public virtual MeshCollider MeshCollider {
			get {
				mMeshCollider = mMeshCollider ? mMeshCollider : MeshColliderContainer.gameObject.AddComponent<MeshCollider>();
				return mMeshCollider;
			}
		}

		public Transform MeshColliderContainer {
			get {
				if (!mMeshColliderContainer) {
					mMeshColliderContainer = new GameObject("Mesh").transform;
					mMeshColliderContainer.parent = ColliderContainer;
					mMeshColliderContainer.localEulerAngles = Vector3.zero;
					mMeshColliderContainer.localPosition = Vector3.zero;
					mMeshColliderContainer.localScale = Vector3.one;
				}
				return mMeshColliderContainer;
			}
		}

		public Monster Monster { get; set; }

		public MonsterPartSubmerged SubmergedPart { get; set; }

		public Transform Transform {
			get {
				mTransform = mTransform ? mTransform : transform;
				return mTransform;
			}
		}

	// Monobehaviours

		void Awake() { Init(); }

		protected virtual void Init() {
			// Runs from Awake, so the anchor is the position the part had when it woke.
			LocalAnchorPoint = Transform.localPosition;
		}
	}
}
