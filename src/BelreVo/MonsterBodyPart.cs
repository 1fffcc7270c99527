/*
 * Drives one monster body part from per-state keyframe maps and switches how it is drawn. Play and
 * Jump go through ActivateState, which loads a MonsterBodyPartMap from Resources when the state
 * changes, moves to a clamped frame and keeps any offset the transform had from the previous map.
 * While playing, Update advances frames in whole AnimationInterval steps, then rewrites the
 * transform from the map on every frame. The Shape child is shown or hidden according to Mode,
 * together with a Quad and a ShapeStencil that are created from prefabs on first use, and an
 * assigned Texture is put on the Quad.
 */
using System;
using System.Linq;
using UnityEngine;

namespace BelreVo
{
	public class MonsterBodyPart : MonsterPart
	{
		public enum DisplayMode
		{
			Shape,
			ShapeStencil,
			Texture,
			Hidden
		}
		
		// animation controls
		
		private int mCurrentFrame;
		
		public override int CurrentFrame
		{
			get { return mCurrentFrame; }
		}
        
        public MonsterBodyPartMap CurrentMap { get; private set; }

		private bool mIsFlipped;
		
		private bool mIsPlaying;
		
		public float AnimationInterval { get; set; }
		
		private float AccumulatedTime { get; set; }
		
		
		// public readonly data
		
		public Vector3 CurrentLocalPositionOffset
		{
			// Difference between where the transform is and where the current map puts it, or zero
			// when no map is loaded. ActivateState reads these offsets before switching maps so
			// that the displacement carries over to the new map.
			get { return CurrentMap == null ? Vector3.zero : Transform.localPosition - LocalMapPosition; }
		}
		
		public Vector3 CurrentLocalRotationOffset
		{
			get { return CurrentMap == null ? Vector3.zero : Transform.localEulerAngles - LocalMapRotation; }
		}
		
		public Vector3 CurrentLocalScaleOffset
		{
			get { return CurrentMap == null ? Vector3.zero : Transform.localScale - LocalMapScale; }
		}
        
        public Vector3 CurrentPositionOffset
        {
            // World-space version, measured against MapPosition, which converts the local map
            // position through the parent transform.
            get { return CurrentMap == null ? Vector3.zero : Transform.position - MapPosition; }
        }
        
        public Vector3 CurrentRotationOffset
        {
            // There is no separate world calculation: the rotation and scale offsets are the local
            // ones.
            get { return CurrentLocalRotationOffset; }
        }
        
        public Vector3 CurrentScaleOffset
        {
            get { return CurrentLocalScaleOffset; }
        }
		
		public override Bounds Bounds
		{
			// Every mode other than Shape, including Hidden and Texture, reads the stencil's
			// renderer, and reading it creates the stencil if it does not exist yet.
			get { return Mode == DisplayMode.Shape ? Shape.GetComponent<Renderer>().bounds : ShapeStencil.GetComponent<Renderer>().bounds; }
		}
		
		public override bool IsOnLastFrame
		{
			// False when no map is loaded, so a part without a map never counts as finished.
			get { return CurrentMap ? CurrentFrame == CurrentMap.frameCount - 1 : false; }
		}
		
		public override bool IsPlaying
		{
			get { return mIsPlaying; }
		}
		
		public override Bounds LocalMeshBounds
		{
            get
            {
                // A zero-size value means the bounds have not been read yet. The Shape mesh bounds
                // are then fetched and cached, and they are fetched again on every call if the
                // mesh bounds themselves have zero size.
                mLocalMeshBounds = mLocalMeshBounds.size == Vector3.zero ? Shape.GetComponent<MeshFilter>().sharedMesh.bounds : mLocalMeshBounds;
                return mLocalMeshBounds;
            }
		}
		
		public string MapResourcePath { get; set; }
		
		public Vector3 MapPosition
		{ 
			get { return Transform.parent.TransformPoint(LocalMapPosition); }
		}
		
		public Vector3 LocalMapPosition
		{
			// Anchor point plus the map position for the current frame. When flipped, the map
			// position is scaled by (-1, 1), so a keyframe at (3, 2) becomes (-3, 2).
			get { return LocalAnchorPoint +
				(CurrentMap ? (Vector3)CurrentMap.PositionAt(CurrentFrame, IsFlipped ? Vector2.up - Vector2.right : Vector2.one) : Vector3.zero);
			}
		}

		public Vector3 LocalMapRotation
		{
			// The map rotation is about z only, and its sign is reversed when flipped, which
			// mirrors the rotation the same way as the position.
			get { return CurrentMap ? CurrentMap.RotationAt(CurrentFrame, IsFlipped ? -1 : 1) * Vector3.forward : Vector3.zero; }
		}

