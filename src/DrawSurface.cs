using UnityEngine;
using System.Collections;

/// <summary>
/// Quad covering the orthographic view, drawn with a screen-sized render texture.
/// </summary>
public class DrawSurface : MonoBehaviour
{
	static public Color BaseColor { get; set; }
	
	private RenderTexture mRenderTexture;
	private Texture2D mSavedTexture;
	private int mTextureWidth;
	private int mTextureHeight;
	
	public void ClearSurface()
	{
		RenderTexture.active = mRenderTexture;
		// Clears colour and depth to BaseColor. active is set back to null so later rendering goes
		// to the screen.
		GL.Clear(true, true, BaseColor);
		RenderTexture.active = null;
	}
	
	public Vector2 ConvertHitPositionToDrawingPosition (RaycastHit hit)
	{
		return hit.point;
	}
	
	public RenderTexture DrawRenderTexture
	{
		get { return mRenderTexture; }
	}

	// Use this for initialization
	void Start ()
	{
		// Set the scale of the actual quad
		Camera cam = Camera.main;
		// Full view: 2·orthographicSize tall and aspect times that wide.
		transform.localScale = new Vector3(2 * cam.aspect * cam.orthographicSize, 2 * cam.orthographicSize, 1);
		
		mTextureWidth = Screen.width;
		mTextureHeight = Screen.height;
		
		// Create a render texture matching the size of the texture we are overlaying
		mRenderTexture = new RenderTexture(mTextureWidth, mTextureHeight, 0, RenderTextureFormat.ARGB32);
		mRenderTexture.isPowerOfTwo = false;
		mRenderTexture.Create();
		
		// Set the overlay texture to use our rendertexture
		GetComponent<Renderer>().material.mainTexture = mRenderTexture;
		
		ClearSurface();
	}
	
	void OnDestroy()
	{
		DestroyRenderTexture();
	}
	
	void DestroyRenderTexture()
	{
		if (mRenderTexture != null)
		{
			mRenderTexture.DiscardContents();
			mRenderTexture.Release();
			Destroy(mRenderTexture);
		}
	}
	
	/// <summary>
	/// Unity accepts this message as a coroutine. On pause the drawing is copied to a CPU texture,
	/// since render texture contents can be lost.
	/// </summary>
	System.Collections.IEnumerator OnApplicationPause(bool paused)
	{
		// Save our drawing when we pause application
		if(paused) SaveTexture();
		
		// If we resume and we haven't destroyed it, put it back on
		if (!paused && mSavedTexture != null)
		{
			// Waits one frame after resuming before copying the drawing back.
			yield return null;
			RestoreTexture();
		}
	}
	
	private void SaveTexture()
	{
		mSavedTexture = new Texture2D(mTextureWidth, mTextureHeight, TextureFormat.ARGB32, false);
		
		RenderTexture.active = mRenderTexture;
		mSavedTexture.ReadPixels(new Rect(0, 0, mTextureWidth, mTextureHeight), 0, 0);
		mSavedTexture.Apply();
		RenderTexture.active = null;
	}
	
	private void RestoreTexture()
	{
		Graphics.Blit(mSavedTexture, mRenderTexture);
		// Destroyed after the restore, so a later resume only restores a fresh save.
		Destroy(mSavedTexture);
		mSavedTexture = null;
	}
}
