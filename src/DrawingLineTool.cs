/*
 * Turns touches on a draw surface into variable-width stroke meshes that are rendered into that
 * surface's render texture. NotifyDrawSurfaceTouched routes each touch to DrawTouchBegan,
 * DrawTouchMoved or DrawTouchEnd, which append points to a per-touch slot and call DrawLine.
 * DrawLine can smooth the points into quadratic curves, fills the shared vertex, color and
 * triangle buffers with segments and round caps, and loads them into one of the slot's two meshes.
 * OnRenderObject then draws each dirty slot's mesh, flips its pivot and frees slots whose touch
 * ended. PreProcessTouch and PostProcessTouch bracket a frame, so a touch with no event in between
 * is ended at its last position.
 */
using UnityEngine;

public class DrawingLineTool : DrawingTool 
{
	public bool mSmoothing;  //Explore smoothing?
	public float mSmoothingResolution; //The smaller the value, the more points that will be generated. 
	/// <summary>
	/// Lower and upper bounds on how many interpolated points GenerateSmoothingPoints makes per
	/// curve; the length-based count is clamped into this range and then truncated to an int.
	/// </summary>
	public float mSmoothingStepMin;
	public float mSmoothingStepMax;

	/// <summary>
	/// Shader for mMaterial, which Start creates once; OnRenderObject binds its first pass for
	/// every stroke mesh.
	/// </summary>
	public Shader mShader;
	
	//Touchinfo is atm based on array, and assumes a max of 5. If there are more touches than there will be problems!
	private DrawLineToolInfo[] mDrawLineToolInfos;
	
	private Material mMaterial;
	/// <summary>
	/// Surface that was touched while geometry was pending; OnRenderObject draws into its render
	/// texture and ClearSurface clears it. Stays null until the first touch that builds geometry.
	/// </summary>
	private DrawSurface mActiveDrawSurface;
	/// <summary>
	/// Set when any slot has a rebuilt mesh waiting to be drawn; OnRenderObject does nothing while
	/// it is false and resets it after drawing.
	/// </summary>
	private bool mSurfaceDirty;

	//Mesh drawing
	private int mPoolTriCount;
	/// <summary>
	/// Together with mPoolTriCount above, holds the current lengths of the vertex/color arrays and
	/// the triangle array; only ResizeVertsTriArray changes them, and only upward.
	/// </summary>
	private int mPoolVertCount;
	/// <summary>
	/// Vertex and index counts written by the previous build; NullifyUnusedArrays blanks everything
	/// from the new count up to these, so stale geometry from a longer earlier build is not drawn.
	/// </summary>
	private int mPoolLastVertIndex;
	private int mPoolLastTriIndex;
	/// <summary>
	/// Shared by every slot and refilled from index 0 on each build; their whole length is handed
	/// to the mesh, which is why entries past the written range are blanked.
	/// </summary>
	private Vector3[] mVertices;
	private int[] mTriangles;
	private Color[] mColors;
	/// <summary>
	/// Write cursors into the shared buffers; DrawLineCapWithCenter continues from wherever the
	/// segment loop left them.
	/// </summary>
	private int mVertexIndex;
	private int mTriIndex;

	/// <summary>
	/// Marks where a stroke starts or ends. A segment whose first point is a start point gets a
	/// round start cap and is not joined to the previous segment; a segment ending on an end point
	/// gets a round end cap.
	/// </summary>
	enum DrawingLineToolCap
	{
		DrawingLineToolCapNone = 0,
		DrawingLineToolCapStart,
		DrawingLineToolCapEnd
	}
	
	//------------------------------------
	// DrawLineToolInfo
	//------------------------------------
	class DrawLineToolInfo
	{
		/// <summary>
		/// -1 marks a free slot; DrawTouchBegan claims one by looking up ID -1.
		/// </summary>
		public int mTouchID;
		/// <summary>
		/// Raw touch points not yet meshed; DrawLine trims them to the last two after each build,
		/// so the next build continues from there.
		/// </summary>
		public DrawLineToolPointsPool mDrawingPoints;
		/// <summary>
		/// Output of GenerateSmoothingPoints; when it is non-empty it is meshed instead of
		/// mDrawingPoints.
		/// </summary>
		public DrawLineToolPointsPool mSmoothPoints;
		public bool mTouchMoved;
		/// <summary>
		/// Last built segment, kept across DrawLine calls so the next segment can be joined to it.
		/// </summary>
		public DrawingLineToolHelper.DrawingLineToolLineSegment mReferenceSegment;
		/// <summary>
		/// Running velocity state fed with each accepted position; WeightForVelocity turns it into
		/// point widths.
		/// </summary>
		public DrawingLineToolHelper.DrawingLineToolVelocity mReferenceVelocity;
		/// <summary>
		/// The two meshes alternate. Pivot 1 means mMesh is both the next one built and the next
		/// one drawn, 0 means mMeshCopy; OnRenderObject flips pivot after drawing, so consecutive
		/// renders use different meshes.
		/// </summary>
		public Mesh mMesh;
		public Mesh mMeshCopy;
		public int pivot;
		/// <summary>
		/// Slot has a rebuilt mesh that has not been drawn yet.
		/// </summary>
		public bool mSurfaceDirty;
		/// <summary>
		/// Touch is finished, but the slot stays claimed until its last mesh is drawn or the
		/// surface is cleared, so DrawTouchBegan cannot reuse it early.
		/// </summary>
		public bool mTouchEnded;
		/// <summary>
		/// Set by PreProcessTouch and cleared by any event for this touch; if it is still set in
		/// PostProcessTouch, the touch got no event this frame.
		/// </summary>
		public bool mRequiresTouchUpdate;
		/// <summary>
		/// Last accepted position; used to end the stroke when the touch stops without an end
		/// event.
		/// </summary>
		public Vector2 mLastTouchPosition;
			
