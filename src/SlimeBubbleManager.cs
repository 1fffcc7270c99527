/*
 * Spawns slime bubbles from a fixed pool of objects in response to touches and idle calls. Start
 * sizes the pool by device speed and either builds a container of new bubbles under the slime
 * transform or reuses one that already exists. A valid touch activates one Grow bubble at the
 * touch point and records it per touch, so that ending the touch bursts it. Around it, a cluster
 * of Automate bubbles is scattered. Each bubble's z is interpolated from its height between the
 * front, middle and back surface points. When no inactive bubble is left, spawn requests do
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SagoTouch;
using SagoEngine;
using Touch = SagoTouch.Touch;

public class SlimeBubbleManager : MonoBehaviour
{
	/// <summary>
	/// Counts taps only in DrawScene, and only Start sets it back to zero, so cluster sizes change
	/// over a scene's first taps.
	/// </summary>
	private int mNumTaps;
	List<GameObject> mBubblePool;
	List<SlimeBubble> mActiveBubbles;
	Dictionary<Touch, SlimeBubble> mBubbleByTouch;
	
	GameObject SlimeBubbleContainer { get; set; }

	List<GameObject> BubblePool 
	{
		get {
			if (mBubblePool == null)
			{
				mBubblePool = new List<GameObject>();
			}
			return mBubblePool;
		}
		// Assignments are ignored; the list is only created by the getter.
		set { }
	}
	
	Dictionary<Touch, SlimeBubble> BubbleByTouch 
	{
		get {
			mBubbleByTouch = mBubbleByTouch != null ? mBubbleByTouch : new Dictionary<Touch,SlimeBubble>();
			return mBubbleByTouch;
		}
	}
	
	int MaxBubbles { get; set; }
	
	// Use this for initialization
	void Start ()
	{
		// This must run before pool creation, because the loop that builds new bubbles reads
		// MaxBubbles. Reusing an existing container ignores it.
		MaxBubbles = GameManager.Instance.IsSlowDevice ? 10 : 30;
		
		mNumTaps = 0;
		CreateSlimeBubbleObjectPool();
	}
	
	public void PlayIdle()
	{
		var middleSurface = GameManager.Instance.Slime.Middle.Surface;
		var spawnNode = new Vector3(0.0f, middleSurface.y, middleSurface.z);
		SpawnIdleBubbles(spawnNode, 3, 1.05f);
	}
	
	public void OnTouchBegan (Touch touch) 
	{
		if (!IsTouchValid(touch) )
			return;

		if (Application.loadedLevelName.Equals("DrawScene"))
		{
			mNumTaps++;
			
			// The first tap gives 5 idle bubbles with a main size of 1.5, the second gives 8 with
			// 1.75, and every later tap gives 2 with 1.25.
			switch (mNumTaps)
			{
			case 1:
				SpawnSlimeCluster(touch, 5, 1.5f);
				break;
			case 2:
				SpawnSlimeCluster(touch, 8, 1.75f);
				break;
			default:
				SpawnSlimeCluster(touch, 2, 1.25f);
				break;
			}
		}
		else
		{
			SpawnSlimeCluster(touch, 2, 1.25f);
		}
	}
	
	public void OnTouchMoved(Touch touch)
	{
		if (!IsTouchValid(touch) )
			return;
		
		SlimeBubble bubble = null;
		BubbleByTouch.TryGetValue(touch, out bubble);
		if (bubble != null) {
			bubble.OnTouchMoved(touch);
		}
	}
	
	public void OnTouchEnded(Touch touch)
	{
		if (!IsTouchValid(touch) )
			return;
		
		SlimeBubble bubble = null;
		BubbleByTouch.TryGetValue(touch, out bubble);
		
		if (bubble != null) {	
			// A bubble that burst at full size may since have gone back to the pool and out again.
			if (bubble.CurrentState == SlimeBubble.States.Grow)
				bubble.OnTouchEnded(touch);
			// The mapping is dropped whatever the state, so it never outlives its touch.
			BubbleByTouch.Remove(touch);
		}
	}
	
	/// <summary>
	/// The touch bubble is the only one that waits for a touch end. The idle cluster gets half the
	/// main size as its upper bound, so maxSize 1.5 gives idle sizes from Random.Range(0.5, 0.75).
	/// </summary>
	void SpawnSlimeCluster(Touch touch, int clusterSize, float maxSize)
	{
		var worldPt = ConvertTouchPtToWorldPt(touch);
		
		SlimeBubble bubble = ActivateBubble();

		if (bubble != null)
		{
			bubble.CurrentState = SlimeBubble.States.Grow;
			bubble.MaxScale = maxSize;
			
			var zDepth = GetBubbleZDepth(worldPt);
			bubble.transform.position = new Vector3(worldPt.x, worldPt.y, zDepth);
			
			// If this touch already has a bubble, the first mapping is kept.
			if (!BubbleByTouch.ContainsKey(touch) )
				BubbleByTouch.Add(touch, bubble);

			
			// The cluster spawns only if the main bubble could be activated.
			SpawnIdleBubbles(worldPt, clusterSize, maxSize / 2.0f);
		}
	}
	
	/// <summary>
	/// Offsets add up on spawnPt, so each bubble lands relative to the previous one, not the
	/// original point. If the pool runs out partway, the remaining iterations spawn nothing.
	/// </summary>
	void SpawnIdleBubbles(Vector3 spawnPt, int numBubbles, float maxBubbleSize = 1.05f)
	{		
		var topSurfacePt = GameManager.Instance.Slime.Back.Surface;
		
		for (var index = 0; index < numBubbles; index++)
		{
			SlimeBubble slimeBubble = ActivateBubble();
			if (slimeBubble != null) 
			{							
				slimeBubble.MaxScale = UnityEngine.Random.Range(0.5f, maxBubbleSize);			
				slimeBubble.CurrentState = SlimeBubble.States.Automate;
				slimeBubble.GrowRate = UnityEngine.Random.Range(0.05f, 0.15f);
				slimeBubble.DelaySeconds = UnityEngine.Random.Range(0f, 0.75f);
				slimeBubble.CloseEnoughToMaxScale = UnityEngine.Random.Range(0.025f, 0.075f);
				
				// This is half the visible width of the orthographic camera. The x jitter is up to
				// a quarter of it, and the y jitter up to a fifth.
				var camAspectWidth = Camera.main.aspect * Camera.main.orthographicSize;
			
				spawnPt.x += UnityEngine.Random.Range(-camAspectWidth / 4f, camAspectWidth / 4f);
				spawnPt.y += UnityEngine.Random.Range(-camAspectWidth / 5f, camAspectWidth / 5f);
				
				// Keeps bubbles from sitting above the back surface line.
				if (spawnPt.y > topSurfacePt.y)
				{
					spawnPt.y = topSurfacePt.y;	
				}
				
				spawnPt.z = GetBubbleZDepth(spawnPt);
				slimeBubble.transform.position = spawnPt;
			}
		}
	}
		
	/// <summary>
	/// Returns the first inactive pooled object after switching it on, or null when all are in use.
	/// </summary>
	SlimeBubble ActivateBubble()
	{		
		foreach (var bubble in BubblePool)
		{
			if (!bubble.activeSelf)
			{
				bubble.SetActive(true);
				return bubble.GetComponent<SlimeBubble>();
			}
		}
		return null;
	}
	

	void CreateSlimeBubbleObjectPool()
	{
		var parent = GameManager.Instance.Slime.Transform;
		// If a container already exists under the slime transform, its children become the pool
		// and no new bubbles are created.
		var existingContainer = parent.Find("SlimeBubbleContainer");
		
		if (existingContainer == null)
		{
			SlimeBubbleContainer = new GameObject();
			SlimeBubbleContainer.name = "SlimeBubbleContainer";
			SlimeBubbleContainer.transform.parent = parent;
			for (var i = 0; i < MaxBubbles; i++)
			{
				// Each new instance gets its own SlimeBubble component. It is parked at z 200 and
				// deactivated, so it starts out free.
				var newBubble = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load("PersistentAssets/" + "Bubble"));
				newBubble.AddComponent<SlimeBubble>();
			
				newBubble.transform.position = new Vector3(0.0f, 0.0f, 200.0f);
				newBubble.transform.parent = SlimeBubbleContainer.transform;
				newBubble.SetActive(false);
				BubblePool.Add(newBubble);	
			}
		}
		else 
		{
			SlimeBubbleContainer = existingContainer.gameObject;
			foreach (Transform child in SlimeBubbleContainer.transform) 
			{
				BubblePool.Add(child.gameObject);
			}
		}
	}

	Vector3 ConvertTouchPtToWorldPt(Touch touch)
	{	
		// The z part is the camera-to-manager distance, so ScreenToWorldPoint returns a point at
		// this object's depth.
		var screenPt = (Vector3)touch.Position + (transform.position.z - Camera.main.transform.position.z) * Vector3.forward;
		var worldPt = Camera.main.ScreenToWorldPoint(screenPt);
		
		return worldPt;
	}
	
	bool IsTouchValid(Touch touch)
	{
		// Only touches below the back surface height count; touches above it are ignored by all
		// three touch handlers.
		return ConvertTouchPtToWorldPt(touch).y < GameManager.Instance.Slime.Back.Surface.y;
	}
	
	/// <summary>
	/// Below middle, z is blended between front and middle; above middle, between middle and back.
	/// For example, with front at y 0, z 0 and middle at y 1, z 10, a point at y 0.5 gets z 5.
	/// Points at or below the front surface, or above the back surface, get 0.
	/// </summary>
	float GetBubbleZDepth(Vector3 bubbleWorldPt)
	{
		Vector3 topZPlane = GameManager.Instance.Slime.Back.Surface;
		Vector3 middleZPlane = GameManager.Instance.Slime.Middle.Surface;
		Vector3 bottomZPlane = GameManager.Instance.Slime.Front.Surface;
		float zDepth = 0f;
		
		if (bubbleWorldPt.y > bottomZPlane.y && bubbleWorldPt.y <= middleZPlane.y) 
		{
			zDepth = InterpolateZfromY(bubbleWorldPt, bottomZPlane, middleZPlane);
		}
		else if (bubbleWorldPt.y > middleZPlane.y && bubbleWorldPt.y <= topZPlane.y) 
		{
			zDepth = InterpolateZfromY(bubbleWorldPt, middleZPlane, topZPlane);
		}
		
		return zDepth;
	}
		
	/// <summary>
	/// Linear interpolation of z by height. t is 0 at front.y and 1 at back.y, and values outside
	/// that range extrapolate.
	/// </summary>
	float InterpolateZfromY(Vector3 point, Vector3 front, Vector3 back)
	{
		var deltaY = back.y - front.y;
		var t = (point.y - front.y) / deltaY;
		var deltaZ = back.z - front.z;
		var z = front.z + t * deltaZ;
		return z;
	}
}
