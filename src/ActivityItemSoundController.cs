/*
 * Plays a random clip for an item event and reports when a clip finishes. Start gathers one
 * SoundEffect per child in child order, so each States value indexes the child at that position.
 * Update polls each effect; when its active clip's playback time reaches the clip length, it tells
 * Delegate which state finished and clears the clip so the finish is reported once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityItemSoundController : MonoBehaviour {
	
	private static List<string> stateStrings = new List<string>()
	{
		"Drop",
		"Appear",
		"Pickup",		
		"Sink",
		"Stamp"
	};
	
	public enum States
	{
		Drop,
		Appear,
		Pickup,
		Sink,
		Stamp,
	};
	
	private List<SoundEffect> mEffects;
	
	public IActivityItemSoundController Delegate
	{
		get;
		set;
	}
	
	public List<SoundEffect> Effects {
		get { mEffects = (mEffects == null) ? new List<SoundEffect>() : mEffects; return mEffects; }
	}
	
	public void Play(States state) {
		Play(state, 0.5f);
	}
	
	public void Play(States state, float volume) {
		int i = (int)state;
		// Out-of-range states are ignored, so having fewer children simply silences the later
		// states.
		if(i > -1 && i < Effects.Count) {
			Effects[i].PlayRandom(volume);
		}
	}
	
	void Start() {
		InitEffects();
	}
	
	void Update() {
		PollForComplete();
	}
	
	void PollForComplete()
	{
		for(int i=0; i<Effects.Count; i++)
		{
			if(Effects[i].ActiveClip != null)
			{
	            if(Effects[i].GetActiveClipTime() == Effects[i].ActiveClip.length)
	            {
	                if(Delegate != null)
	                    Delegate.OnSoundComplete((States)i);
	                Effects[i].ActiveClip = null;
	            }
			}
        }
    }
	
	// -------------------------------------------------------
	// Protected
	// -------------------------------------------------------
	
	void InitEffects() {
		foreach (Transform child in transform) {
			SoundEffect se = child.GetComponent<SoundEffect>();
			Effects.Add(se);
		}
		
	}
}
