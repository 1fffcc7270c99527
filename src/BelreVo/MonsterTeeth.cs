/*
 * Eases the teeth material's color toward one of four fixed shades. Setting a target state clamps
 * it and enables the component, and Update then steps the color each frame until it arrives and
 * disables itself. Setting ActiveColor directly snaps the color and stops any easing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelreVo {
  public class MonsterTeeth : MonsterSubPart {    

    public enum ColorState { White = 0, LightBeige = 1, Beige = 2, DarkBeige = 3 }

    /// <summary>
    /// Each frame moves 10% of the remaining RGBA distance, capped at 2/255, and snaps to the
    /// target once closer than 1/255. From White to LightBeige the distance is about 0.446, so the
    /// color moves a fixed 2/255 per frame until it is within about 0.078.
    /// </summary>
    private const float COLOR_EASING = 0.1f;
    private const float COLOR_MAX_STEP = 1 / 255.0f * 2;
    private const float COLOR_THRESHOLD = 1 / 255.0f * 1;
    /// <summary>
    /// Entries line up with the ColorState values that index into this list.
    /// </summary>
    public static List<Color> Colors = new List<Color> {
      new Vector4(255, 255, 255, 255) / 255, // White
      new Vector4(216, 201, 163, 255) / 255, // LightBeige
      new Vector4(182, 168, 119, 255) / 255, // Beige 
      new Vector4(142, 124,  85, 255) / 255  // DarkBeige
    };

    // mActiveColor: Represents the color that should be displayed (set and read by renderer)
    private Color mActiveColor;
    // mTargetColor: Represents the color that should be eased in to
    private ColorState mTargetColorState;

    public ColorState StepTargetColorState(int step) {      
      // The step is added to the enum value and then clamped by the setter, so DarkBeige + 1 stays
      // DarkBeige.
      TargetColorState += step;
      return TargetColorState;
    }

    public Color GetColorFromState(ColorState state) {
      return Colors[(int)state];
    }

    // Properties

    public Color ActiveColor {
      get { return mActiveColor; }
      set {
        mActiveColor = value;
        ApplyActiveColor();
        enabled = false;
      }
    }

    public ColorState TargetColorState {
      get { return mTargetColorState; }
      set {
        mTargetColorState = (ColorState)ClampColorIndex((int)value);
        enabled = true;
      }
    }

    // Overrides

    private void Awake() {
      // The target is set first because that enables the component. ActiveColor then snaps to the
      // same color and disables it, so the teeth start idle.
      TargetColorState = ColorState.White;
      ActiveColor = GetColorFromState(TargetColorState);
    }

    private void Update() {
      enabled = !StepTowardTargetColor();
    }

    protected override void ActivateState(Monster.States state, int frame, bool play) {
      bool didChangeState = state != CurrentState;
      base.ActivateState(state, frame, play);
      // On a state change the current color is reapplied after the base class has handled the new
      // state.
      if (didChangeState) ApplyActiveColor();
    }

    // Private functions

    private void ApplyActiveColor() {
      if (MeshSet.ActiveElement != null) {
        Material material = MeshSet.ActiveElement.Renderer.material;
        material.color = ActiveColor;
      }
    }

    private bool StepTowardTargetColor() {
      Vector4 activeColorVec = ColorToVector(ActiveColor);
      Vector4 targetColorVec = ColorToVector(GetColorFromState(TargetColorState));
      Vector4 stepVec = targetColorVec - activeColorVec;
      Vector4 colorStep = COLOR_EASING * stepVec;
      colorStep = colorStep.magnitude > COLOR_MAX_STEP ? COLOR_MAX_STEP * colorStep.normalized : colorStep;

      bool arrivedAtTargetColor = stepVec.magnitude < COLOR_THRESHOLD;
      // The field is assigned instead of the property, so the component isn't disabled mid-ease.
      // Update decides from the return value.
      mActiveColor = arrivedAtTargetColor ? targetColorVec : activeColorVec + colorStep;
      ApplyActiveColor();

      return arrivedAtTargetColor;
    }

    // Utility

    private Vector4 ColorToVector(Color color) {
      return new Vector4(color.r, color.g, color.b, color.a);
    }

    private int ClampColorIndex(int index) {
      return Mathf.Clamp(index, 0, Colors.Count - 1);
    }

  }

}
