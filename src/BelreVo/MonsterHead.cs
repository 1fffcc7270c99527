/*
 * A head body part that adds idle motion on top of its mesh animation. Each map update advances a
 * frame counter and picks position and rotation targets for the current idle state from sine
 * oscillations. It then eases the actual offsets 20% toward those targets and passes them to
 * ApplyMap. WillAffectTransform and DidAffectTransform must be called as a pair around head
 * transform changes. Together they save and then restore the pose of every face part the player is
 * dragging.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BelreVo {
    public class MonsterHead : MonsterBodyPart {
        public enum IdleMotionStates { None, Idle, BobbingInSlime, Excited, Hiccup }

        // Convenience

        Dictionary<MonsterFacePart, Vector3> mPositionsByFacePart;
        Dictionary<MonsterFacePart, Quaternion> mRotationsByFacePart;
        IdleMotionStates mIdleMotionState;

        // Interface

        public IdleMotionStates IdleMotionState {
            get { return mIdleMotionState; }
            // Time restarts only on a real change. The outgoing state is remembered so that Hiccup
            // can return to it.
            set {
                if (mIdleMotionState != value) {
                    PreviousIdleMotionState = IdleMotionState;
                    mIdleMotionState = value;
                    IdleMotionTime = 0;
                }
            }
        }

        /// <summary>
        /// The saved poses are cleared on every call. With no Monster nothing is saved, so the
        /// matching DidAffectTransform restores nothing.
        /// </summary>
        override public void WillAffectTransform() {
            PositionsByFacePart.Clear();
            RotationsByFacePart.Clear();

            if (!Monster)
                { return; }

            MonsterFacePart[] faceParts = Monster.GetAllFaceParts();
            foreach (MonsterFacePart part in faceParts) {
                // Only parts in the Dragging state are protected; snapped or springing parts still
                // move with the head.
                if (part.DragState == MonsterFacePart.DragStates.Dragging) {
                    PositionsByFacePart.Add(part, part.Transform.position);
                    RotationsByFacePart.Add(part, part.Transform.rotation);
                }
            }
        }

        override public void DidAffectTransform() {
            // MonsterLigament adjusts MonsterFacePart's position and rotation to give the head's MeshAnimation motion.
            // But we don't want motions of the head to affect any Parts that are currently being dragged by the player.
            // WillAffectTransform and DidAffectTransform are calls to save and restore any states we don't want changed.

            foreach (var kvp in PositionsByFacePart)
                { kvp.Key.Transform.position = kvp.Value; }

            foreach (var kvp in RotationsByFacePart)
                { kvp.Key.Transform.rotation = kvp.Value; }
        }

        // Conveniences

        Dictionary<MonsterFacePart, Vector3> PositionsByFacePart {
            get { mPositionsByFacePart = (mPositionsByFacePart != null) ? mPositionsByFacePart : new Dictionary<MonsterFacePart, Vector3>(); return mPositionsByFacePart; }
        }

        Dictionary<MonsterFacePart, Quaternion> RotationsByFacePart {
            get { mRotationsByFacePart = (mRotationsByFacePart != null) ? mRotationsByFacePart : new Dictionary<MonsterFacePart, Quaternion>(); return mRotationsByFacePart; }
        }

        int IdleMotionTime { get; set; }
        Vector2 IdlePositionOffset { get; set; }
        Vector2 IdlePositionOffsetTarget { get; set; }
        Vector3 IdleRotationOffset { get; set; }
        Vector3 IdleRotationOffsetTarget { get; set; }
        IdleMotionStates PreviousIdleMotionState { get; set; }

        // Subclass implementation

        protected override void ApplyMapUpdate() {
            UpdateIdleMotion();
            ApplyMap(IdlePositionOffset, IdleRotationOffset, Vector3.zero);
        }

        void UpdateIdleMotion() {
            IdleMotionTime += 1;
            switch (IdleMotionState) {
            case IdleMotionStates.BobbingInSlime: UpdateBobbingInSlime();
                break;
            case IdleMotionStates.Excited: UpdateExcited();
                break;
            // Hiccup plays until its decayed target reaches zero, then switches back to the
            // previous state. The setter resets the time counter when it does.
            case IdleMotionStates.Hiccup: IdleMotionState = UpdateHiccup() ? PreviousIdleMotionState : IdleMotionStates.Hiccup;
                break;
            case IdleMotionStates.Idle: UpdateIdle();
                break;
            default: UpdateNone();
                break;
            }

            // Virtual immersion "spring" effect

            const float spring = 0.2f;
            // This is an exponential ease. For a target of 10 starting from 0, the offset goes 2,
            // 3.6, 4.88 and so on over successive updates.
            IdlePositionOffset += spring * (IdlePositionOffsetTarget - IdlePositionOffset);
            IdleRotationOffset += spring * (IdleRotationOffsetTarget - IdleRotationOffset);
        }

        void UpdateBobbingInSlime() {
            // Raised by 50 along y, bobbing 10 units over a 180-update period, with a gentle z
            // rotation of amplitude 1 over 210 updates.
            IdlePositionOffsetTarget = OscillateIdlePosition(Vector2.up, 10, 180, 50);
            IdleRotationOffsetTarget = OscillateIdleRotation(1, 210);
        }

        void UpdateExcited() {
            IdlePositionOffsetTarget = OscillateIdlePosition(Vector2.up, 8, 30);
            IdleRotationOffsetTarget = Vector3.zero;
        }

        bool UpdateHiccup() {
            IdleRotationOffsetTarget = Vector3.zero;
            // Swings 25 units over a 17-update period, with a cosine fade that takes the amplitude
            // to zero by update 50.
            IdlePositionOffsetTarget = OscillateIdlePosition(Vector2.up, 25, 17, 0, 50);
            return (IdlePositionOffsetTarget == Vector2.zero);
        }

        void UpdateIdle() {
            // Sways 3 units sideways and rotates with amplitude 1, both over a 180-update period.
            IdlePositionOffsetTarget = OscillateIdlePosition(Vector2.right, 3, 180);
            IdleRotationOffsetTarget = OscillateIdleRotation(1, 180);
        }

        void UpdateNone() {
            IdlePositionOffsetTarget = Vector2.zero;
            IdleRotationOffsetTarget = Vector3.zero;
        }

        Vector2 OscillateIdlePosition(Vector2 axis, float amplitude, int period)
            { return OscillateIdlePosition(axis, amplitude, period, 0); }

        Vector2 OscillateIdlePosition(Vector2 axis, float amplitude, int period, float offset)
            { return OscillateIdlePosition(axis, amplitude, period, offset, 0); }

        Vector2 OscillateIdlePosition(Vector2 axis, float amplitude, int period, float offset, int decay) {
            // Omega completes one full cycle every `period` updates; for example, period 180 at
            // time 45 gives a quarter cycle and sin = 1.
            float omega = (IdleMotionTime * 2 * Mathf.PI) / (1.0f * period);
            // The offset is added before scaling by the axis, so it shifts the centre of the
            // oscillation rather than being multiplied by the decay.
            return (offset + (amplitude * DecayAtTime(IdleMotionTime, decay) * Mathf.Sin(omega))) * axis;
        }

        Vector3 OscillateIdleRotation(float amplitude, int period)
            { return OscillateIdleRotation(amplitude, period, 0); }

        Vector3 OscillateIdleRotation(float amplitude, int period, float offset)
            { return OscillateIdleRotation(amplitude, period, offset, 0); }

        Vector3 OscillateIdleRotation(float amplitude, int period, float offset, int decay) {
            float omega = (IdleMotionTime * 2 * Mathf.PI) / (1.0f * period);
            // Rotation is applied only about z.
            return (offset + (amplitude * DecayAtTime(IdleMotionTime, decay) * Mathf.Sin(omega))) * Vector3.forward;
        }

        /// <summary>
        /// A cosine fade from 1 to 0 over `decay` updates, after which it holds at 0. For example,
        /// with decay 50 at time 25, x = 0.5 and the result is 0.5. A decay of 0 or less disables
        /// the fade and returns 1.
        /// </summary>
        float DecayAtTime(int time, int decay) {
            if (decay > 0) {
                float x = time / (1.0f * decay);
                x = Mathf.Clamp(x, 0f, 1f);
                return 0.5f * (1f + Mathf.Cos(Mathf.PI * x));
            } return 1f;
        }
    }
}
