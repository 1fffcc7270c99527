/*
 * Plays clips from AudioClips through one AudioSource that is added on first use. Start shuffles
 * the list once. PlayRandom then steps through the shuffled list in turn and does nothing while a
 * clip is playing, whereas Play starts a clip chosen by position straight away. Both store the
 * started clip in ActiveClip.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEffect : MonoBehaviour
{
	public List<AudioClip> AudioClips;

	private AudioSource mAudioSource;
	private int mClipIndex;

	public AudioSource Source
	{
		get {
			// A new AudioSource is added only while none is cached, so any member that reads
			// Source, IsPlaying included, creates one.
			mAudioSource = (mAudioSource == null) ? gameObject.AddComponent<AudioSource>() : mAudioSource;
			return mAudioSource;
		}
	}

	public AudioClip ActiveClip { get; set; }

	#region Unity Messages

	void Start()
	{
		ShuffleList();
	}

	#endregion

	#region Public Methods

	public void PlayRandom()
	{
        PlayRandom(0.5f);
	}

    public void PlayRandom(float volume)
    {
		if(IsPlaying()) {
			return;
		}

		var item = ChooseRandomClipFromSet();
		if(item) {
			Source.clip = item;
			Source.playOnAwake = true;
			Source.volume = volume;
			Source.Play();
			ActiveClip = item;
		}
	}

    public void Play(int index)
    {
		Play(index, 0.5f);
    }

    public void Play(int index, float volume)
    {
		var item = GetClipFromSet(index);
        if(item) {
            Source.clip = item;
            Source.playOnAwake = true;
            Source.volume = volume;
            Source.Play();
            ActiveClip = item;
        }

    }

	public bool IsPlaying()
	{
		return Source.isPlaying;
	}

	public float GetActiveClipTime()
	{
		return Source.time;
	}

	#endregion

	#region Private Methods

	private void ShuffleList()
	{
		for (int t = 0; t < AudioClips.Count; t++ )
		{
			AudioClip tmp = AudioClips[t];
			// Range with int arguments excludes the maximum, so r falls in 0..Count-1.
			int r = UnityEngine.Random.Range(0, AudioClips.Count);
			AudioClips[t] = AudioClips[r];
			AudioClips[r] = tmp;
		}
	}

	private AudioClip ChooseRandomClipFromSet() 
	{
		// An empty list returns null before the modulo, which would otherwise divide by zero.
		if (AudioClips.Count == 0) return null;
		// Walks the shuffled order in turn: with three clips, successive calls pick 0, 1, 2, then
		// 0 again.
		int index = mClipIndex++ % AudioClips.Count;
		return AudioClips[index];
	}

    private AudioClip GetClipFromSet(int index)
    {
        if (index >= AudioClips.Count) return null;
        return AudioClips[index];
    }

	#endregion

}
