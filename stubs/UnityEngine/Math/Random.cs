// Stand-in for the Unity engine: global random numbers, seedable by the host or tests.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		// [0,1] inclusive at both ends, in steps of 2^-24.
		public static float value { get { return s_Random.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Max exclusive; min when equal; a reversed range gives (max, min].
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return s_Random.Next(min, max);
			}
			return min > max ? s_Random.Next(max + 1, min + 1) : min;
		}
	}
}
