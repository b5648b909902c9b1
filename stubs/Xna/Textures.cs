// Stand-in for the XNA Framework 3.1 (Texture2D and SpriteFont), written for this project from its
// callers: a texture wraps a System.Drawing bitmap, a sprite font a System.Drawing font.
using System;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum TextureUsage
    {
        None = 0
    }

    public class Texture2D : IDisposable
    {
        // Tinted and scaled copies of the bitmap, the most recently made last.
        private readonly System.Collections.Generic.List<Prepared> prepared = new System.Collections.Generic.List<Prepared>();

        internal class Prepared
        {
            internal Color Tint;
            internal Vector2 Scale;
            internal System.Drawing.Bitmap Bitmap;
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels,
                         TextureUsage usage, SurfaceFormat format)
            : this(graphicsDevice, new System.Drawing.Bitmap(width, height, PixelFormat.Format32bppArgb))
        {
        }

        internal Texture2D(GraphicsDevice graphicsDevice, System.Drawing.Bitmap bitmap)
        {
            GraphicsDevice = graphicsDevice;
            Bitmap = bitmap;
        }

        internal System.Drawing.Bitmap Bitmap { get; private set; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public int Width
        {
            get { return Bitmap.Width; }
        }

        public int Height
        {
            get { return Bitmap.Height; }
        }

        public bool IsDisposed { get; private set; }

        // Row-major, top-left first; T is Color.
        public void GetData<T>(T[] data) where T : struct
        {
            int[] argb = new int[Width * Height];
            BitmapData locked = Lock(ImageLockMode.ReadOnly);
            Marshal.Copy(locked.Scan0, argb, 0, argb.Length);
            Bitmap.UnlockBits(locked);
            Color[] colors = (Color[])(object)data;
            for (int i = 0; i < argb.Length; i++)
            {
                int c = argb[i];
                colors[i] = new Color((byte)(c >> 16), (byte)(c >> 8), (byte)c, (byte)(c >> 24));
            }
        }

        public void SetData<T>(T[] data) where T : struct
        {
            Color[] colors = (Color[])(object)data;
            int[] argb = new int[Width * Height];
            for (int i = 0; i < argb.Length; i++)
            {
                Color c = colors[i];
                argb[i] = (c.A << 24) | (c.R << 16) | (c.G << 8) | c.B;
            }
            BitmapData locked = Lock(ImageLockMode.WriteOnly);
            Marshal.Copy(argb, 0, locked.Scan0, argb.Length);
            Bitmap.UnlockBits(locked);
            DropPrepared();
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Bitmap.Dispose();
                DropPrepared();
                IsDisposed = true;
            }
        }

        // The bitmap with each pixel's RGBA multiplied by the tint, and resized by a positive scale.
        // libgdiplus redoes the colour matrix and the filtering of a resize on every draw, which costs
        // tens of milliseconds for the program's map-sized images, so the last few copies are kept.
        internal Prepared Prepare(Color color, Vector2 scale)
        {
            if (scale.X <= 0 || scale.Y <= 0)
            {
                scale = Vector2.One;
            }
            Prepared copy = prepared.Find(p => p.Tint == color && p.Scale == scale);
            if (copy != null)
            {
                return copy;
            }
            if (prepared.Count == 4)
            {
                prepared[0].Bitmap.Dispose();
                prepared.RemoveAt(0);
            }
            int width = Math.Max(1, (int)Math.Round(Width * scale.X));
            int height = Math.Max(1, (int)Math.Round(Height * scale.Y));
            copy = new Prepared { Tint = color, Scale = scale, Bitmap = new System.Drawing.Bitmap(width, height, PixelFormat.Format32bppArgb) };
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(copy.Bitmap))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix
                {
                    Matrix00 = color.R / 255f,
                    Matrix11 = color.G / 255f,
                    Matrix22 = color.B / 255f,
                    Matrix33 = color.A / 255f
                });
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.DrawImage(Bitmap, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, Width, Height,
                            System.Drawing.GraphicsUnit.Pixel, attributes);
            }
            prepared.Add(copy);
            return copy;
        }

        private void DropPrepared()
        {
            foreach (Prepared copy in prepared)
            {
                copy.Bitmap.Dispose();
            }
            prepared.Clear();
        }

        // 32bpp ARGB rows have no padding, so the data is one run of Width * Height ints.
        private BitmapData Lock(ImageLockMode mode)
        {
            return Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), mode, PixelFormat.Format32bppArgb);
        }
    }

    public class SpriteFont
    {
        private static readonly System.Drawing.Graphics measure =
            System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(1, 1));

        internal SpriteFont(System.Drawing.Font font, float spacing, ReadOnlyCollection<char> characters)
        {
            Font = font;
            Spacing = spacing;
            Characters = characters;
            LineSpacing = (int)Math.Ceiling(font.GetHeight(measure));
        }

        // Measures and draws without GDI+'s extra padding, keeping trailing spaces.
        internal static readonly System.Drawing.StringFormat Format = CreateFormat();

        internal System.Drawing.Font Font { get; private set; }

        public ReadOnlyCollection<char> Characters { get; private set; }

        public int LineSpacing { get; set; }

        public float Spacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            string[] lines = Lines(text);
            float width = 0;
            foreach (string line in lines)
            {
                width = Math.Max(width, LineWidth(line));
            }
            return new Vector2(width, lines.Length * LineSpacing);
        }

        // Splits at '\n' (dropping '\r') after checking every character is in the font.
        internal string[] Lines(string text)
        {
            foreach (char c in text)
            {
                if (c != '\n' && c != '\r' && !Characters.Contains(c))
                {
                    throw new ArgumentException("The font does not contain the character '" + c + "'.", "text");
                }
            }
            return text.Replace("\r", "").Split('\n');
        }

        // With a Spacing, characters are laid out one by one, each advancing by its width plus Spacing.
        internal float LineWidth(string line)
        {
            if (Spacing == 0)
            {
                return Width(line);
            }
            float width = 0;
            foreach (char c in line)
            {
                width += Width(c.ToString()) + Spacing;
            }
            return width;
        }

        internal float Width(string text)
        {
            return text.Length == 0 ? 0 : measure.MeasureString(text, Font, System.Drawing.PointF.Empty, Format).Width;
        }

        private static System.Drawing.StringFormat CreateFormat()
        {
            System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
            return format;
        }
    }
}
