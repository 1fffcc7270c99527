/*
 * Shows a strip of color buttons that slides between a shown and a hidden position on a damped
 * spring, and turns touches on those buttons into color swaps on the DrawingManager. Awake tints
 * child buttons from DrawingManager.Colors and gives each one a BoxCollider, so a collider's list
 * index equals its color index. It then lays the strip out and parks it at the hidden position.
 * Update moves the strip toward the target chosen by Show or Hide, while DetectTouch handles
 * palette hits and reports whether the touch landed on the palette.
 */
using System.Collections.Generic;

using UnityEngine;

using SagoTouch;

public class DrawSceneColorPalette : MonoBehaviour
{
	const float PULL_STRENGTH = 0.05f;
	const float DAMPING = 0.8f;

	enum States
	{
		Hiding,
		Showing,
	}

	#region Field

	List<Collider> mButtons;
	Camera mCamera;
	Transform mTransform;

	#endregion

	#region Properties

	Transform ActiveRing { get; set; }
	List<Collider> Buttons
	{
		get
		{
            mButtons = mButtons != null ? mButtons : new List<Collider>();
			
			return mButtons;
		}
	}
	Camera Camera
	{
		get
		{
			mCamera = mCamera ? mCamera : Camera.main;

			return mCamera;
		}
	}
	int ColliderLayer { get { return LayerMask.NameToLayer("ColorUI"); } }
	States CurrentState { get; set; }
	Vector3 HidePosition { get; set; }
	Vector3 ShowPosition { get; set; }
	int TopEdge { get; set; }
	Transform Transform
	{
		get
		{
			mTransform = mTransform ? mTransform : transform;

			return mTransform;
		}
	}
	Vector3 Velocity { get; set; }

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		ActiveRing = Transform.Find("ActiveRing");

		ColorButtons();

		LayoutButtons();
	}

	void Update()
	{
		PullTowardTarget();
	}

	#endregion

	#region Public

	public bool DetectTouch(SagoTouch.Touch touch)
	{
		return Detect(touch);
	}

	public void Hide()
	{
		if (CurrentState == States.Showing)
		{
			CurrentState = States.Hiding;
		}
	}

	public void Show()
	{
		if (CurrentState == States.Hiding)
		{
			CurrentState = States.Showing;
		}
	}

	#endregion
	
	#region Non Public

	bool Detect(SagoTouch.Touch touch)
	{
		// TopEdge is the top of the first button in screen pixels, so touches above the strip skip
		// the raycast.
		if (touch.Position.y > TopEdge)
		{
			return false;
		}

		var ray = Camera.ScreenPointToRay(touch.Position);

		RaycastHit hit;
		var raycast = Physics.Raycast(ray, out hit, Camera.farClipPlane, 1 << ColliderLayer);
		if (raycast)
		{
			var colorIndex = Buttons.IndexOf(hit.collider);
            if (colorIndex > -1)
            {
                DrawingManager.Instance.SwapColor(colorIndex);

                MoveRingToButton(hit.transform);
            }

			// Any hit on the ColorUI layer reports true, even one that is not a button.
			return true;
		}

		return false;
	}

	void ColorButtons()
	{
		for (var i = 0; i < DrawingManager.Colors.Count; ++i)
		{
			var child = Transform.Find("Button" + i);
			child.GetComponent<MeshRenderer>().material.color = DrawingManager.Colors[i];
			// Requires children named Button0 upward, one per color, each with a MeshRenderer.
			Buttons.Add(child.gameObject.AddComponent<BoxCollider>());
		}
	}

	void LayoutButtons()
	{
		var firstButton = Buttons[0].transform;
		var rightBound = firstButton.GetComponent<Renderer>().bounds.min;
		// This is the left edge of the orthographic view in world units.
		var leftWorldPosition = Camera.transform.position - Camera.aspect * Camera.orthographicSize * Vector3.right;
		var adjustedMargin = rightBound.x - leftWorldPosition.x;

		const float MIN_MARGIN = 30;
		if (adjustedMargin < MIN_MARGIN)
		{
			// We're too close to the edge, so shrink the UI until we're happy with the margin.
			var amountNeeded = MIN_MARGIN - adjustedMargin;
			var cameraToUiDistance = Camera.transform.position.x - rightBound.x;
			// With a camera at x 0, rightBound.x of -400 and a margin of 20, 10 more is needed, so
			// the scale is 390/400, or 0.975.
			var scale = (cameraToUiDistance - amountNeeded) / cameraToUiDistance;
			Transform.localScale = scale * Vector3.one;
		}

		// This runs after any scaling, so TopEdge matches the shrunk strip.
		TopEdge = Mathf.CeilToInt(Camera.WorldToScreenPoint(Buttons[0].GetComponent<Renderer>().bounds.max).y);

		ShowPosition = Transform.position;
		HidePosition = ShowPosition + 150 * Vector3.down;

		// CurrentState starts as Hiding, the enum's default, so the strip stays hidden until Show
		// is called.
		Transform.position = HidePosition;
	}

	void MoveRingToButton(Transform button)
	{
		var distance = Vector2.Distance(button.position, ActiveRing.position);
		if (distance > 0.01f)
		{
			// Only x and y are copied, so the ring keeps its own depth.
			ActiveRing.position += (Vector3)(Vector2)(button.position - ActiveRing.position);
			PlayColorSwapSound();
		}
	}

	void PullTowardTarget()
	{
		// 1. get target
		var target = CurrentState == States.Showing ? ShowPosition : HidePosition;

		// 2. pull
		var delta = target - Transform.position;
		// A 150 unit gap gives a first step of 7.5, and damping by 0.8 lets the motion settle.
		var force = PULL_STRENGTH * delta;

		// 3. velocity
		Velocity *= DAMPING;
		Velocity += force;

		// 4. update
		Transform.position += Velocity;
	}

	void PlayColorSwapSound()
	{
		// Requires a SoundEffect component on the same object.
		GetComponent<SoundEffect>().PlayRandom();
	}

	#endregion
}
