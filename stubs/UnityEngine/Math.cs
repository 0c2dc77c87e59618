// Stand-in for Unity's Vector3, Quaternion, Color, Rect, Random, Ray, RaycastHit and Physics; the math is System.Numerics'.
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public static float Distance(Vector3 a, Vector3 b) {
			return N.Vector3.Distance(a, b);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static implicit operator N.Vector3(Vector3 v) {
			return new N.Vector3(v.x, v.y, v.z);
		}

		public static implicit operator Vector3(N.Vector3 v) {
			return new Vector3(v.X, v.Y, v.Z);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity { get { return N.Quaternion.Identity; } }

		public static Quaternion Euler(float x, float y, float z) {
			return N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180f, x * MathF.PI / 180f, z * MathF.PI / 180f);
		}

		public static implicit operator N.Quaternion(Quaternion q) {
			return new N.Quaternion(q.x, q.y, q.z, q.w);
		}

		public static implicit operator Quaternion(N.Quaternion q) {
			return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		/// <summary>
		/// NextSingle gives values below 1, unlike Unity's Random.value, which can return 1.
		/// </summary>
		public static float value { get { return generator.NextSingle(); } }
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			N.Vector3 d = N.Vector3.Normalize(ray.direction);
			// Every collider is tested as a sphere of its radius around its object's position, and
			// a ray starting inside still hits, unlike Unity, which uses each collider's shape.
			foreach (Collider c in Engine.All<Collider>()) {
				N.Vector3 o = (N.Vector3)ray.origin - c.transform.position;
				float b = N.Vector3.Dot(o, d);
				float h = b * b - o.LengthSquared() + c.radius * c.radius;
				float t = -b - MathF.Sqrt(h);
				if (h >= 0f && -b + MathF.Sqrt(h) >= 0f && t < nearest) {
					nearest = t;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
