/*
 * Keeps a mesh placed just above a mouth's lower teeth. Every LateUpdate it mirrors the mouth's
 * PaddingStencilMesh into its own MeshFilter, or clears the mesh when no mouth is set.
 */
using UnityEngine;

namespace BelreVo
{
	public class MonsterMouthPaddingStencil : MonoBehaviour
	{
		const float PADDING = 12;

		MonsterMouth mMouth;
		Renderer mRenderer;
		MeshFilter mMeshFilter;
		Transform mTransform;

		public MeshFilter MeshFilter {
			get {
				mMeshFilter = mMeshFilter ? mMeshFilter : GetComponent<MeshFilter>();
				return mMeshFilter;
			}
		}

		public MonsterMouth Mouth {
			get { return mMouth; }
			set {
				mMouth = value;
				OnSetMouth(value);
			}
		}

		public Renderer Renderer {
			get {
				mRenderer = mRenderer ? mRenderer : GetComponent<Renderer>();
				return mRenderer;
			}
		}

		public Transform Transform {
			get {
				mTransform = mTransform ? mTransform : transform;
				return mTransform;
			}
		}

		void LateUpdate() {
			UpdateMesh();
		}

		void OnSetMouth(MonsterMouth value) {
			// Registers itself on the mouth, which then toggles it on grab and release, so value
			// must not be null. The offset is 12 units up from the lower teeth and one unit along
			// -z.
			value.PaddingStencil = this;
			Transform.parent = Mouth.Transform;
			Transform.localPosition = Mouth.TeethLower.Transform.localPosition + PADDING * Vector3.up + Vector3.back;
			Transform.localRotation = Mouth.Transform.localRotation;
			Transform.localScale = Vector3.one;
			UpdateMesh();
		}

		void UpdateMesh() {
			var mesh = Mouth ? Mouth.PaddingStencilMesh : null;
			if (MeshFilter.sharedMesh != mesh) { MeshFilter.sharedMesh = mesh; }
		}
	}
}
