// Stand-in for the Unity engine's Matrix4x4 (UnityEngine): real math, column vectors, m<row><col>.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Fields are named m&lt;row&gt;&lt;col&gt; and used with column vectors. TRS, Perspective and
	/// Ortho build OpenGL-style matrices, MultiplyPoint divides by w from the fourth row, and
	/// inverse is computed in double by cofactor expansion.
	/// </summary>
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public float this[int row, int column]
		{
			get
			{
				switch (row * 4 + column)
				{
					case 0: return m00;
					case 1: return m01;
					case 2: return m02;
					case 3: return m03;
					case 4: return m10;
					case 5: return m11;
					case 6: return m12;
					case 7: return m13;
					case 8: return m20;
					case 9: return m21;
					case 10: return m22;
					case 11: return m23;
					case 12: return m30;
					case 13: return m31;
					case 14: return m32;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (row * 4 + column)
				{
					case 0: m00 = value; break;
					case 1: m01 = value; break;
					case 2: m02 = value; break;
					case 3: m03 = value; break;
					case 4: m10 = value; break;
					case 5: m11 = value; break;
					case 6: m12 = value; break;
					case 7: m13 = value; break;
					case 8: m20 = value; break;
					case 9: m21 = value; break;
					case 10: m22 = value; break;
					case 11: m23 = value; break;
					case 12: m30 = value; break;
					case 13: m31 = value; break;
					case 14: m32 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f);
			Vector3 c1 = q * new Vector3(0f, s.y, 0f);
			Vector3 c2 = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = c0.x, m01 = c1.x, m02 = c2.x, m03 = pos.x,
				m10 = c0.y, m11 = c1.y, m12 = c2.y, m13 = pos.y,
				m20 = c0.z, m21 = c1.z, m22 = c2.z, m23 = pos.z,
				m33 = 1f
			};
		}

		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			float d = zNear - zFar;
			return new Matrix4x4
			{
				m00 = f / aspect,
				m11 = f,
				m22 = (zFar + zNear) / d,
				m23 = 2f * zFar * zNear / d,
				m32 = -1f
			};
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			return new Matrix4x4
			{
				m00 = 2f / (right - left),
				m03 = -(right + left) / (right - left),
				m11 = 2f / (top - bottom),
				m13 = -(top + bottom) / (top - bottom),
				m22 = -2f / (zFar - zNear),
				m23 = -(zFar + zNear) / (zFar - zNear),
				m33 = 1f
			};
		}

		public Matrix4x4 inverse
		{
			get
			{
				double[] m = new double[16];
				double[] r = new double[16];
				for (int i = 0; i < 16; i++)
				{
					m[i] = this[i / 4, i % 4];
				}
				// Cofactor expansion by 2x2 sub-determinants.
				double s0 = m[0] * m[5] - m[4] * m[1];
				double s1 = m[0] * m[6] - m[4] * m[2];
				double s2 = m[0] * m[7] - m[4] * m[3];
				double s3 = m[1] * m[6] - m[5] * m[2];
				double s4 = m[1] * m[7] - m[5] * m[3];
				double s5 = m[2] * m[7] - m[6] * m[3];
				double c5 = m[10] * m[15] - m[14] * m[11];
				double c4 = m[9] * m[15] - m[13] * m[11];
				double c3 = m[9] * m[14] - m[13] * m[10];
				double c2 = m[8] * m[15] - m[12] * m[11];
				double c1 = m[8] * m[14] - m[12] * m[10];
				double c0 = m[8] * m[13] - m[12] * m[9];
				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0.0)
				{
					return new Matrix4x4();
				}
				double k = 1.0 / det;
				r[0] = (m[5] * c5 - m[6] * c4 + m[7] * c3) * k;
				r[1] = (-m[1] * c5 + m[2] * c4 - m[3] * c3) * k;
				r[2] = (m[13] * s5 - m[14] * s4 + m[15] * s3) * k;
				r[3] = (-m[9] * s5 + m[10] * s4 - m[11] * s3) * k;
				r[4] = (-m[4] * c5 + m[6] * c2 - m[7] * c1) * k;
				r[5] = (m[0] * c5 - m[2] * c2 + m[3] * c1) * k;
				r[6] = (-m[12] * s5 + m[14] * s2 - m[15] * s1) * k;
				r[7] = (m[8] * s5 - m[10] * s2 + m[11] * s1) * k;
				r[8] = (m[4] * c4 - m[5] * c2 + m[7] * c0) * k;
				r[9] = (-m[0] * c4 + m[1] * c2 - m[3] * c0) * k;
				r[10] = (m[12] * s4 - m[13] * s2 + m[15] * s0) * k;
				r[11] = (-m[8] * s4 + m[9] * s2 - m[11] * s0) * k;
				r[12] = (-m[4] * c3 + m[5] * c1 - m[6] * c0) * k;
				r[13] = (m[0] * c3 - m[1] * c1 + m[2] * c0) * k;
				r[14] = (-m[12] * s3 + m[13] * s1 - m[14] * s0) * k;
				r[15] = (m[8] * s3 - m[9] * s1 + m[10] * s0) * k;
				Matrix4x4 inv = new Matrix4x4();
				for (int i = 0; i < 16; i++)
				{
					inv[i / 4, i % 4] = (float)r[i];
				}
				return inv;
			}
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			return MultiplyPoint3x4(p) / w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
				}
			}
			return r;
		}
	}
}