		//Constructor
		public DrawLineToolInfo() 
		{
			mTouchID = -1;	//invalid touchID
			pivot = 1;
			mDrawingPoints = new DrawLineToolPointsPool(20); //allocate starting amount of 20 and just increase if you need more
			mSmoothPoints = new DrawLineToolPointsPool(200); //maximum amount of points for smoothing
			mTouchMoved = false;
			mSurfaceDirty = false;
			mRequiresTouchUpdate = false;

			mMesh = new Mesh();
			// MarkDynamic tells Unity these meshes are refilled often, as they are on every
			// DrawLine.
			mMesh.MarkDynamic();
			mMeshCopy = new Mesh();
			mMeshCopy.MarkDynamic();
		}
			
		//Methods
		public void ResetState()
		{
			// Frees the slot and drops its points. Meshes, pivot, mReferenceSegment,
			// mReferenceVelocity and mLastTouchPosition are left as they are; DrawTouchBegan sets
			// the latter three afresh.
			mTouchID = -1;
			mDrawingPoints.Reset();
			mSmoothPoints.Reset();
			mTouchMoved = false;
			mSurfaceDirty = false;
			mTouchEnded = false;
			mRequiresTouchUpdate = false;
		}
	}
	

	//------------------------------------
	// DrawLineToolPoint
	//------------------------------------
	class DrawLineToolPoint 
	{
		public DrawingLineToolCap mCap;
		public Vector2 mPosition;
		public float mWeight; //float ranging from mMinWeight to mMaxWeight (In relation to velocity)

		public DrawLineToolPoint() 
		{
		}

		/// <summary>
		/// Copies values into this pooled object instead of swapping references, so the pool keeps
		/// one object per array entry.
		/// </summary>
		public void CopyFrom(DrawLineToolPoint srcPoint)
		{
			mCap = srcPoint.mCap;
			mPosition = srcPoint.mPosition;
			mWeight = srcPoint.mWeight;
		}
		
		public override string ToString()
		{
			return "Cap: " + mCap + "; Pos: " + mPosition.ToString() + "; Weight: " + mWeight;
		}
	}
	
	
	/// <summary>
	/// Growable array of reusable points. Entries beyond NumUsed stay allocated and are overwritten
	/// on reuse, so Reset and RemoveUsedRange only move the count and never free objects.
	/// </summary>
	class DrawLineToolPointsPool
	{
		private DrawLineToolPoint[] mPoints;
		private int mNumUsed;
		
		public int NumUsed
		{
			get { return mNumUsed; }
		}
		
		public DrawLineToolPointsPool(int allocateCount)
		{
			mPoints = new DrawLineToolPoint[allocateCount];
			for (int count = 0; count < allocateCount; count++)
			{
				mPoints[count] = new DrawLineToolPoint();
			}
			mNumUsed = 0;
		}
		
		public DrawLineToolPoint GetNextPoint()
		{
			// A full pool doubles: with 20 entries, the 21st request grows it to 40, and each new
			// entry is preallocated.
			if (mNumUsed + 1 > mPoints.Length)
			{
				Resize(mPoints.Length * 2);
			}
			return mPoints[mNumUsed++];
		}
		
		public DrawLineToolPoint PointAt(int index)
		{
			// Indices below zero or at or past NumUsed give null rather than an exception.
			if (index >= 0 && index < mNumUsed)
			{
				return mPoints[index];
			}
			return null;
		}
		
		public void Reset()
		{
			mNumUsed = 0;
		}
		
		/// <summary>
		/// Array.Resize keeps the existing point objects and leaves new reference slots null, so
		/// only the new tail is filled.
		/// </summary>
		public void Resize(int absoluteCount)
		{
			int prevLength = mPoints.Length;
			
			Debug.LogWarning("Resizing points pool. You should increase the amount created at start.");
			System.Array.Resize(ref mPoints, absoluteCount);
			
			for (int count = prevLength; count < mPoints.Length; count ++)
			{
				mPoints[count] = new DrawLineToolPoint();
			}
		}
		
		/// <summary>
		/// Removes count points starting at index by copying the tail down; if the range reaches
		/// the end, the pool is simply cut at index. Example: with 5 used, RemoveUsedRange(0, 3)
		/// copies entries 3 and 4 to 0 and 1 and leaves 2 used.
		/// </summary>
		public void RemoveUsedRange(int index, int count)
		{
			if (index + count >= mNumUsed)
			{
				mNumUsed = index;
			}
			else
			{
				int copyTo = index;
				for (int copyFrom = index + count; copyTo < mNumUsed && copyFrom < mNumUsed; copyTo ++, copyFrom ++)
				{
					mPoints[copyTo].CopyFrom(mPoints[copyFrom]);
				}
				
				mNumUsed = copyTo;
			}
		}
	}
	
    void Start ()
    {
		// One slot unless multi-touch is enabled; then one per allowed touch, clamped to 1..5.
		// Touches beyond that many get no slot.
		int touches = 1;
		if (mMultiTouchEnabled)
		{
			touches = Mathf.Clamp (DrawingManager.Instance.mMaxTouches, 1, 5);
		}
		
		mDrawLineToolInfos = new DrawLineToolInfo[touches];
		for (int count = 0; count < touches; count++)
		{
			mDrawLineToolInfos[count] = new DrawLineToolInfo();
		}

		mMaterial = new Material (mShader);
		
		//Mesh drawing
		mPoolTriCount = 2400;
		// Starts with 2400 vertices and 2400 triangle indices (800 triangles); bigger builds grow
		// the arrays at runtime.
		mPoolVertCount = mPoolTriCount;
		mVertices = new Vector3[mPoolVertCount];
		mColors = new Color[mPoolVertCount];
		mTriangles = new int[mPoolTriCount];
		mVertexIndex = 0;
		mTriIndex = 0;
		// Setting the last counts to the full lengths makes the first NullifyUnusedArrays blank
		// the whole unused tail of the fresh arrays.
		mPoolLastTriIndex = mPoolTriCount;
		mPoolLastVertIndex = mPoolVertCount;
			
		mActiveDrawSurface = null;
		mSurfaceDirty = false;
    }

