// Stands in for the Unity engine (UnityEngine.Random): a seeded generator; Range(int) excludes max, Range(float) includes it.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();
		static int s_Seed;

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Random = new System.Random(value); }
		}

		public static float value { get { return s_Random.Next(0, 16777217) / 16777216f; } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Random.Next(min, max);
		}

	}
}
