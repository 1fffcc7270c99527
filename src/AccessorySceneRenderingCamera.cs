/*
 * Takes a square snapshot of the scene on demand and hands it to Delegate. Start aims this camera
 * at the middle 75% of the main camera's height and places the watermark inside that frame.
 * Capture sets a flag and forces a render, and OnPostRender copies a centered screen square into a
 * texture only while the flag is set, then clears it.
 */
using UnityEngine;

public class AccessorySceneRenderingCamera : MonoBehaviour
{
	public IAccessorySceneRenderingCameraDelegate Delegate
	{
		get;
		set;
	}

    public GameObject Watermark;

	private bool isReadyToRender;

	public void Start()
	{
		float renderAreaFraction = 0.75f;
		
		// With a main orthographicSize of 384, captureHeight is 576 and imageBottom is 96, so this
		// camera's y ends up at 384.
		float captureHeight = 2.0f * Camera.main.orthographicSize * renderAreaFraction;
		float center = Camera.main.orthographicSize;
		float size = Camera.main.orthographicSize * renderAreaFraction / this.GetComponent<Camera>().aspect;
		
		float imageBottom = center - 0.5f * captureHeight;
		
		Vector3 cameraPosition = transform.position;
		this.GetComponent<Camera>().transform.position = new Vector3 (cameraPosition.x,
		                                                              imageBottom + 0.5f * captureHeight,
		                                                              cameraPosition.z);
		
		this.GetComponent<Camera>().orthographicSize = size;

		float x = captureHeight/2.0f * 0.65f;
		float y = transform.position.y + captureHeight/2.0f * 0.9f;
		Watermark.transform.position = new Vector3 (x,
		                                            y,
		                                            -5.0f);

        isReadyToRender = false;
	}
	
    public void Capture()
	{
        isReadyToRender = true;
        
        this.GetComponent<Camera>().Render();
	}
	
    void OnPostRender()
    {
		if(isReadyToRender)
		{	
			Texture2D capture = new Texture2D (Screen.width, Screen.width, TextureFormat.ARGB32, false);
			
			// For a 768x1024 screen, barHeight is 128, so the square read is centered vertically.
			float barHeight = (Screen.height - Screen.width)*0.5f;
			capture.ReadPixels (new Rect(0.0f, barHeight, Screen.width, Screen.width),0,0);
			capture.Apply();
            
            Delegate.SceneRendered(capture);

            isReadyToRender = false;
		}
    }
}
