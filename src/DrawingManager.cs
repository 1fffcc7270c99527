using UnityEngine;
using System.Collections.Generic;

public class DrawingManager : MonoBehaviour
{
	// Static members
	static DrawingManager gInstance 	= null;
	/// <summary>
	/// Channel values from 0 to 255 divided by 255 into the 0 to 1 range Color uses; the order sets
	/// which palette button gets which colour.
	/// </summary>
	public static List<Color> Colors =
	        new List<Color>
	{
            new Vector4(24f, 113f, 184f, 255f) / 255,
            new Vector4(252f, 105f, 195f, 255f) / 255,
            new Vector4(241f, 91f, 36f, 255f) / 255,
            new Vector4(165f, 43f, 153f, 255f) / 255,
            new Vector4(253f, 188f, 22f, 255f) / 255
	};

    public void SwapColor(int index)
    {
        // An index out of range is clamped instead of throwing.
        index = Mathf.Clamp(index, 0, Colors.Count - 1);
        // Throws if Start found no drawing tool.
        mActiveDrawingTool.mColor = Colors[index];
    }
        
	public int mMaxTouches = 0;

	/// <summary>
	/// When the ClearActiveSurface() method is called it will call ClearSurface() in the DrawingTool.
	/// </summary>
	public void ClearActiveSurface()
	{
		if (mActiveDrawingTool != null)
		{
			mActiveDrawingTool.ClearSurface();
		}
	}
	/// <summary>
	/// This getter returns the current Color in the current DrawingTool.
	/// </summary>
	public Color32 ActiveColor
	{
		get
		{
			return mActiveDrawingTool.mColor;
		}
	}	

