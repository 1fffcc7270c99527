/*
 * Simulates a springy head that wobbles when face parts are dragged or touches push it. Callers
 * add linear and angular forces. Each Update pulls the simulated pose back toward an anchor pose
 * and writes the result to the head transform. UpdateAnchor has to run before Update each frame.
 * While the spring is off, the stored pose just copies the anchor. Any added force turns the
 * spring on, and it turns itself off once its energy drops below SPRING_MIN_ENERGY. Forces build
 * up between Update calls and are cleared once they are applied.
 */
using UnityEngine;
using SagoTouch;

namespace BelreVo
{
	public class MonsterFacePartDraggerHeadController
	{
		#region CONSTANTS

		private const float HEAD_SPRING_STRENGTH = 0.2f;
		
		private const float SPRING_DAMPING = 0.66f;
		
		private const float SOFT_SPRING_DAMPING = 0.88f;
		private const float SOFT_SPRING_STRENGTH = 0.02f;

		/// <summary>
		/// Ten times smaller than the dragger's threshold, so the head keeps settling longer than a
		/// face part does.
		/// </summary>
		private const float SPRING_MIN_ENERGY = 0.01f;

		#endregion
		#region PROPERTIES

		public Monster Monster { get; set; }
		public MonsterFacePartDragger.SpringModes SpringMode { get; set; }
		
		private Vector2 Anchor { get; set; }
		private Vector3 AnchorEuler { get; set; }
		private Camera Camera
		{
			get
			{
				mCamera = mCamera ? mCamera : Camera.main;
				return mCamera;
			}
		}
		private MonsterBodyPart Head
		{
			get
			{
				mHead = mHead ? mHead : Monster.Head;
				return mHead;
			}
		}
		private Vector3 HeadAngle { get; set; }
		private Vector3 HeadAngularVelocity { get; set; }
		private bool HeadSpringEnabled { get; set; }
		private float HeadSpringStrength
		{
			get
			{
				return SpringMode == MonsterFacePartDragger.SpringModes.Soft ? SOFT_SPRING_STRENGTH : HEAD_SPRING_STRENGTH;
			}
		}
		private Vector2 HeadPosition { get; set; }
		/// <summary>
		/// Computed from the distance to Horn1's anchor on first use; a result of zero fails the
		/// greater-than-zero test and is computed again on each access.
		/// </summary>
		private float HeadRadius
		{
			get
			{
				mHeadRadius = mHeadRadius > 0 ? mHeadRadius : CalculateHeadRadius();
				return mHeadRadius;
			}
		}
		private Vector2 HeadVelocity { get; set; }
		private float SpringDamping
		{
			get
			{
				return SpringMode == MonsterFacePartDragger.SpringModes.Soft ? SOFT_SPRING_DAMPING : SPRING_DAMPING;
			}
		}
		private Vector2 TotalForce { get; set; }
		private Vector3 TotalAngularForce { get; set; }

		private Camera mCamera;
		private MonsterBodyPart mHead;
		private float mHeadRadius;
		
		#endregion
		
		#region PUBLIC METHODS

		/// <summary>
		/// Adds force only while the part is Dragging, so a snapped part no longer moves the head.
		/// </summary>
		public void AddForceForDraggedFacePart(MonsterFacePart part)
		{
			if(part.DragState == MonsterFacePart.DragStates.Dragging)
			{
				AddForcesForPart(part, 1f);
			}
		}

		public void AddForceForFacePart(MonsterFacePart part, float scale)
		{
			AddForcesForPart(part, scale);
		}
		
		public void AddForceForTouch(ITouch touch, float strength)
		{
			AddForcesForTouch(touch, strength);
		}

		public void AddAngularForce(Vector3 angularForce)
		{
			TotalAngularForce += angularForce;
			HeadSpringEnabled = true;
		}
		
		/// <summary>
		/// Captures whatever pose the head transform has at call time as the rest pose for this
		/// frame's spring.
		/// </summary>
		public void UpdateAnchor()
		{
			Anchor = (Vector2)Head.Transform.position;
			AnchorEuler = Head.Transform.localEulerAngles;
		}
		
		/// <summary>
		/// With the spring off, the stored pose is reset to the anchor, so the next force starts
		/// from the rest pose.
		/// </summary>
		public void Update()
		{
			if(HeadSpringEnabled)
			{
				AddHeadJointForces();
				ApplyForces();
			}
			else
			{
				HeadAngle = AnchorEuler;
				HeadPosition = Anchor;
			}
		}
		
		#endregion
		
		#region PRIVATE METHODS
		
