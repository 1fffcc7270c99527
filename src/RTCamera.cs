/*
 * Renders this camera into RT on demand and copies TextureRect of the result into a new RGB
 * texture for Part. Capture raises the flag and renders, and OnPostRender reads the pixels and
 * clears the flag so later renders are ignored.
 */
using UnityEngine;
using System.Linq;
using BelreVo;

public class RTCamera : MonoBehaviour
{
	public RenderTexture RT { get; set; }
	public MonsterBodyPart Part { get; set; }
	public Rect TextureRect { get; set; }
	
	bool isReadyToRender;
	
	public void Start()
	{
		isReadyToRender = false;
	}
	
	public void Capture()
	{
		isReadyToRender = true;
		RenderTexture.active = RT;
		GetComponent<Camera>().targetTexture = RT;
		GetComponent<Camera>().Render();
	}
	
	void OnPostRender()
	{
		if (isReadyToRender)
		{			
			// Create Texture from rendered image
			var t = new Texture2D((int)TextureRect.width, (int)TextureRect.height, TextureFormat.RGB24, false);
			// ReadPixels reads from RenderTexture.active, which Capture set to RT.
			t.ReadPixels(TextureRect, 0, 0);
			t.Apply();
			
			Part.Texture = t;
			
			isReadyToRender = false;
		}
	}		
}
