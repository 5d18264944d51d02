/*
 * Gives the simulator double-precision math: most members pass straight to System.Math, while Min,
 * Max and Clamp compare by hand.
 */
using System;

namespace UnityEngine
{
	/// <summary>
	/// Math on doubles for the simulator, the double-precision counterpart of Mathf.
	/// </summary>
	public static class Mathd
	{
		public const double PI = Math.PI;
		public const double Deg2Rad = Math.PI / 180d;
		public const double Rad2Deg = 180d / Math.PI;

		public static double Abs(double d) { return Math.Abs(d); }
		/// <summary>
		/// Math.Abs throws OverflowException for int.MinValue, because its positive value does not
		/// fit in an int.
		/// </summary>
		public static int Abs(int i) { return Math.Abs(i); }
		public static double Sqrt(double d) { return Math.Sqrt(d); }
		public static double Sin(double d) { return Math.Sin(d); }
		public static double Cos(double d) { return Math.Cos(d); }
		public static double Atan(double d) { return Math.Atan(d); }
		public static double Atan2(double y, double x) { return Math.Atan2(y, x); }
		public static double Acos(double d) { return Math.Acos(d); }
		public static double Ceil(double d) { return Math.Ceiling(d); }
		public static double Floor(double d) { return Math.Floor(d); }
		/// <summary>
		/// This is a plain comparison: with a NaN argument, a &lt; b is false, so b is returned,
		/// where Math.Min would give NaN.
		/// </summary>
		public static double Min(double a, double b) { return a < b ? a : b; }
		public static double Max(double a, double b) { return a > b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		/// <summary>Rounds to the nearest whole number; a half goes to the even one, as Math.Round does.</summary>
		public static double Round(double d)
		{
			return Math.Round(d);
		}

		public static double Round(double d, int digits)
		{
			// digits must be 0 to 15 or Math.Round throws; halves still go to the even digit, so
			// Round(0.125, 2) gives 0.12.
			return Math.Round(d, digits);
		}

		public static double Clamp(double value, double min, double max)
		{
			// min is tested first, so when min exceeds max a low value gives min: Clamp(0, 5, 3)
			// returns 5.
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}
	}
}
