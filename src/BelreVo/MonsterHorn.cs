/*
 * A face part whose animation, bounds, frame counts, mesh and asset loading are all delegated to a
 * MonsterSubPart on the child named "Horn". The horn is that sub-part's animator delegate and
 * forwards its frame events to this part's own Delegate. The Horn2 slot is mirrored on attach. The
 * ligament joint bounds come from a renderer on a "LigamentJoint" child that is normally kept
 * inactive.
 */
using UnityEngine;
using SagoEngine;

namespace BelreVo {
    public class MonsterHorn : MonsterFacePart, IMeshAnimatorDelegate {
        MonsterSubPart mHorn;
        Transform mLigamentJoint;
        Renderer mLigamentJointRenderer;

        /// <summary>
        /// Unlike Play, Jump is not blocked while regenerating; it only requires that the state is
        /// loaded.
        /// </summary>
        override public void Jump(Monster.States state, int frame) {
            if (StateIsLoaded(state)) {
                Horn.Jump(state, frame);
                CurrentState = state;
            }
        }

        override public void Play(Monster.States state, int frame) {
            // While Regenerate is mid-animation, requests for any other state are ignored. A new
            // Regenerate request can still restart it.
            bool regenerating = IsRegenerating && !(state == Monster.States.Regenerate);
            if (!regenerating && StateIsLoaded(state)) {
                Horn.Play(state, frame);
                CurrentState = state;
            }
        }

        override public void Stop()
            { Horn.Stop(); }

        override public void OnAttach(Transform layout, Transform parent) {
            base.OnAttach(layout, parent);

            if (Id == Monster.Parts.Horn2) {
                IsFlipped = true;
            }
        }

        override public void PopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
            // Loading a group twice is a no-op. The base class records the group before the horn
            // loads its animations.
            if (!AssetGroupIsLoaded(assetPack.AssetGroup)) {
                base.PopulateFromAssetPack(assetPack);
                Horn.PopulateFromAssetPack(assetPack);
            }
        }

        override public void DepopulateFromAssetPack(MonsterFacePartAssetPack assetPack) {
            if (AssetGroupIsLoaded(assetPack.AssetGroup)) {
                base.DepopulateFromAssetPack(assetPack);
                Horn.DepopulateFromAssetPack(assetPack);
            }
        }

        override public bool StateIsLoaded(Monster.States state)
            { return Horn.StateIsLoaded(state); }

        override public Bounds Bounds { get { return Horn.Bounds; } }
        override public int CurrentFrame { get { return Horn.CurrentFrame; } }

        // MeshAnimator-Based Horn Module

        public MonsterSubPart Horn {
            get {
                if (!mHorn) {
                    mHorn = Transform.Find("Horn").gameObject.AddComponent<MonsterSubPart>();
                    mHorn.Delegate = this;
                }
                return mHorn;
            }
        }

        override public bool IsFlipped {
            // The horn counts as flipped when its y rotation faces away, meaning cos(y) < 0, which
            // covers y between 90 and 270 degrees.
            get { return (Mathf.Cos(Transform.eulerAngles.y * Mathf.Deg2Rad) < 0.0f); }
            set {
                if (value != IsFlipped) {
                    // Adding 180 degrees to both x and z gives the same orientation as 180 degrees
                    // about y, which the getter then detects. LocalAnchorEuler gets the same
                    // change so the rest pose stays flipped.
                    Vector3 flip = 180 * (Vector3.right + Vector3.forward);
                    Transform.localEulerAngles += flip;
                    LocalAnchorEuler += flip;
                }
            }
        }

        override public bool IsOnLastFrame { get { return Horn.IsOnLastFrame; } }
        override public bool IsPlaying { get { return Horn.IsPlaying; } }

        override public Bounds LigamentJointBounds {
            // The joint renderer's world bounds are shrunk to 80% of their size around the same
            // centre.
            get { Bounds result = LigamentJointRenderer.bounds; result.size *= 0.8f; return result; }
        }

        Transform LigamentJoint {
            get { mLigamentJoint = (mLigamentJoint) ? mLigamentJoint : Transform.Find("LigamentJoint"); return mLigamentJoint; }
        }

        Renderer LigamentJointRenderer {
            get {
                if (!mLigamentJointRenderer) {
                    // The joint is turned on just long enough to fetch its Renderer and then
                    // switched off again, matching the state Init leaves it in.
                    LigamentJoint.gameObject.SetActive(true);
                    mLigamentJointRenderer = LigamentJoint.GetComponent<Renderer>();
                    LigamentJoint.gameObject.SetActive(false);
                }
                return mLigamentJointRenderer;
            }
        }

        override public Bounds LocalMeshBounds { get { return Horn.LocalMeshBounds; } }

        override public MeshCollider MeshCollider {
            get {
                Mesh hornMesh = Horn.MeshFilter.sharedMesh;
                // The horn's current mesh is assigned on every read, so the collider follows
                // whatever animation frame is showing.
                MeshCollider result = base.MeshCollider;
                result.sharedMesh = hornMesh;
                return result;
            }
        }

        /// <summary>
        /// Returns null when the horn has no MeshFilter, so the submerged view then shows nothing.
        /// </summary>
        override public Mesh SubmergedMesh { get { return Horn.MeshFilter ? Horn.MeshFilter.sharedMesh : null; } }
        override public int TotalFrames { get { return Horn.TotalFrames; } }

        protected override void Init() {
            base.Init();
            // assume the LigamentJoint will be disabled initially
            LigamentJoint.gameObject.SetActive(false);
        }

        /// <summary>
        /// Frame callbacks are passed on only when a part delegate has been set.
        /// </summary>
        public void OnMeshAnimatorFrame(MeshAnimator animator)
            { if (Delegate != null) Delegate.OnMonsterPartFrame(this); }

        public void OnMeshAnimatorPlay(MeshAnimator animator)
            { }

        public void OnMeshAnimatorStop(MeshAnimator animator)
            { }
    }
}
