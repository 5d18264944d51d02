using System;

namespace UnityEngine
{
	/// <summary>
	/// The simulator's double-precision 2D vector (x and y; the simulator puts a ground position's z in y).
	/// </summary>
	[Serializable]
	public struct Vector2d
	{
		public double x;
		public double y;

		public Vector2d(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2d zero { get { return new Vector2d(0d, 0d); } }

		public double magnitude { get { return Math.Sqrt(x * x + y * y); } }
		public double sqrMagnitude { get { return x * x + y * y; } }

		public static double Distance(Vector2d a, Vector2d b)
		{
			return (a - b).magnitude;
		}

		public static Vector2d operator +(Vector2d a, Vector2d b) { return new Vector2d(a.x + b.x, a.y + b.y); }
		public static Vector2d operator -(Vector2d a, Vector2d b) { return new Vector2d(a.x - b.x, a.y - b.y); }
		public static Vector2d operator *(Vector2d a, double d) { return new Vector2d(a.x * d, a.y * d); }
		public static Vector2d operator /(Vector2d a, double d) { return new Vector2d(a.x / d, a.y / d); }

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
