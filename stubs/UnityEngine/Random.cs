// Stand-in for UnityEngine.Random: seeded pseudo-random ranges backed by System.Random.
namespace UnityEngine {
	public static class Random {
		private static System.Random s_Rng = new System.Random();

		public static void InitState(int seed) { s_Rng = new System.Random(seed); }

		// Upper bound excluded; min == max returns min; max < min gives a value in (max, min] like Unity.
		public static int Range(int min, int max) {
			if (min < max) return (int)s_Rng.NextInt64(min, max);
			if (min > max) return (int)s_Rng.NextInt64(max + 1L, min + 1L);
			return min;
		}

		// Both bounds included.
		public static float Range(float min, float max) {
			float t = (float)(s_Rng.Next() / (double)(int.MaxValue - 1));
			return min + (max - min) * t;
		}
	}
}
