// Stand-in for Unity's Vector3 (UnityEngine): a 3D point, direction, scale or set of Euler angles.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }

        public static float Distance(Vector3 a, Vector3 b) { return Length(a - b); }

        static float Length(Vector3 v) { return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z); }

        // t is clamped to [0, 1], as Unity does.
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        // Turns the direction of a toward b by the angle between them times t, with the length going linearly from a's to b's.
        // Where there is no angle to turn through (a zero vector, or a and b in line) it is a plain Lerp.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float la = Length(a), lb = Length(b);
            if (la < 1e-6f || lb < 1e-6f) return Lerp(a, b, t);
            Vector3 ua = a * (1f / la), ub = b * (1f / lb);
            double cos = Math.Max(-1.0, Math.Min(1.0, ua.x * ub.x + ua.y * ub.y + ua.z * ub.z));
            double angle = Math.Acos(cos);
            double sin = Math.Sin(angle);
            if (sin < 1e-6) return Lerp(a, b, t);
            float wa = (float)(Math.Sin((1 - t) * angle) / sin), wb = (float)(Math.Sin(t * angle) / sin);
            return (ua * wa + ub * wb) * (la + (lb - la) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }
}
