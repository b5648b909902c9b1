using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlissCommandSet
{
    /// <summary>
    /// One cell of an image: where it lies on the texture and, when collision data is made, its
    /// opaque pixels and their outline.
    /// </summary>
    internal class imageFrame
    {
        internal Rectangle source;

        /// <summary>
        /// Indexed [x, y] within the cell; true where the pixel is not fully transparent.
        /// </summary>
        internal bool[,] maskMap;

        /// <summary>
        /// Opaque pixels that touch a transparent pixel or the cell's edge.
        /// </summary>
        internal List<Point> hull;
    }

    /// <summary>
    /// A texture cut into one or more equally sized frames, with a handle that is the point drawn
    /// at the given position.
    /// </summary>
    public class Image : IDisposable
    {
        internal Texture2D texture;

        internal imageFrame[] maFrames;

        private int miWidth;

        private int miHeight;

        public int HandleX { get; set; }

        public int HandleY { get; set; }

        /// <summary>
        /// True when collision data was made, which Graphics.AutoMakeCollision decides at creation.
        /// </summary>
        public bool Collidable { get; private set; }

        public Image(Texture2D texture, bool autoCentreHandle)
        {
            this.texture = texture;
            cutFrames(texture.Width, texture.Height, 0, 1);
            CentreHandle(autoCentreHandle);
        }

        /// <summary>
        /// A blank image; the frames lie side by side on one texture.
        /// </summary>
        public Image(int width, int height, bool autoCentreHandle, int frames)
        {
            texture = new Texture2D(Graphics.gmDevice, width * frames, height, 1, TextureUsage.None, SurfaceFormat.Color);
            cutFrames(width, height, 0, frames);
            CentreHandle(autoCentreHandle);
        }

        public Image(string assetName, bool autoCentreHandle)
            : this(BliXNA.gmContent.Load<Texture2D>(assetName), autoCentreHandle)
        {
        }

        /// <summary>
        /// Cells are counted left to right, then top to bottom. Example: a 64×32 texture cut into
        /// 16×16 cells has cells 0-3 on the top row and 4-7 below.
        /// </summary>
        public Image(string assetName, bool autoCentreHandle, int width, int height, int first, int count)
        {
            texture = BliXNA.gmContent.Load<Texture2D>(assetName);
            cutFrames(width, height, first, count);
            CentreHandle(autoCentreHandle);
        }

        /// <summary>
        /// The copy gets its own texture, so freeing either image leaves the other intact. The
        /// frames are shared, since nothing changes them after creation.
        /// </summary>
        public Image(Image image)
        {
            texture = new Texture2D(image.texture.GraphicsDevice, image.texture.Width, image.texture.Height, 1,
                TextureUsage.None, SurfaceFormat.Color);
            Color[] pixels = new Color[image.texture.Width * image.texture.Height];
            image.texture.GetData(pixels);
            texture.SetData(pixels);

            maFrames = image.maFrames;
            miWidth = image.miWidth;
            miHeight = image.miHeight;
            HandleX = image.HandleX;
            HandleY = image.HandleY;
            Collidable = image.Collidable;
        }

        /// <summary>
        /// Width of one frame in pixels.
        /// </summary>
        public int Width
        {
            get { return miWidth; }
        }

        /// <summary>
        /// Height of one frame in pixels.
        /// </summary>
        public int Height
        {
            get { return miHeight; }
        }

        /// <summary>
        /// True puts the handle at the frame's centre, false at its top-left corner.
        /// </summary>
        public void CentreHandle(bool centre)
        {
            if (centre)
            {
                HandleX = miWidth / 2;
                HandleY = miHeight / 2;
            }
            else
            {
                HandleX = 0;
                HandleY = 0;
            }
        }

        public void Dispose()
        {
            texture.Dispose();
        }

        private void cutFrames(int width, int height, int first, int count)
        {
            miWidth = width;
            miHeight = height;

            int columns = texture.Width / width;

            maFrames = new imageFrame[count];

            for (int i = 0; i < count; i++)
            {
                int cell = first + i;

                maFrames[i] = new imageFrame();
                maFrames[i].source = new Rectangle((cell % columns) * width, (cell / columns) * height, width, height);
            }

            Collidable = Graphics.AutoMakeCollision;

            if (Collidable)
            {
                makeCollision();
            }
        }

        private void makeCollision()
        {
            Color[] pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);

            foreach (imageFrame frame in maFrames)
            {
                Rectangle source = frame.source;

                frame.maskMap = new bool[source.Width, source.Height];
                frame.hull = new List<Point>();

                for (int y = 0; y < source.Height; y++)
                {
                    for (int x = 0; x < source.Width; x++)
                    {
                        frame.maskMap[x, y] = pixels[(source.Y + y) * texture.Width + source.X + x].A != 0;
                    }
                }

                for (int y = 0; y < source.Height; y++)
                {
                    for (int x = 0; x < source.Width; x++)
                    {
                        if (frame.maskMap[x, y] && (x == 0 || y == 0 || x == source.Width - 1 || y == source.Height - 1
                            || !frame.maskMap[x - 1, y] || !frame.maskMap[x + 1, y]
                            || !frame.maskMap[x, y - 1] || !frame.maskMap[x, y + 1]))
                        {
                            frame.hull.Add(new Point(x, y));
                        }
                    }
                }
            }
        }
    }
}
