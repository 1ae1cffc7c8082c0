// Stand-in for Unity's engine (not Unity's code): vectors, rotations and random numbers, the maths
// handed on to System.Numerics.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x=x;
			this.y=y;
		}

		Vector2 (System.Numerics.Vector2 v) : this(v.X, v.Y) {}

		System.Numerics.Vector2 N { get { return new System.Numerics.Vector2(x, y); } }
		public static Vector2 zero { get { return new Vector2(); } }
		public float magnitude { get { return N.Length(); } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.N+b.N); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.N-b.N); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.N*d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2(a.N/d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x=x;
			this.y=y;
			this.z=z;
		}

		internal Vector3 (System.Numerics.Vector3 v) : this(v.X, v.Y, v.Z) {}

		internal System.Numerics.Vector3 N { get { return new System.Numerics.Vector3(x, y, z); } }
		public static Vector3 zero { get { return new Vector3(); } }
		public float magnitude { get { return N.Length(); } }
		/// <summary>
		/// A zero vector gives NaN components here, unlike Unity, whose normalized returns the zero
		/// vector for very short vectors.
		/// </summary>
		public Vector3 normalized { get { return new Vector3(System.Numerics.Vector3.Normalize(N)); } }

		public static float Distance (Vector3 a, Vector3 b) { return System.Numerics.Vector3.Distance(a.N, b.N); }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.N+b.N); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.N-b.N); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.N*d); }
	}

	public struct Quaternion {
		const float Deg=Mathf.PI/180;
		System.Numerics.Quaternion q;

		Quaternion (System.Numerics.Quaternion q) {
			this.q=q;
		}

		internal static Quaternion identity { get { return new Quaternion(System.Numerics.Quaternion.Identity); } }

		// Rotates about Z, then X, then Y.
		public static Quaternion Euler (Vector3 euler) {
			return new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(euler.y*Deg, euler.x*Deg, euler.z*Deg));
		}

		public Vector3 eulerAngles {
			get {
				Vector3 f=this*new Vector3(0, 0, 1), r=this*new Vector3(1, 0, 0), u=this*new Vector3(0, 1, 0);
				return new Vector3(Angle(Math.Asin(Math.Clamp(-f.y, -1, 1))), Angle(Math.Atan2(f.x, f.z)), Angle(Math.Atan2(r.y, u.y)));
			}
		}

		static float Angle (double radians) {
			return (float)((radians/Deg+360)%360);
		}

		internal static Quaternion Inverse (Quaternion a) { return new Quaternion(System.Numerics.Quaternion.Inverse(a.q)); }
		public static Quaternion operator * (Quaternion a, Quaternion b) { return new Quaternion(a.q*b.q); }
		public static Vector3 operator * (Quaternion a, Vector3 v) { return new Vector3(System.Numerics.Vector3.Transform(v.N, a.q)); }
	}

	public static class Mathf {
		public const float PI=(float)Math.PI;

		public static float Asin (float f) { return (float)Math.Asin(f); }
		/// <summary>
		/// Math.Clamp throws when min exceeds max, unlike Unity's Mathf.Clamp, which does not
		/// throw.
		/// </summary>
		public static float Clamp (float value, float min, float max) { return Math.Clamp(value, min, max); }
	}

	public static class Random {
		static System.Random random=new System.Random();

		public static void InitState (int seed) {
			random=new System.Random(seed);
		}

		// The max is left out.
		public static int Range (int min, int max) {
			return random.Next(min, max);
		}

		// The max is included.
		public static float Range (float min, float max) {
			return min+(max-min)*random.Next(0x1000001)/0x1000000;
		}
	}
}
