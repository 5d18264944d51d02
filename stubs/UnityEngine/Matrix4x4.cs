// Stands in for the Unity engine (UnityEngine.Matrix4x4): real affine matrix math (column vectors, as the engine uses),
// as far as the transform matrices the game reads need it.
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		// m[row, column]
		float[,] m_M;

		/// <summary>
		/// Copies of the struct share this array once it is made, so a write through one copy's
		/// indexer shows in the other; Unity's matrix holds sixteen float fields that copy by
		/// value.
		/// </summary>
		float[,] M { get { if (m_M == null) m_M = new float[4, 4]; return m_M; } }

		internal float this[int row, int column]
		{
			get { return m_M == null ? 0f : m_M[row, column]; }
			set { M[row, column] = value; }
		}

		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f);
			Vector3 y = q * new Vector3(0f, s.y, 0f);
			Vector3 z = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m[0, 0] = x.x; m[1, 0] = x.y; m[2, 0] = x.z;
			m[0, 1] = y.x; m[1, 1] = y.y; m[2, 1] = y.z;
			m[0, 2] = z.x; m[1, 2] = z.y; m[2, 2] = z.z;
			m[0, 3] = pos.x; m[1, 3] = pos.y; m[2, 3] = pos.z;
			m[3, 3] = 1f;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					float s = 0f;
					for (int k = 0; k < 4; k++) s += lhs[row, k] * rhs[k, col];
					r[row, col] = s;
				}
			}
			return r;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z + this[0, 3],
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z + this[1, 3],
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z + this[2, 3]);
		}

		// Gauss-Jordan elimination; a singular matrix (a zero scale) gives the zero matrix, as the engine does.
		internal Matrix4x4 inverse
		{
			get
			{
				float[,] w = new float[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++) w[r, c] = this[r, c];
					w[r, 4 + r] = 1f;
				}
				for (int col = 0; col < 4; col++)
				{
					int pivot = col;
					for (int r = col + 1; r < 4; r++) if (Math.Abs(w[r, col]) > Math.Abs(w[pivot, col])) pivot = r;
					if (Math.Abs(w[pivot, col]) < 1E-12f) return new Matrix4x4();
					if (pivot != col) for (int c = 0; c < 8; c++) { float t = w[col, c]; w[col, c] = w[pivot, c]; w[pivot, c] = t; }
					float d = w[col, col];
					for (int c = 0; c < 8; c++) w[col, c] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == col) continue;
						float f = w[r, col];
						if (f == 0f) continue;
						for (int c = 0; c < 8; c++) w[r, c] -= f * w[col, c];
					}
				}
				Matrix4x4 res = new Matrix4x4();
				for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) res[r, c] = w[r, 4 + c];
				return res;
			}
		}
	}
}
