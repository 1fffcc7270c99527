/*
 * Hit-tests a screen point against the web's child MeshCollider through the main camera; both are
 * looked up lazily and cached. The collider is enabled only for the raycast and disabled
 * afterwards, so it stays off between calls.
 */
using UnityEngine;
using SagoApp;

public class Spiderweb : MonoBehaviour
{
	private MeshCollider mMyMeshCollider;
	public MeshCollider MyMeshCollider
	{
		get 
		{	
			if (mMyMeshCollider == null)
				mMyMeshCollider = transform.FindChild("MeshCollider").GetComponent<MeshCollider>();
			
			return mMyMeshCollider; 
		}
	}
	
	private Camera mCamera;
	public Camera Camera
	{
		get 
		{ 
			mCamera = mCamera ? mCamera : Camera.main;
			return mCamera; 
		}
	}
	
	public bool IsHit(Vector3 screenPoint)
	{
		var isHit = false;
		
		// Reactivate collider
		MyMeshCollider.enabled = true;
				
		var ray = Camera.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		isHit = MyMeshCollider.Raycast(ray, out hit, Camera.farClipPlane);
		
		MyMeshCollider.enabled = false;	
		
		return isHit; 
	}
}
