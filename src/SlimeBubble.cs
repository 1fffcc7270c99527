/*
 * Grows a bubble's uniform scale from zero toward MaxScale frame by frame, then plays a burst mesh
 * animation with a sound. When that animation stops, the bubble switches itself off. Update casts
 * CurrentState to an index into StateUpdateActions to pick each frame's action. In None it does
 * nothing, in Grow it eases at a fixed rate, and in Automate it first waits DelaySeconds and then
 * eases at GrowRate. Ending a touch bursts the bubble early. When the MeshAnimator reports a stop,
 * the object is deactivated and Reset clears its settings so it can be activated again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SagoTouch;
using SagoEngine;
using Touch = SagoTouch.Touch;

public class SlimeBubble : MonoBehaviour, IMeshAnimatorDelegate
{
	List<System.Action> mStateUpdateActions;
	States mCurrentState;
	/// <summary>
	/// Seconds spent in Automate before growth starts; only Reset sets it back to zero.
	/// </summary>
	float mDelayTime;
	SoundEffect mBubbleSound;

	/// <summary>
	/// Used only in Automate: once the gap to MaxScale is this small or smaller, the scale jumps to
	/// MaxScale and the bubble bursts.
	/// </summary>
	public float CloseEnoughToMaxScale { get; set; }
	public float MaxScale { get; set; }
	public float GrowRate { get; set; }
	public float DelaySeconds { get; set; }

	public SlimeBubble.States CurrentState
	{
		get
		{
			return mCurrentState;
		}
		set
		{
			mCurrentState = value;
		}
	}
	
	/// <summary>
	/// Entry order must match the States values (None 0, Grow 1, Automate 2), because Update
	/// indexes this list by the cast state.
	/// </summary>
	List<System.Action> StateUpdateActions
	{
		get
		{
			if (mStateUpdateActions == null)
			{
				mStateUpdateActions = new List<System.Action>() {
					null,
					UpdateManualGrow,
					UpdateAutoGrow,
				};
			}
			return mStateUpdateActions;
		}
	}

	void Start () 
	{
		transform.localScale = Vector3.zero;
	}
	
	void Update () 
	{	
		var action = StateUpdateActions[(int)CurrentState];
		if (action != null)
			action();
	}
	
	/// <summary>
	/// Each frame closes 10% of the remaining gap, so growth depends on frame rate, not time. With
	/// MaxScale 1.5 from scale 0, the scale goes 0.15, then 0.285, and so on, until the gap is
	/// within 0.01 and it snaps.
	/// </summary>
	void UpdateManualGrow()
	{
		var diff = MaxScale - transform.localScale.x;
		var closeEnough = Mathf.Abs(diff) <= 0.01f;	
		var growthRate = closeEnough ? diff : 0.1f * diff;
	 	var scale = transform.localScale.x + growthRate;
	
		transform.localScale = Vector3.one * scale;
		// Setting None stops further growth. The delegate is set before Play so that
		// OnMeshAnimatorStop reaches this bubble.
		if (closeEnough)
		{
			CurrentState = States.None;
			GetComponent<MeshAnimator>().Delegate = this;
			GetComponent<MeshAnimator>().Play();
			PlayRandomBurstSound(transform.localScale.x);
		}
	}
	
	/// <summary>
	/// The delay counts real time through deltaTime, but the growth after it is a per-frame
	/// fraction of the gap, like Grow.
	/// </summary>
	void UpdateAutoGrow()
	{
		mDelayTime += Time.deltaTime;
		if (mDelayTime < DelaySeconds)
			return;
		
		var diff = MaxScale - transform.localScale.x;
		var closeEnough = Mathf.Abs(diff) <= CloseEnoughToMaxScale;	
		var growthRate = closeEnough ? diff : GrowRate * diff;
		
		var scale = transform.localScale.x + growthRate;
		
		transform.localScale = Vector3.one * scale;
		if (closeEnough)
		{
			CurrentState = States.None;
			GetComponent<MeshAnimator>().Delegate = this;
			GetComponent<MeshAnimator>().Play();
			PlayRandomBurstSound(transform.localScale.x);
		}
	}
	
	public void OnTouchMoved(Touch touch)
	{
	}
	
	/// <summary>
	/// Bursts at whatever size the bubble has reached, so a short press gives a small, quiet burst.
	/// </summary>
	public void OnTouchEnded(Touch touch)
	{
		CurrentState = States.None;
		GetComponent<MeshAnimator>().Delegate = this;
		GetComponent<MeshAnimator>().Play();
		PlayRandomBurstSound(transform.localScale.x);
	}
	
	public void OnMeshAnimatorFrame(MeshAnimator animator)
	{
	}
	
	public void OnMeshAnimatorPlay(MeshAnimator animator) 
	{
	}
	
	/// <summary>
	/// Deactivating is what frees the object, since the manager only hands out inactive objects.
	/// </summary>
	public void OnMeshAnimatorStop(MeshAnimator animator) 
	{
		gameObject.SetActive(false);
		Reset();
	}
	
	/// <summary>
	/// CurrentState is not touched here; every burst path has already set it to None before the
	/// animation plays. Jump(0) rewinds the burst animation for the next use.
	/// </summary>
	public void Reset() 
	{
		transform.localScale = Vector3.zero;
		CloseEnoughToMaxScale = 0f;
		MaxScale = 0f;
		GrowRate = 0f;
		DelaySeconds = 0f;
		mDelayTime = 0f;
		GetComponent<MeshAnimator>().Jump(0);
	}
		
	void PlayRandomBurstSound(float bubbleScale)
	{
		// The volume scales linearly with size: a scale of 1.25 gives 0.55, and 1.5 gives 0.66.
		var volume = bubbleScale / 1.25f * 0.55f;
		var sound = GetComponent<SoundEffect>();
		sound.PlayRandom(volume);
	}

	public enum States
	{
		None = 0,
		Grow = 1,
		Automate = 2,
	}


}
