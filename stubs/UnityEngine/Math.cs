// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Color, Color32):
// a plain headless replacement written for this project, not Unity's own code.
using System;
using Num = System.Numerics;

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

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        /// <summary>
        /// Unlike the engine's Vector3.Lerp, t is not clamped, so t = 2 from (0,0,0) to (1,0,0)
        /// gives (2,0,0).
        /// </summary>
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        /// <summary>
        /// Trailing zeros are dropped, so (1, 2.5, 0) prints as "(1, 2.5, 0)" rather than the
        /// engine's fixed two decimals, "(1.00, 2.50, 0.00)".
        /// </summary>
        public override string ToString()
        {
            return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        Quaternion(Num.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        Num.Quaternion num => new Num.Quaternion(x, y, z, w);

        public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

        // The engine turns about Z first, then X, then Y: the same product as yaw-pitch-roll.
        public static Quaternion Euler(float x, float y, float z)
        {
            const float rad = (float)(Math.PI / 180);
            return new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                const double deg = 180 / Math.PI;
                double sx = Math.Clamp(2 * (w * x - y * z), -1, 1);
                double ex = Math.Asin(sx) * deg;
                double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * deg;
                double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * deg;
                return new Vector3(wrap(ex), wrap(ey), wrap(ez));
            }
        }

        static float wrap(double a)
        {
            a %= 360;
            if (a < 0)
            {
                a += 360;
            }
            // Angles are rounded to four decimals, which the engine does not do. Float noise such
            // as 359.99999 rounds to 360, and the final % 360 turns that into 0.
            return (float)Math.Round(a, 4) % 360;
        }

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(Num.Quaternion.Inverse(q.num));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(Num.Quaternion.Concatenate(b.num, a.num));

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Num.Vector3 r = Num.Vector3.Transform(new Num.Vector3(v.x, v.y, v.z), q.num);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);

        public override string ToString()
        {
            return "RGBA(" + r.ToString("0.###") + ", " + g.ToString("0.###") + ", " + b.ToString("0.###") + ", " + a.ToString("0.###") + ")";
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color32(lerp(a.r, b.r, t), lerp(a.g, b.g, t), lerp(a.b, b.b, t), lerp(a.a, b.a, t));
        }

        static byte lerp(byte a, byte b, float t) => (byte)(a + (b - a) * t);

        static byte toByte(float v) => (byte)Math.Round(Math.Clamp(v, 0, 1) * 255);

        public static implicit operator Color32(Color c) => new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public override string ToString()
        {
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }
}
