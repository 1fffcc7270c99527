/*
 * Controls a monster eye made of three sub parts, Ball, Lash and Mask, which are found as children
 * and given MonsterSubPart components on first access. Play, Jump and Stop are forwarded to all
 * three, and the frame, flip state and frame count are read back from the Mask. A
 * MonsterBodyPartMap loaded for each state places the Ball for the current frame, and each
 * LateUpdate moves the Ball toward a LookTarget within the Mask. Attaching, grabbing, releasing
 * and loading assets switch the Mask and Lash between two render queue values.
 */
using System;
using UnityEngine;
using SagoEngine;

namespace BelreVo
{
	public class MonsterEye : MonsterFacePart, IMeshAnimatorDelegate
	{
		private const float LOOK_BIAS = 1;
		private const float LOOK_PADDING = 0.66f;
		private const float LOOK_TRACKING = 0.05f;
		private const int MOUTH_MASKED_RENDER_QUEUE = 2002;
		private const int MOUTH_UNMASKED_RENDER_QUEUE = 2000;

		
		// animation controls

		public override int CurrentFrame
		{
			// The Mask's animator is the clock for the whole eye; when there is no active element,
			// the frame is 0.
			get { return Mask.MeshSet.ActiveElement != null ? Mask.MeshSet.ActiveElement.Animator.CurrentFrame : 0; }
		}
        
        public MonsterBodyPartMap CurrentMap { get; private set; }

		public override bool IsFlipped
		{
			get { return Mask.IsFlipped; }
			
			set
			{
				Ball.IsFlipped = value;
				Lash.IsFlipped = value;
				Mask.IsFlipped = value;
			}
		}

		public override bool IsOnLastFrame
		{
			// Unlike MonsterBodyPart, an eye with no active animation reports that it is on its
			// last frame.
			get { return Mask.MeshSet.ActiveElement != null ? CurrentFrame == Mask.MeshSet.ActiveElement.Animator.LastFrame : true; }
		}
		
		public override bool IsPlaying
		{
			get { return Mask.MeshSet.ActiveElement != null ? Mask.MeshSet.ActiveElement.Animator.IsPlaying : false; }
		}
		
		
		// securing styles
		
		public override float LigamentBaseWidth
		{
			get { return 40; }
		}
		
		public override Bounds LigamentJointBounds
		{
			get
			{
				Bounds b = Mask.Bounds;
				// A square whose side is half of the Mask's smaller dimension, centred on the
				// mask; a 4 by 2 mask gives a 1 by 1 joint.
				b.size = 0.5f * Mathf.Min(b.size.x, b.size.y) * Vector2.one;
				return b;
			}
		}
		
		
		// position
		
		public Vector3 LocalMapPosition
		{
			get { return CurrentMap
				? (Vector3)CurrentMap.PositionAt(ClampFrame(CurrentFrame, CurrentMap), IsFlipped ? Vector2.up - Vector2.right : Vector2.one)
				: Vector3.zero;
			}
		}

		public Vector3 LocalMapRotation
		{
			get { return CurrentMap ? CurrentMap.RotationAt(ClampFrame(CurrentFrame, CurrentMap), IsFlipped ? -1 : 1) * Vector3.forward : Vector3.zero; }
		}

		public Vector3 LocalMapScale
		{
			get { return CurrentMap ? (Vector3)CurrentMap.ScaleAt(ClampFrame(CurrentFrame, CurrentMap)) + Vector3.forward : Vector3.one; }
		}
        
        public override Bounds Bounds
        {
            get
            {
                Bounds a = Lash.Bounds;
                Bounds b = Mask.Bounds;
                // Whichever of Lash and Mask has the larger extents, compared by squared length,
                // is returned whole; the two bounds are not merged.
                return a.extents.sqrMagnitude > b.extents.sqrMagnitude ? a : b;
            }
        }
        
        public override Bounds LocalMeshBounds
        {
            get
            {
                Bounds a = Lash.LocalMeshBounds;
                Bounds b = Mask.LocalMeshBounds;
                return a.extents.sqrMagnitude > b.extents.sqrMagnitude ? a : b;
            }
        }

		public Transform LookTarget { get; set; }
		
		public Vector3 MapPosition
		{
			// Converted through the eye's own transform, whereas MonsterBodyPart converts through
			// its parent.
			get { return Transform.TransformPoint(LocalMapPosition); }
		}
		
		public string MapResourcePath { get; set; }
		
		public MonsterSubPart Mask
		{
			get
			{
				if (!mMask)
				{
					mMask = Transform.Find("Mask").gameObject.AddComponent<MonsterSubPart>();
					// The Mask is the only sub part whose Delegate is set to this eye.
					mMask.Delegate = this;
				}
				
				return mMask;
			}
		}
		
