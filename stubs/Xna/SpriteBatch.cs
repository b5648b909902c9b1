// Stand-in for the XNA Framework 3.1 (SpriteBatch), written for this project from its callers:
// sprites and strings are drawn at once onto the device's back buffer, alpha-blended.
using System;
using System.Drawing.Drawing2D;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate,
        Texture,
        BackToFront,
        FrontToBack
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 256
    }

    public class SpriteBatch : IDisposable
    {
        private readonly GraphicsDevice device;
        private bool begun;
        private System.Drawing.Drawing2D.Matrix transform;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        // Every blend mode is drawn as alpha blending; sprites are drawn in submission order.
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode,
                          Matrix transformMatrix)
        {
            if (begun)
            {
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            }
            begun = true;
            // Only the 2D affine terms of the matrix are kept, M11, M12, M21, M22 and the M41/M42
            // translation. XNA applies the full matrix to sprite vertices, so its Z and projective
            // terms have no effect in this stub.
            transform = new System.Drawing.Drawing2D.Matrix(transformMatrix.M11, transformMatrix.M12,
                transformMatrix.M21, transformMatrix.M22, transformMatrix.M41, transformMatrix.M42);
        }

        public void End()
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called before End can be called.");
            }
            begun = false;
            transform.Dispose();
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Vector2 scale = new Vector2((float)destinationRectangle.Width / source.Width,
                                        (float)destinationRectangle.Height / source.Height);
            Draw(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), source, color, 0f,
                 Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        // The source's origin point lands on position; scale and rotation (radians) turn about it.
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
                         Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            // layerDepth is ignored here. XNA uses it to order sprites in BackToFront and
            // FrontToBack modes.
            CheckBegun();
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            // Opaque white at scale 1 draws the texture itself; anything else a kept copy.
            System.Drawing.Bitmap bitmap = texture.Bitmap;
            Vector2 done = Vector2.One;
            if (color != Color.White || scale != Vector2.One)
            {
                Texture2D.Prepared copy = texture.Prepare(color, scale);
                bitmap = copy.Bitmap;
                done = new Vector2((float)bitmap.Width / texture.Width, (float)bitmap.Height / texture.Height);
            }
            using (System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix())
            {
                // The copy's pixels are mapped back onto the source's before the sprite's own
                // transform.
                m.Scale(1f / done.X, 1f / done.Y, MatrixOrder.Append);
                // A flip mirrors the texture inside the sprite's own rectangle.
                if ((effects & SpriteEffects.FlipHorizontally) != 0)
                {
                    m.Scale(-1f, 1f, MatrixOrder.Append);
                    m.Translate(source.Width, 0f, MatrixOrder.Append);
                }
                if ((effects & SpriteEffects.FlipVertically) != 0)
                {
                    m.Scale(1f, -1f, MatrixOrder.Append);
                    m.Translate(0f, source.Height, MatrixOrder.Append);
                }
                m.Translate(-origin.X, -origin.Y, MatrixOrder.Append);
                m.Scale(scale.X, scale.Y, MatrixOrder.Append);
                m.Rotate(MathHelper.ToDegrees(rotation), MatrixOrder.Append);
                m.Translate(position.X, position.Y, MatrixOrder.Append);
                m.Multiply(transform, MatrixOrder.Append);
                device.Surface.Transform = m;
            }
            device.Surface.DrawImage(bitmap, new System.Drawing.RectangleF(0, 0, source.Width * done.X, source.Height * done.Y),
                new System.Drawing.RectangleF(source.X * done.X, source.Y * done.Y, source.Width * done.X, source.Height * done.Y),
                System.Drawing.GraphicsUnit.Pixel);
            device.Surface.ResetTransform();
        }

        // Top-left at position, one line per LineSpacing, laid out as SpriteFont.MeasureString measures.
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            CheckBegun();
            string[] lines = spriteFont.Lines(text);
            System.Drawing.Graphics surface = device.Surface;
            surface.Transform = transform;
            surface.TranslateTransform(position.X, position.Y, MatrixOrder.Prepend);
            surface.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(GraphicsDevice.ToDrawingColor(color)))
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    float y = i * spriteFont.LineSpacing;
                    if (spriteFont.Spacing == 0)
                    {
                        surface.DrawString(lines[i], spriteFont.Font, brush, 0f, y, SpriteFont.Format);
                        continue;
                    }
                    float x = 0;
                    foreach (char c in lines[i])
                    {
                        surface.DrawString(c.ToString(), spriteFont.Font, brush, x, y, SpriteFont.Format);
                        x += spriteFont.Width(c.ToString()) + spriteFont.Spacing;
                    }
                }
            }
            surface.ResetTransform();
        }

        /// <summary>
        /// Does nothing in this stub. XNA's SpriteBatch releases its graphics resources here.
        /// </summary>
        public void Dispose()
        {
        }

        private void CheckBegun()
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called before drawing.");
            }
        }
    }
}
