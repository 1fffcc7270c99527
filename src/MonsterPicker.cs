/*
 * Lets the player drag the current monster up and down and swap it for the next one. Awake records
 * the resting anchor and starts the monster hidden below it, so it eases up into view. A touch
 * below the slime surface that hits the head grabs the monster and pushes the head harder with
 * each tap; while held, the touch sets the target height. On release CalculateMonsterTarget picks
 * the anchor or the hidden spot, and reaching the hidden spot untouched triggers ShowNextMonster.
 */
using UnityEngine;
using System;
using BelreVo;

public class MonsterPicker : MonoBehaviour
{
	const float MOVE_EASING = 0.2f;
	const float HIDE_THRESHOLD = 50.0f;
	const float SHOW_THRESHOLD = 25.0f;
	
	public SagoTouch.Touch CurrentTouch { get; private set; }
	public int TapCount { get; private set; }
	
	/// <summary>
	/// Callbacks are stored only when the grab succeeds; ReleaseMonster and ShowNextMonster later
	/// invoke them.
	/// </summary>
	public bool DetectTouch (SagoTouch.Touch touch, Action<int> onTouchEnded, Action onNewMonster)
	{
		bool detected = DetectTouchMonster(touch);
		
		if (detected)
		{
			OnNewMonster = onNewMonster;
			OnTouchEnded = onTouchEnded;
		}
		return detected;
	}
	
	private Camera mCamera;
	
	private Camera Camera
	{
		get
		{
			mCamera = mCamera ? mCamera : Camera.main;
			return mCamera;
		}
	}
	
	private Vector2 DragOffset { get; set; }
	
	private Monster Monster { get { return GameManager.Instance.Monster; } }
	private Transform mMonsterSlime = null;
	public Transform MonsterSlime
	{
		get { return mMonsterSlime; }
		set
		{
			mMonsterSlime = value;
			// The setter reads value.position and keeps it as the slime's rest point that
			// MoveMonsterSlime offsets from.
			MonsterSlimeAnchorPosition = value.position;
		}
	}
	
	private Vector3 MonsterAnchorPosition { get; set; }
	private Vector3 MonsterSlimeAnchorPosition { get; set; }
	/// <summary>
	/// Half an orthographic size below the anchor: with size 384 that is 192 units down.
	/// </summary>
	private Vector3 MonsterHiddenPosition { get { return MonsterAnchorPosition + 0.5f*Camera.orthographicSize*Vector3.down; } }
	private Vector3 MonsterTargetPosition { get; set; }
	
	private Action OnNewMonster { get; set; }
	private Action<int> OnTouchEnded { get; set; }
	
	private void Awake ()
	{
		// The target starts at the anchor while the monster is placed hidden, so the first frames
		// ease it up.
		MonsterAnchorPosition = Monster.Transform.position;
		MonsterTargetPosition = Monster.Transform.position;
		Monster.Transform.position = MonsterHiddenPosition;
	}
	
	private void Update ()
	{
		DragMonster();
		MoveMonster();
	}
	
	private bool DetectTouchMonster (SagoTouch.Touch touch)
	{
		// Return false if you already have a touch.
		if (CurrentTouch != null)
			return false;
		
		// Touches above the slime's back surface are ignored and not counted as taps.
		if (TouchIsAboveSlime(touch))
			return false;
		
		// Every accepted touch counts, even one that misses the head.
		TapCount++;
		var point = Camera.ScreenToWorldPoint((Vector3)touch.Position);
		// Return true if the touch is inside the monster's head:
		if (Monster.HitDetector.Detect((Vector3)touch.Position, Monster.Parts.Head, true))
		{
			PushMonsterHead(touch, point);
			GrabMonster(touch, point);
			return true;
		}
		return false;
	}
	
	private void PushMonsterHead (SagoTouch.Touch touch, Vector3 point)
	{
		Monster.AudioController.LoadAudioClip(MonsterAudioController.States.Move);
		Monster.AudioController.Play(MonsterAudioController.States.Move);
		// Spin grows with the tap count and points by the touch's side: a third tap on the
		// negative-x half gives -3 about z, plus a touch force of 9.
		Vector3 force = 1 * TapCount * Mathf.Sign(point.x) * Vector3.forward;
		var headController = Monster.FacePartDragger.HeadController;
		headController.SpringMode = MonsterFacePartDragger.SpringModes.Soft;
		headController.AddAngularForce(force);
		headController.AddForceForTouch(touch, 3*TapCount);
	}
	
