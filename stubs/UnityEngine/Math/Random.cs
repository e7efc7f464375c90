// Stand-in for UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random _random = new System.Random();

		// Max exclusive (max <= min gives min, as in Unity).
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return _random.Next(min, max);
		}

		// Max inclusive.
		public static float Range(float min, float max)
		{
			return min + (float)(_random.NextDouble() * (max - min));
		}
	}
}
