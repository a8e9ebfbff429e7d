// Stand-in for UnityEngine.Random (Unity 3): the engine's shared random source; setting seed makes runs repeatable.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed = Environment.TickCount;
		static System.Random rng = new System.Random(currentSeed);

		public static int seed { get { return currentSeed; } set { currentSeed = value; rng = new System.Random(value); } }

		// 0..1, both ends included
		public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// min included, max excluded; min when the range is empty
		public static int Range(int min, int max)
		{
			if (min < max) return rng.Next(min, max);
			if (min > max) return min - rng.Next(0, min - max); // (max, min]
			return min;
		}
		// both ends included
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
