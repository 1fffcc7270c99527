/*
 * A corner button that springs into view, pulses and shrinks away, and answers touch hit tests.
 * Awake snaps it to the chosen top corner of an origin-centered orthographic view, records its
 * scale and hides it. Show, Hide and Pulse move it between states. Update animates the uniform
 * scale, either with a damped spring toward TargetScale or, while Pulsing, by stepping between
 * fixed bounds.
 */
using System;
using SagoTouch;
using UnityEngine;

// This button appears at the top corner of the activity scene.

public class ActivityButton : MonoBehaviour {
	public enum AlignModes {
		TopLeft,
		TopCenter,
		TopRight,
	}

	private enum States {
		Off,
		Showing,
		Hiding,
		Pulsing,
	}

	private const float SCALE_DAMPING = .8f;
	private const float SCALE_STRENGTH = .1f;
	private const float SCALE_HIDE = .9f;

	private const float SCALE_UP_SIZE = 1.1f;
	private const float SCALE_DOWN_SIZE = 0.9f;
	private const float PULSE_RATE = 0.008f;
	
	private Camera mCamera;
	private Transform mTransform;
	private Renderer mRenderer;
	
	public AlignModes AlignMode = AlignModes.TopRight;
	public int AlignPadding = 30;
	public float HitAreaScale = 2;

	public bool DetectTouch(SagoTouch.Touch touch) {
		// Touches count only while the button is Showing or Pulsing, and they are tested against
		// bounds widened by HitAreaScale; with the default of 2, a button 40 wide accepts touches
		// across 80.
		return (CurrentState == States.Showing || CurrentState == States.Pulsing) && HitBounds.Contains(TouchToWorldPosition(touch));
	}

	public void Hide() {
		if (CurrentState == States.Showing || CurrentState == States.Pulsing) {
			CurrentState = States.Hiding;
			// Hiding starts with an outward kick of .25 before the spring and the shrinking target
			// pull the scale toward zero.
			ScaleVelocity = .25f;
		}
	}

	public void Show() {
		if (CurrentState == States.Off || CurrentState == States.Hiding) {
			CurrentState = States.Showing;
			TargetScale = BaseScale;
			gameObject.SetActive(true);
		}
	}

	public void Pulse(bool pulse) {
		if (pulse) {
			// Pulsing starts only once the spring has settled within .01 of its target, so a
			// button that is still growing ignores the request.
			if (CurrentState == States.Showing && Mathf.Abs(CurrentScale - TargetScale) < 0.01f) {
				CurrentState = States.Pulsing;
			}
		} else {			
			if (CurrentState == States.Pulsing) {
				CurrentState = States.Showing;
			}
		}
	}


	// -------------------------------------------------------
	// Accessors
	// -------------------------------------------------------

	// Access to bounds property
	public Bounds Bounds {
		get { return Renderer.bounds; }
	}

	// Access to camera property with caching
	public Camera Camera {
		get { mCamera = (mCamera) ? mCamera : Camera.main; return mCamera; }
	}
	
	// Similar to bounds, but the extents are scaled up for hit-testing purposes.
	public Bounds HitBounds {
		get {
			Bounds aux = Bounds;
			aux.extents *= HitAreaScale;
			return aux;
		}
	}
	
	// Access to transform property with caching
	public Transform Transform {
		get { mTransform = (mTransform) ? mTransform : transform; return mTransform; }
	}
	
	// Access to renderer property with caching
	public Renderer Renderer {
		get { mRenderer = (mRenderer) ? mRenderer : GetComponent<Renderer>(); return mRenderer; }
	}	
	
	private States CurrentState {
		get; set;
	}

	private float CurrentScale {
		get { return (Transform.localScale.x); }
		set { Transform.localScale = value * Vector3.one; }
	}

	private bool ButtonScaleUp {
		get; set;
	}

	private float ScaleVelocity {
		get; set;
	}

	private float TargetScale {
		get; set;
	}
	
	private float BaseScale {
		get; set;
	}
	
	private Vector3 CameraCenter {
		// The layout assumes the camera is centered on the world origin.
		get { return Vector3.zero; }
	}
	
	private Vector3 TopCenterPadded {
		get { return CameraCenter + (Camera.orthographicSize - AlignPadding) * Vector3.up; }
	}
	
	private Vector3 TopLeftPadded {
		// With orthographicSize 384, aspect 4/3 and padding 30, the top-left target is (-482,
		// 354).
		get { return TopCenterPadded + (Camera.aspect * Camera.orthographicSize - AlignPadding) * Vector3.left; }
	}
	
	private Vector3 TopRightPadded {
		get { return TopCenterPadded + (Camera.aspect * Camera.orthographicSize - AlignPadding) * Vector3.right; }
	}

	// -------------------------------------------------------
	// MonoBehaviour
	// -------------------------------------------------------
	
	void Awake() {
		// Layout and BaseScale are taken while the renderer still has its authored size; after
		// CurrentScale = 0 its bounds would collapse.
		ApplyLayout();
		BaseScale = Transform.localScale.x;
		CurrentScale = 0;
		CurrentState = States.Off;
        gameObject.layer = LayerMask.NameToLayer("UI");
		gameObject.SetActive(false);
	}

	void Update() {
		if(CurrentState != States.Pulsing)
		{
			// This is a damped spring: velocity keeps 80% each frame and gains 10% of the gap to
			// TargetScale, and while Hiding the target itself shrinks 10% per frame toward zero.
			ScaleVelocity *= SCALE_DAMPING;
			TargetScale *= (CurrentState == States.Hiding) ? SCALE_HIDE : 1;
			ScaleVelocity += (TargetScale - CurrentScale) * SCALE_STRENGTH;
			CurrentScale += ScaleVelocity;
		} else {
            if(ButtonScaleUp)
            {
                ScaleUp();
            } else {
                ScaleDown();
            }
		}
    }
    
    void ScaleUp()
    {
        // The pulse bounds are the absolute scales 1.1 and 0.9, not multiples of BaseScale; at
        // .008 per frame, a sweep from 0.9 to 1.1 takes about 25 frames.
        if(CurrentScale < SCALE_UP_SIZE)
        {
            CurrentScale += PULSE_RATE;
        }else
        {
            ButtonScaleUp = false;
        }
    }
    
    void ScaleDown()
    {
        if(CurrentScale > SCALE_DOWN_SIZE)
        {
            CurrentScale -= PULSE_RATE;
        }else
        {
            ButtonScaleUp = true;
        }
    }
    
	// -------------------------------------------------------
	// Protected
	// -------------------------------------------------------

	void ApplyLayout() {
		Bounds bounds = Bounds;
		// This starts from the top-edge midpoint of the bounds, and the Left and Right cases move
		// it to the matching top corner.
		Vector3 currentCenter = bounds.center + bounds.extents.y * Vector3.up;
		Vector2 translation = Vector2.zero;
		switch (AlignMode) {
		case AlignModes.TopCenter:
			translation = TopCenterPadded - currentCenter;
			break;
		case AlignModes.TopLeft:
			currentCenter += bounds.extents.x * Vector3.left;
			translation = TopLeftPadded - currentCenter;
			break;
		case AlignModes.TopRight:
			currentCenter += bounds.extents.x * Vector3.right;
			translation = TopRightPadded - currentCenter;
			break;
		}
		// translation is a Vector2, so only x and y move and the button keeps its depth.
		Transform.position += (Vector3)translation;
	}

	Vector3 TouchToWorldPosition(SagoTouch.Touch touch) {
		Vector3 position = Camera.ScreenToWorldPoint(touch.Position);
		position.z = Transform.position.z;
		return position;
	}
}