		/// <summary>
		/// Splits the part's offset from its anchor into a radial part and a sideways part,
		/// measured along and across the line from the head anchor. Near the centre the sideways
		/// push moves the head; toward the radius it twists it instead. Example: at half the
		/// radius, amplitude is 0.5, so each effect gets half.
		/// </summary>
		private void AddForcesForPart(MonsterFacePart part, float scale)
		{
			Vector2 partVector = (Vector2)part.AnchorPoint - Anchor;
			float partAmplitude = Mathf.Clamp(partVector.magnitude / HeadRadius, 0f, 1f);
			Vector2 partTangent = partVector.normalized;
			// The normal is the radial direction turned 90 degrees about z.
			Vector2 partNormal = (Vector2)(Quaternion.Euler(90f * Vector3.forward) * (Vector3)partTangent);
			Vector2 partVelocity = (Vector2)(part.Transform.position - part.AnchorPoint);
			
			float rotationStrength = scale * 0.05f * Vector2.Dot(partVelocity, partNormal);
			Vector2 tangentForce = (1f - partAmplitude) * rotationStrength * partNormal;
			Vector2 normalForce = scale * 0.05f * Vector2.Dot(partVelocity, partTangent) * partTangent;
			
			// Rad2Deg turns radians into degrees for Euler angles. A part exactly at the anchor
			// gives a zero magnitude and NaN.
			Vector3 twistForce = partAmplitude * (rotationStrength / partVector.magnitude) * Mathf.Rad2Deg * Vector3.forward;
			
			TotalForce += normalForce + tangentForce;
			TotalAngularForce += twistForce;
			HeadSpringEnabled = true;
		}
		/// <summary>
		/// Pushes the head with force strength along the line from the touch toward the head's
		/// bounds centre, split like AddForcesForPart according to the touch's distance from the
		/// anchor.
		/// </summary>
		private void AddForcesForTouch(ITouch touch, float strength)
		{
			Vector3 worldPosition = Camera.ScreenToWorldPoint(touch.Position);
			Vector2 toPartVector = (Vector2)(Head.Bounds.center - worldPosition);
			Vector2 partForce = strength * toPartVector.normalized;
			
			Vector2 partVector = (Vector2)worldPosition - Anchor;
			float partAmplitude = Mathf.Clamp(partVector.magnitude / HeadRadius, 0f, 1f);
			Vector2 partTangent = partVector.normalized;
			Vector2 partNormal = (Vector2)(Quaternion.Euler(90f * Vector3.forward) * (Vector3)partTangent);
			float forceOrthogonality = Vector2.Dot(partForce, partNormal);
			
			Vector2 tangentForce = (1f - partAmplitude) * forceOrthogonality * partNormal;
			Vector2 normalForce = Vector2.Dot(partForce, partTangent) * partTangent;
			
			Vector3 twistForce = partAmplitude * (forceOrthogonality / partVector.magnitude) * Mathf.Rad2Deg * Vector3.forward;
			
			TotalForce += normalForce + tangentForce;
			TotalAngularForce += twistForce;
			HeadSpringEnabled = true;
		}
		
		/// <summary>
		/// The restoring force scales with the position offset and with the signed angle between
		/// the head's x axis and the anchor's. Example: a head turned 10 degrees counterclockwise
		/// past the anchor gives a negative cross z, an angle of -10, and a push back toward the
		/// anchor.
		/// </summary>
		private void AddHeadJointForces()
		{
			Vector2 headVector = Anchor - HeadPosition;
			Vector2 headForce = HeadSpringStrength * headVector;
			
			Vector3 anchorNormal = Quaternion.Euler(AnchorEuler) * Vector3.right;
			Vector3 headNormal = Quaternion.Euler(HeadAngle) * Vector3.right;
			
			float cross = Mathf.Sign(Vector3.Dot(Vector3.Cross(headNormal, anchorNormal), Vector3.forward));
			float angle = cross * Vector3.Angle(headNormal, anchorNormal);
			Vector3 headAngularForce = HeadSpringStrength * angle * Vector3.forward;

			TotalForce += headForce;
			TotalAngularForce += headAngularForce;
		}
		
		/// <summary>
		/// Velocities are damped before the new force is added. Position keeps the head's own z,
		/// and the writes are placed between WillAffectTransform and DidAffectTransform.
		/// </summary>
		private void ApplyForces()
		{
			HeadVelocity *= SpringDamping;
			HeadVelocity += TotalForce;
			HeadPosition += HeadVelocity;
			TotalForce = Vector2.zero;
			
			HeadAngularVelocity *= SpringDamping;
			HeadAngularVelocity += TotalAngularForce;
			HeadAngle += HeadAngularVelocity;
			TotalAngularForce = Vector3.zero;
			
			Head.WillAffectTransform();
			Head.Transform.position = (Vector3)HeadPosition + Head.Transform.position.z * Vector3.forward;
			Head.Transform.localEulerAngles = HeadAngle;
			Head.DidAffectTransform();
			
			DisableOnRest();
		}
		
		private void DisableOnRest()
		{
			HeadSpringEnabled = CalculateSpringEnergy() > SPRING_MIN_ENERGY;
		}
		
		private float CalculateHeadRadius()
		{
			MonsterPart leftHorn = Monster.GetPart(Monster.Parts.Horn1);
			return ((Vector2)leftHorn.AnchorPoint - Anchor).magnitude;
		}
		
		private float CalculateSpringEnergy()
		{
			float distance = (HeadPosition - Anchor).magnitude;
			float translational = 0.5f * HeadSpringStrength * distance * distance + HeadVelocity.sqrMagnitude;
			
			// Only the z rotation counts toward angular energy.
			float angle = (HeadAngle - AnchorEuler).z * Mathf.Deg2Rad;
			float angular = 0.5f * HeadSpringStrength * angle * angle + HeadAngularVelocity.z * HeadAngularVelocity.z;
			
			return translational + angular;
		}
		
		#endregion
	}
}
