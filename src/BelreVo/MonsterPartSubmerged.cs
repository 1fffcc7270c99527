/*
 * Pairs a renderer with a monster part. Assigning Part stores this component on the part as its
 * SubmergedPart, and FalloffMode switches the "_ColorFalloff" shader float between two fixed
 * values.
 */
using UnityEngine;

namespace BelreVo
{
	public class MonsterPartSubmerged : MonoBehaviour
    {
		const float FALLOFF_LONG = 200 / 40000f;
		const float FALLOFF_NORMAL = 260 / 20000f;

		MonsterPart mPart;
		Renderer mRenderer;
		MeshFilter mMeshFilter;
		Transform mTransform;

		public enum FalloffModes { Long, Normal }

		public FalloffModes FalloffMode {
			// Any value other than FALLOFF_NORMAL reads back as Long. Renderer.material gives this
			// renderer its own material instance.
			get { return Renderer.material.GetFloat("_ColorFalloff") == FALLOFF_NORMAL ? FalloffModes.Normal : FalloffModes.Long; }
			set {
				var falloff = value == FalloffModes.Long ? FALLOFF_LONG : FALLOFF_NORMAL;
				Renderer.material.SetFloat("_ColorFalloff", falloff);
			}
		}

		public MeshFilter MeshFilter {
			get {
				mMeshFilter = mMeshFilter ? mMeshFilter : GetComponent<MeshFilter>();
				return mMeshFilter;
			}
		}

		public MonsterPart Part {
			get { return mPart; }
			set {
				mPart = value;
				OnSetPart(value);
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

		protected virtual void OnSetPart(MonsterPart value) {
			value.SubmergedPart = this;
		}
    }
}
