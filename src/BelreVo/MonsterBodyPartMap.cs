/*
 * Holds per-frame keyframe data for a body part as a ScriptableObject asset loaded from Resources.
 * Positions, rotations and scales are indexed by frame number, and frameCount is taken from
 * positions alone.
 */
using UnityEngine;

namespace BelreVo
{
	public class MonsterBodyPartMap : ScriptableObject
	{
		[SerializeField]
		public Vector2[] positions;

		[SerializeField]
		public float[] rotations;

		[SerializeField]
		public Vector2[] scales;
		
		public int frameCount
		{
			get { return positions.Length; }
		}
		
		public Vector2 PositionAt(int frame)
		{
			return PositionAt(frame, Vector2.one);
		}
		
		public Vector2 PositionAt(int frame, Vector2 scale)
		{
			Vector2 position = Vector2.Scale(scale, positions[frame]);
			return position;
		}
		
		public float RotationAt(int frame)
		{
			return RotationAt(frame, 1);
		}
		
		public float RotationAt(int frame, float scale)
		{
			return rotations[frame] * scale;
		}
		
		public Vector2 ScaleAt(int frame)
		{
			return scales[frame];
		}
	}
}
