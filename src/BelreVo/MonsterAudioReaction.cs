/*
 * Holds male, female and general clip lists for one monster sound and plays the chosen clip
 * through an AudioSource added to this object on first use. For each gender, a pool of that
 * gender's clips plus the general ones is built and shuffled once, then cached. Load steps through
 * that cached pool with a per-gender counter, so after the first shuffle the clips repeat in a
 * fixed cycle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelreVo
{
public class MonsterAudioReaction : MonoBehaviour
{
  public List<AudioDetails> Male;
  public List<AudioDetails> Female;
  public List<AudioDetails> General;

  private AudioSource mAudioSource;
  public AudioSource Source
  {
    get
    {
      mAudioSource = mAudioSource == null ? gameObject.AddComponent<AudioSource>() : mAudioSource;
      return mAudioSource;
    }
  }

  public AudioClip ActiveClip { get; set; }

  private int mMaleAudioIndex;
  private int mFemaleAudioIndex;

  private List<AudioDetails> mPooledAudioMale;
  private List<AudioDetails> PooledAudioMale
  {
    get
    {
      mPooledAudioMale = mPooledAudioMale != null ? mPooledAudioMale : CreatePooledAudio(Monster.Genders.Male);
      return mPooledAudioMale;
    }
  }

  private List<AudioDetails> mPooledAudioFemale;
  private List<AudioDetails> PooledAudioFemale
  {
    get
    {
      mPooledAudioFemale = mPooledAudioFemale != null ? mPooledAudioFemale : CreatePooledAudio(Monster.Genders.Female);
      return mPooledAudioFemale;
    }
  }

  public float Load(Monster.Genders gender)
  {
    AudioDetails clip = ChooseRandomClipFromSet(gender);
    // Load only selects the clip and returns its trigger frame; PlayActive does the playing.
    ActiveClip = clip.clip;
    return clip.triggerFrame;
  }

  public void PlayActive(float volume)
  {
    // A call made while the source is still playing is dropped, so the new clip does not cut off
    // the current one.
    if(IsPlaying())
    {
      return;
    }

    if (ActiveClip)
    {
      Source.clip = ActiveClip;
      Source.playOnAwake = true;
      Source.volume = volume;
      Source.Play();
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

  private List<AudioDetails> CreatePooledAudio(Monster.Genders gender)
  {
    List<AudioDetails> pooledAudio = new List<AudioDetails>();

    if (gender == Monster.Genders.Male)
    {
      pooledAudio.AddRange(Male);
    }
    else
    {
      pooledAudio.AddRange(Female);
    }

    foreach(AudioDetails clip in General) {
      pooledAudio.Add(clip);
    }

    return ShuffleLists(pooledAudio);
  }

  private List<AudioDetails> ShuffleLists(List<AudioDetails> pooledAudio)
  {
    for (int x = 0; x < pooledAudio.Count; x++)
    {
      AudioDetails temp = pooledAudio[x];
      // Swaps each slot with a random slot anywhere in the list, because Random.Range excludes the
      // upper bound for ints.
      int swapIndex = UnityEngine.Random.Range(0, pooledAudio.Count);
      pooledAudio[x] = pooledAudio[swapIndex];
      pooledAudio[swapIndex] = temp;
    }

    return pooledAudio;
  }

  private AudioDetails ChooseRandomClipFromSet(Monster.Genders gender)
  {
    int index;
    List<AudioDetails> pool = new List<AudioDetails>();

    if (gender == Monster.Genders.Male)
    {
      pool.AddRange(PooledAudioMale);
      // The counter wraps by the pool size; for example, with four pooled clips the sixth call
      // (counter 5) returns index 1.
      index = mMaleAudioIndex++ % pool.Count;
    }
    else
    {
      pool.AddRange(PooledAudioFemale);
      index = mFemaleAudioIndex++ % pool.Count;
    }
    
    return pool[index];
  }

  [System.Serializable]
  public class AudioDetails
  {
    public AudioClip clip;
    public int triggerFrame;
  }
}
}
