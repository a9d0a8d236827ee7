// Stand-in for the Unity engine's maths types (UnityEngine.Vector2, Vector3, Quaternion,
// Matrix4x4, Mathf, Random, Color, Bounds): only the members that the game's scripts call,
// written from those callers. Rotations and matrices hand on to System.Numerics.
using Num = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return a * d; }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x.ToString("0.###") + ", " + y.ToString("0.###") + ")"; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp(t, 0, 1); return a + (b - a) * t; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		internal Num.Vector3 num { get { return new Num.Vector3(x, y, z); } }
		internal static Vector3 From(Num.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
		public override string ToString() { return "(" + x.ToString("0.###") + ", " + y.ToString("0.###") + ", " + z.ToString("0.###") + ")"; }
	}

	/// <summary>
	/// Euler angles are degrees, applied Z, then X, then Y, and read back in [0, 360).
	/// </summary>
	public struct Quaternion {
		public float x, y, z, w;
		Quaternion(Num.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
		internal Num.Quaternion num { get { return new Num.Quaternion(x, y, z, w); } }
		public static Quaternion identity { get { return new Quaternion(Num.Quaternion.Identity); } }

		public static Quaternion Euler(float x, float y, float z) {
			// Numerics applies roll (z), then pitch (x), then yaw (y).
			return new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public Vector3 eulerAngles {
			get {
				// Numerics' matrix is the transpose of the column-vector rotation R = Ry Rx Rz.
				var m = Num.Matrix4x4.CreateFromQuaternion(num);
				float ex = Mathf.Asin(Mathf.Clamp(-m.M32, -1, 1)), ey, ez;
				if(System.Math.Abs(m.M32) < 0.9999f) {
					ey = Mathf.Atan2(m.M31, m.M33);
					ez = Mathf.Atan2(m.M12, m.M22);
				} else {
					ey = Mathf.Atan2(-m.M13, m.M11);
					ez = 0;
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
			set { this = Euler(value.x, value.y, value.z); }
		}

		static float Degrees(float radians) {
			float d = radians * Mathf.Rad2Deg % 360;
			return d < 0 ? d + 360 : d + 0;
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
			Num.Vector3 f = Num.Vector3.Normalize(from.num), t = Num.Vector3.Normalize(to.num);
			float dot = Num.Vector3.Dot(f, t);
			if(dot < -0.999999f) {
				// Opposite directions: half a turn about any axis at right angles to from.
				var axis = Num.Vector3.Cross(f, Num.Vector3.UnitX);
				if(axis.LengthSquared() < 1e-6f) axis = Num.Vector3.Cross(f, Num.Vector3.UnitY);
				return new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis), Mathf.PI));
			}
			var c = Num.Vector3.Cross(f, t);
			return new Quaternion(Num.Quaternion.Normalize(new Num.Quaternion(c, 1 + dot)));
		}
	}

	public struct Matrix4x4 {
		// Row-vector form, as System.Numerics keeps it.
		Num.Matrix4x4 m;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			return new Matrix4x4 { m = Num.Matrix4x4.CreateScale(s.num) * Num.Matrix4x4.CreateFromQuaternion(q.num) * Num.Matrix4x4.CreateTranslation(pos.num) };
		}

		public Matrix4x4 inverse {
			get {
				Num.Matrix4x4 inv;
				Num.Matrix4x4.Invert(m, out inv);
				return new Matrix4x4 { m = inv };
			}
		}

		public Vector3 MultiplyVector(Vector3 v) { return Vector3.From(Num.Vector3.TransformNormal(v.num, m)); }
	}

	public static class Mathf {
		public const float PI = (float)System.Math.PI;
		internal const float Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
		// System.Math.Round rounds half to even, as the engine does.
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		internal static float Asin(float f) { return (float)System.Math.Asin(f); }
		internal static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Min(params float[] values) { return System.Linq.Enumerable.Min(values); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		/// <summary>The upper bound is left out; Range(a, a) gives a.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		/// <summary>Both ends can come out.</summary>
		public static float Range(float min, float max) { return min + (max - min) * (random.Next(16777217) / 16777216f); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Bounds {
		public Vector3 center, size;
	}
}
