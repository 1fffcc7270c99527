namespace SagoTouch
{
	public interface ISingleTouchObserver
	{
		// Returning true claims the touch: the observer then gets its moved, ended and cancelled calls.
		bool OnTouchBegan(Touch touch);
		void OnTouchMoved(Touch touch);
		void OnTouchEnded(Touch touch);
		void OnTouchCancelled(Touch touch);
	}
}
