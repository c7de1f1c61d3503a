// Stand-in for the Unity engine: UnityEngine.Random, one seedable System.Random underneath.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rnd = new System.Random();

		public static void InitState(int seed) { rnd = new System.Random(seed); }

		public static float value { get { return (float)rnd.NextDouble(); } }

		// max exclusive; with max below min the range runs the other way, as in Unity
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive) return rnd.Next(minInclusive, maxExclusive);
			return rnd.Next(maxExclusive + 1, minInclusive + 1);
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}
	}
}