		public Vector3 LocalMapScale
		{
			// The map scale gives x and y, and z is always 1. With no map the scale is (1, 1, 1).
			get { return CurrentMap ? (Vector3)CurrentMap.ScaleAt(CurrentFrame) + Vector3.forward : Vector3.one; }
		}

		public override MeshCollider MeshCollider
		{
			get
			{
				MeshCollider collider = base.MeshCollider;
				// Fills the base collider from the Shape mesh only when the collider has no mesh
				// yet.
				collider.sharedMesh = collider.sharedMesh ? collider.sharedMesh : Shape.GetComponent<MeshFilter>().sharedMesh;
				return collider;
			}
		}
		
		public DisplayMode Mode
		{
			get { return mDisplayMode; }
			set
			{
				mDisplayMode = value;
				UpdateDisplayMode();
			}
		}
		
		private DisplayMode mDisplayMode;

		public Texture2D Texture
		{
			get { return mTexture; }
			set
			{
				// The previous texture object is destroyed, so a caller must not go on using it
				// after replacing or clearing it.
				DestroyTexture();
				mTexture = value;
				if (value != null)
					MapTextureToQuad();
			}
		}
		
		private Texture2D mTexture;

		public Transform Quad
		{
			get
			{
				// Created on first access, so any read of Quad, including the one in
				// UpdateDisplayMode, instantiates it.
				if (!mQuad)
				{
					Bounds bounds = LocalMeshBounds;
					Vector3 scale = bounds.size;
					// Each axis of the mesh size is rounded up to a whole number, so a 2.3 by 1.1
					// mesh gets a quad scale of 3 by 2, centred on the mesh bounds.
					scale.x = Mathf.CeilToInt(scale.x);
					scale.y = Mathf.CeilToInt(scale.y);
					scale.z = Mathf.CeilToInt(scale.z);
					
					mQuad = UnityEngine.Object.Instantiate(QuadPrefab).transform;
					mQuad.gameObject.name = "Quad";
					mQuad.parent = Transform;
					mQuad.localPosition = bounds.center;
					mQuad.localScale = scale;
				}

				return mQuad;
			}
		}
		
		private Transform mQuad;
		
		public Transform Shape
		{
			get
			{
				mShape = mShape ? mShape : Transform.Find("Shape");
				return mShape;
			}
		}
		
		public Transform ShapeStencil
		{
			get
			{
				if (!mShapeStencil)
				{
					mShapeStencil = UnityEngine.Object.Instantiate(StencilPrefab).transform;
					mShapeStencil.gameObject.name = "ShapeStencil";
					mShapeStencil.parent = Transform;
					// Copies Shape's local placement and uses Shape's mesh, so the stencil covers
					// the same outline.
					mShapeStencil.localPosition = Shape.localPosition;
					mShapeStencil.localScale = Shape.localScale;
					Mesh mesh = Shape.GetComponent<MeshFilter>().sharedMesh;
					mShapeStencil.GetComponent<MeshFilter>().mesh = mesh;
				}

				return mShapeStencil;
			}
		}
		
		private Transform mShapeStencil;
		
		private Transform mShape;
		
		private Transform mTransform;
		
		public override int TotalFrames
		{
			get { return CurrentMap ? CurrentMap.positions.Length : 0; }
		}

		private string ComponentsPath
		{
			get { return "MonsterResources/Parts/Components/"; }
		}

		private GameObject QuadPrefab
		{
			get
			{
				// Only the Head part gets the head prefab; every other Id loads the neck prefab.
				// StencilPrefab below makes the same choice.
				string path = ComponentsPath + (Id == Monster.Parts.Head ? "HeadQuad" : "NeckQuad");
				GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
				return prefab;
			}
		}

		private GameObject StencilPrefab
		{
			get
			{
				string path = ComponentsPath + (Id == Monster.Parts.Head ? "HeadStencil" : "NeckStencil");
				GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
				return prefab;
			}
		}

		
		// MonoBehaviour
		
		protected virtual void Update()
		{
			if (IsPlaying)
				Step(Time.deltaTime);
			
			// Runs on every frame, even when not playing. The base ApplyMapUpdate passes zero
			// offsets, so any displacement of the transform from the map is overwritten here
			// unless a subclass overrides it.
			ApplyMapUpdate();
		}
		
		protected virtual void OnDestroy()
		{
			DestroyTexture();
		}
		
		// skeleton
		
		protected override void Init()
		{
			base.Init();
			// One frame every 1/24 of a second, which is 24 frames per second.
			AnimationInterval = 1f / 24f;
		}
		
		// animation controls
		
