// Stands in for the Unity engine type Random.
namespace UnityEngine
{
	public static class Random
	{
		// A fixed seed, so runs repeat.
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// In [0, 1], both ends included.
		public static float value => rng.Next(0x1000001) / (float)0x1000000;

		public static float Range(float min, float max) => min + value * (max - min);

		// max is excluded; min when they are equal; (max, min] when max is below min.
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max, min) + 1 : min;
	}
}
