/*
 * Applies the Halloween look to a scene: it adds one spiderweb under the persistent GameManager if
 * none is there, and sets the background of the scene camera (the child "Camera", else "Main
 * Camera") to the Halloween color; AccessoryScene also gets its RenderingCamera recolored.
 */
using UnityEngine;

public class Halloween : MonoBehaviour
{
	private static Color32 mHalloweenBGColor = new Color32(45, 64, 81, 255);
	public static Color32 HalloweenBGColor { get { return mHalloweenBGColor; } }
	
	public static void Halloweenify(GameObject sceneObj)
	{
		// Checking by name stops repeated calls from stacking webs, and GameManager removes the
		// web by the same name.
		if (GameManager.Instance.transform.Find("Spiderweb") == null)
		{
			var web = Instantiate(Resources.Load("HalloweenAssets/Spiderweb"), new Vector3(0, 320, 440), Quaternion.identity) as GameObject;
			web.transform.parent = GameManager.Instance.transform;
			web.name = "Spiderweb";
		}
			
		var color = HalloweenBGColor;
		
		var camera = sceneObj.transform.FindChild("Camera");
		if (camera == null)
			camera = sceneObj.transform.FindChild("Main Camera");
		
		if (camera != null)
		{
			camera.GetComponent<Camera>().backgroundColor = color;
		}
		
		if (sceneObj.name == "AccessoryScene")
		{
			var renderingCamera = sceneObj.transform.FindChild("RenderingCamera");
			if (renderingCamera != null)
			{
				renderingCamera.GetComponent<Camera>().backgroundColor = color;
			}	
		}				
	}
}
