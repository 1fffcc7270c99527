/*
 * Gives a monster one MonsterAudioReaction per sound state, loaded at Awake from
 * "AudioAssets/Monster/" plus the matching name in stateStrings and copied onto a child object
 * under "AudioReactions". Reactions are found by casting a States value to an index, so the enum
 * and stateStrings must stay the same length and in the same order. LoadAudioClip picks a clip for
 * the monster's gender, Play plays it and gives the head a hiccup motion, and Update polls every
 * reaction and tells the delegate when an active clip reaches its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BelreVo
{
  public class MonsterAudioController : MonoBehaviour
  {
    public enum States
    {
      Intro,
      AccessoriesReaction,
      AccessoriesSelectItem,
      BrushingIntro,
      BrushingReveal,
      BrushingUncomfortable,
      EatBurp,
      EatDroppedFood,
      EatIntro,
      EatMouth1,
      EatMouth2,
      EatMouth3,
      EatMouth4,
      EatMouth5,
      EatMouth6,
      FacepartPull,
      FacepartRegenerate,
      Outro,
      RandomSound,
      Roar,
      Scared,
      Move,
      ItemAppear,
    }

    private Monster mMonster; 
    public Monster Monster
    {
      get
      {
        mMonster = mMonster ? mMonster : GetComponent<Monster>();
        return mMonster;      
      }
    }

    private List<MonsterAudioReaction> mReactions;
    public List<MonsterAudioReaction> Reactions
    {
      get
      {
        mReactions = mReactions == null ? new List<MonsterAudioReaction>() : mReactions;
        return mReactions;
      }
    }

    public IMonsterAudioController Delegate { get; set; }
    public int IdleAudioTimer { get; set; }

    static List<string> stateStrings = new List<string>()
    {
      //Do not change the order, MonsterAudioController.States are taken from these !!!

      //Introduction times
      "intro",

      //Accessories timings
      "accessories_reaction",
      "accessories_select_item",

      //Brusing timings
      "brushing_intro",
      "brushing_reveal",
      "brushing_uncomfortable",

      //Eat timings
      "eat_burp",
      "eat_dropped_food",
      "eat_intro",
      "eat_mouth1",
      "eat_mouth2",
      "eat_mouth3",
      "eat_mouth4",
      "eat_mouth5",
      "eat_mouth6",

      //Surprise timings
      "facepart_pull",
      "facepart_regenerate",
      "outro",
      "random",
      "roar",
      "scared",

      //Move out/in timings
      "move",
      "item_appear"
    };

    void Awake()
    {
      IdleAudioTimer = 0;
      InitMonsterReactions();
    }

    void Update()
    {
      PollForComplete();
    }

    public float LoadAudioClip(States state)
    {
      MonsterAudioReaction reaction = Reactions[(int)state];
      // Returns the chosen clip's trigger frame, or −1 when no Monster component is found, in
      // which case no clip is picked.
      return Monster != null ? reaction.Load(Monster.Gender) : -1f;
    }

    public void Play(States state)
    {
      // Only this overload resets the idle timer; calling the overload that takes a volume
      // directly leaves the timer as it is.
      IdleAudioTimer = 0;
      Play(state, 0.75f);
    }

    public void Play(States state, float volume)
    {
      MonsterAudioReaction reaction = Reactions[(int)state];
      reaction.PlayActive(volume);
      if (Monster != null)
      {
        Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.Hiccup;
      }
    }

    public void PlayAfterDelay(States state, float delay)
    {
      PlayAfterDelay(state, delay, 0.75f);
    }

    public void PlayAfterDelay(States state, float delay, float volume)
    {
      // The clip is picked now, so ActiveClip is already set when the delay ends; with a delay of
      // zero or less the coroutine reaches Play during StartCoroutine itself.
      LoadAudioClip(state);
      StartCoroutine(PlayDelayed(delay, state, volume));
    }

    IEnumerator PlayDelayed(float delay, States state, float volume)
    {
      if (delay > 0)
      {
        yield return new WaitForSeconds(delay);
      }
      Play(state, volume);
    }

    void PollForComplete()
    {
      for (int i = 0; i < Reactions.Count; i++)
      {
        MonsterAudioReaction reaction = Reactions[i];
        if (reaction.ActiveClip == null)
        {
          continue;
        }
        // An exact match between playback time and clip length marks the end; clearing ActiveClip
        // afterwards means the delegate is told only once per clip.
        if (reaction.GetActiveClipTime() == reaction.ActiveClip.length)
        {
          if (Delegate != null)
          {
            // Index i maps back to the state because Reactions was filled in stateStrings order.
            Delegate.OnSoundComplete((States)i);
          }          
          reaction.ActiveClip = null;
        }
      }
    }

    void InitMonsterReactions()
    {
      GameObject audioReactions = new GameObject("AudioReactions");
      audioReactions.transform.parent = transform;

      for (int i = 0, count = stateStrings.Count; i < count; i++)
      {
        string reactionName = stateStrings[i];
        MonsterAudioReaction reaction = Resources.Load("AudioAssets/Monster/" + reactionName, typeof(MonsterAudioReaction)) as MonsterAudioReaction;
        MonsterAudioReaction finalReaction = MapAssetToGameObject(reaction, reactionName, audioReactions);
        Reactions.Add(finalReaction);
      }
    }

    MonsterAudioReaction MapAssetToGameObject(MonsterAudioReaction reaction, string reactionName, GameObject parentObject)
    {
      // Each reaction gets its own child object, so each one gets its own AudioSource and
      // different states can play at the same time.
      GameObject newGameObject = new GameObject(reactionName);
      newGameObject.transform.parent = parentObject.transform;

      MonsterAudioReaction finalReaction = newGameObject.AddComponent<MonsterAudioReaction>();
      // The lists are assigned by reference, so the new component shares them with the loaded
      // asset.
      finalReaction.Male = reaction.Male;
      finalReaction.Female = reaction.Female;
      finalReaction.General = reaction.General;
      return finalReaction;
    }
  }
}
