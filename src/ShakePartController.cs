/*
 * Makes one monster part follow the frame-to-frame motion of a touch sent to it. OnTouchMoved
 * keeps the touch and ease amount only when the part id matches the assigned part; Update then
 * adds the touch's world-space delta since its previous position to the part's current position,
 * scaling it down when the movement exceeds the ease amount.
 */
using UnityEngine;

public class ShakePartController : MonoBehaviour
{
	public BelreVo.MonsterPart MonsterPart { get; set; }
	public SagoTouch.Touch CurrentTouch { get; set; }
	public float EaseAmount { get; set; }
	private Vector3 BasePosition;

	public void OnTouchMoved(SagoTouch.Touch touchPt, BelreVo.Monster.Parts partId, float easeAmount)
	{
		if (MonsterPart == null)
			return;
		
		if (partId != MonsterPart.Id)
			return;
		
		CurrentTouch = touchPt;
		EaseAmount = easeAmount;
	}
	
	private void Update ()
	{
		if (CurrentTouch == null)
			return;
		
		if (MonsterPart != null)
		{
			BasePosition = MonsterPart.Transform.position;
			
			Vector2 currentPos = ConvertToWorldPt(CurrentTouch.Position);
			Vector2 previousPos = ConvertToWorldPt(CurrentTouch.PreviousPosition);
			Vector2 dxy = currentPos - previousPos;
			bool isWithinEaseAmount = Mathf.Abs(dxy.magnitude) <= EaseAmount;
			
			// Example with EaseAmount 0.5: a delta of length 0.3 is used whole, a delta of length
			// 2 moves the part 1.
			Vector3 calcPos = isWithinEaseAmount ? dxy : (EaseAmount * dxy);
			Vector3 translate = BasePosition + calcPos;
			
			MonsterPart.transform.position = translate;
		}
	}
	
	private Vector3 ConvertToWorldPt (Vector3 point)
	{
		// The depth is the z distance from the camera to this object, placing the point on this
		// object's plane.
		Vector3 touchPoint = point + ((transform.position.z - Camera.main.transform.position.z) * Vector3.forward);
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(touchPoint);
		return worldPoint;
	}
}
