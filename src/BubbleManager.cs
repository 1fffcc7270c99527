/*
 * Keeps a fixed pool of bubble objects and hands inactive ones out when a touch spawns bubbles.
 * CreateBubbleObjectPool needs the list from OnEnable and needs MaxBubbles and BubbleSet set
 * first; it instantiates MaxBubbles prefabs, inactive, under a container parented to the monster.
 * SpawnNewBubbles activates a random number of them, places each at the touch or at a random point
 * in a bounds object, then configures and launches it with a speed taken from the touch's
 * movement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BubbleManager : MonoBehaviour
{
	public enum BubbleType
	{
		BubbleTypeNone,
		BubbleTypeCircle,
		BubbleTypeOval,
		BubbleTypeAll
	}

	private List<GameObject> mBubblePool;
	
	public int MaxBubbles { get; set; }
	public BubbleType BubbleSet { get; set; }
	public float MaxScaleSize { get; set; }
	
	private GameObject mBubbleContainer;


	/// <summary>
	/// Passing bounds scatters bubbles over that object's area; without it every bubble starts on
	/// the touch point.
	/// </summary>
	public void SpawnNewBubbles (SagoTouch.Touch touch, Color32 bubbleColor, GameObject bounds = null)
	{
		// Calculate World Point
		Vector3 touchPt = (Vector3)touch.Position + ((transform.position.z - Camera.main.transform.position.z) * Vector3.forward);
		// The depth added above is the z distance from the camera to this object, so the point
		// lands on the manager's plane.
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(touchPt);
		
		// Spawn Bubbles
		int numBubbles = UnityEngine.Random.Range(1, MaxBubbles);
		// Int Random.Range excludes its upper bound: MaxBubbles 100 gives 1 to 99 bubbles. Once
		// the pool is exhausted ActivateBubble returns null and the rest of the loop does nothing.
		for (int i = 0; i < numBubbles; i++)
		{
			GameObject bubble = ActivateBubble();
			if (bubble != null)
			{
				if (bounds == null)
				{
					bubble.transform.position = new Vector3(worldPoint.x, worldPoint.y, bubble.transform.position.z);
				}
				else
				{
					// The bounds object counts as a rectangle centred on its position with
					// localScale as its size: x 0 and scale 10 give left -5, right 5.
					float left = bounds.transform.position.x - bounds.transform.localScale.x/2;
					float right = left + bounds.transform.localScale.x;
					float xPos = UnityEngine.Random.Range(left, right);
					float bottom = bounds.transform.position.y - bounds.transform.localScale.y/2;
					float top = bottom + bounds.transform.localScale.y;
					float yPos = UnityEngine.Random.Range(bottom, top);
					
					bubble.transform.position = new Vector3(xPos, yPos, bubble.transform.position.z);
				}
				
				// The speed is 0.8 times the screen-space distance the touch moved since its
				// previous position; every component gets the same positive value, so bubbles
				// drift toward +x and +y.
				float distance = Vector3.Distance(touch.PreviousPosition, touch.Position);
				float velocity = distance * 0.8f;
				bubble.GetComponent<Bubble>().mMaxScale = MaxScaleSize;
				bubble.GetComponent<Renderer>().material.color = bubbleColor;
				// Order matters: mMaxScale must be set before Initialize reads it, and mVelocity
				// after, since Initialize zeroes it.
				bubble.GetComponent<Bubble>().Initialize();
				bubble.GetComponent<Bubble>().mVelocity = new Vector3(velocity, velocity, velocity);
			}
		}

	}

	void OnEnable ()
	{
		// A new list on every enable drops references to earlier pool objects; they stay under
		// their container.
		mBubblePool = new List<GameObject>();
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	}
	
	public void CreateBubbleObjectPool ()
	{
		// Create Pool Container
		mBubbleContainer = new GameObject();
		mBubbleContainer.name = "BubbleContainer";
		mBubbleContainer.transform.parent = GameManager.Instance.Monster.Transform;
		
		for (int i = 0; i < MaxBubbles; i++)
		{
			int bubbleType = 0;
			switch (BubbleSet)
			{
			case BubbleType.BubbleTypeAll:
				// Int Range(1, 3) yields 1 or 2, picking each prefab half the time. BubbleTypeNone
				// leaves 0 and hits the default case.
				bubbleType = UnityEngine.Random.Range(1, 3);
				break;
			case BubbleType.BubbleTypeCircle:
				bubbleType = 1;
				break;
			case BubbleType.BubbleTypeOval:
				bubbleType = 2;
				break;
			}
			
			GameObject go = null;
			
			switch (bubbleType)
			{
			case 1:
				go = Instantiate(Resources.Load("PersistentAssets/Sud2")) as GameObject;
				go.transform.position = new Vector3(0, 0, 200);
				break;
			case 2:
				go = Instantiate(Resources.Load("PersistentAssets/Sud1")) as GameObject;
				go.transform.position = new Vector3(0, 0, 200);
				break;
			default:
				go = Instantiate(Resources.Load("PersistentAssets/Sud2")) as GameObject;
				go.transform.position = new Vector3(0, 0, 200);
				break;
			}
			
			go.transform.parent = mBubbleContainer.transform;
			// Inactive is the free marker ActivateBubble searches for.
			go.SetActive(false);
				
			mBubblePool.Add(go);
		}
	}
	
	public void RemoveBubbleObjectPool ()
	{
		// Destroying the container takes every pooled bubble parented to it along.
		Destroy(mBubbleContainer);
	}

	/// <summary>
	/// Linear scan that returns the first inactive bubble after switching it on, or null when all
	/// are in use.
	/// </summary>
	private GameObject ActivateBubble ()
	{
		foreach (GameObject item in mBubblePool)
		{
			if (item.activeSelf == false)
			{
				item.SetActive(true);
				return item;
			}
		}
		return null;
	}
}