		public override MeshCollider MeshCollider
		{
			get
			{
				Mesh mesh = Mask.MeshFilter.sharedMesh;
				
				MeshCollider collider = base.MeshCollider;
				// Always replaces the collider mesh with the Mask's current mesh.
				collider.sharedMesh = mesh;
				
				return collider;
			}
		}
		
		public override Mesh SubmergedMesh
		{
			get { return Mask.MeshFilter ? Mask.MeshFilter.sharedMesh : null; }
		}
		
		public override int TotalFrames
		{
			get { return Mask.TotalFrames; }
		}
		
		
		// MonoBehaviour
		
		void LateUpdate()
		{
			UpdateBall();
		}
		
		
		// skeleton
		
		public MonsterSubPart Ball
		{
			get
			{
				mBall = mBall ? mBall : Transform.Find("Ball").gameObject.AddComponent<MonsterSubPart>();
				return mBall;
			}
		}

		public MonsterSubPart Lash
		{
			get
			{
				mLash = mLash ? mLash : Transform.Find("Lash").gameObject.AddComponent<MonsterSubPart>();
				return mLash;
			}
		}
		
		public override void Jump(Monster.States state, int frame)
		{
			// Nothing happens unless all three sub parts have the state loaded.
			if (StateIsLoaded(state))
			{
				Ball.Jump(state, frame);
				Lash.Jump(state, frame);
				Mask.Jump(state, frame);
				ActivateState(state, frame);
			}
		}
		
		public override void Play(Monster.States state, int frame)
		{
			// don't interrupt regeneration
			
			bool interruptingRegeneration = IsRegenerating && state != Monster.States.Regenerate;
			
			// While the eye is regenerating, only the Regenerate state can be played, and other
			// requests are dropped rather than queued.
			if (!interruptingRegeneration && StateIsLoaded(state))
			{
				Ball.Play(state, frame);
				Lash.Play(state, frame);
				Mask.Play(state, frame);
				ActivateState(state, frame);
			}
		}

		public override void Stop()
		{
			Ball.Stop();
			Lash.Stop();
			Mask.Stop();
		}

		public override void OnAttach(Transform layout, Transform parent)
		{
			base.OnAttach(layout, parent);

			Ball.SetMaterial(Monster.MaterialForEyeBall(this));
			Mask.SetMaterial(Monster.MaterialForEyeMask(this));

			UpdateRenderQueue();
		}
		
		public override void OnDetach()
		{
			base.OnDetach();
			
			// Clears tracking and resets the eye to Idle frame 0. The render queue is then
			// recomputed after the base call has run.
			LookTarget = null;
			Jump(Monster.States.Idle, 0);
			UpdateRenderQueue();
		}
		
		public override void OnGrab(Vector2 grabTarget)
		{
			base.OnGrab(grabTarget);
			UpdateRenderQueue();
		}
		
		public override void OnRelease()
		{
			base.OnRelease();
			UpdateRenderQueue();
		}
		
		public override void OnReturnToFace()
		{
			base.OnReturnToFace();
			UpdateRenderQueue();
		}
		
		public override void OnReplacePart(MonsterFacePart oldPart)
		{
			base.OnReplacePart(oldPart);
			// The new eye starts out looking at the part it replaced.
			LookTarget = oldPart.Transform;
		}

		private MonsterSubPart mBall;
		private MonsterSubPart mLash;
		private MonsterSubPart mMask;
		
		
		// IMeshAnimatorDelegate
		
		public void OnMeshAnimatorFrame(MeshAnimator animator)
		{
			// Each Mask animator frame places the Ball again from the map and then notifies the
			// part's delegate.
			ApplyFrame(CurrentFrame, CurrentMap);
			if (Delegate != null) Delegate.OnMonsterPartFrame(this);
		}

		public void OnMeshAnimatorPlay(MeshAnimator animator)
		{
			
		}

		public void OnMeshAnimatorStop(MeshAnimator animator)
		{
			
		}
		
		
		// visual representations
		
		public override void PopulateFromAssetPack(MonsterFacePartAssetPack assetPack)
		{
			// Skipped when the asset group is already loaded, so the same pack is not applied
			// twice; DepopulateFromAssetPack mirrors this check.
			if (!AssetGroupIsLoaded(assetPack.AssetGroup))
			{
				base.PopulateFromAssetPack(assetPack);
				Ball.PopulateFromAssetPack(assetPack);
				Lash.PopulateFromAssetPack(assetPack);
				Mask.PopulateFromAssetPack(assetPack);
				UpdateRenderQueue();
			}
		}
		
