// Stand-in for the racing framework: math types (DALTETEC.Math and SBS.Math).
using UnityEngine;

namespace DALTETEC.Math
{
	public static class DALTETECMath
	{
		public static float Pow(float f, float p)
		{
			return (float)System.Math.Pow(f, p);
		}

		public static float Floor(float f)
		{
			return (float)System.Math.Floor(f);
		}
	}

	public struct DALTETECVector3
	{
		public float x, y, z;

		public DALTETECVector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static DALTETECVector3 zero
		{
			get { return new DALTETECVector3(0f, 0f, 0f); }
		}

		public static DALTETECVector3 one
		{
			get { return new DALTETECVector3(1f, 1f, 1f); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public static float Dot(DALTETECVector3 a, DALTETECVector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static DALTETECVector3 operator *(DALTETECVector3 v, float f)
		{
			return new DALTETECVector3(v.x * f, v.y * f, v.z * f);
		}

		public static implicit operator Vector3(DALTETECVector3 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}

		public static implicit operator DALTETECVector3(Vector3 v)
		{
			return new DALTETECVector3(v.x, v.y, v.z);
		}
	}

	// Row-major 4x4 matrix; vectors are columns (M * v).
	public struct DALTETECMatrix4x4
	{
		float[] m;

		public DALTETECMatrix4x4(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23, float m30, float m31, float m32, float m33)
		{
			m = new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
		}

		// Translation x rotation x scale.
		public static DALTETECMatrix4x4 TRS(DALTETECVector3 t, Quaternion r, DALTETECVector3 s)
		{
			Vector3 cx = r * Vector3.right * s.x, cy = r * Vector3.up * s.y, cz = r * Vector3.forward * s.z;
			return new DALTETECMatrix4x4(cx.x, cy.x, cz.x, t.x, cx.y, cy.y, cz.y, t.y, cx.z, cy.z, cz.z, t.z, 0f, 0f, 0f, 1f);
		}

		// The inverse of a rotation and scale along orthogonal axes, plus translation.
		public DALTETECMatrix4x4 inverseFast
		{
			get
			{
				float[] r = new float[16];
				for (int c = 0; c < 3; c++)
				{
					float sq = m[c] * m[c] + m[4 + c] * m[4 + c] + m[8 + c] * m[8 + c];
					for (int k = 0; k < 3; k++)
					{
						r[c * 4 + k] = sq > 0f ? m[k * 4 + c] / sq : 0f;
					}
				}
				for (int row = 0; row < 3; row++)
				{
					r[row * 4 + 3] = -(r[row * 4] * m[3] + r[row * 4 + 1] * m[7] + r[row * 4 + 2] * m[11]);
				}
				r[15] = 1f;
				DALTETECMatrix4x4 inv = new DALTETECMatrix4x4();
				inv.m = r;
				return inv;
			}
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m[0] * v.x + m[1] * v.y + m[2] * v.z, m[4] * v.x + m[5] * v.y + m[6] * v.z, m[8] * v.x + m[9] * v.y + m[10] * v.z);
		}

		// This = this * other: other applies first.
		public void Prepend(DALTETECMatrix4x4 other)
		{
			m = Multiply(m, other.m);
		}

		// This = other * this: other applies last.
		public void Append(DALTETECMatrix4x4 other)
		{
			m = Multiply(other.m, m);
		}

		static float[] Multiply(float[] a, float[] b)
		{
			float[] r = new float[16];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					for (int k = 0; k < 4; k++)
					{
						r[i * 4 + j] += a[i * 4 + k] * b[k * 4 + j];
					}
				}
			}
			return r;
		}
	}
}

namespace SBS.Math
{
	public struct SBSVector3
	{
		public float x, y, z;

		public SBSVector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static SBSVector3 up
		{
			get { return new SBSVector3(0f, 1f, 0f); }
		}

		public static implicit operator Vector3(SBSVector3 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}
	}
}