    void OnDisable()
    {
		// Frees every slot, so a touch in progress finds no slot for its later events; meshes are
		// kept.
		if (mDrawLineToolInfos != null)
		{
			//Release all states
			int maxTouches = mDrawLineToolInfos.Length;
			for (int count = 0; count < maxTouches; count++)
			{
				mDrawLineToolInfos[count].ResetState();
			}
		}
		mSurfaceDirty = false;
    }
	
	public override void ClearSurface()
	{
		if (mDrawLineToolInfos != null)
		{
			int maxTouches = mDrawLineToolInfos.Length;
			for (int count = 0; count < maxTouches; count++)
			{
				// Dropping pending points and dirty flags keeps queued geometry from being drawn
				// onto the cleared texture. A touch still down keeps its slot but has no points,
				// so DrawTouchMoved ignores it until it ends.
				mDrawLineToolInfos[count].mDrawingPoints.Reset();
				mDrawLineToolInfos[count].mSurfaceDirty = false;
				// A slot is otherwise freed only when its dirty stroke is drawn, so an ended one is freed here.
				if (mDrawLineToolInfos[count].mTouchEnded)
				{
					mDrawLineToolInfos[count].ResetState();
				}
			}
		}
		
		if (mActiveDrawSurface != null)
		{
			mActiveDrawSurface.ClearSurface();
		}
		
		mSurfaceDirty = false;
	}
	
	public float WeightForVelocity(DrawingLineToolHelper.DrawingLineToolVelocity velocity)
	{
		// Maps the average velocity linearly onto mMinWeight..mMaxWeight, clamped at both ends.
		// Example: an average halfway between VelocityMin and VelocityMax gives vt 0.5, so weights
		// 2..6 give 4; anything above VelocityMax gives 6.
		float vt = Mathf.Clamp((velocity.average - DrawingLineToolHelper.VelocityMin) / (DrawingLineToolHelper.VelocityMax - DrawingLineToolHelper.VelocityMin), 0, 1);
		float newWeight = mMinWeight + (mMaxWeight - mMinWeight) * vt;
		return newWeight;
	}

    void OnRenderObject()
    {
		// Runs in Unity's render callback and does nothing until a touch has built geometry and
		// set the surface.
		if (mActiveDrawSurface == null || mSurfaceDirty == false)
		{
			return;
		}
		
		RenderTexture destinationTex = mActiveDrawSurface.DrawRenderTexture;
		if (destinationTex != null)
		{
	  		// Draws straight into the surface's render texture without clearing it, so earlier
	  		// strokes stay. MarkRestoreExpected tells Unity that keeping the existing contents is
	  		// intended, and SetPass binds the material's shader for DrawMeshNow.
	  		RenderTexture.active = destinationTex;
		  	destinationTex.MarkRestoreExpected();
		  	mMaterial.SetPass(0);

			int maxTouches = mDrawLineToolInfos.Length;
			for (int count = 0; count < maxTouches; count++)
			{
				if (mDrawLineToolInfos[count].mSurfaceDirty)
				{
					//draw the stuff
					if (mDrawLineToolInfos[count].pivot == 1)
					{
						if (mDrawLineToolInfos[count].mMesh != null)
						{
							// The identity matrix means the mesh's vertex positions are used
							// unchanged.
							Graphics.DrawMeshNow(mDrawLineToolInfos[count].mMesh, Matrix4x4.identity, 0);
							mDrawLineToolInfos[count].pivot = 0;
						}
					}
					else
					{
						if (mDrawLineToolInfos[count].mMeshCopy != null)
						{
							Graphics.DrawMeshNow(mDrawLineToolInfos[count].mMeshCopy, Matrix4x4.identity, 0);
							mDrawLineToolInfos[count].pivot = 1;
						}
					}
					mDrawLineToolInfos[count].mSurfaceDirty = false;
					
					// Only now, after its final mesh is drawn, is an ended slot freed for reuse.
					if (mDrawLineToolInfos[count].mTouchEnded)
					{						
						mDrawLineToolInfos[count].ResetState();
					}
				}
			}
			
			// Restores the default target so later rendering does not go into this texture.
			RenderTexture.active = null;
			destinationTex = null;
		}
				
		mSurfaceDirty = false;
    }
	
    //Required pre-- and postprocessing hooks per frame when the selected
    //tool is active. This method should signal the tools that the touches will
    //get updated this frame.
    public override void PreProcessTouch()
    {
		// Flags every claimed, unfinished slot; any event for that touch during the frame clears
		// the flag.
		int maxTouches = mDrawLineToolInfos.Length;
		for (int count = 0; count < maxTouches; count++)
		{
			if (mDrawLineToolInfos[count].mTouchID != -1 && !mDrawLineToolInfos[count].mTouchEnded)
			{mDrawLineToolInfos[count].mRequiresTouchUpdate = true;
			}
		}
    }

    //This method is called after the touches have been processed. It let's the
    //system know that it should perform certain postprocessing before the drawingsurfaces
    //draw their content.
    public override void PostProcessTouch()
    {
		int maxTouches = mDrawLineToolInfos.Length;
		for (int count = 0; count < maxTouches; count++)
		{
			// Still flagged means no stay, move or end arrived for this touch this frame, so the
			// stroke is ended at its last accepted position.
			if (mDrawLineToolInfos[count].mTouchID != -1
			    && mDrawLineToolInfos[count].mRequiresTouchUpdate &&
			    !mDrawLineToolInfos[count].mTouchEnded)
			{
				DrawTouchEnd (
					mDrawLineToolInfos[count].mLastTouchPosition,
					mDrawLineToolInfos[count].mTouchID);
			}
		}
    }

