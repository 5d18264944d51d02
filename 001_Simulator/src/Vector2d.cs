/*
 * Double-precision 2D arithmetic: each operator builds a new value, Distance subtracts and takes
 * the length, and unityVector2 narrows x and y to floats for the engine.
 */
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

		/// <summary>The engine's single-precision vector of the same x and y.</summary>
		public Vector2 unityVector2 { get { return new Vector2((float)x, (float)y); } }

		public static double Distance(Vector2d a, Vector2d b)
		{
			// Worked case: Distance((0,0), (3,4)) takes the length of (-3,-4), which is 5.
			return (a - b).magnitude;
		}

		public static Vector2d operator +(Vector2d a, Vector2d b) { return new Vector2d(a.x + b.x, a.y + b.y); }
		public static Vector2d operator -(Vector2d a, Vector2d b) { return new Vector2d(a.x - b.x, a.y - b.y); }
		public static Vector2d operator *(Vector2d a, double d) { return new Vector2d(a.x * d, a.y * d); }
		public static Vector2d operator /(Vector2d a, double d) { return new Vector2d(a.x / d, a.y / d); }

		/// <summary>
		/// Approximate test: equal when the squared difference is below Vector3d.kEpsilon squared,
		/// i.e. when the points lie less than 1E-09 apart, so (0,0) == (5E-10,0) holds.
		/// </summary>
		public static bool operator ==(Vector2d lhs, Vector2d rhs)
		{
			return (lhs - rhs).sqrMagnitude < Vector3d.kEpsilon * Vector3d.kEpsilon;
		}

		public static bool operator !=(Vector2d lhs, Vector2d rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Exact test, unlike ==: each component must be equal, so (0,0) and (5E-10,0) are not
		/// Equals even though == holds; GetHashCode hashes the same exact values, so both agree for
		/// dictionary keys.
		/// </summary>
		public override bool Equals(object other)
		{
			if (!(other is Vector2d)) return false;
			Vector2d v = (Vector2d)other;
			return x.Equals(v.x) && y.Equals(v.y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
