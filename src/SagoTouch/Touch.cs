using UnityEngine;

namespace SagoTouch
{
	// One live object per finger (or the mouse), kept from Began to Ended/Cancelled and left in that
	// final phase after the finger lifts.
	public class Touch : ITouch
	{
		public Vector2 Position { get; private set; }
		public Vector2 PreviousPosition { get; private set; }
		public float DistanceMovedInPixels { get; private set; }
		public TouchPhase Phase { get; private set; }

		public bool IsCancelledOrEnded
		{
			get { return Phase == TouchPhase.Ended || Phase == TouchPhase.Cancelled; }
		}

		internal Touch(Vector2 position)
		{
			Position = position;
			PreviousPosition = position;
			Phase = TouchPhase.Began;
		}

		// Any phase but Ended or Cancelled becomes Moved or Stationary, by whether the position changed.
		internal void Update(Vector2 position, TouchPhase phase)
		{
			PreviousPosition = Position;
			Position = position;
			DistanceMovedInPixels += (position - PreviousPosition).magnitude;
			if (phase != TouchPhase.Ended && phase != TouchPhase.Cancelled)
				phase = position != PreviousPosition ? TouchPhase.Moved : TouchPhase.Stationary;
			Phase = phase;
		}
	}
}