    //This method is called by the DrawSurface object whenever it was touched. It
    //will pass a RaycastHit object to the current active DrawingTool object. The 
    //touchInfo object contains information about the touch, such as if it's a 
    //new touch or a continueing touch, etc.
    public override void NotifyDrawSurfaceTouched(RaycastHit hit, DrawSurface drawSurface, SGTouchInfo touchInfo)
    {
		// Converts the raycast hit into the drawing coordinates used for every point and vertex.
		Vector2 drawPosition = drawSurface.ConvertHitPositionToDrawingPosition (hit);

		switch (touchInfo.mTouchMode)
		{
			case SGTouchInfo.SGTouchMode.SGTouchBegin:
			{
				DrawTouchBegan (drawPosition, touchInfo.mTouchID );
			}
			break;

			case SGTouchInfo.SGTouchMode.SGTouchStay:
			{
				// A stationary touch adds no point but clears the flag, so PostProcessTouch does
				// not end it.
				DrawLineToolInfo drawLineInfo = GetLineToolInfoUsingID (touchInfo.mTouchID);
                  if (drawLineInfo != null)
                  {
                      drawLineInfo.mRequiresTouchUpdate = false;
                  }
			}
			break;
			
			case SGTouchInfo.SGTouchMode.SGTouchMove:
			{
				DrawTouchMoved (drawPosition, touchInfo.mTouchID);	
			}
			break;

			case SGTouchInfo.SGTouchMode.SGTouchEnd:
			{
				DrawTouchEnd (drawPosition, touchInfo.mTouchID);
			}
			break;

		} //End of switch

		// The surface is recorded while geometry is pending, so OnRenderObject draws into the
		// surface that was touched.
		if (mSurfaceDirty)
		{
			mActiveDrawSurface = drawSurface;
		}		
    }

  public override void ForceEndAllTouches()
    {
		if (mDrawLineToolInfos != null)
		{
			//Release all states
			int maxTouches = mDrawLineToolInfos.Length;
			for (int count = 0; count < maxTouches; count++)
			{
				// Ends each claimed slot that has not ended yet at its last position, which adds
				// an end cap; freeing the slot waits for the next render.
				if (mDrawLineToolInfos[count].mTouchID != -1
				    && !mDrawLineToolInfos[count].mTouchEnded)
				{
					DrawTouchEnd(
						mDrawLineToolInfos[count].mLastTouchPosition, 
						mDrawLineToolInfos[count].mTouchID);
				}
			}
		}
    }
	
	/// <summary>
	/// Linear scan returning the first slot with this ID, or null if none matches; with -1 it finds
	/// a free slot.
	/// </summary>
	DrawLineToolInfo GetLineToolInfoUsingID(int id)
	{
		if (mDrawLineToolInfos != null)
		{
			int maxTouches = mDrawLineToolInfos.Length;
			for (int count = 0; count < maxTouches; count++)
			{
				if (mDrawLineToolInfos[count].mTouchID == id)
				{
					return mDrawLineToolInfos[count];
				}
			}
		}
		return null;
	}

    private void DrawTouchBegan (Vector2 position, int touchID)
    {
		DrawLineToolInfo drawLineInfo = GetLineToolInfoUsingID (-1);      //Get a slot for this touch
		// No free slot (all claimed, including ended ones awaiting render): the touch is ignored
		// and its later events find no slot.
		if (drawLineInfo == null)
        {
            return;
		}

		//We have a fresh slot. Reset it
		drawLineInfo.ResetState();
		drawLineInfo.mTouchID = touchID;
		
		drawLineInfo.mLastTouchPosition = position;
		drawLineInfo.mRequiresTouchUpdate = false;
		drawLineInfo.mReferenceSegment = DrawingLineToolHelper.DrawingLineToolLineSegmentMake (position, position, mMinWeight, mMinWeight, mColor);
		drawLineInfo.mReferenceVelocity = DrawingLineToolHelper.DrawingLineToolVelocityMake (position);
		drawLineInfo.mTouchMoved = false;
		// Two identical start points give DrawLine one zero-length segment, since a single point
		// yields no segment; its start cap shows as a dot at the touch.
		DrawLineToolPoint addPoint = drawLineInfo.mDrawingPoints.GetNextPoint();
		addPoint.mCap = DrawingLineToolCap.DrawingLineToolCapStart;
		addPoint.mPosition = position;
		addPoint.mWeight = WeightForVelocity (drawLineInfo.mReferenceVelocity);

		addPoint = drawLineInfo.mDrawingPoints.GetNextPoint();
		addPoint.mCap = DrawingLineToolCap.DrawingLineToolCapStart;
		addPoint.mPosition = position;
		addPoint.mWeight = WeightForVelocity (drawLineInfo.mReferenceVelocity);
		DrawLine(drawLineInfo);
    }

    private void DrawTouchMoved(Vector2 position, int touchID)
    {
		DrawLineToolInfo drawLineInfo = GetLineToolInfoUsingID (touchID);
		if (drawLineInfo == null || drawLineInfo.mDrawingPoints.NumUsed == 0)
		{
			return;
		}

		// Cleared before the distance check, so a slow-moving touch still counts as updated this
		// frame.
		drawLineInfo.mRequiresTouchUpdate = false;

		//check distance. Avoid too much points in the same spot
		float distance = (drawLineInfo.mDrawingPoints.PointAt(drawLineInfo.mDrawingPoints.NumUsed -1).mPosition - position).magnitude;
		// Points closer than 8 drawing units to the last kept point are dropped, and neither the
		// velocity nor the last position is updated for them.
		if (distance < 8)
		{			
			return;
		}	

		drawLineInfo.mLastTouchPosition = position;
		drawLineInfo.mReferenceVelocity = DrawingLineToolHelper.DrawingLineToolVelocityUpdate (drawLineInfo.mReferenceVelocity, position);
		drawLineInfo.mTouchMoved = true;
		DrawLineToolPoint addPoint = drawLineInfo.mDrawingPoints.GetNextPoint();
		addPoint.mCap = DrawingLineToolCap.DrawingLineToolCapNone;
		addPoint.mPosition = position;
		addPoint.mWeight = WeightForVelocity (drawLineInfo.mReferenceVelocity);
		DrawLine(drawLineInfo);
    }

