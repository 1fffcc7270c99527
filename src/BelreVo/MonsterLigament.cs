/*
 * The stretchy SlimeLine that joins a face part to the head. When FacePart is assigned, it picks
 * the matching base mesh chunk by name: "Eye" for eyes, or otherwise the part's Id. On each layout
 * update it pins that base to PointA, rotated with the head and scaled to segment A's cap. Its two
 * segments are found by child name and given MonsterLigamentSegment components on first access.
 */
using UnityEngine;
using SagoEngine;

namespace BelreVo {
    public class MonsterLigament : SlimeLine {

        // Convenience
        
        Transform mBase;
        MeshSet mBaseMeshSet;
        MonsterFacePart mFacePart;
        MonsterHead mHead;

        // Native events

        void Awake() {
            // Reading BaseMeshSet here also creates the MeshSet on the "Base" child if it does not
            // exist yet.
            BaseMeshSet.enabled = true;
        }

        public override void OnDoneSnapping() {
        }

        // Subclass implementation

        public Transform Base { get { mBase = (mBase != null) ? mBase : Transform.Find("Base"); return mBase; } }
        public MeshSet BaseMeshSet { get { mBaseMeshSet = (mBaseMeshSet != null) ? mBaseMeshSet : Base.gameObject.AddComponent<MeshSet>(); return mBaseMeshSet; } }
        public MonsterFacePart FacePart {
            get { return mFacePart; }
            set { mFacePart = value; UpdateBaseMeshSet(value); }
        }

        /// <summary>
        /// Cached after first use. FacePart and its Monster must be set before the first layout
        /// update reads this.
        /// </summary>
        public MonsterHead Head { get { mHead = (mHead) ? mHead : FacePart.Monster.Head; return mHead; } }
        protected override SlimeLineSegment SegmentA { get { mSegmentA = (mSegmentA != null) ? mSegmentA : Transform.Find("SegmentA").gameObject.AddComponent<MonsterLigamentSegment>(); return mSegmentA; } }
        protected override SlimeLineSegment SegmentB { get { mSegmentB = (mSegmentB != null) ? mSegmentB : Transform.Find("SegmentB").gameObject.AddComponent<MonsterLigamentSegment>(); return mSegmentB; } }

        // For our ligament, we use a MeshSet of renderers to show the right chunk of mushy ligament
        // meshes attached to the base of faceparts as they detatch from the face.


        // Keep this right up here, so we don't recompile it every update.
        static MeshSet.Block showElement = (MeshSetElement element) =>
        {
            element.Renderer.gameObject.SetActive(true);
            // The shown chunk is reset to the Base origin so it sits exactly where UpdateLayout
            // places the base.
            element.Renderer.transform.localPosition = Vector3.zero;
        };

        static MeshSet.Block hideElement = (MeshSetElement element) =>
        {
            element.Renderer.gameObject.SetActive(false);
        };

        void UpdateBaseMeshSet(MonsterFacePart facePart) {
            // Passes the part's base name to the MeshSet together with the shared show and hide
            // blocks.
            BaseMeshSet.Activate
            (
                BaseStringForPart(facePart),
                showElement,
                hideElement
            );
        }

        protected override void UpdateLayout(float angle, float length, float innerWidth) {
            base.UpdateLayout(angle, length, innerWidth);
            // The base is moved after the segments are laid out, so it follows the updated PointA
            // and cap scale.
            Base.position = PointA;
            Base.eulerAngles = Head.Transform.eulerAngles;
            Base.localScale = SegmentA.CapScale;
        }

        // Utility


        string BaseStringForPart(MonsterFacePart facePart) {
            // Every eye shares the "Eye" chunk; other parts use their Id enum name, so Horn2 maps
            // to "Horn2".
            return (facePart is MonsterEye) ? "Eye" : facePart.Id.ToString();
        }
    }
}
