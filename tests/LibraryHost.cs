/*
 * Sets up the library without a Game. It writes generated images and font descriptions into a
 * fresh temp content folder, creates a GraphicsDevice of the given size, and starts the library
 * with a ContentManager whose service provider is the host itself. GetService answers the device
 * service request with the host, which is how the content manager reaches the device. The drawing
 * settings the constructor sets are static in the library, so each new host puts them back, and
 * the assembly attribute runs tests one at a time.
 */
using System;
using System.IO;
using BlissCommandSet;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the library for Windows Forms on a fresh device, with a content folder holding the
    /// images and font the tests draw.
    /// </summary>
    class LibraryHost : IServiceProvider, IGraphicsDeviceService
    {
        public GraphicsDevice GraphicsDevice { get; private set; }

        public string ContentFolder { get; private set; }

        public ContentManager Content { get; private set; }

        public LibraryHost(int width, int height)
        {
            // A new Guid per host keeps one test's files apart from another's.
            ContentFolder = Path.Combine(Path.GetTempPath(), "bliss-" + Guid.NewGuid().ToString("N"));
            // Creating sub\inner also creates sub, and the folder tests change into both.
            Directory.CreateDirectory(Path.Combine(ContentFolder, "sub", "inner"));

            // 16x8: the left half opaque red, the right half transparent; "right" is its mirror.
            using (var bitmap = new System.Drawing.Bitmap(16, 8))
            {
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 8; y++)
                        bitmap.SetPixel(x, y, System.Drawing.Color.Red);
                bitmap.Save(Path.Combine(ContentFolder, "half.png"));
                // A second copy in sub lets a load of "half" succeed after the content folder
                // changes to sub.
                bitmap.Save(Path.Combine(ContentFolder, "sub", "half.png"));
                // The flip runs after both half saves, so only right.png has its opaque columns at
                // 8 to 15.
                bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                bitmap.Save(Path.Combine(ContentFolder, "right.png"));
            }
            // 64x32 green, cut into 16x16 cells in the tests.
            using (var bitmap = new System.Drawing.Bitmap(64, 32))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.Lime);
                // 64x32 gives four 16x16 cells per row, in two rows.
                bitmap.Save(Path.Combine(ContentFolder, "cells.png"));
            }
            File.WriteAllText(Path.Combine(ContentFolder, "ascii.spritefont"),
                "<XnaContent><Asset Type=\"Graphics:FontDescription\"><FontName>DejaVu Sans</FontName><Size>12</Size>"
                + "<Spacing>0</Spacing><Style>Regular</Style><CharacterRegions><CharacterRegion><Start>&#32;</Start>"
                + "<End>&#126;</End></CharacterRegion></CharacterRegions></Asset></XnaContent>");
            // The large font is the same description at size 24, made by text replacement, so it
            // depends on the exact "<Size>12</Size>" text above.
            File.WriteAllText(Path.Combine(ContentFolder, "big.spritefont"),
                File.ReadAllText(Path.Combine(ContentFolder, "ascii.spritefont")).Replace("<Size>12</Size>", "<Size>24</Size>"));

            GraphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, IntPtr.Zero,
                new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height });
            GraphicsDevice.Viewport = new Viewport { Width = width, Height = height, MaxDepth = 1 };
            Content = new ContentManager(this, ContentFolder);

            new BliXNA().InitBlissForWindowsForms(Content, false);
            Graphics.SetDevice(GraphicsDevice);
            // These settings persist between hosts; for example, one test turns AutoMidHandle on
            // and the next host turns it off again.
            Graphics.EnableViewports(true);
            Graphics.AutoMakeCollision = true;
            Graphics.AutoMidHandle(false);
            Graphics.SetScale(1, 1);
            Graphics.SetRotation(0);
            Graphics.SetOrigin(0, 0);
            Graphics.ClsColor(0, 0, 0);
            // Clearing to black means pixels that nothing draws over read as 0,0,0.
            Graphics.Cls();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IGraphicsDeviceService) ? this : null;
        }

        public System.Drawing.Color Pixel(int x, int y)
        {
            return GraphicsDevice.BackBuffer.GetPixel(x, y);
        }
    }
}
