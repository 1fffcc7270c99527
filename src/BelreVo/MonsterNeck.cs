/*
 * Bends, stretches and shifts the neck every frame so that it reaches the head. TrackHead turns
 * the head's map offset from the neck onto the axis toward the Max child to find an anchor. It
 * keeps the head's offset from that anchor and aims the anchor at the head's current position
 * minus that offset. It then derives a soft-limited rotation, a height stretch with a matching
 * width squeeze and a final translation, and applies all three on top of the current transform.
 */
using UnityEngine;

namespace BelreVo
{
	public class MonsterNeck : MonsterBodyPart
	{
		const float MAX_ANGLE = 8;
		const float FALLOFF_ANGLE = 4;

		Camera mCamera;
		MonsterHead mHead;
		Transform mHeadJoint;
		Transform mMax;
		Transform mMin;

		public MonsterNeck() { }

		public MonsterHead Head {
			get {
				mHead = mHead != null ? mHead : this.Monster ? this.Monster.Head : null;
				return mHead;
			}
		}

		public Transform Max {
			get {
				mMax = mMax ? mMax : Transform.Find("Max");
				return mMax;
			}
		}

		public Transform Min {
			get {
				mMin = mMin ? mMin : Transform.Find("Min");
				return mMin;
			}
		}

		Camera Camera {
			get {
				mCamera = mCamera != null ? mCamera: Camera.main;
				return mCamera;
			}
		}

		Vector3 Axis { get { return (Max.position - Transform.position).normalized; } }

		protected override void Update() {
			base.Update();
			TrackHead();
		}

		void TrackHead() {
			// Head is null when no Monster is set, and in that case nothing moves.
			if (!Head) { return; }

			var anchor = GetHeadAnchor();
			var offset = GetHeadOffset(anchor);
			var target = (Vector2)Head.Transform.position - offset;
			var eulerOffset = GetNeckEulerOffset(anchor, target);

			var scaleFactor = GetNeckScaleFactor(anchor, target, eulerOffset);
			
			var translation = GetNeckTranslation(anchor, target, eulerOffset, scaleFactor);

			WillAffectTransform();

			// Rotation and scale build on the current values rather than replacing them.
			Transform.localEulerAngles += eulerOffset;
			Transform.localScale = Vector3.Scale(Transform.localScale, scaleFactor);
			Transform.position += translation;

			DidAffectTransform();
		}

		Vector2 GetHeadAnchor() {
			var coord = (Vector2)(Head.MapPosition - Transform.position);								// coord from anchor to head position

			var cross = Vector3.Cross(coord, Axis);														// rotating toward
			var rot = Mathf.Sign(Vector3.Dot(cross, Vector3.forward));									// direction of rotation

			var angle = rot * Vector3.Angle(coord, Axis);												// angle to anchor coord
			var anchor = (Vector2)(Quaternion.Euler(angle * Vector3.forward) * (Vector3)coord);			// rotate the anchor to align with head

			return anchor + (Vector2)Transform.position;
		}

		Vector2 GetHeadOffset(Vector3 anchor) {
			var offset = (Vector2)(Head.MapPosition - anchor);
			return offset;
		}

		Vector3 GetNeckEulerOffset(Vector3 anchor, Vector3 target) {
			var c = (Vector2)(anchor - Transform.position);												// rotating from anchor
			var t = (Vector2)(target - Transform.position);												// rotating to target

			var angle = Vector2.Angle(c, t);															// angle between
			var cross = Vector3.Cross(c, t);															// rotating toward
			var rot = Mathf.Sign(Vector3.Dot(cross, Vector3.forward));									// direction of rotation

			// Angles up to 4 degrees pass unchanged. Beyond that the excess eases along a quarter
			// sine and caps at 8 degrees: 6 degrees gives 4 + 4·sin(45°) ≈ 6.83, and 10 or more
			// gives 8.
			var diff = angle - FALLOFF_ANGLE;															// angle difference
			if (diff > 0) {
				var m = FALLOFF_ANGLE;																	// falloff max difference
				var p = Mathf.Clamp(diff / m, 0, 1);													// falloff progress
				var r = m * Mathf.Sin(0.5f * Mathf.PI * p);												// falloff angle
				angle = FALLOFF_ANGLE + r;																// total angle
			}

			var offset = angle * rot * Vector3.forward;													// offset from simple straight rotation

			return offset;
		}

		Vector3 GetNeckScaleFactor(Vector3 anchor, Vector3 target, Vector3 euler) {
			var c = (Vector2)(Quaternion.Euler(euler) * (anchor - Transform.position));					// anchor coord
			var t = (target - Transform.position).y;													// target height

			// The height factor is the target height over the rotated anchor height, never below
			// GetMaxScaleFactor. The width gets the inverse of that factor, and the zero check
			// avoids dividing by zero.
			var factor = Mathf.Max(GetMaxScaleFactor(), t / c.y);
			var inverse = factor == 0 ? 1 : 1 / factor;

			var scale = inverse * Vector3.right + factor * Vector3.up + Vector3.forward;

			return scale;
		}

		float GetMaxScaleFactor() {
			var width = Monster.Head.LocalMeshBounds.size.x;
			// Returns the neck mesh width times localScale.x over the head width. A neck of 50 at
			// scale 1 against a head of 200 gives 0.25, so the width can grow at most 4 times, up
			// to the head's mesh width.
			var factor = width / LocalMeshBounds.size.x;
			var max = factor / Transform.localScale.x;
			return 1 / max;
		}

		Vector3 GetNeckTranslation(Vector3 anchor, Vector3 target, Vector3 euler, Vector3 scale) {
			var c = Quaternion.Euler(euler) * (anchor - Transform.position);								// anchor coord
			var a = Transform.position + scale.y * c;													// scaled anchor global
			// Moves the neck so the anchor, after rotation and uniform scaling by the height
			// factor, lands on the target.
			var offset = (Vector2)(target - a);															// target translation

			return offset;
		}
	}
}
