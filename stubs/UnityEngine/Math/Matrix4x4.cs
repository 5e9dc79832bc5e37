// Stand-in for UnityEngine.Matrix4x4 (Unity engine), not the real thing: the 4x4 matrix math the game computes with.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		[InlineArray(16)]
		struct Elements
		{
			float first;
		}

		// Row-major, element (row, column) at row * 4 + column; all zero by default, as in Unity.
		Elements m;

		// The matrix that scales x, y and z by the vector's components.
		public static Matrix4x4 Scale(Vector3 vector)
		{
			Matrix4x4 result = default;
			result.m[0] = vector.x;
			result.m[5] = vector.y;
			result.m[10] = vector.z;
			result.m[15] = 1f;
			return result;
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 result = default;
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
						sum += lhs.m[row * 4 + k] * rhs.m[k * 4 + column];
					result.m[row * 4 + column] = sum;
				}
			}
			return result;
		}
	}
}
