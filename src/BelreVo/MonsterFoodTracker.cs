using UnityEngine;
using SagoTouch;

/**
 * This class makes the monster bend forward slightly to look at food.
 * It also lets the monster look at the food with its eyeballs.
 */

namespace BelreVo {
	/// <summary>
	/// Each frame this offsets the head from its animated pose, easing its position and tilt toward
	/// the food.
	/// </summary>
	public class MonsterFoodTracker : MonoBehaviour {
		private const float EASING = .15f;
		private const float TRACKING = .1f;
		private const float TILT = 7;
		private const float TILT_MIN_DIST = 50;
		private const float TILT_MAX_DIST = 300;
		private Camera mCamera;
		private FoodItem mFoodItem;
		private MonsterBodyPart mHead;
		private Monster mMonster;

		// -------------------------------------------------------
		// Public
		// -------------------------------------------------------

		// The monster to whom I have been sent to follow around.
		public Monster Monster {
			get; set;
		}

		public FoodItem FoodItem {
			get { return mFoodItem; }
			set {
				// Runs before the field is set so UpdateEyeTarget can still compare against the
				// previous food.
				UpdateEyeTarget(value);
				mFoodItem = value;
			}
		}

		// -------------------------------------------------------
		// Accessors
		// -------------------------------------------------------

		Vector3 Anchor {
			get; set;
		}

		Vector3 AnchorEuler {
			get; set;
		}

		Camera Camera {
			get { mCamera = (mCamera) ? mCamera : Camera.main; return mCamera; }
		}

		Vector3 FoodPosition {
			// With no food the head eases back toward Origin, which gives a zero position offset.
			get { return (FoodItem) ? ClampFoodPosition(FoodItem.Transform.position) : Origin; }
		}

		MonsterBodyPart Head {
			get { mHead = (mHead) ? mHead : (Monster) ? Monster.Head : null; return mHead; }
		}

		// Rotation offset target
		Vector3 RotationOffsetTarget {
			set; get;
		}

		Vector3 Origin {
			// Origin is one orthographic half-height above the head, the point the position offset
			// is measured from.
			get { return Anchor + Camera.orthographicSize * Vector3.up; }
		}

		// Position offset target
		Vector2 PositionOffsetTarget {
			get; set;
		}

		// Position offset current
		Vector2 PositionOffset {
			get; set;
		}

		// Rotation offset current
		Vector3 RotationOffset {
			get; set;
		}

		// -------------------------------------------------------
		// MonoBehaviour
		// -------------------------------------------------------

		void Update() {
			if (Head) {
				// The head's current transform is read as the base each frame before the offset is
				// applied.
				Anchor = Head.Transform.position;
				AnchorEuler = Head.Transform.localEulerAngles;
				Head.WillAffectTransform();
				Head.Transform.position = CalculateHeadPosition();
				Head.Transform.localEulerAngles = CalculateHeadRotation();
				Head.DidAffectTransform();
			}
		}

		// -------------------------------------------------------
		// Protected
		// -------------------------------------------------------

		// Calculate the position that the head should have
		// so that it will be as close to the food as possible.
		Vector3 CalculateHeadPosition() {
			Vector2 toFood = FoodPosition - Origin;

			// Calculate target
			PositionOffsetTarget = TRACKING * toFood;

			// Do easing
			PositionOffset += EASING * (PositionOffsetTarget - PositionOffset);

			return Anchor + (Vector3)PositionOffset;
		}

		// Calculate the rotation that the head should have
		// so that it will be as close to the food as possible.
		Vector3 CalculateHeadRotation() {
			Vector2 toFood = FoodPosition - Anchor;
			float angle = Mathf.Atan2(toFood.y, toFood.x);
			// Tilt is zero within 50 units and reaches full strength at 350 units, because of the
			// division by 300 and the clamp.
			float force = (toFood.magnitude - TILT_MIN_DIST) / TILT_MAX_DIST;
			force = Mathf.Clamp(force, 0, 1);

			// Calculate target
			RotationOffsetTarget = TILT * force * Mathf.Sin(2 * angle) * Vector3.forward;

			// Do easing
			RotationOffset += EASING * (RotationOffsetTarget - RotationOffset);

			return AnchorEuler + RotationOffset;
		}

		// Animate the eyes to look toward the food, or back at the camera if there is no food.
		void UpdateEyeTarget(FoodItem value) {
			// Food set: look at it. Food cleared: reset the look target only if the eyes were
			// still on the old food, so targets set elsewhere are kept.
			if (value || (FoodItem && Monster.Animator.LookTarget == FoodItem.Transform)) {
				Transform target = (value) ? value.Transform : null;
				Monster.Animator.SetLookTarget(target);
			}
		}

		// Clamps a world point to just inside the screen bounds.
		Vector3 ClampFoodPosition(Vector3 point) {
			float width = Camera.orthographicSize * Camera.aspect;
			float height = Camera.orthographicSize;
			float absX = Mathf.Abs(point.x);
			float absY = Mathf.Abs(point.y);
			// Each axis is scaled on its own, so this assumes the camera is centred on the origin;
			// for example x=15 with half-width 10 becomes 10.
			point.x = point.x * ((absX > width) ? (width / absX) : 1);
			point.y = point.y * ((absY > height) ? (height / absY) : 1);
			return point;
		}
	}
}
