/*
 * Screen-space hit test: casts a camera ray through a touch position against a single collider,
 * limited to the distance from the camera to the collider's bounds center, and returns false for a
 * null collider.
 */
using UnityEngine;

public class GameHelper
{
	public static bool HitTest(Collider collider, Camera camera, Vector3 position)
	{
		// Hit test our collider with our touchPoint.
		if(collider == null)
			return false;
		
		var distanceToNear = 	(collider.bounds.center - camera.GetComponent<Transform>().position).magnitude;
		
		var touchPointOnNearPlane = new Vector3(position.x, position.y,
			collider.bounds.center.z - camera.GetComponent<Transform>().position.z);
		
		var ray = camera.ScreenPointToRay(touchPointOnNearPlane);
		var hit = new RaycastHit();
		return collider.Raycast(ray, out hit, distanceToNear);
	}	
}