	/// <summary>
	/// Global instance of the DrawingManager class - Use "DrawingManager.Instance" to use! 
	/// </summary>
	public static DrawingManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				// Finds an object named DrawingManager in the scene first, and only creates a new
				// one if none has this component.
				var found = GameObject.Find("DrawingManager");
				gInstance = found != null ? found.GetComponent<DrawingManager>() : null;
				if (gInstance == null)
				{
					gInstance = new GameObject("DrawingManager").AddComponent<DrawingManager>();
				}
			}
			return gInstance;
		}
	}

	/// <summary>
	/// This will cleanup the instance of the singleton when the application is quit. 
	/// </summary>
	public void OnApplicationQuit()
	{
		// Cleared so a later lookup does not return an instance left from the quitting session.
		gInstance = null;
	}

	/// <summary>
	/// Activates the first drawing tool and prepares the touch buffers.
	/// </summary>
	private void Start()
	{
		mDrawingTools = GetComponentsInChildren<DrawingTool>();
		
		int count = mDrawingTools.Length;
		if (count > 0)
		{
			mActiveDrawingTool = mDrawingTools[0];
			// Only the first child tool stays enabled; the loop below disables the rest.
			mActiveDrawingTool.gameObject.SetActive(true);
		}
		else
		{
			mActiveDrawingTool = null;
		}
		
		for (int i = 0; i < count; ++i)
		{
			if (mDrawingTools[i] != mActiveDrawingTool)
			{
				mDrawingTools[i].gameObject.SetActive(false);
			}
		}

		mDrawingLayerMask = (1 << LayerMask.NameToLayer("DrawSurface"));
		// Between 1 and 5 touches are tracked whatever the Inspector value is, so index 0 always
		// exists for the mouse fallback.
		mMaxTouches = Mathf.Clamp(mMaxTouches, 1, 5);
        mTouchInfos = new SGTouchInfo[mMaxTouches];
		for (int i = 0; i < mMaxTouches; ++i)
		{
			mTouchInfos[i] = new SGTouchInfo();
			mTouchInfos[i].Clear();
		}
		
		mTouchAbsorbed = false;
	}

	/// <summary>
	/// Reads the touches (or the mouse) and passes those on a DrawSurface to the active DrawingTool.
	/// </summary>
	private void Update()
	{
		// The flag is consumed here, so only one frame is skipped and tools end their strokes.
		if (mTouchAbsorbed)
		{
			// Some other system has absorbed Touch events, so we are going to abort our operation and terminate
			// any pending animations.
			mTouchAbsorbed = false;
			if (mActiveDrawingTool != null)
			{
				mActiveDrawingTool.ForceEndAllTouches();
			}
			return;
		}
		
		if (mActiveDrawingTool != null)
		{
			for (int i = 0; i < mMaxTouches; ++i)
			{
				// Every slot is reset each frame so last frame's touches do not carry over.
				mTouchInfos[i].Clear();
			}
			// Do a precache update here:
			mActiveDrawingTool.PreProcessTouch();
			
			int queueSize = Mathf.Clamp(Input.touchCount, 0, mMaxTouches);
			if (queueSize > 0)
			{
				// Go through the touch queue
				for (int iTouch = 0; iTouch < queueSize && iTouch < mMaxTouches; iTouch++)
				{
					Touch touch = Input.GetTouch(iTouch);
					mTouchInfos[iTouch].mTouchID = touch.fingerId;
					switch (touch.phase)
					{
					case TouchPhase.Began:
						mTouchInfos[iTouch].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchBegin;
						break;
					case TouchPhase.Stationary:
						mTouchInfos[iTouch].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchStay;
						break;
					case TouchPhase.Moved:
						mTouchInfos[iTouch].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchMove;
						break;
					case TouchPhase.Canceled:
					case TouchPhase.Ended:
						mTouchInfos[iTouch].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchEnd;
						break;
					}
					mTouchInfos[iTouch].mPosition = touch.position;
				}
			}
			else
			{
				// No touch event, try to see if mouse is being pressed...
				if (Input.GetMouseButtonDown(0)) // Pressed
				{
					mTouchInfos[0].mTouchID = 0;
					mTouchInfos[0].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchBegin;
				}
				else if (Input.GetMouseButtonUp(0)) // Up
				{
					mTouchInfos[0].mTouchID = 0;
					mTouchInfos[0].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchEnd;
				}
				else if (Input.GetMouseButton(0)) // Move
				{
					mTouchInfos[0].mTouchID = 0;
					mTouchInfos[0].mTouchMode = SGTouchInfo.SGTouchMode.SGTouchMove;
				}
				mTouchInfos[0].mPosition = Input.mousePosition;
				// The mouse slot is always processed; IsValid filters it out when no button is
				// held.
				queueSize++;
			}
			
			// Do we have work left to do? ...
			if (queueSize == 0)
				return; // No

			// Now go through our list of queued up touches and create any coincidences with the active DrawingTool
			RaycastHit raycastHit = new RaycastHit();
			for (int iTouch = 0; iTouch < queueSize ; iTouch++)
			{
				if (mTouchInfos[iTouch].IsValid())
				{
					if (Physics.Raycast(Camera.main.ScreenPointToRay(mTouchInfos[iTouch].mPosition) , out raycastHit, Mathf.Infinity, mDrawingLayerMask) && raycastHit.collider != null && raycastHit.collider.gameObject != null)
					{
						// We register a possible touch on a DrawSurface in the DrawingManager... 
						var drawSurface = raycastHit.collider.gameObject.GetComponent<DrawSurface>();
						if (drawSurface != null)
						{
							// An active drawing tool has been touched on its drawing surface, handle that
							mActiveDrawingTool.NotifyDrawSurfaceTouched(raycastHit, drawSurface, mTouchInfos[iTouch]);
						}
					}
					// A tool without multi-touch takes only the first valid touch.
					if (!mActiveDrawingTool.mMultiTouchEnabled)
					{
						break;
					}
				}
			}
			// Runs even if no surface was hit.
			mActiveDrawingTool.PostProcessTouch();
		}
	}

	private DrawingTool[] mDrawingTools;
	private DrawingTool mActiveDrawingTool;
	private int mDrawingLayerMask;
	private SGTouchInfo[] mTouchInfos;
	private bool mTouchAbsorbed;
}
