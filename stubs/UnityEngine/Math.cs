// Stand-in for the engine's math types (UnityEngine): Vector2, Vector3, Vector4, Quaternion,
// Color, Rect, Mathf, Random and LayerMask. Only the members the game's scripts call, written from
// the math: angles in degrees, a left-handed frame with x right, y up and z forward.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }

		public static float Magnitude(Vector3 v) { return (float)Math.Sqrt(v.sqrMagnitude); }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>From a to b; t is clamped to 0..1.</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>Equal when they are closer than 1e-5 (squared distance below 1e-10).</summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		/// <summary>"(x, y, z)" with one decimal each.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>x and z are never read, so they are not kept.</summary>
	public struct Vector4
	{
		public float y;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.y = y;
			this.w = w;
		}
	}

	/// <summary>
	/// A rotation as a unit quaternion (x, y, z vector part, w scalar part).
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>
		/// Rotation by z degrees about the z axis, then x about the x axis, then y about the y axis
		/// (all about the fixed axes): the product Ry * Rx * Rz.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);
		}

		static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		/// <summary>
		/// The x, y, z angles in degrees (each 0..360) that Euler turns back into this rotation.
		/// Read from the rotation matrix of Ry * Rx * Rz, whose elements are
		/// m12 = -sin x, m02 = sin y cos x, m22 = cos y cos x, m10 = cos x sin z, m11 = cos x cos z.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double m00 = 1 - 2 * (y * y + z * z);
				double m02 = 2 * (x * z + w * y);
				double m10 = 2 * (x * y + w * z);
				double m11 = 1 - 2 * (x * x + z * z);
				double m12 = 2 * (y * z - w * x);
				double m20 = 2 * (x * z - w * y);
				double m22 = 1 - 2 * (x * x + y * y);
				double sx = Math.Max(-1.0, Math.Min(1.0, -m12));
				double ex = Math.Asin(sx);
				double ey, ez;
				if (Math.Abs(sx) < 0.9999999)
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: z and y turn about the same axis, so z is taken
					// as 0 and the whole turn goes to y (m00 = cos y, m20 = -sin y).
					ey = Math.Atan2(-m20, m00);
					ez = 0;
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(double radians)
		{
			float d = (float)(radians * (180.0 / Math.PI)) % 360f;
			if (d < 0f) d += 360f;
			if (d >= 360f) d -= 360f;
			return d;
		}

		/// <summary>The rotation b followed by a.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>The point v rotated: v + 2w(u x v) + 2u x (u x v), u the vector part.</summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		/// <summary>Straight-line blend along the shorter way, normalised; t is clamped to 0..1.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			Quaternion r = new Quaternion(
				a.x + (sign * b.x - a.x) * t,
				a.y + (sign * b.y - a.y) * t,
				a.z + (sign * b.z - a.z) * t,
				a.w + (sign * b.w - a.w) * t);
			return Normalize(r);
		}

		/// <summary>Blend at constant angular speed along the shorter way; t is clamped to 0..1.</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double cos = Dot(a, b);
			float sign = 1f;
			if (cos < 0)
			{
				cos = -cos;
				sign = -1f;
			}
			// Nearly the same rotation: the straight blend is as good and avoids dividing by ~0.
			if (cos > 0.9995) return Lerp(a, new Quaternion(sign * b.x, sign * b.y, sign * b.z, sign * b.w), t);
			double angle = Math.Acos(cos);
			double sin = Math.Sin(angle);
			float wa = (float)(Math.Sin((1 - t) * angle) / sin);
			float wb = sign * (float)(Math.Sin(t * angle) / sin);
			return Normalize(new Quaternion(
				wa * a.x + wb * b.x,
				wa * a.y + wb * b.y,
				wa * a.z + wb * b.z,
				wa * a.w + wb * b.w));
		}

		static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		static Quaternion Normalize(Quaternion q)
		{
			float length = (float)Math.Sqrt(Dot(q, q));
			if (length < 1e-10f) return identity;
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		/// <summary>"(x, y, z, w)" with one decimal each.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}

	/// <summary>A colour with red, green, blue and alpha in 0..1.</summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
	}

	/// <summary>A rectangle from its left, top, width and height.</summary>
	public struct Rect
	{
		float m_x;
		float m_y;
		float m_width;
		float m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public static float Abs(float f) { return Math.Abs(f); }

		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		public static float Tan(float f) { return (float)Math.Tan(f); }

		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		/// <summary>From a to b; t is clamped to 0..1.</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>Nearest whole number; halves go to the even one.</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }

		/// <summary>
		/// Moves current towards target as a critically damped spring over this frame's
		/// Time.deltaTime, keeping its speed in currentVelocity; smoothTime is roughly the time
		/// to get there. Never passes the target.
		/// </summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float deltaTime = Time.deltaTime;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			// A close fit of exp(-k) for the spring's decay over the step.
			float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float result = target + (change + temp) * decay;
			if ((target - current > 0f) == (result > target))
			{
				result = target;
				currentVelocity = 0f;
			}
			return result;
		}
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}

		/// <summary>A whole number from min up to but not including max; min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_random.Next(min, max);
		}
	}

	/// <summary>A set of layers as bits of an int.</summary>
	public struct LayerMask
	{
		int m_mask;

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }

		public static implicit operator LayerMask(int mask)
		{
			LayerMask result;
			result.m_mask = mask;
			return result;
		}
	}
}
