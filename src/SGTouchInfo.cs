/*
 * Holds one touch's ID, phase and position; Clear makes it invalid with ID -1 and mode None, and
 * IsValid needs both a nonnegative ID and a mode other than None.
 */
using UnityEngine;
using System;

public class SGTouchInfo
{
	public enum SGTouchMode : int
	{
		SGTouchNone = 0,
		SGTouchBegin,
		SGTouchStay,
		SGTouchMove,
		SGTouchEnd,
	}
	
	public void Clear()
	{
		mTouchID = -1;
		mTouchMode = SGTouchMode.SGTouchNone;
		mPosition = Vector2.zero;
	}
	
	public bool IsValid()
	{
		return mTouchID >= 0 && mTouchMode != SGTouchMode.SGTouchNone;
	}
	
	public override String ToString()
	{
		return "TouchID: " + mTouchID + "; Mode: " + mTouchMode + "; Position: " + mPosition; 
	}
	
	public int mTouchID;
	public SGTouchMode mTouchMode;
	public Vector2 mPosition;
}
