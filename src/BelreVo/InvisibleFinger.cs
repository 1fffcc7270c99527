using UnityEngine;
using SagoTouch;

// This invisible finger lets us emulate a touch to satisfy
// the MonsterFacePartDragger.

namespace BelreVo {
	public class InvisibleFinger : ITouch {

		/// <summary>
		/// Camera is used to turn WorldPosition into the screen Position the dragger reads.
		/// </summary>
		public InvisibleFinger(Camera camera) {
			Camera = camera;
		}

		// -------------------------------------------------------
		// ITouch
		// -------------------------------------------------------

		public Camera Camera {
			get; set;
		}

		public SagoTouch.TouchPhase Phase {
			get; set;
		}

		public Vector2 Position {
			// Derived every time it is read, so moving WorldPosition also moves the screen
			// position.
			get { return Camera.WorldToScreenPoint(WorldPosition); }
		}

		public Vector3 WorldPosition {
			get; set;
		}
	}
}
