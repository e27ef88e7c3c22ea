// Stand-in for the engine's math types (not the engine): vectors, rotations, colours and random
// numbers, with the engine's left-handed conventions (y up, z forward).
namespace UnityEngine
{
    using System;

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

        public static Vector3 up => new Vector3(0, 1, 0);

        public float magnitude => (float)Math.Sqrt(Dot(this, this));

        public Vector3 normalized => this.magnitude > 1e-5f ? this / this.magnitude : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        /// <summary>Turns current toward target by at most maxRadiansDelta, and its length by at most maxMagnitudeDelta.</summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float length = current.magnitude + Mathf.Clamp(target.magnitude - current.magnitude, -maxMagnitudeDelta, maxMagnitudeDelta);
            var from = current.normalized;
            var to = target.normalized;
            float angle = (float)Math.Acos(Mathf.Clamp(Dot(from, to), -1f, 1f));
            if (angle <= maxRadiansDelta)
            {
                return to * length;
            }

            var axis = Quaternion.AxisBetween(from, to);
            return Quaternion.AngleAxis(maxRadiansDelta * 180f / (float)Math.PI, axis) * from * length;
        }

        public override string ToString() => $"({this.x:F1}, {this.y:F1}, {this.z:F1})";
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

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

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            var half = degrees * (float)Math.PI / 360f;
            var n = axis.normalized * (float)Math.Sin(half);
            return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(half));
        }

        /// <summary>Turns about z, then x, then y, as the engine does.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            var from = fromDirection.normalized;
            var to = toDirection.normalized;
            float angle = (float)Math.Acos(Mathf.Clamp(Vector3.Dot(from, to), -1f, 1f));
            return AngleAxis(angle * 180f / (float)Math.PI, AxisBetween(from, to));
        }

        /// <summary>The axis that turns from toward to; for opposite directions, one across from.</summary>
        internal static Vector3 AxisBetween(Vector3 from, Vector3 to)
        {
            var axis = Vector3.Cross(from, to);
            if (axis.magnitude < 1e-5f)
            {
                axis = Vector3.Cross(from, new Vector3(0, 0, 1));
            }

            if (axis.magnitude < 1e-5f)
            {
                axis = Vector3.Cross(from, Vector3.up);
            }

            return axis.normalized;
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var fz = forward.normalized;
            var rx = Vector3.Cross(upwards, fz).normalized;
            if (rx.magnitude < 1e-5f)
            {
                // A zero forward also ends here and gives a quarter turn about the negative x
                // axis, whereas Unity returns the identity rotation.
                return FromToRotation(new Vector3(0, 0, 1), fz);
            }

            var uy = Vector3.Cross(fz, rx);
            float trace = rx.x + uy.y + fz.z;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((uy.z - fz.y) / s, (fz.x - rx.z) / s, (rx.y - uy.x) / s, s / 4);
            }

            if (rx.x > uy.y && rx.x > fz.z)
            {
                float s = (float)Math.Sqrt(1 + rx.x - uy.y - fz.z) * 2;
                return new Quaternion(s / 4, (uy.x + rx.y) / s, (fz.x + rx.z) / s, (uy.z - fz.y) / s);
            }

            if (uy.y > fz.z)
            {
                float s = (float)Math.Sqrt(1 + uy.y - rx.x - fz.z) * 2;
                return new Quaternion((uy.x + rx.y) / s, s / 4, (fz.y + uy.z) / s, (fz.x - rx.z) / s);
            }

            float t = (float)Math.Sqrt(1 + fz.z - rx.x - uy.y) * 2;
            return new Quaternion((fz.x + rx.z) / t, (fz.y + uy.z) / t, t / 4, (rx.y - uy.x) / t);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        public static Color white => new Color(1, 1, 1);

        /// <summary>
        /// Alpha is not interpolated: the result's alpha is always 1, while Unity's Color.Lerp also
        /// blends alpha.
        /// </summary>
        public static Color Lerp(Color a, Color b, float t) =>
            new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t));

        public override string ToString() => $"({this.r:F2}, {this.g:F2}, {this.b:F2})";
    }

    public static class Random
    {
        /// <summary>
        /// NextDouble stays below 1, so the float Range reaches max only through rounding, while
        /// Unity's float Random.Range includes max.
        /// </summary>
        private static readonly System.Random Rng = new System.Random();

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => max > min ? Rng.Next(min, max) : min;

        /// <summary>Between min and max.</summary>
        public static float Range(float min, float max) => min + (float)Rng.NextDouble() * (max - min);
    }
}
