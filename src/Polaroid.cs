/*
 * Shows a captured texture as a tilted photo card. Init sizes it to 85% of the main camera's
 * visible width and turns on the photo and its frame. Once MoveToScreen is set, Update eases it
 * toward TargetPosition until it arrives, then calls Delegate.UnveilPhoto. Reset hides it and
 * moves it back to StartingPosition.
 */
using UnityEngine;
using System;

public class Polaroid : MonoBehaviour
{
	public Vector3 TargetPosition;
	public Vector3 StartingPosition;
	bool mDidArrive;
	
	public IPolaroidDelegate Delegate { get; set; }
	Transform PictureFrame { get { return transform.Find("PictureFrame"); } }
	Transform Watermark { get { return transform.Find("Watermark"); } }
	
	public bool CanBeDismissed { get; set; }
	
	public void Init (Texture2D texture)
	{	
		var camera = Camera.main;
		// Visible width of an orthographic camera is 2 × aspect × orthographicSize; e.g. size 5 at
		// 4:3 gives about 13.3, scaled to about 11.3.
		var width = 2f * camera.aspect * camera.orthographicSize;
		width = width * 0.85f;

		transform.localScale = new Vector3(width, width, 1);
		transform.localEulerAngles = Vector3.forward * 5;
		
		GetComponent<Renderer>().material.mainTexture = texture;
		GetComponent<Renderer>().enabled = true;
		
		
		(PictureFrame.GetComponent<Renderer>().enabled) = true;
		// The frame grows by 10% on each Init, and Reset sets it back to unit scale.
		PictureFrame.localScale *= 1.1f;
	}

	public void Reset()
	{
		transform.position = StartingPosition;
		MoveToScreen = false;
		CanBeDismissed = false;
		mDidArrive = false;
		
		GetComponent<Renderer>().enabled = false;
		GetComponent<Renderer>().material.mainTexture = null;
		
		
		(PictureFrame.GetComponent<Renderer>().enabled) = false;
		PictureFrame.localScale = Vector3.one;
	}
	
	public void PlaySound(int index)
	{
		GetComponent<SoundEffect>().Play(index);
	}
	
	public bool MoveToScreen { get; set; }
	public bool DidArrive { get { return mDidArrive; } }

	// Unity Callbacks
	void Start () 
	{
		Reset();
	}
	
	void Update () 
	{
		if (!MoveToScreen)
			return;
		
		if (mDidArrive)
			return;
		
		// It only moves while it is below the target; each frame closes 20% of the gap (e.g. 10,
		// then 8, then 6.4), then snaps the rest once within 0.01.
		if (transform.position.y < TargetPosition.y)
		{
			var delta = TargetPosition - transform.position;
			mDidArrive = delta.magnitude <= 0.01;
			var modifier = mDidArrive ? delta : 0.2f * delta;
			transform.position += modifier;
			
			if (mDidArrive)
			{
				// mDidArrive stops any further Update work, so this fires once per Reset cycle.
				Delegate.UnveilPhoto();
			}
		}
	}
}
