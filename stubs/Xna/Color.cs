// Stand-in for the XNA Framework 3.1 (Graphics.Color), written for this project from its callers.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Only these members exist here. XNA's Color also has PackedValue and a long list of named
    /// colours.
    /// </summary>
    public struct Color
    {
        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
            : this()
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public Color(Vector3 vector)
            : this(vector.X, vector.Y, vector.Z)
        {
        }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public byte A { get; set; }

        public static Color Black
        {
            get { return new Color(0, 0, 0, 255); }
        }

        public static Color White
        {
            get { return new Color(255, 255, 255, 255); }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public override string ToString()
        {
            return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}";
        }

        private static byte ToByte(float value)
        {
            return (byte)(Math.Min(1f, Math.Max(0f, value)) * 255f + 0.5f);
        }
    }
}
