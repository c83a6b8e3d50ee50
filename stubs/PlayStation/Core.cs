// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): the math types of
// Sce.PlayStation.Core that the game calls, written from its call sites.
using System;

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector2i
	{
		public int X;
		public int Y;

		public Vector2i(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

	public struct Matrix4
	{
		/// <summary>
		/// Copies of this struct share one array, unlike the runtime's Matrix4, whose elements are
		/// value fields.
		/// </summary>
		public float[] M;

		public Matrix4(float m00, float m01, float m02, float m03,
		               float m10, float m11, float m12, float m13,
		               float m20, float m21, float m22, float m23,
		               float m30, float m31, float m32, float m33)
		{
			M = new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
		}
	}

	public static class FMath
	{
		public const float DegToRad = (float)(Math.PI / 180.0);

		public static float Sin(float x)
		{
			return (float)Math.Sin(x);
		}

		public static float Cos(float x)
		{
			return (float)Math.Cos(x);
		}

		public static float Min(float a, float b)
		{
			return Math.Min(a, b);
		}
	}
}
