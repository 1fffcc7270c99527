/*
 * A face part that docks into a slot on the monster's face. It can be grabbed and dragged by the
 * player, and it can be torn off and regenerated. OnAttach copies a layout transform and records
 * the part's anchor and base Scale. After that, Update runs a damped spring every frame that
 * multiplies Scale by BounceScale and writes the result to localScale. OnGrab kicks that spring
 * toward a slightly larger size, and OnRelease sends it back to 1. OnDetach snaps the ligament and
 * moves the part into the loose-parts container, then asks the Monster for a replacement, whose
 * OnReplacePart plays Regenerate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BelreVo {
    public class MonsterFacePart : MonsterPart, ISplashSlime {
        public enum DragStates { None, Dragging, Snapped, SpringingBack }

        /// <summary>
        /// Handed to each new ligament as its FullLength in LoadLigament.
        /// </summary>
        public const float LIGAMENT_FULL_LENGTH = 140;
        public const float SPRING_STRENGTH = 0.05f;

        // This scale is applied temporarily when a monster is grabbed
        // by the player, and is easily overriden by other scripts managing
        // non-dynamic size changes like sliding off the face and moving
        // into the head slot.

        const float SCALE_UP_TARGET = 1.08f;

        // Springy scaling data

        const float SCALE_SPRING_DAMPING = 0.66f;
        /// <summary>
        /// With these values a grab overshoots and settles. The velocity is 0.4 after OnGrab,
        /// damped to 0.264, then raised by 0.2*(1.08-1.0)=0.016 to 0.28. BounceScale jumps to 1.28
        /// on the first frame and then oscillates down toward 1.08.
        /// </summary>
        const float SCALE_SPRING_STRENGTH = 0.2f;
        const float SCALE_UP_VELOCITY = 0.4f;

        // The frame of this Part's "Regenerate" animation
        // after which its complete.

        const int REGENERATE_COMPLETE_FRAME = 19;

        // Conveniences

        HashSet<MonsterAssetLoader.AssetGroups> mAssetGroupsLoaded;
        /// <summary>
        /// Created lazily through the Ligament property and destroyed in OnDestroy, since it lives
        /// outside this part's hierarchy.
        /// </summary>
        MonsterLigament mLigament;

        // Interface (public)

        virtual public void Regenerate()
            { Play(Monster.States.Regenerate, 1); }

        /// <summary>
        /// Does nothing here. Subclasses such as MonsterHorn override it to halt their animation,
        /// and OnDetach calls it first.
        /// </summary>
        virtual public void Stop() {}

        /// <summary>
        /// The parent must be set before LocalAnchorPoint is read, so that the anchor is stored in
        /// the parent's local space.
        /// </summary>
        virtual public void OnAttach(Transform layout, Transform parent) {
            SoundPack = AddSoundPacktoPart();
            Transform.parent = parent;
            Transform.position = layout.position;
            Transform.localScale = layout.localScale;
            Transform.rotation = layout.rotation;
            LocalAnchorPoint = Transform.localPosition;
            LocalAnchorEuler = layout.localEulerAngles;
            // Only the x component is kept, because UpdateBounceScale rewrites localScale
            // uniformly from Scale every frame.
            Scale = layout.localScale.x;
        }

        /// <summary>
        /// The order matters: the ligament snaps and the drag state becomes Snapped before
        /// reparenting. ReplaceFacePart is called last, once this part already counts as detached.
        /// </summary>
        virtual public void OnDetach() {
            Stop();
            Ligament.IsSnapped = true;
            DragState = DragStates.Snapped;
            // After this, IsDetached is true and IsAttached is false.
            Transform.parent = Monster.LoosePartsContainer;
            FlattenAccessoryContainerContents();
            Monster.ReplaceFacePart(this);
        }

        /// <summary>
        /// DragTarget starts at the current position so the part does not jump when the drag
        /// begins. Velocity is zeroed so earlier motion does not carry into the drag.
        /// </summary>
        virtual public void OnGrab(Vector2 grabTarget) {
            BounceScaleTarget = SCALE_UP_TARGET;
            BounceScaleVelocity = SCALE_UP_VELOCITY;
            DragState = DragStates.Dragging;
            DragTarget = Transform.position;
            GrabOffset = grabTarget;
            Velocity = Vector3.zero;
        }

        /// <summary>
        /// Only the scale target changes here. DragState is left for other code to update.
        /// </summary>
        virtual public void OnRelease()
            { BounceScaleTarget = 1.0f; }

        virtual public void OnReturnToFace() {}

        /// <summary>
        /// The old part is ignored; the new part simply plays its Regenerate animation from frame
        /// 1.
        /// </summary>
        virtual public void OnReplacePart(MonsterFacePart oldPart)
            { Regenerate(); }

        /// <summary>
        /// The group is recorded once. The Contains test is redundant with HashSet semantics but
        /// harmless.
        /// </summary>
        virtual public void PopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
            if (!AssetGroupsLoaded.Contains(assetPack.AssetGroup))
                { AssetGroupsLoaded.Add(assetPack.AssetGroup); }
        }

        virtual public void DepopulateFromAssetPack(MonsterFacePartAssetPack assetPack)
            { AssetGroupsLoaded.Remove(assetPack.AssetGroup); }

        virtual public bool AssetGroupIsLoaded(MonsterAssetLoader.AssetGroups group)
            { return AssetGroupsLoaded.Contains(group); }

        /// <summary>
        /// The base class reports no states as loaded; MonsterHorn overrides this by asking its
        /// animated sub-part.
        /// </summary>
        virtual public bool StateIsLoaded(Monster.States state)
            { return false; }

        // Interface (public, direct access)

        public float BounceScale { get; protected set; }
        public float BounceScaleTarget { get; set; }
        public float BounceScaleVelocity { get; protected set; }
        public DragStates DragState { get; set; }
        public Vector3 DragTarget { get; set; }
        public Vector2 GrabOffset { get; set; }

        public MonsterLigament Ligament {
            // The ligament is created on first access, and again if the Unity object has been
            // destroyed, since a destroyed object tests false.
            get { mLigament = mLigament ? mLigament : LoadLigament(); return mLigament; }
        }

        /// <summary>
        /// In the base class this is a fixed 35-unit width, because LigamentJointBounds is a 35x35
        /// box centred on the part.
        /// </summary>
        virtual public float LigamentBaseWidth { get { return LigamentJointBounds.size.x; } }
        virtual public Bounds LigamentJointBounds { get { return new Bounds(Transform.position, 35 * Vector2.one); } }
        /// <summary>
        /// The base part has no submerged mesh, so MonsterFacePartSubmerged shows nothing for it.
        /// </summary>
        virtual public Mesh SubmergedMesh { get { return null; } }
        public Vector3 Velocity { get; set; }
        public MonsterPartSoundController SoundPack { get; set; }

        // Subclass Protocol

        public Vector3 LocalAnchorEuler { get; protected set; }
        /// <summary>
        /// The rest size taken from the layout. The rendered scale is Scale * BounceScale.
        /// </summary>
        public float Scale { get; set; }

        // Derived properties

        public int TypeIndex { get; set; }
        /// <summary>
        /// Attachment status is read purely from which monster container is the parent. A part
        /// parented elsewhere reports false for all three.
        /// </summary>
        public bool IsAttached { get { return Transform.parent == Monster.FacePartsContainer; } }
        public bool IsBuffered { get { return Transform.parent == Monster.FacePartsBufferContainer; } }
        public bool IsDetached { get { return Transform.parent == Monster.LoosePartsContainer; } }
        public bool IsDragging { get { return DragState == DragStates.Dragging; } }
        /// <summary>
        /// True only on frames 1 to 18 of Regenerate; frame 0 and frame 19 onward count as not
        /// regenerating. MonsterHorn.Play uses this to keep other states from interrupting the
        /// animation.
        /// </summary>
        public bool IsRegenerating { get { return (CurrentState == Monster.States.Regenerate && CurrentFrame > 0 && CurrentFrame < REGENERATE_COMPLETE_FRAME); } }
        public HashSet<MonsterAssetLoader.AssetGroups> AssetGroupsLoaded {
            // Created on first access, so asset calls work even before any pack has been loaded.
            get { mAssetGroupsLoaded = (mAssetGroupsLoaded != null) ? mAssetGroupsLoaded : new HashSet<MonsterAssetLoader.AssetGroups>(); return mAssetGroupsLoaded; }
        }

        // Native callbacks

        void OnDestroy()
            { DestroyLigament(); }

        /// <summary>
        /// Both start at 1, so the spring begins at rest with no velocity.
        /// </summary>
        void Start() {
            BounceScale = 1.0f;
            BounceScaleTarget = 1.0f;
        }

        void Update() {
            UpdateBounceScale();
        }

        // Spring-based bounce scale animation
        //
        // Note that the "BounceScale" property gets directly
        // applied to the part's "localScale".

        void UpdateBounceScale() {
            // Each frame the velocity is damped to 66% and then pushed by 20% of the gap to the
            // target. The scale therefore rings briefly before settling.
            BounceScaleVelocity *= SCALE_SPRING_DAMPING;
            BounceScaleVelocity += SCALE_SPRING_STRENGTH * (BounceScaleTarget - BounceScale);
            BounceScale += BounceScaleVelocity;
            // This overwrites localScale every frame, so any other scale set on this transform is
            // replaced by Scale * BounceScale.
            Transform.localScale = Scale * BounceScale * Vector3.one;
        }

        // Miscellaneous Conveniences

        void FlattenAccessoryContainerContents() {
            // Squash the position of contained accessory items down
            // in a stack as the number of items increases. This keeps
            // the back of the head flattened regardless of the number
            // of accessory items it contains.

            float available = AccessoryItems.Count / 40.0f;
            // The spacing per item grows with the count but is capped at 0.1. For example, 2 items
            // give 0.05, and 4 or more items give 0.1.
            available = Mathf.Min(available, 0.1f);

            // Each item keeps its x and y. Its z is set to one unit back from the part, minus
            // i*spacing. With 3 items the z offsets are -1, -1.075 and -1.15.
            for (int i = 0; i < AccessoryItems.Count; i += 1) {
                AccessoryItem accessoryItem = AccessoryItems[i];
                // A null entry is skipped but still uses up its index in the stack.
                if (accessoryItem != null) {
                    Vector3 stackedPosition = Transform.position + Vector3.back;
                    stackedPosition.x = accessoryItem.Transform.position.x;
                    stackedPosition.y = accessoryItem.Transform.position.y;
                    stackedPosition.z -= (i * available);
                    accessoryItem.Transform.position = stackedPosition;
                }
            }
        }

        /// <summary>
        /// Instantiates the Ligament prefab from the monster's components path and adds a
        /// MonsterLigament to it. Setting FacePart also selects the ligament's base mesh. The
        /// ligament is parented to the loose-parts container, not to this part.
        /// </summary>
        MonsterLigament LoadLigament() {
            MonsterLigament ligament = ((GameObject)Instantiate(Resources.Load(Monster.ComponentsPath + "Ligament", typeof(GameObject)))).AddComponent<MonsterLigament>();
            ligament.FacePart = this;
            ligament.FullLength = LIGAMENT_FULL_LENGTH;
            ligament.Transform.parent = Monster.LoosePartsContainer;
            return ligament;
        }

        /// <summary>
        /// Called from OnDestroy, because the ligament is not a child of this part and would
        /// otherwise outlive it.
        /// </summary>
        void DestroyLigament() {
            if (mLigament) {
                Destroy(mLigament.gameObject);
                mLigament = null;
            }
        }

        /// <summary>
        /// Reuses a controller already on this GameObject. Otherwise it instantiates the
        /// MonsterPartSounds prefab as a child and returns that prefab's controller.
        /// </summary>
        MonsterPartSoundController AddSoundPacktoPart() {
            MonsterPartSoundController soundController = gameObject.GetComponent<MonsterPartSoundController>();
            if(soundController == null){
                GameObject soundPack = Instantiate(Resources.Load("AudioAssets/Monster/MonsterPartSounds")) as GameObject;

                MonsterPartSoundController partSoundController = soundPack.GetComponent<MonsterPartSoundController>();
                soundPack.transform.parent = this.transform;
                return partSoundController;
            }
            else {
                return soundController;
            }
        }
    }
}
