// Stand-in for Unity's Quaternion (UnityEngine): a rotation. Euler angles turn about z, then x, then y, as in Unity.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        float x, y, z, w;

        Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion Euler(Vector3 euler)
        {
            double d = Math.PI / 360.0;   // half an angle, in radians, per degree
            Quaternion qx = new Quaternion((float)Math.Sin(euler.x * d), 0f, 0f, (float)Math.Cos(euler.x * d));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(euler.y * d), 0f, (float)Math.Cos(euler.y * d));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(euler.z * d), (float)Math.Cos(euler.z * d));
            return qy * qx * qz;
        }

        // Each angle in [0, 360), read back from the rotation.
        public Vector3 eulerAngles
        {
            get
            {
                double sx = 2.0 * (w * x - y * z);   // sine of the x angle
                double ax, ay, az;
                if (Math.Abs(sx) < 0.999999)
                {
                    ax = Math.Asin(sx);
                    ay = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                    az = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
                }
                else
                {
                    // Looking straight up or down: y and z turn about the same axis, all of it is put on y.
                    ax = Math.PI / 2 * Math.Sign(sx);
                    ay = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
                    az = 0;
                }
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        static float Degrees(double radians)
        {
            double a = radians * 180.0 / Math.PI % 360.0;
            if (a < 0) a += 360.0;
            return a >= 359.9999 || a == 0 ? 0f : (float)a;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // The point turned by the rotation.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }
}
