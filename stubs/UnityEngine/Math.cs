// Stands in for Unity's vectors, rotations and colours (not Unity); rotations hand on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public record struct Vector2(float x, float y);

    /// <summary>
    /// == compares exactly in this stub, as record structs do; Unity's Vector3 == counts vectors
    /// less than 1e-5 apart as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static readonly Vector3 zero = default, up = new Vector3(0, 1, 0);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        // Turns a's direction toward b's and scales its length toward b's, both by t.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float la = a.magnitude, lb = b.magnitude;
            if (la * lb == 0)
            {
                return a + (b - a) * t;
            }
            Vector3 na = a * (1 / la), nb = b * (1 / lb);
            float dot = Math.Clamp(na.x * nb.x + na.y * nb.y + na.z * nb.z, -1, 1), angle = MathF.Acos(dot) * t;
            Vector3 side = nb - na * dot;
            float s = side.magnitude;
            Vector3 dir = s < 1e-6f ? na : na * MathF.Cos(angle) + side * (MathF.Sin(angle) / s);
            return dir * (la + (lb - la) * t);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1);

    /// <summary>
    /// == compares the four numbers exactly here; Unity's Quaternion == counts nearly equal
    /// rotations as equal.
    /// </summary>
    public record struct Quaternion(float x, float y, float z, float w)
    {
        const float Deg = MathF.PI / 180;
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

        static N.Quaternion Q(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);
        static Quaternion U(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        // Turns about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z) => U(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion Inverse(Quaternion q) => U(N.Quaternion.Inverse(Q(q)));
        internal Quaternion normalized => U(N.Quaternion.Normalize(Q(this)));

        public static Quaternion operator *(Quaternion a, Quaternion b) => U(Q(a) * Q(b));

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), Q(q));
            return new Vector3(r.X, r.Y, r.Z);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            N.Vector3 f = N.Vector3.Normalize(new N.Vector3(forward.x, forward.y, forward.z));
            N.Vector3 r = N.Vector3.Normalize(N.Vector3.Cross(new N.Vector3(up.x, up.y, up.z), f));
            N.Vector3 u = N.Vector3.Cross(f, r);
            return U(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        // The angles of Euler(x, y, z) that give this rotation, each in 0..360.
        public Vector3 eulerAngles
        {
            get
            {
                float ex = MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
                float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }

        static float Wrap(float radians) => (radians / Deg % 360 + 360) % 360;
    }
}