    private void DrawTouchEnd(Vector2 position, int touchID)
    {
		DrawLineToolInfo drawLineInfo = GetLineToolInfoUsingID (touchID);

		if (drawLineInfo == null)
		{
			Debug.Log ("DrawLineToolInfo with id " + touchID + " does not exist!");
			return;
		}
		drawLineInfo.mRequiresTouchUpdate = false;
		drawLineInfo.mLastTouchPosition = position;
		drawLineInfo.mReferenceVelocity = DrawingLineToolHelper.DrawingLineToolVelocityUpdate (drawLineInfo.mReferenceVelocity, position);
		// Unlike moves, the end point is added at any distance, so a stroke always gets an end
		// cap.
		DrawLineToolPoint addPoint = drawLineInfo.mDrawingPoints.GetNextPoint();
		addPoint.mCap = DrawingLineToolCap.DrawingLineToolCapEnd;
		addPoint.mPosition = position;
		addPoint.mWeight = WeightForVelocity (drawLineInfo.mReferenceVelocity);
		DrawLine(drawLineInfo);
		// Set after drawing, so the slot stays claimed until OnRenderObject draws this last mesh
		// and frees it.
		drawLineInfo.mTouchEnded = true;
    }
	
	private void DrawLine(DrawLineToolInfo drawLineInfo)
	{
		int numPoints = drawLineInfo.mDrawingPoints.NumUsed;

		if (numPoints == 0)
		{
			return;
		}

				
		// Smoothing output from the previous call is discarded first, so with smoothing off or
		// fewer than three points the raw points are meshed.
		drawLineInfo.mSmoothPoints.Reset();
		if (mSmoothing)
		{
			GenerateSmoothingPoints (drawLineInfo);
		}
		
		if (drawLineInfo.mSmoothPoints.NumUsed > 0)
		{
			DrawLineWithPoints (drawLineInfo, drawLineInfo.mSmoothPoints, mColor);
		}
		else
		{
			DrawLineWithPoints (drawLineInfo, drawLineInfo.mDrawingPoints, mColor);
		}

		// Keeps only the last two points, so each build redraws the previous segment along with
		// the new one, and smoothing has three points after the first move. Example: 3 points,
		// remove 1, leaving 2; the next accepted move makes 3 again.
		if (numPoints >= 3)
		{
			drawLineInfo.mDrawingPoints.RemoveUsedRange (0, numPoints - 2);
		}		
	}
	
