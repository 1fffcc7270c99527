/*
 * Base component for drawing tools: it holds a color, a weight range and a multitouch switch, and
 * gives empty virtual touch and surface hooks for subclasses to override.
 */
using UnityEngine;

public class DrawingTool : MonoBehaviour
{	
	//MARK: Variable
	public bool mMultiTouchEnabled;
	public Color mColor;
	public float mMaxWeight;
	public float mMinWeight;
	
	//MARK: Behaviour
	public virtual void PreProcessTouch()
	{
	}
	
	public virtual void PostProcessTouch()
	{
	}
	
	public virtual void NotifyDrawSurfaceTouched(RaycastHit hit, DrawSurface drawSurface, SGTouchInfo touchInfo)
	{
	}
	
	public virtual void ForceEndAllTouches()
	{
	}
	
	public virtual void ClearSurface()
	{
	}
}
