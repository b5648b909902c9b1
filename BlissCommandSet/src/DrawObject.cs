using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlissCommandSet
{
    /// <summary>
    /// One entry of the 2D draw queue. The entries are pooled in Graphics and handed out in turn
    /// through CurrentIndex; each Add fills the entry and moves the index on.
    /// </summary>
    internal class DrawObject
    {
        internal static int CurrentIndex = 0;

        internal Graphics.DrawObjectTypes DrawObjectType = Graphics.DrawObjectTypes.None;

        internal imageObject Image;

        internal text2D Text;

        internal PointObject Point;

        internal LineObject Line;

        internal PolyObject Poly;

        internal void Add(ref imageObject image)
        {
            DrawObjectType = Graphics.DrawObjectTypes.Image;
            Image = image;
            CurrentIndex++;
        }

        internal void Add(ref text2D text)
        {
            DrawObjectType = Graphics.DrawObjectTypes.Text;
            Text = text;
            CurrentIndex++;
        }

        internal void Add(ref PointObject point)
        {
            DrawObjectType = Graphics.DrawObjectTypes.Point;
            Point = point;
            CurrentIndex++;
        }

        internal void Add(ref LineObject line)
        {
            DrawObjectType = Graphics.DrawObjectTypes.Line;
            Line = line;
            CurrentIndex++;
        }

        internal void Add(ref PolyObject poly)
        {
            DrawObjectType = Graphics.DrawObjectTypes.Poly;
            Poly = poly;
            CurrentIndex++;
        }

        internal static void ResetIndex()
        {
            CurrentIndex = 0;
        }

        /// <summary>
        /// Called once the queue has been drawn, so the next frame starts at the first entry.
        /// </summary>
        internal static void Reset()
        {
            ResetIndex();
        }

        /// <summary>
        /// Draws coloured vertices through an effect: the 2D batches through the primitives
        /// effect, whose projection maps pixel positions onto the viewport, and mesh surfaces
        /// through their own.
        /// </summary>
        internal static void drawPrimitives(GraphicsDevice device, Effect effect, PrimitiveType type, VertexPositionColor[] vertices, int primitiveCount)
        {
            if (primitiveCount == 0)
                return;

            device.VertexDeclaration = Graphics.PrimitivesVertexDeclaration;

            effect.Begin();

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(type, vertices, 0, primitiveCount);
                pass.End();
            }

            effect.End();
        }
    }

    /// <summary>
    /// A queued image draw: the image, frame and the drawing state at the time of the call.
    /// </summary>
    internal class imageObject
    {
        internal static int CurrentIndex = 0;

        private Image mImage;

        private int miFrame;

        private Vector2 mvPosition;

        private Vector2 mvScale;

        private Color mColor;

        private float mfRotation;

        private Viewport mViewport;

        internal Graphics.BlendModes BlendMode;

        /// <summary>
        /// The pool is made per device; drawing goes through the sprite batch, which holds it.
        /// </summary>
        internal imageObject(GraphicsDevice device)
        {
        }

        /// <summary>
        /// rotation is in degrees. masked is false for DrawBlock, which in Blitz draws without
        /// transparency; the sprite batch always blends, so it changes nothing here.
        /// </summary>
        internal void AddImage(int x, int y, ref Image image, bool masked, int frame, Vector2 scale, Color color,
            float rotation, ref Viewport viewport, Graphics.BlendModes blendMode)
        {
            mImage = image;
            miFrame = frame;
            mvPosition = new Vector2(x, y);
            mvScale = scale;
            mColor = color;
            mfRotation = rotation;
            mViewport = viewport;
            BlendMode = blendMode;

            CurrentIndex++;
        }

        /// <summary>
        /// Draws only the part of the frame inside the viewport it was queued with. Rotated images
        /// are drawn whole when their unrotated bounds touch the viewport.
        /// </summary>
        internal void Draw(ref SpriteBatch spriteBatch)
        {
            Rectangle source = mImage.maFrames[miFrame].source;
            Vector2 origin = new Vector2(mImage.HandleX, mImage.HandleY);

            float left = mvPosition.X - origin.X * mvScale.X;
            float top = mvPosition.Y - origin.Y * mvScale.Y;
            float right = left + source.Width * mvScale.X;
            float bottom = top + source.Height * mvScale.Y;

            if (right <= mViewport.X || bottom <= mViewport.Y
                || left >= mViewport.X + mViewport.Width || top >= mViewport.Y + mViewport.Height)
                return;

            if (mfRotation == 0)
            {
                // Whole source pixels cut from each side. For example, an unscaled image 20 pixels
                // left of the viewport loses its first 20 columns.
                int cutLeft = (int)Math.Max(0, (mViewport.X - left) / mvScale.X);
                int cutTop = (int)Math.Max(0, (mViewport.Y - top) / mvScale.Y);
                int cutRight = (int)Math.Max(0, (right - mViewport.X - mViewport.Width) / mvScale.X);
                int cutBottom = (int)Math.Max(0, (bottom - mViewport.Y - mViewport.Height) / mvScale.Y);

                source.X += cutLeft;
                source.Y += cutTop;
                source.Width -= cutLeft + cutRight;
                source.Height -= cutTop + cutBottom;
                origin.X -= cutLeft;
                origin.Y -= cutTop;
            }

            spriteBatch.Draw(mImage.texture, mvPosition, source, mColor, MathHelper.ToRadians(mfRotation), origin,
                mvScale, SpriteEffects.None, 0);
        }

        internal void DrawSimple(ref SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(mImage.texture, mvPosition, mImage.maFrames[miFrame].source, mColor,
                MathHelper.ToRadians(mfRotation), new Vector2(mImage.HandleX, mImage.HandleY), mvScale,
                SpriteEffects.None, 0);
        }

        internal static void ResetIndex()
        {
            CurrentIndex = 0;
        }

        internal static void Reset()
        {
            ResetIndex();
        }
    }

    /// <summary>
    /// A batch of points sharing one blend mode.
    /// </summary>
    internal class PointObject
    {
        private GraphicsDevice mDevice;

        private float mfDepth;

        private int miPointSize;

        private List<VertexPositionColor> maVertices = new List<VertexPositionColor>();

        internal Graphics.BlendModes BlendMode;

        internal PointObject(GraphicsDevice device, float depth, int pointSize, Graphics.BlendModes blendMode)
        {
            mDevice = device;
            mfDepth = depth;
            miPointSize = pointSize;
            BlendMode = blendMode;
        }

        internal void Add(Vector2 position, Color color)
        {
            maVertices.Add(new VertexPositionColor(new Vector3(position.X, position.Y, mfDepth), color));
        }

        internal void Draw()
        {
            mDevice.RenderState.PointSize = miPointSize;
            DrawObject.drawPrimitives(mDevice, Graphics.PrimitivesBasicEffect, PrimitiveType.PointList, maVertices.ToArray(), maVertices.Count);
        }
    }

    /// <summary>
    /// A batch of separate lines sharing one blend mode.
    /// </summary>
    internal class LineObject
    {
        private GraphicsDevice mDevice;

        private float mfDepth;

        private List<VertexPositionColor> maVertices = new List<VertexPositionColor>();

        internal Graphics.BlendModes BlendMode;

        internal LineObject(GraphicsDevice device, float depth, Graphics.BlendModes blendMode)
        {
            mDevice = device;
            mfDepth = depth;
            BlendMode = blendMode;
        }

        internal void Add(Vector2 start, Vector2 end, Color color)
        {
            maVertices.Add(new VertexPositionColor(new Vector3(start.X, start.Y, mfDepth), color));
            maVertices.Add(new VertexPositionColor(new Vector3(end.X, end.Y, mfDepth), color));
        }

        internal void Draw()
        {
            DrawObject.drawPrimitives(mDevice, Graphics.PrimitivesBasicEffect, PrimitiveType.LineList, maVertices.ToArray(), maVertices.Count / 2);
        }
    }

    /// <summary>
    /// A batch of filled triangles sharing one blend mode.
    /// </summary>
    internal class PolyObject
    {
        private GraphicsDevice mDevice;

        private float mfDepth;

        private List<VertexPositionColor> maVertices = new List<VertexPositionColor>();

        internal Graphics.BlendModes BlendMode;

        internal PolyObject(GraphicsDevice device, float depth, Graphics.BlendModes blendMode)
        {
            mDevice = device;
            mfDepth = depth;
            BlendMode = blendMode;
        }

        internal void Add(Vector2 p1, Vector2 p2, Vector2 p3, Color color)
        {
            maVertices.Add(new VertexPositionColor(new Vector3(p1.X, p1.Y, mfDepth), color));
            maVertices.Add(new VertexPositionColor(new Vector3(p2.X, p2.Y, mfDepth), color));
            maVertices.Add(new VertexPositionColor(new Vector3(p3.X, p3.Y, mfDepth), color));
        }

        internal void Draw()
        {
            DrawObject.drawPrimitives(mDevice, Graphics.PrimitivesBasicEffect, PrimitiveType.TriangleList, maVertices.ToArray(), maVertices.Count / 3);
        }
    }

    /// <summary>
    /// A queued string with the font, colour and blend current at the time of the call.
    /// </summary>
    internal class text2D
    {
        internal SpriteFont font;

        internal string txt;

        internal Vector2 pos;

        internal Color color;

        internal Graphics.BlendModes blendMode;

        internal Viewport viewport;

        internal text2D(SpriteFont font, string txt, Vector2 pos, Color color, Graphics.BlendModes blendMode, Viewport viewport)
        {
            this.font = font;
            this.txt = txt;
            this.pos = pos;
            this.color = color;
            this.blendMode = blendMode;
            this.viewport = viewport;
        }
    }
}