	private void DrawLineWithPoints(DrawLineToolInfo drawLineInfo, DrawLineToolPointsPool pointsPool, Color color)
	{
		if (pointsPool.NumUsed == 0)
		{
			return;
		}

		int numPoints = pointsPool.NumUsed;
		// n points give n-1 segments, each needing 8 vertices and 18 indices (six triangles).
		// Example: 3 points give 2 segments, 16 vertices and 36 indices before any caps.
		int numLines = numPoints - 1;
	
		//Make the square that fit this line
		//computed vertices needed for the line
		int vertsNeeded = 8 * numLines;
		int trisNeeded = 6 * 3 * numLines;

		//Create vertex and index arrays
		mVertexIndex = 0;
		// Every build restarts at index 0 of the shared buffers, so the mesh holds only this
		// build's segments.
		mTriIndex = 0;
		ResizeVertsTriArray (vertsNeeded, trisNeeded);
		
		int vertsEncounter = 0;
		int trisEncounter = 0;
		
		DrawLineToolPoint fromPoint, toPoint;
		DrawingLineToolHelper.DrawingLineToolLineSegment currentSegment;

		for (int count = 1; count < numPoints; count++)
		{
			fromPoint = pointsPool.PointAt(count - 1);
			toPoint = pointsPool.PointAt(count);

			currentSegment = DrawingLineToolHelper.DrawingLineToolLineSegmentMake (fromPoint.mPosition, toPoint.mPosition, 
			                                                                       fromPoint.mWeight, toPoint.mWeight, color);

			// The remaining segment counts are passed so the cap's resize also leaves room for the
			// segments still to be written after it.
			if (fromPoint.mCap == DrawingLineToolCap.DrawingLineToolCapStart)
			{
				Vector2 direction = fromPoint.mPosition - toPoint.mPosition;
                // Vector2.Angle returns an unsigned 0..180 degrees, so the y comparison supplies
                // the sign.
                float startAngle = Mathf.Deg2Rad * Vector2.Angle (Vector2.right, direction.normalized);
                if (fromPoint.mPosition.y >= toPoint.mPosition.y)
                {
                    startAngle = -startAngle;
                }
				//Draw start cap
                DrawLineCapWithCenter (fromPoint.mPosition, startAngle, fromPoint.mWeight * DrawingLineToolHelper.RadiusScale, color, vertsNeeded - vertsEncounter, trisNeeded - trisEncounter);
			}

			// A start point begins a new piece, so its segment stands alone; any other segment is
			// joined to the one stored in mReferenceSegment.
			if (fromPoint.mCap != DrawingLineToolCap.DrawingLineToolCapStart)
			{
				currentSegment = DrawingLineToolHelper.DrawingLineToolLineSegmentJoin (drawLineInfo.mReferenceSegment, currentSegment);
			}

			// Stored on the slot so the next DrawLine call can join to it.
			drawLineInfo.mReferenceSegment = currentSegment;

			if (toPoint.mCap == DrawingLineToolCap.DrawingLineToolCapEnd)
			{
				Vector2 direction = toPoint.mPosition - fromPoint.mPosition;
				// Uses the forward direction and the same y test for the sign, and the result is
				// negated again when passed to the cap.
				float angle = Mathf.Deg2Rad * Vector2.Angle (Vector2.right, direction.normalized);
				if (fromPoint.mPosition.y >= toPoint.mPosition.y)
				{
					angle = -angle;
				}
				//Draw final cap
				DrawLineCapWithCenter (toPoint.mPosition, -angle, toPoint.mWeight * DrawingLineToolHelper.RadiusScale, color, vertsNeeded - vertsEncounter, trisNeeded - trisEncounter);
			}

			//Advance offsets
			//Make vertex and color buffers
			mVertices[mVertexIndex + 0] = currentSegment.a.position;
			mVertices[mVertexIndex + 1] = currentSegment.b.position;
			mVertices[mVertexIndex + 2] = currentSegment.c.position;
			mVertices[mVertexIndex + 3] = currentSegment.d.position;
			mVertices[mVertexIndex + 4] = currentSegment.f.position;
			mVertices[mVertexIndex + 5] = currentSegment.g.position;
			mVertices[mVertexIndex + 6] = currentSegment.h.position;
			mVertices[mVertexIndex + 7] = currentSegment.i.position;				
						
			mColors[mVertexIndex + 0] = currentSegment.a.color;
			mColors[mVertexIndex + 1] = currentSegment.b.color;
			mColors[mVertexIndex + 2] = currentSegment.c.color;
			mColors[mVertexIndex + 3] = currentSegment.d.color;
			mColors[mVertexIndex + 4] = currentSegment.f.color;
			mColors[mVertexIndex + 5] = currentSegment.g.color;
			mColors[mVertexIndex + 6] = currentSegment.h.color;
			mColors[mVertexIndex + 7] = currentSegment.i.color;
			
			// Six triangles per segment: two over vertices 0–3, two joining 4 and 5 to 0 and 2,
			// and two joining 6 and 7 to 1 and 3.
			mTriangles[mTriIndex + 0] = mVertexIndex + 0;
			mTriangles[mTriIndex + 1] = mVertexIndex + 2;
			mTriangles[mTriIndex + 2] = mVertexIndex + 1;
			mTriangles[mTriIndex + 3] = mVertexIndex + 1;
			mTriangles[mTriIndex + 4] = mVertexIndex + 2;
			mTriangles[mTriIndex + 5] = mVertexIndex + 3;
			mTriangles[mTriIndex + 6] = mVertexIndex + 4;
			mTriangles[mTriIndex + 7] = mVertexIndex + 5;

            mTriangles[mTriIndex + 8] = mVertexIndex ;
			mTriangles[mTriIndex + 9] = mVertexIndex ;
			mTriangles[mTriIndex +10] = mVertexIndex + 5;
			mTriangles[mTriIndex +11] = mVertexIndex + 2;
			mTriangles[mTriIndex +12] = mVertexIndex + 1;
			mTriangles[mTriIndex +13] = mVertexIndex + 3;
			mTriangles[mTriIndex +14] = mVertexIndex + 6;
			mTriangles[mTriIndex +15] = mVertexIndex + 6;
			mTriangles[mTriIndex +16] = mVertexIndex + 3;
			mTriangles[mTriIndex +17] = mVertexIndex + 7;

			// Cursors are read here after any cap in this iteration has already advanced them, so
			// segment data lands after the cap's vertices.
			mVertexIndex += 8;
			mTriIndex += 18;

			// These count only segment data, so the remaining amounts passed to the next cap leave
			// out caps already written.
			vertsEncounter += 8;
			trisEncounter += 18;
		} //End of outer for

		// Blanks leftovers from a longer previous build before the full arrays are handed to the
		// mesh.
		NullifyUnusedArrays();
		
		if (drawLineInfo.pivot == 1)
		{
			// Clear comes first so the old triangle list never refers to the new vertex array;
			// vertices are assigned before triangles for the same reason.
			drawLineInfo.mMesh.Clear();
			drawLineInfo.mMesh.vertices = mVertices;
			drawLineInfo.mMesh.triangles = mTriangles;
			drawLineInfo.mMesh.colors = mColors;
			drawLineInfo.mMesh.RecalculateBounds();
			drawLineInfo.mMesh.Optimize ();
		}
		else
		{
			drawLineInfo.mMeshCopy.Clear();
			drawLineInfo.mMeshCopy.vertices = mVertices;
			drawLineInfo.mMeshCopy.triangles = mTriangles;
			drawLineInfo.mMeshCopy.colors = mColors;
			drawLineInfo.mMeshCopy.RecalculateBounds();
			drawLineInfo.mMeshCopy.Optimize ();
		}
			
		drawLineInfo.mSurfaceDirty = true;
		mSurfaceDirty = true;
	}
	
