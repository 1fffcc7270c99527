/*
 * Shows a face part's SubmergedMesh on a child object that follows the part. The mesh is assigned
 * when the part is set and refreshed every LateUpdate so it tracks animation frame changes.
 */
using UnityEngine;

namespace BelreVo {
    public class MonsterFacePartSubmerged : MonsterPartSubmerged {
        public MonsterFacePart FacePart { get { return (MonsterFacePart)Part; } }

        void LateUpdate()
            { UpdateMesh(); }

        // The Part handles Monster in it's direct subclass implementation, here we need to handle MonsterFacePart

        protected override void OnSetPart(MonsterPart value) {
            // Any part that is not a face part is rejected before the base class stores it.
            if (!(value is MonsterFacePart)) { throw new System.Exception("MonsterFacePartSubmerged.Part must be an instance of MonsterFacePart"); }

            base.OnSetPart(value);

            Transform.parent = FacePart.Transform;
            // Placed under the face part, offset 2 units along world forward, with the part's
            // rotation and unit local scale.
            Transform.position = FacePart.Transform.position + 2 * Vector3.forward;
            Transform.rotation = FacePart.Transform.rotation;
            Transform.localScale = Vector3.one;

            UpdateMesh();
        }

        void UpdateMesh() {
            Mesh newMesh = FacePart ? FacePart.SubmergedMesh : null;
            // The mesh is reassigned only when it differs, and it is cleared to null when there is
            // no face part.
            if (MeshFilter.sharedMesh != newMesh) {
                MeshFilter.sharedMesh = newMesh;
            }
        }
    }
}