	private void GrabMonster (SagoTouch.Touch touch, Vector3 point)
	{
		CurrentTouch = touch;
		// Keeping the grab offset stops the monster jumping so its origin meets the finger; only
		// its y is used.
		DragOffset = Monster.Transform.position - point;
	}
	
	private void DragMonster ()
	{
		if (CurrentTouch == null)
			return;
		
		if (CurrentTouch.IsCancelledOrEnded)
		{
			ReleaseMonster();
			return;
		}
		
		var point = Camera.ScreenToWorldPoint((Vector3)this.CurrentTouch.Position);
		var target = MonsterTargetPosition;
		// Only the target's height follows the finger; x stays where it was.
		target += (point.y + DragOffset.y - MonsterTargetPosition.y) * Vector3.up;
		// The monster cannot be pulled more than HIDE_THRESHOLD above its anchor; there is no
		// lower limit while dragging.
		target.y = Mathf.Min(target.y, MonsterAnchorPosition.y + HIDE_THRESHOLD);
		this.MonsterTargetPosition = target;
	}
	
	private void ReleaseMonster ()
	{
		this.CurrentTouch = null;
		this.MonsterTargetPosition = CalculateMonsterTarget();
		// Unity's Vector3 equality is approximate; the callback fires only when the monster
		// returns to its anchor.
		if (this.MonsterTargetPosition == this.MonsterAnchorPosition)
			this.OnTouchEnded(TapCount);
	}
	
	private void MoveMonster ()
	{
		bool arrived = MoveMonsterTowardTarget();
		// During a drag the touch is still held, and after release the target is the anchor or the
		// hidden spot, so this only triggers after a release toward the hidden spot.
		if (arrived && this.MonsterTargetPosition != this.MonsterAnchorPosition && this.CurrentTouch == null)
			ShowNextMonster();
	}
	
	private void ShowNextMonster ()
	{
		TapCount = 0;
		// Monster reads GameManager.Instance.Monster, so the following lines act on whatever it
		// returns after the reset: it is placed at the hidden target and then eases back toward
		// the anchor.
		GameManager.Instance.Monster = null;
		Monster.Transform.position = MonsterTargetPosition;
		MonsterTargetPosition = MonsterAnchorPosition;
		OnNewMonster();
	}
	
	private bool MoveMonsterTowardTarget ()
	{
		var delta = MonsterTargetPosition - Monster.Transform.position;
		// The monster snaps within 1 unit; otherwise it closes 20% of the gap each frame, so 100
		// units take 21 frames.
		if (delta.magnitude < 1)
		{
			Monster.Transform.position = MonsterTargetPosition;
			MoveMonsterSlime();
			return true;
		}
		Monster.Transform.position += MOVE_EASING * delta;
		MoveMonsterSlime();
		return false;
	}
	
	private void MoveMonsterSlime ()
	{
		if (MonsterSlime)
		{
			// Converting to Vector2 drops z, so the slime follows the monster's x and y shift from
			// its own rest point.
			Vector2 offset = Monster.Transform.position - MonsterAnchorPosition;
			MonsterSlime.position = MonsterSlimeAnchorPosition + (Vector3)offset;
		}
	}
	
	private Vector3 CalculateMonsterTarget ()
	{
		float height = Monster.Transform.position.y - MonsterAnchorPosition.y;
		// Example with thresholds 50 and 25: released 60 below, it hides and gets swapped; 30
		// above, it returns with TapCount set to 3; in between it simply returns.
		if (height < -HIDE_THRESHOLD)
		{
			return MonsterHiddenPosition;
		}
		else if (height > SHOW_THRESHOLD)
		{
			TapCount = 3;
		}
		return MonsterAnchorPosition;
	}
	
	private bool TouchIsAboveSlime (SagoTouch.Touch touch)
	{
		var t = Camera.ScreenToWorldPoint((Vector3)touch.Position);
		var e = GameManager.Instance.Slime.Back.Surface;
		return t.y > e.y;
	}
}
