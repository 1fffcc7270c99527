/*
 * Drives a monster's animation by passing each play or jump request to every MonsterPart found
 * under the monster's body and face containers. It registers itself as each part's delegate and
 * records the requested state. Parts report each frame back through OnMonsterPartFrame. That
 * method relays the frame to the registered IMonsterAnimatorDelegate listeners and, when the head
 * reaches its last frame, also reports the state as complete. The listener list is locked while it
 * is enumerated, and additions made in that window are queued and merged after the loop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelreVo {

  public class MonsterAnimator : MonoBehaviour, IMonsterPartDelegate {

    private Transform mLookTarget;
    private Monster mMonster;
    private List<IMonsterAnimatorDelegate> mDelegates;
    private List<IMonsterAnimatorDelegate> mDelegatesToAdd;
    private List<IMonsterAnimatorDelegate> mDelegatesToRemove;

    // Control

    public void Jump(Monster.States state, int frame) {      
      JumpState(state, frame);
    }

    public void Jump(MonsterPart part, Monster.States state, int frame) {
      JumpState(part, state, frame);
    }

    public void Play(Monster.States state) {
      // Playing without a frame starts the state from frame 0.
      PlayState(state, 0);
    }

    public void Play(Monster.States state, int frame) {
      PlayState(state, frame);
    }

    public void Play(MonsterPart part, Monster.States state, int frame) {
      PlayState(part, state, frame);
    }

    // Configuration

    public void SetLookTarget(Transform lookTarget) {
      // Each eye is pointed at the target unless the eye's own transform is the target. Eyes blink
      // only when the target actually changes, and that check relies on mLookTarget holding the
      // previous target until after the loop.
      MonsterEye[] eyes = Monster.GetAllEyes();
      foreach (MonsterEye eye in eyes) {
        if (eye.Transform != lookTarget) {
          eye.LookTarget = lookTarget;
          if (lookTarget != LookTarget) eye.Play(Monster.States.Blink);
        }
      }

      mLookTarget = lookTarget;
    }

    // Delegates

    public void AddDelegate(IMonsterAnimatorDelegate animDelegate) {
      // Adding to Delegates while OnMonsterPartFrame enumerates it would make the enumeration
      // throw, so new listeners wait in DelegatesToAdd and are merged after the loop.
      List<IMonsterAnimatorDelegate> collection = DelegatesLocked ? DelegatesToAdd : Delegates;
      collection.Add(animDelegate);
    }

    public void RemoveDelegate(IMonsterAnimatorDelegate animDelegate) {
      // When unlocked, this removes the first matching entry, and a delegate that isn't registered
      // is ignored.
      List<IMonsterAnimatorDelegate> collection = DelegatesLocked ? DelegatesToRemove : Delegates;
      collection.Remove(animDelegate);
    }

    // Properties

    public Monster.States CurrentState { get; private set; }

    public Transform LookTarget {
      get { return mLookTarget; }
    }

    public Monster Monster {
      get {
        // The component is looked up once and cached. Unity's overloaded bool test treats a
        // destroyed component as missing, so in that case it is fetched again.
        mMonster = mMonster ? mMonster : GetComponent<Monster>();
        return mMonster;
      }
    }

    // Private properties

    private List<IMonsterAnimatorDelegate> Delegates {
      get {
        mDelegates = mDelegates != null ? mDelegates : new List<IMonsterAnimatorDelegate>();
        return mDelegates; 
      }
    }

    private List<IMonsterAnimatorDelegate> DelegatesToAdd {
      get {
        mDelegatesToAdd = mDelegatesToAdd != null ? mDelegatesToAdd : new List<IMonsterAnimatorDelegate>();
        return mDelegatesToAdd;
      }
    }

    private List<IMonsterAnimatorDelegate> DelegatesToRemove {
      get {
        mDelegatesToRemove = mDelegatesToRemove != null ? mDelegatesToRemove : new List<IMonsterAnimatorDelegate>();
        return mDelegatesToRemove;
      }
    }

    private bool DelegatesLocked { get; set; }

    // Delegate implementations

    public void OnMonsterPartFrame(MonsterPart part) {
      // Only a MonsterHead on its last frame signals that the state has finished. Each listener
      // gets the frame event and, right after it, the completion event.
      bool isRenderPart = part is MonsterHead;
      bool onComplete = isRenderPart && part.IsOnLastFrame;

      DelegatesLocked = true;
      foreach (IMonsterAnimatorDelegate animDelegate in Delegates) {
        animDelegate.OnMonsterPartFrame(part);
        if (onComplete) animDelegate.OnMonsterStateComplete(Monster);
      }
      DelegatesLocked = false;

      // With the lock released, these calls take the direct paths, with removals before additions.
      // Both pending lists are then cleared so nothing is applied twice.
      foreach (IMonsterAnimatorDelegate animDelegate in DelegatesToRemove) RemoveDelegate(animDelegate);
      foreach (IMonsterAnimatorDelegate animDelegate in DelegatesToAdd) AddDelegate(animDelegate);
      DelegatesToAdd.Clear();
      DelegatesToRemove.Clear();
    }

    // Private functions

    private void JumpState(Monster.States state, int frame) {
      // Body parts are handled before face parts. Children without a MonsterPart are skipped by
      // the null check in the per-part overload. CurrentState changes only after every part has
      // been told.
      foreach (Transform child in Monster.BodyPartsContainer) {
        MonsterPart part = child.GetComponent<MonsterPart>();
        JumpState(part, state, frame);
      }

      foreach (Transform child in Monster.FacePartsContainer) {
        MonsterPart part = child.GetComponent<MonsterPart>();
        JumpState(part, state, frame);
      }

      CurrentState = state;
    }

    private void JumpState(MonsterPart part, Monster.States state, int frame) {
      if (part != null) {
        SetMonsterPartDelegate(part);
        part.Jump(state, frame);
      }
    }

    private void PlayState(Monster.States state, int frame) {
      foreach (Transform child in Monster.BodyPartsContainer) {
        MonsterPart part = child.GetComponent<MonsterPart>();
        PlayState(part, state, frame);
      }

      foreach (Transform child in Monster.FacePartsContainer) {
        MonsterPart part = child.GetComponent<MonsterPart>();
        PlayState(part, state, frame);
      }

      CurrentState = state;
    }

    private void PlayState(MonsterPart part, Monster.States state, int frame) {
      if (part != null) {
        SetMonsterPartDelegate(part);
        part.Play(state, frame);
      }
    }

    private void SetMonsterPartDelegate(MonsterPart part) {
      // The delegate is reassigned on every request, so any part reached by a request reports its
      // frames to this animator.
      part.Delegate = this;
    }

  }

}