		private void ActivateState(Monster.States state, int frame, bool play)
		{
			// record last map's offsets from original base positions
			
			Vector3 localPositionOffset = CurrentLocalPositionOffset;
			Vector3 localRotationOffset = CurrentLocalRotationOffset;
			Vector3 localScaleOffset = CurrentLocalScaleOffset;
			
			// load up the map and current state
			
			if (state != CurrentState)
			{
				// The map is reloaded only on a state change, so replaying the same state keeps
				// the loaded map. If the resource is missing, CurrentMap becomes null and
				// ApplyFrame leaves the frame where it is.
				CurrentMap = (MonsterBodyPartMap)Resources.Load(MapResourcePath + Monster.StateStringForPart(state, this), typeof(MonsterBodyPartMap));
				CurrentState = state;
			}
			
			// apply map
			
			ApplyFrame(frame, CurrentMap);
			// The offsets captured before the switch are added back onto the new map's values, so
			// a part displaced from one state's map keeps that displacement at the start of the
			// next state.
			ApplyMap(localPositionOffset, localRotationOffset, localScaleOffset);
			
			// accounting
			
			AccumulatedTime = 0;
			// A state that starts on its last frame has nothing left to play.
			mIsPlaying = play && !IsOnLastFrame;
		}
		
		protected virtual void ApplyMapUpdate()
		{
			ApplyMap(Vector3.zero, Vector3.zero, Vector3.zero);
		}
		
		protected void ApplyMap(Vector3 localPositionOffset, Vector3 localRotationOffset, Vector3 localScaleOffset)
		{
			// Transform writes are wrapped in the WillAffectTransform and DidAffectTransform
			// hooks, which do nothing in this class and can be overridden by subclasses.
			WillAffectTransform();
			Transform.localPosition = LocalMapPosition + localPositionOffset;
			Transform.localEulerAngles = LocalMapRotation + localRotationOffset;
			Transform.localScale = LocalMapScale + localScaleOffset;
			DidAffectTransform();
		}

		private void Step(float time)
		{
			AccumulatedTime += time;
			// At 24 fps the interval is about 0.0417 s. A 0.1 s frame gives floor(2.4) = 2 steps,
			// which advances two frames and leaves about 0.0167 s for the next call, so long
			// frames skip animation frames rather than slowing the animation.
			int stepCount = Mathf.FloorToInt(AccumulatedTime / AnimationInterval);
			
			if (stepCount > 0)
			{
				AccumulatedTime -= stepCount * AnimationInterval;
				ApplyFrame(CurrentFrame + stepCount, CurrentMap);
			}
		}
		
		private void ApplyFrame(int frame, MonsterBodyPartMap map)
		{
			if (map)
			{
				// Because of clamping, stepping past the end leaves the part sitting on the last
				// frame.
				frame = ClampFrame(frame, map);
				
				// call the delegate only if the frame changes
				
				if (frame != CurrentFrame)
				{
					mCurrentFrame = frame;
					
					// Reaching the last frame stops playback, but Update still reapplies the map
					// afterwards.
					if (IsOnLastFrame)
						mIsPlaying = false;

					if (Delegate != null)
						Delegate.OnMonsterPartFrame(this);
				}
			}
		}
		
		// delegate
		
		public virtual void WillAffectTransform()
		{
			
		}
		
		public virtual void DidAffectTransform()
		{
			
		}
		
		public override void Play(Monster.States state)
		{
			ActivateState(state, 0, true);
		}
		
		public override void Jump(Monster.States state, int frame)
		{
			ActivateState(state, frame, false);
		}
		
		public override void Play(Monster.States state, int frame)
		{
			ActivateState(state, frame, true);
		}

		public void SetColor(Color color)
		{
			Shape.GetComponent<Renderer>().material.color = color;
		}
		
		// visual representations
		
		private void UpdateDisplayMode()
		{
			bool isHidden = Mode == DisplayMode.Hidden;
			bool isShape = Mode == DisplayMode.Shape;
			bool isStencil = Mode == DisplayMode.ShapeStencil;
			bool isTexture = Mode == DisplayMode.Texture;
			
			// Reading Quad and ShapeStencil here creates both on the first Mode change, whatever
			// the mode. Texture mode shows the quad together with the stencil, ShapeStencil mode
			// shows only the stencil, and Hidden shows nothing.
			Quad.gameObject.SetActive(!isHidden && isTexture);
			Shape.gameObject.SetActive(!isHidden && isShape);
			ShapeStencil.gameObject.SetActive(!isHidden && (isStencil || isTexture));
		}
		
		private void MapTextureToQuad()
		{
			Quad.GetComponent<Renderer>().material.mainTexture = Texture;
		}
		
		private Bounds mLocalMeshBounds;

        private void DestroyTexture()
        {
            if (mTexture != null)
            {
                Destroy(mTexture);
                mTexture = null;
            }
        }
        
		private int ClampFrame(int frame, MonsterBodyPartMap map)
		{
			// Keeps the index within 0 to frameCount - 1; for example, 30 on a 24-frame map
			// becomes 23.
			return Mathf.Clamp(frame, 0, map.frameCount - 1);
		}
	}
}
