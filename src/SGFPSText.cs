/*
 * Shows the mean of the per-frame rates in a GUIText, refreshed every mUpdateInterval seconds;
 * e.g. 30 frames at 60 fps read 60.00.
 */
using UnityEngine;

public class SGFPSText : MonoBehaviour
{
	public float mUpdateInterval = 0.5f;
	
	private float mAccum;
	private int mFrames;
	private float mTimeLeft;
	public  GUIText mGUIText;
	
	void Start()
	{
		mTimeLeft	= mUpdateInterval;
		mAccum		= 0;
		mFrames		= 0;
	}
	
	void Update()
	{
		mTimeLeft -= Time.deltaTime;
		mAccum += Time.timeScale/Time.deltaTime;
		++mFrames;
		
		if( mTimeLeft <= 0 )
		{
			mGUIText.text = ( mAccum / mFrames ).ToString( "f2" );
			
			mTimeLeft	= mUpdateInterval;
			mAccum		= 0.0F;
			mFrames		= 0;
		}
	}
}
