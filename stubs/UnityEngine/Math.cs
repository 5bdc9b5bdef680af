// Stand-in for Unity's math types. Plain: rotations are about Z only, as the game is 2D.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y);
        /// <summary>
        /// Only an exact zero length returns the vector unchanged; Unity returns zero for any
        /// length under a small threshold.
        /// </summary>
        public Vector2 normalized => magnitude > 0 ? this / magnitude : this;

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Vector3Int
    {
        public int x, y, z;

        public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct BoundsInt
    {
        public Vector3Int position, size;

        public override string ToString() => $"Position: {position}, Size: {size}";
    }

    public struct Bounds
    {
        /// <summary>
        /// Plain min and max fields, unlike Unity's Bounds, which keeps center and extents and
        /// derives min and max from them.
        /// </summary>
        public Vector3 min, max;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        /// <summary>
        /// The direction is stored as given, unlike Unity, which normalizes it in this constructor.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    /// <summary>A rotation about Z: z = sin(angle / 2), w = cos(angle / 2).</summary>
    public struct Quaternion
    {
        /// <summary>
        /// Only z and w are kept, unlike Unity's x, y, z and w, so no rotation off the Z axis can
        /// be held.
        /// </summary>
        public float z, w;

        public static Quaternion identity => new Quaternion { w = 1 };

        public static Quaternion Euler(Vector3 euler)
        {
            // The x and y angles are ignored, unlike Unity.
            double half = euler.z * Mathf.Deg2Rad / 2;
            return new Quaternion { z = (float)System.Math.Sin(half), w = (float)System.Math.Cos(half) };
        }

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion { z = -rotation.z, w = rotation.w };

        /// <summary>Interpolates along the shorter way and normalizes, as Unity does.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            float sign = a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            float z = a.z + (sign * b.z - a.z) * t, w = a.w + (sign * b.w - a.w) * t;
            float length = (float)System.Math.Sqrt(z * z + w * w);
            return new Quaternion { z = z / length, w = w / length };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { z = a.w * b.z + a.z * b.w, w = a.w * b.w - a.z * b.z };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float cos = q.w * q.w - q.z * q.z, sin = 2 * q.w * q.z;
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(System.Math.PI / 180);
        public const float Rad2Deg = (float)(180 / System.Math.PI);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color green => new Color(0, 1, 0);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float sector = H * 6 % 6, chroma = V * S, x = chroma * (1 - System.Math.Abs(sector % 2 - 1)), m = V - chroma;
            int i = (int)sector;
            float r = i == 0 || i == 5 ? chroma : i == 1 || i == 4 ? x : 0;
            float g = i == 1 || i == 2 ? chroma : i == 0 || i == 3 ? x : 0;
            float b = i == 3 || i == 4 ? chroma : i == 2 || i == 5 ? x : 0;
            return new Color(r + m, g + m, b + m);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
}
