// Stand-in for the XNA Framework 3.1 (maths types), written for this project from its callers:
// real arithmetic in XNA's conventions (row vectors, row-major matrices, right-handed).
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float value)
        {
            X = value;
            Y = value;
        }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(0f); }
        }

        public static Vector2 One
        {
            get { return new Vector2(1f); }
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public static float Distance(Vector2 value1, Vector2 value2)
        {
            return (value1 - value2).Length();
        }

        public static Vector2 Lerp(Vector2 value1, Vector2 value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static Vector2 Transform(Vector2 position, Matrix matrix)
        {
            return new Vector2(position.X * matrix.M11 + position.Y * matrix.M21 + matrix.M41,
                               position.X * matrix.M12 + position.Y * matrix.M22 + matrix.M42);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2 operator -(Vector2 value)
        {
            return new Vector2(-value.X, -value.Y);
        }

        public static Vector2 operator *(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X * b.X, a.Y * b.Y);
        }

        public static Vector2 operator *(Vector2 value, float scale)
        {
            return new Vector2(value.X * scale, value.Y * scale);
        }

        public static Vector2 operator *(float scale, Vector2 value)
        {
            return value * scale;
        }

        public static Vector2 operator /(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X / b.X, a.Y / b.Y);
        }

        public static Vector2 operator /(Vector2 value, float divider)
        {
            return new Vector2(value.X / divider, value.Y / divider);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2 && this == (Vector2)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 7);
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + "}";
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3(float value)
        {
            X = value;
            Y = value;
            Z = value;
        }

        public static Vector3 Zero
        {
            get { return new Vector3(0f); }
        }

        public static Vector3 One
        {
            get { return new Vector3(1f); }
        }

        public static Vector3 Forward
        {
            get { return new Vector3(0f, 0f, -1f); }
        }

        public static Vector3 Backward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public static Vector3 Up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 value)
        {
            return value / value.Length();
        }

        public static float Distance(Vector3 value1, Vector3 value2)
        {
            return (value1 - value2).Length();
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3 Transform(Vector3 position, Matrix m)
        {
            return new Vector3(position.X * m.M11 + position.Y * m.M21 + position.Z * m.M31 + m.M41,
                               position.X * m.M12 + position.Y * m.M22 + position.Z * m.M32 + m.M42,
                               position.X * m.M13 + position.Y * m.M23 + position.Z * m.M33 + m.M43);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 operator -(Vector3 value)
        {
            return new Vector3(-value.X, -value.Y, -value.Z);
        }

        public static Vector3 operator *(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        }

        public static Vector3 operator *(Vector3 value, float scale)
        {
            return new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        }

        public static Vector3 operator *(float scale, Vector3 value)
        {
            return value * scale;
        }

        public static Vector3 operator /(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X / b.X, a.Y / b.Y, a.Z / b.Z);
        }

        public static Vector3 operator /(Vector3 value, float divider)
        {
            return new Vector3(value.X / divider, value.Y / divider, value.Z / divider);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 7) ^ (Z.GetHashCode() << 14);
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Z:" + Z + "}";
        }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        /// <summary>
        /// Private here, while XNA's sixteen-value constructor is public.
        /// </summary>
        private Matrix(float m11, float m12, float m13, float m14,
                       float m21, float m22, float m23, float m24,
                       float m31, float m32, float m33, float m34,
                       float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity
        {
            get { return CreateScale(1f); }
        }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set
            {
                M41 = value.X;
                M42 = value.Y;
                M43 = value.Z;
            }
        }

        public Vector3 Forward
        {
            get { return new Vector3(-M31, -M32, -M33); }
        }

        public static Matrix CreateScale(float scale)
        {
            return CreateScale(new Vector3(scale));
        }

        public static Matrix CreateScale(Vector3 scales)
        {
            return new Matrix(scales.X, 0, 0, 0, 0, scales.Y, 0, 0, 0, 0, scales.Z, 0, 0, 0, 0, 1);
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            Matrix m = Identity;
            m.Translation = position;
            return m;
        }

        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            return new Matrix(c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1);
        }

        // Roll about Z first, then pitch about X, then yaw about Y (row vectors apply left to right).
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float cr = (float)Math.Cos(roll), sr = (float)Math.Sin(roll);
            float cp = (float)Math.Cos(pitch), sp = (float)Math.Sin(pitch);
            Matrix rollZ = new Matrix(cr, sr, 0, 0, -sr, cr, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
            Matrix pitchX = new Matrix(1, 0, 0, 0, 0, cp, sp, 0, 0, -sp, cp, 0, 0, 0, 0, 1);
            return rollZ * pitchX * CreateRotationY(yaw);
        }

        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top,
                                                         float zNearPlane, float zFarPlane)
        {
            return new Matrix(2f / (right - left), 0, 0, 0,
                              0, 2f / (top - bottom), 0, 0,
                              0, 0, 1f / (zNearPlane - zFarPlane), 0,
                              (left + right) / (left - right), (top + bottom) / (bottom - top),
                              zNearPlane / (zNearPlane - zFarPlane), 1);
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio,
                                                          float nearPlaneDistance, float farPlaneDistance)
        {
            // No argument is checked; XNA throws ArgumentOutOfRangeException for a field of view
            // outside 0 to pi, a plane distance not above zero, or a near plane not nearer than
            // the far one.
            float yScale = 1f / (float)Math.Tan(fieldOfView / 2f);
            float depth = nearPlaneDistance - farPlaneDistance;
            return new Matrix(yScale / aspectRatio, 0, 0, 0,
                              0, yScale, 0, 0,
                              0, 0, farPlaneDistance / depth, -1,
                              0, 0, nearPlaneDistance * farPlaneDistance / depth, 0);
        }

        // Gauss-Jordan elimination with partial pivoting, in doubles.
        public static Matrix Invert(Matrix matrix)
        {
            // Rounding to float happens once at the end, so results can differ in the last bits
            // from XNA, which computes in float.
            double[,] a = matrix.ToArray();
            double[,] inv = Identity.ToArray();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                {
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = row;
                    }
                }
                for (int k = 0; k < 4; k++)
                {
                    double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
                    t = inv[col, k]; inv[col, k] = inv[pivot, k]; inv[pivot, k] = t;
                }
                double p = a[col, col];
                for (int k = 0; k < 4; k++)
                {
                    a[col, k] /= p;
                    inv[col, k] /= p;
                }
                for (int row = 0; row < 4; row++)
                {
                    double f = a[row, col];
                    if (row == col || f == 0)
                    {
                        continue;
                    }
                    for (int k = 0; k < 4; k++)
                    {
                        a[row, k] -= f * a[col, k];
                        inv[row, k] -= f * inv[col, k];
                    }
                }
            }
            return FromArray(inv);
        }

        // Scale is the length of each of the first three rows (negated on X for a mirroring
        // matrix); rotation comes from the rows divided by their scale.
        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            translation = Translation;
            Vector3 row1 = new Vector3(M11, M12, M13);
            Vector3 row2 = new Vector3(M21, M22, M23);
            Vector3 row3 = new Vector3(M31, M32, M33);
            scale = new Vector3(row1.Length(), row2.Length(), row3.Length());
            if (Vector3.Dot(Vector3.Cross(row1, row2), row3) < 0)
            {
                scale.X = -scale.X;
            }
            if (scale.X == 0 || scale.Y == 0 || scale.Z == 0)
            {
                rotation = Quaternion.Identity;
                return false;
            }
            row1 /= scale.X;
            row2 /= scale.Y;
            row3 /= scale.Z;
            rotation = Quaternion.CreateFromRotationMatrix(new Matrix(row1.X, row1.Y, row1.Z, 0,
                row2.X, row2.Y, row2.Z, 0, row3.X, row3.Y, row3.Z, 0, 0, 0, 0, 1));
            return true;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            // Sums are kept in doubles and rounded to float once, so products can differ in the
            // last bits from XNA's float arithmetic.
            double[,] x = a.ToArray(), y = b.ToArray(), r = new double[4, 4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[i, j] += x[i, k] * y[k, j];
                    }
                }
            }
            return FromArray(r);
        }

        private double[,] ToArray()
        {
            return new double[,]
            {
                { M11, M12, M13, M14 }, { M21, M22, M23, M24 }, { M31, M32, M33, M34 }, { M41, M42, M43, M44 }
            };
        }

        private static Matrix FromArray(double[,] a)
        {
            return new Matrix((float)a[0, 0], (float)a[0, 1], (float)a[0, 2], (float)a[0, 3],
                              (float)a[1, 0], (float)a[1, 1], (float)a[1, 2], (float)a[1, 3],
                              (float)a[2, 0], (float)a[2, 1], (float)a[2, 2], (float)a[2, 3],
                              (float)a[3, 0], (float)a[3, 1], (float)a[3, 2], (float)a[3, 3]);
        }
    }

    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Quaternion Identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        // Uses the largest of the trace and the diagonal terms to keep the square root well away
        // from zero.
        public static Quaternion CreateFromRotationMatrix(Matrix m)
        {
            float trace = m.M11 + m.M22 + m.M33;
            float s;
            if (trace > 0)
            {
                s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m.M23 - m.M32) / s, (m.M31 - m.M13) / s, (m.M12 - m.M21) / s, s / 4f);
            }
            if (m.M11 >= m.M22 && m.M11 >= m.M33)
            {
                s = (float)Math.Sqrt(1f + m.M11 - m.M22 - m.M33) * 2f;
                return new Quaternion(s / 4f, (m.M12 + m.M21) / s, (m.M13 + m.M31) / s, (m.M23 - m.M32) / s);
            }
            if (m.M22 > m.M33)
            {
                s = (float)Math.Sqrt(1f + m.M22 - m.M11 - m.M33) * 2f;
                return new Quaternion((m.M21 + m.M12) / s, s / 4f, (m.M32 + m.M23) / s, (m.M31 - m.M13) / s);
            }
            s = (float)Math.Sqrt(1f + m.M33 - m.M11 - m.M22) * 2f;
            return new Quaternion((m.M31 + m.M13) / s, (m.M32 + m.M23) / s, s / 4f, (m.M12 - m.M21) / s);
        }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
        public const float PiOver2 = (float)(Math.PI / 2);

        public static float ToRadians(float degrees)
        {
            return degrees * (Pi / 180f);
        }

        public static float ToDegrees(float radians)
        {
            return radians * (180f / Pi);
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Left
        {
            get { return X; }
        }

        public int Right
        {
            get { return X + Width; }
        }

        public int Top
        {
            get { return Y; }
        }

        public int Bottom
        {
            get { return Y + Height; }
        }

        // Strict: rectangles that only touch do not intersect.
        public bool Intersects(Rectangle value)
        {
            return value.Left < Right && Left < value.Right && value.Top < Bottom && Top < value.Bottom;
        }

        public bool Contains(Rectangle value)
        {
            return Left <= value.Left && value.Right <= Right && Top <= value.Top && value.Bottom <= Bottom;
        }

        public bool Contains(int x, int y)
        {
            return Left <= x && x < Right && Top <= y && y < Bottom;
        }

        public static bool operator ==(Rectangle a, Rectangle b)
        {
            return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(Rectangle a, Rectangle b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && this == (Rectangle)obj;
        }

        public override int GetHashCode()
        {
            return X ^ (Y << 8) ^ (Width << 16) ^ (Height << 24);
        }
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        // The radius grows by the largest scale of the matrix's three axes.
        public BoundingSphere Transform(Matrix matrix)
        {
            float scale = Math.Max(new Vector3(matrix.M11, matrix.M12, matrix.M13).Length(),
                          Math.Max(new Vector3(matrix.M21, matrix.M22, matrix.M23).Length(),
                                   new Vector3(matrix.M31, matrix.M32, matrix.M33).Length()));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * scale);
        }
    }
}
