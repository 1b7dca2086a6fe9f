// Stand-in for the engine: vectors, rotations, colours, rectangles, bounds, curves and Mathf.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float p_x, float p_y)
		{
			x = p_x;
			y = p_y;
		}

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 right => new Vector2(1, 0);

		public static Vector2 operator *(Vector2 p_v, float p_f) => new Vector2(p_v.x * p_f, p_v.y * p_f);

		// Approximate, as in the engine.
		public static bool operator ==(Vector2 p_a, Vector2 p_b) => (p_a.x - p_b.x) * (p_a.x - p_b.x) + (p_a.y - p_b.y) * (p_a.y - p_b.y) < 1e-10f;
		public static bool operator !=(Vector2 p_a, Vector2 p_b) => !(p_a == p_b);

		public static implicit operator Vector2(Vector3 p_v) => new Vector2(p_v.x, p_v.y);
		public static implicit operator Vector3(Vector2 p_v) => new Vector3(p_v.x, p_v.y, 0);

		public static Vector2 Lerp(Vector2 p_a, Vector2 p_b, float p_t)
		{
			p_t = Mathf.Clamp01(p_t);
			return new Vector2(p_a.x + (p_b.x - p_a.x) * p_t, p_a.y + (p_b.y - p_a.y) * p_t);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float p_x, float p_y, float p_z)
		{
			x = p_x;
			y = p_y;
			z = p_z;
		}

		public Vector3(float p_x, float p_y) : this(p_x, p_y, 0)
		{
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
		public static Vector3 operator -(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
		public static Vector3 operator -(Vector3 p_v) => new Vector3(-p_v.x, -p_v.y, -p_v.z);
		public static Vector3 operator *(Vector3 p_v, float p_f) => new Vector3(p_v.x * p_f, p_v.y * p_f, p_v.z * p_f);
		public static Vector3 operator *(float p_f, Vector3 p_v) => p_v * p_f;
		public static Vector3 operator /(Vector3 p_v, float p_f) => new Vector3(p_v.x / p_f, p_v.y / p_f, p_v.z / p_f);

		public static Vector3 Cross(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.y * p_b.z - p_a.z * p_b.y, p_a.z * p_b.x - p_a.x * p_b.z, p_a.x * p_b.y - p_a.y * p_b.x);
		public static float Distance(Vector3 p_a, Vector3 p_b) => (p_a - p_b).magnitude;
		/// <summary>
		/// Internal here, so game scripts cannot call it, while the engine's Vector3.Dot is public.
		/// </summary>
		internal static float Dot(Vector3 p_a, Vector3 p_b) => p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z;
		/// <summary>
		/// Internal here as well, unlike the engine's public Vector3.Scale.
		/// </summary>
		internal static Vector3 Scale(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);

		public static Vector3 Lerp(Vector3 p_a, Vector3 p_b, float p_t)
		{
			return p_a + (p_b - p_a) * Mathf.Clamp01(p_t);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x;
			y = p_y;
			z = p_z;
			w = p_w;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		/// <summary>
		/// Internal here, while the engine's four-float constructor is public.
		/// </summary>
		internal Quaternion(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x;
			y = p_y;
			z = p_z;
			w = p_w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Vector3 operator *(Quaternion p_q, Vector3 p_v)
		{
			Vector3 axis = new Vector3(p_q.x, p_q.y, p_q.z);
			Vector3 t = Vector3.Cross(axis, p_v) * 2;
			return p_v + t * p_q.w + Vector3.Cross(axis, t);
		}

		internal static Quaternion Multiply(Quaternion p_a, Quaternion p_b)
		{
			return new Quaternion(
				p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
				p_a.w * p_b.y - p_a.x * p_b.z + p_a.y * p_b.w + p_a.z * p_b.x,
				p_a.w * p_b.z + p_a.x * p_b.y - p_a.y * p_b.x + p_a.z * p_b.w,
				p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);
		}

		internal static Quaternion Inverse(Quaternion p_q) => new Quaternion(-p_q.x, -p_q.y, -p_q.z, p_q.w);

		public static Quaternion AngleAxis(float p_angle, Vector3 p_axis)
		{
			Vector3 axis = p_axis.normalized * (float)Math.Sin(p_angle * Mathf.Deg2Rad / 2);
			return new Quaternion(axis.x, axis.y, axis.z, (float)Math.Cos(p_angle * Mathf.Deg2Rad / 2));
		}

		// z first, then x, then y, as in the engine.
		public static Quaternion Euler(Vector3 p_euler)
		{
			return Multiply(Multiply(AngleAxis(p_euler.y, Vector3.up), AngleAxis(p_euler.x, Vector3.right)), AngleAxis(p_euler.z, Vector3.forward));
		}

		/// <summary>
		/// For opposite vectors both the cross product and w are zero, so every component is 0
		/// divided by 0 and comes out NaN, while the engine gives a half-turn; a zero-length input
		/// gives NaN the same way.
		/// </summary>
		public static Quaternion FromToRotation(Vector3 p_from, Vector3 p_to)
		{
			Vector3 axis = Vector3.Cross(p_from, p_to);
			float w = p_from.magnitude * p_to.magnitude + Vector3.Dot(p_from, p_to);
			float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z + w * w);
			return new Quaternion(axis.x / length, axis.y / length, axis.z / length, w / length);
		}

		public Vector3 eulerAngles
		{
			get
			{
				float ex = (float)Math.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1));
				float ey = (float)Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				float ez = (float)Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float p_radians)
		{
			return (p_radians / Mathf.Deg2Rad % 360 + 360) % 360;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float p_r, float p_g, float p_b, float p_a)
		{
			r = p_r;
			g = p_g;
			b = p_b;
			a = p_a;
		}

		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float p_x, float p_y, float p_width, float p_height)
		{
			x = p_x;
			y = p_y;
			width = p_width;
			height = p_height;
		}

		public Vector2 size => new Vector2(width, height);
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 p_center, Vector3 p_size)
		{
			center = p_center;
			size = p_size;
		}
	}

	// Only straight curves are made here (Linear); an empty curve evaluates to 0.
	[Serializable]
	public class AnimationCurve
	{
		float _timeStart, _valueStart, _timeEnd, _valueEnd;

		public static AnimationCurve Linear(float p_timeStart, float p_valueStart, float p_timeEnd, float p_valueEnd)
		{
			return new AnimationCurve { _timeStart = p_timeStart, _valueStart = p_valueStart, _timeEnd = p_timeEnd, _valueEnd = p_valueEnd };
		}

		public float Evaluate(float p_time)
		{
			return _timeEnd == _timeStart ? _valueStart : Mathf.Lerp(_valueStart, _valueEnd, (p_time - _timeStart) / (_timeEnd - _timeStart));
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;

		public static float Abs(float p_f) => Math.Abs(p_f);
		public static float Sin(float p_f) => (float)Math.Sin(p_f);
		public static float Cos(float p_f) => (float)Math.Cos(p_f);
		public static float Pow(float p_f, float p_p) => (float)Math.Pow(p_f, p_p);
		public static float Sign(float p_f) => p_f >= 0 ? 1 : -1;
		public static float Min(float p_a, float p_b) => p_a < p_b ? p_a : p_b;
		public static float Max(float p_a, float p_b) => p_a > p_b ? p_a : p_b;
		public static float Clamp(float p_value, float p_min, float p_max) => p_value < p_min ? p_min : p_value > p_max ? p_max : p_value;
		public static int Clamp(int p_value, int p_min, int p_max) => p_value < p_min ? p_min : p_value > p_max ? p_max : p_value;
		public static float Clamp01(float p_value) => Clamp(p_value, 0, 1);
		public static float Lerp(float p_a, float p_b, float p_t) => p_a + (p_b - p_a) * Clamp01(p_t);
	}
}