		public override void DepopulateFromAssetPack(MonsterFacePartAssetPack assetPack)
		{
			if (AssetGroupIsLoaded(assetPack.AssetGroup))
			{
				base.DepopulateFromAssetPack(assetPack);
				Ball.DepopulateFromAssetPack(assetPack);
				Lash.DepopulateFromAssetPack(assetPack);
				Mask.DepopulateFromAssetPack(assetPack);			
			}
		}
		
		public override bool StateIsLoaded(Monster.States state)
		{
			return Ball.StateIsLoaded(state) && Lash.StateIsLoaded(state) && Mask.StateIsLoaded(state);
		}
		
		private void ActivateState(Monster.States state, int frame)
		{
			// load up the map
			
			if (state != CurrentState)
			{
				// The map is reloaded only on a state change, and this is also the only place in
				// ActivateState where the render queue is refreshed.
				CurrentMap = (MonsterBodyPartMap)Resources.Load(MapResourcePath + Monster.StateStringForPart(state, this), typeof(MonsterBodyPartMap));
				CurrentState = state;
				UpdateRenderQueue();
			}
			
			// apply map
			
			ApplyFrame(frame, CurrentMap);
		}
		
		private void ApplyFrame(int frame, MonsterBodyPartMap map)
		{
			if (map)
			{
				frame = ClampFrame(frame, map);
				
				// moving the ball as a child of the eye assumes scale is always uniform
				Ball.Transform.localPosition = LocalMapPosition;
				// The position is overwritten on each LateUpdate by UpdateBall; the rotation and
				// scale set here remain.
				Ball.Transform.localEulerAngles = LocalMapRotation;
				Ball.Transform.localScale = LocalMapScale;
			}
		}
		
		private void UpdateRenderQueue()
		{
			// Detached or dragged eyes use MOUTH_UNMASKED_RENDER_QUEUE, and all others use
			// MOUTH_MASKED_RENDER_QUEUE. The Ball's queue is never changed here.
			int renderQueue = IsDetached || IsDragging ? MOUTH_UNMASKED_RENDER_QUEUE : MOUTH_MASKED_RENDER_QUEUE;
			Mask.SetRenderQueue(renderQueue);
			Lash.SetRenderQueue(renderQueue);
		}
		
		private void UpdateBall()
		{
			// With a target, the ball moves straight to the target offset. Without one, it eases
			// back toward zero by 20% of the remaining gap each frame, so an offset of 1 becomes
			// 0.8 and then 0.64.
			float trackingFactor = LookTarget ? 1 : 0.2f;
			Vector2 diff = CalculateTargetBallOffset() - CurrentBallOffset;
			CurrentBallOffset += trackingFactor * diff;
			
			Ball.Transform.position = MapPosition + (Vector3)CurrentBallOffset;
		}
		
		private Vector2 CurrentBallOffset { get; set; }

		private Vector2 CalculateTargetBallOffset()
		{
			if (!LookTarget) return Vector2.zero;
			
			Vector2 p = CalculateTargetBallPosition();
			return p - (Vector2)MapPosition;
		}
		
		private Vector2 CalculateTargetBallPosition()
		{
			if (!LookTarget)
				return Transform.position;
			
			// Only the vertical part of the offset from the eye to the Mask centre is kept, so the
			// look anchor sits level with the mask centre.
			Vector2 maskBias = CalculateMaskBias() * LOOK_BIAS;
			
			Vector2 anchorPoint = (Vector2)Transform.position + maskBias;
			
			Vector2 targetPoint = LookTarget.position;
			
			Vector2 diff = targetPoint - anchorPoint;
			// Movement grows with distance at 0.05 per unit and is capped by CalculateMaxDistance.
			// For example, a target 100 units away gives 5, which is cut to 1.32 for a mask with
			// extents of 3 by 2 (2 times 0.66).
			float factor = Mathf.Min(LOOK_TRACKING * diff.magnitude, CalculateMaxDistance());
			
			// If the target sits exactly on the anchor, the normalized direction is zero and the
			// anchor itself is returned.
			return anchorPoint + factor * diff.normalized;
		}
		
		private Vector2 CalculateMaskBias()
		{
			Vector2 maskBiasPosition = Mask.Bounds.center - Transform.position;
			return Vector2.Scale(maskBiasPosition, Vector2.up);
		}
		
		private float CalculateMaxDistance()
		{
			Bounds maskBounds = Mask.Bounds;
			float d = Mathf.Min(maskBounds.extents.x, maskBounds.extents.y) * LOOK_PADDING;
			return d;
		}
		
		private int ClampFrame(int frame, MonsterBodyPartMap map)
		{
			return Mathf.Clamp(frame, 0, map.frameCount - 1);
		}
	}
}