	private void DrawLineCapWithCenter (Vector2 center, float angle, float radius, Color color, int vertsRequired, int trisRequired)
	{
		// 15 slices, each π/14 wide, run from angle−π/14 to angle+π: a half disc plus one
		// overlapping slice, with sine on x and cosine on y.
		int pointCounts = 15;	//Segments
		int vertexCounts = pointCounts * 5;
		int triangleCounts = pointCounts * 3 * 5;
		float stp = Mathf.PI / (pointCounts - 1);

		// Reserves 75 vertices and 225 indices for the cap plus the caller's remaining segment
		// counts; the loop writes 135 indices.
		int vertsNeeded = vertexCounts + vertsRequired;
		int trisNeeded = triangleCounts + trisRequired;

		//Create vertex and index arrays
		ResizeVertsTriArray (vertsNeeded, trisNeeded);

		DrawingLineToolHelper.DrawingLineToolCircleSegment newSeg;
		for (int count = 0; count < pointCounts; count ++)
		{
			float angleOne = stp * count + angle - stp;
			float angleTwo = stp * count + angle;

			Vector2 itemOne = new Vector2 (center.x + (Mathf.Sin (angleOne)) * radius, center.y + Mathf.Cos (angleOne) * radius);
			Vector2 itemTwo = new Vector2 (center.x + (Mathf.Sin (angleTwo)) * radius, center.y + Mathf.Cos (angleTwo) * radius);

			newSeg = DrawingLineToolHelper.DrawingLineToolCircleSegmentMake (center, itemOne, itemTwo, color);

			mVertices[mVertexIndex + 0] = newSeg.a.position;
			mVertices[mVertexIndex + 1] = newSeg.b.position;
			mVertices[mVertexIndex + 2] = newSeg.c.position;
			mVertices[mVertexIndex + 3] = newSeg.f.position;
			mVertices[mVertexIndex + 4] = newSeg.g.position;				
			
			mColors[mVertexIndex + 0] = newSeg.a.color;
			mColors[mVertexIndex + 1] = newSeg.b.color;
			mColors[mVertexIndex + 2] = newSeg.c.color;
			mColors[mVertexIndex + 3] = newSeg.f.color;
			mColors[mVertexIndex + 4] = newSeg.g.color;
			
			// Three triangles per slice over the five vertices from
			// DrawingLineToolCircleSegmentMake.
			mTriangles[mTriIndex + 0] = mVertexIndex + 0;
			mTriangles[mTriIndex + 1] = mVertexIndex + 1;
			mTriangles[mTriIndex + 2] = mVertexIndex + 2;
			mTriangles[mTriIndex + 3] = mVertexIndex + 3;
			mTriangles[mTriIndex + 4] = mVertexIndex + 4;
			mTriangles[mTriIndex + 5] = mVertexIndex + 1;
			mTriangles[mTriIndex + 6] = mVertexIndex + 1;
			mTriangles[mTriIndex + 7] = mVertexIndex + 4;
			mTriangles[mTriIndex + 8] = mVertexIndex + 2;
			
			mVertexIndex += 5;
			mTriIndex += 9;
		}
		
	}
	
	private void DrawPoint(DrawLineToolInfo drawLineInfo)
	{
		//There is only little more than one point
		if (drawLineInfo.mDrawingPoints.NumUsed == 0)
		{
			return;
		}

		DrawLineToolPoint center = null;
		// Uses the second-to-last point when there are several, else the only one; all points are
		// dropped afterwards.
		if (drawLineInfo.mDrawingPoints.NumUsed > 1) 
		{
			center = drawLineInfo.mDrawingPoints.PointAt (drawLineInfo.mDrawingPoints.NumUsed - 2);
		}
		else
		{
			center = drawLineInfo.mDrawingPoints.PointAt (drawLineInfo.mDrawingPoints.NumUsed - 1);
		}

		if (center != null)
		{
			DrawPointWithCenter(drawLineInfo, center.mPosition, center.mWeight * DrawingLineToolHelper.RadiusScale, mColor);
		}
		
		drawLineInfo.mDrawingPoints.Reset();
	}
	
	//Draw circular point
	private void DrawPointWithCenter(DrawLineToolInfo drawLineInfo, Vector2 center, float radius, Color color)
	{
		//Make the circle
		//first count the amount of points
		int pointCounts = 30;
		// 30 slices of 2π/29 run from −2π/29 to 2π, covering the full circle with one overlapping
		// slice.
		float stp = 2 * Mathf.PI / (pointCounts - 1);
		
		//computed vertices needed
		int vertexCounts = pointCounts * 5;
		int trianglesCounts = pointCounts * 9;

		//Create vertex and index arrays
		mVertexIndex = 0;
		mTriIndex = 0;
		// Starts at index 0 and reserves 150 vertices and 270 indices for the disc.
		ResizeVertsTriArray (vertexCounts, trianglesCounts);
        
		DrawingLineToolHelper.DrawingLineToolCircleSegment newSeg;
        for (int count = 0; count < pointCounts; count ++)
		{
			float angleOne = stp * count - stp;
			Vector2 itemOne = new Vector2 (center.x + Mathf.Sin (angleOne) * radius, center.y + Mathf.Cos (angleOne) * radius);

			float angleTwo = stp * count;
			Vector2 itemTwo = new Vector2 (center.x + Mathf.Sin (angleTwo) * radius, center.y + Mathf.Cos (angleTwo) * radius);

			newSeg = DrawingLineToolHelper.DrawingLineToolCircleSegmentMake (center, itemOne, itemTwo, color);
			
			//Advance offsets
			//Make vertex and color buffers
			mVertices[mVertexIndex + 0] = newSeg.a.position;
			mVertices[mVertexIndex + 1] = newSeg.b.position;
			mVertices[mVertexIndex + 2] = newSeg.c.position;
			mVertices[mVertexIndex + 3] = newSeg.f.position;
			mVertices[mVertexIndex + 4] = newSeg.g.position;				
			
			mColors[mVertexIndex + 0] = newSeg.a.color;
			mColors[mVertexIndex + 1] = newSeg.b.color;
			mColors[mVertexIndex + 2] = newSeg.c.color;
			mColors[mVertexIndex + 3] = newSeg.f.color;
			mColors[mVertexIndex + 4] = newSeg.g.color;
			
			mTriangles[mTriIndex + 0] = mVertexIndex + 0;
			mTriangles[mTriIndex + 1] = mVertexIndex + 1;
			mTriangles[mTriIndex + 2] = mVertexIndex + 2;
			mTriangles[mTriIndex + 3] = mVertexIndex + 1;
			
			mTriangles[mTriIndex + 4] = mVertexIndex + 3;
			mTriangles[mTriIndex + 5] = mVertexIndex + 4;
			mTriangles[mTriIndex + 6] = mVertexIndex + 1;
			mTriangles[mTriIndex + 7] = mVertexIndex + 4;
			mTriangles[mTriIndex + 8] = mVertexIndex + 2;
			
			mVertexIndex += 5;
			mTriIndex += 9;
		}
		
		NullifyUnusedArrays();
				
		// Writes mMesh whatever the pivot, so OnRenderObject draws it only while pivot is 1.
		drawLineInfo.mMesh.Clear();
		drawLineInfo.mMesh.vertices = mVertices;
		drawLineInfo.mMesh.triangles = mTriangles;
		drawLineInfo.mMesh.colors = mColors;
		drawLineInfo.mMesh.RecalculateBounds();
			
		drawLineInfo.mSurfaceDirty = true;
		mSurfaceDirty = true;
	}
	
