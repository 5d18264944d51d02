/*
 * Double-precision 3D arithmetic: static members build and combine values, the instance Set and
 * Normalize change the vector in place, and unityVector3 or the explicit casts cross to and from
 * the engine's float Vector3. kEpsilon is the single tolerance behind == here and in Vector2d, and
 * behind refusing to normalize a near-zero vector.
 */
using System;

namespace UnityEngine
{
	/// <summary>
	/// The simulator's double-precision 3D vector, so that every peer computes the same positions.
	/// </summary>
	[Serializable]
	public struct Vector3d
	{
		/// <summary>
		/// Used both as a distance (== treats points closer than this as equal) and as the smallest
		/// length Normalize will divide by.
		/// </summary>
		public const double kEpsilon = 1E-09;

		public double x;
		public double y;
		public double z;

		public Vector3d(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// For 2D input; z is set to 0, so (3,4) becomes (3,4,0).
		/// </summary>
		public Vector3d(double x, double y)
		{
			this.x = x;
			this.y = y;
			this.z = 0d;
		}

		/// <summary>
		/// Widening from float: each component becomes the double nearest the float value, so no
		/// precision is gained.
		/// </summary>
		public Vector3d(Vector3 v)
		{
			this.x = (double)v.x;
			this.y = (double)v.y;
			this.z = (double)v.z;
		}

		public static Vector3d zero { get { return new Vector3d(0d, 0d, 0d); } }
		public static Vector3d one { get { return new Vector3d(1d, 1d, 1d); } }
		public static Vector3d up { get { return new Vector3d(0d, 1d, 0d); } }
		public static Vector3d down { get { return new Vector3d(0d, -1d, 0d); } }
		public static Vector3d forward { get { return new Vector3d(0d, 0d, 1d); } }
		public static Vector3d back { get { return new Vector3d(0d, 0d, -1d); } }
		public static Vector3d right { get { return new Vector3d(1d, 0d, 0d); } }
		public static Vector3d left { get { return new Vector3d(-1d, 0d, 0d); } }

		public double magnitude { get { return Math.Sqrt(x * x + y * y + z * z); } }
		public double sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3d normalized { get { return Vector3d.Normalize(this); } }

		/// <summary>The same position in the engine's single precision.</summary>
		public Vector3 unityVector3 { get { return new Vector3((float)x, (float)y, (float)z); } }

		public static Vector3d Convert(Vector3 v)
		{
			return new Vector3d(v);
		}

		public void Set(double newX, double newY, double newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public void Normalize()
		{
			// Assigning to this replaces the whole struct in place; a near-zero vector becomes
			// zero.
			this = Vector3d.Normalize(this);
		}

		public static Vector3d Normalize(Vector3d value)
		{
			// Worked case: (3,4,0) has magnitude 5 and becomes (0.6,0.8,0); a magnitude of 1E-09
			// or less returns zero instead of dividing by a near-zero length.
			double num = value.magnitude;
			if (num > kEpsilon)
			{
				return value / num;
			}
			return Vector3d.zero;
		}

		public static double Dot(Vector3d lhs, Vector3d rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		}

		public static Vector3d Cross(Vector3d lhs, Vector3d rhs)
		{
			// Right-handed component formula: Cross(right, up) gives (0·0−0·1, 0·0−1·0, 1·1−0·0) =
			// (0,0,1), which is forward.
			return new Vector3d(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static double Distance(Vector3d a, Vector3d b)
		{
			return (a - b).magnitude;
		}

		/// <summary>The angle between two directions, in degrees (0 to 180).</summary>
		public static double Angle(Vector3d from, Vector3d to)
		{
			// Rounding can push the dot product of two unit vectors slightly past ±1, where Acos
			// would give NaN, hence the clamp; a zero vector normalizes to zero, gives dot 0 and
			// so an angle of 90. Worked case: right and up give dot 0, Acos gives π/2, so 90
			// degrees.
			double d = Vector3d.Dot(from.normalized, to.normalized);
			if (d < -1d) d = -1d;
			if (d > 1d) d = 1d;
			return Math.Acos(d) * Mathd.Rad2Deg;
		}

		public static Vector3d Lerp(Vector3d from, Vector3d to, double t)
		{
			// t is clamped to [0,1], so the result never overshoots: from (0,0,0) to (10,0,0)
			// gives (2.5,0,0) at t 0.25 and (10,0,0) at t 1.5.
			if (t < 0d) t = 0d;
			if (t > 1d) t = 1d;
			return new Vector3d(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}

		public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3d operator -(Vector3d a) { return new Vector3d(-a.x, -a.y, -a.z); }
		public static Vector3d operator *(Vector3d a, double d) { return new Vector3d(a.x * d, a.y * d, a.z * d); }
		public static Vector3d operator *(double d, Vector3d a) { return new Vector3d(a.x * d, a.y * d, a.z * d); }
		public static Vector3d operator /(Vector3d a, double d) { return new Vector3d(a.x / d, a.y / d, a.z / d); }

		public static bool operator ==(Vector3d lhs, Vector3d rhs)
		{
			// The bound is 1E-18 on the squared difference, i.e. points less than 1E-09 apart
			// compare equal.
			return (lhs - rhs).sqrMagnitude < 0.0 + kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector3d lhs, Vector3d rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Narrowing: each double is cast to float, which keeps only about seven significant
		/// digits.
		/// </summary>
		public static explicit operator Vector3(Vector3d v)
		{
			return v.unityVector3;
		}

		public static explicit operator Vector3d(Vector3 v)
		{
			return new Vector3d(v);
		}

		public override bool Equals(object other)
		{
			if (!(other is Vector3d)) return false;
			Vector3d v = (Vector3d)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			// Combines the three component hashes with shifts so that permuted components usually
			// hash differently; it uses exact values, matching Equals.
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}
}