	private void GenerateSmoothingPoints(DrawLineToolInfo drawLineInfo)
	{
		if (drawLineInfo.mDrawingPoints.NumUsed < 3)
		{
			//We need atleast three points in order to offset them to the middle and draw the quadratic line
			return;
		}

		//Release the current points
		drawLineInfo.mSmoothPoints.Reset ();
		
		DrawLineToolPoint one, two, three;
		for (int count = 2; count < drawLineInfo.mDrawingPoints.NumUsed; count ++)
		{
			one = drawLineInfo.mDrawingPoints.PointAt (count - 2);
			two = drawLineInfo.mDrawingPoints.PointAt (count - 1);
			three = drawLineInfo.mDrawingPoints.PointAt (count);
			
			// The curve runs between the midpoints of the two legs with the middle point as
			// control, so consecutive curves meet at shared midpoints with matching tangent
			// directions.
			Vector2 start = (two.mPosition + one.mPosition) * 0.5f;
			Vector2 control = two.mPosition;
			Vector2 end = (three.mPosition + two.mPosition) * 0.5f;
			
			// Weights are averaged the same way, so widths also continue smoothly across curves.
			float weightStart = (one.mWeight + two.mWeight) * 0.5f;
			float weightControl = two.mWeight;
			float weightEnd = (two.mWeight + three.mWeight) * 0.5f;

			float resolution = mSmoothingResolution;
			// Steps scale with curve length: a 20-unit curve with resolution 4 gives 5, clamped
			// into mSmoothingStepMin..mSmoothingStepMax and truncated.
			int stepCount = (int)Mathf.Clamp ((start - end).magnitude / resolution, mSmoothingStepMin, mSmoothingStepMax);
			float t = 0;
			float step = 1.0f / stepCount;
			DrawLineToolPoint smoothPoint = null;
			// Samples t = 0, 1/n, …, (n−1)/n, and the endpoint is added after the loop; 5 steps
			// give 6 points. Only the first sample takes one's cap, so a start cap stays at the
			// curve start.
			for (int stepIndex = 0; stepIndex < stepCount; stepIndex ++)
			{
				smoothPoint = drawLineInfo.mSmoothPoints.GetNextPoint();
				smoothPoint.mPosition = DrawingLineToolHelper.DrawingLineToolQuadraticPoint (start, control, end, t);
				smoothPoint.mCap = stepIndex == 0 ? one.mCap : DrawingLineToolCap.DrawingLineToolCapNone;
				smoothPoint.mWeight = DrawingLineToolHelper.DrawingLineToolQuadraticWeight (weightStart, weightControl, weightEnd, t);
				t += step;
			}
			
			// The endpoint takes three's cap, so an end point keeps its end cap after smoothing.
			smoothPoint = drawLineInfo.mSmoothPoints.GetNextPoint();
			smoothPoint.mCap = three.mCap;
			smoothPoint.mPosition = end;
			smoothPoint.mWeight = weightEnd;
		}
	}
	
	private void ResizeVertsTriArray(int vertsNeeded, int trisNeeded)
	{
		//is more than supported resize arrays
		if(mVertexIndex + vertsNeeded + 1 > mPoolVertCount)
		{		
			Debug.LogWarning("Resizing arrays at runtime! Should create bigger pool");
			
			mPoolVertCount = mVertexIndex + vertsNeeded + 1;
			//resize them
			System.Array.Resize<Vector3>(ref mVertices, mPoolVertCount);
			System.Array.Resize<Color>(ref mColors, mPoolVertCount);
		}
		
		//is more than supported resize arrays
		if(mTriIndex + trisNeeded > mPoolTriCount)
		{
			// Every requested index count is a multiple of three, so the array length stays a
			// multiple of three, as Mesh.triangles requires.
			mPoolTriCount = mTriIndex + trisNeeded;			
			
			Debug.LogWarning("Resizing arrays at runtime! Should create bigger pool");
			
			//resize it
			System.Array.Resize<int>(ref mTriangles, mPoolTriCount);
		}
	}
	
	private void NullifyUnusedArrays()
	{
		// Vertices from the new count up to the previous count are zeroed with a clear color, and
		// indices in the same span all point at vertex newVertexIndex, forming degenerate
		// triangles that draw nothing. Example: previously 153 indices, now 36 indices and 16
		// vertices, so indices 36..152 become 16.
		int newVertexIndex = mVertexIndex;
		int newTriIndex = mTriIndex;
		
		//There were more vertices in the previous draw that are no longer required. Set them all to zero
		if(mVertexIndex < mPoolLastVertIndex)
		{
			while (mVertexIndex < mPoolLastVertIndex)
			{
				mVertices[mVertexIndex] = Vector3.zero;
				mColors[mVertexIndex] = Color.clear;
				mVertexIndex++;
			}
		}
		
		
		//if triangle array is bigger than it previously was
		if(mTriIndex < mPoolLastTriIndex)
		{
			while (mTriIndex < mPoolLastTriIndex)
			{
				mTriangles[mTriIndex] = newVertexIndex;
				mTriIndex++;
			}
		}
		
		//set new lengths
		mPoolLastVertIndex = newVertexIndex;
		mPoolLastTriIndex = newTriIndex;
	}
}
