/*
 * Exercises the library's static commands on a LibraryHost: drawing through the render queue,
 * batching, pooled draw objects, images and their collision, animation cells, fonts, binary files,
 * folders, Blitz-style helpers and lights. Drawing calls only queue work; RenderWorld draws the
 * queue, empties it and returns a count that several tests check. Each test builds its own host
 * first, which resets the drawing settings and gives a black back buffer for Pixel to read.
 */
using System;
using System.IO;
using BlissCommandSet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        static void AssertColor(int r, int g, int b, System.Drawing.Color actual)
        {
            // Each channel may differ by up to 3. For example, half-alpha white over black is 255
            // × 0.5 = 127.5, which passes whether it rounds to 127 or 128.
            Assert.True(Math.Abs(actual.R - r) <= 3 && Math.Abs(actual.G - g) <= 3 && Math.Abs(actual.B - b) <= 3,
                string.Format("expected {0},{1},{2} but was {3}", r, g, b, actual));
        }

        [Fact]
        public void RenderWorldDrawsTheQueueInCallOrderAndEmptiesIt()
        {
            var host = new LibraryHost(120, 120);
            Image half = Graphics.LoadImage("half.png");
            BliXNA.SetFont(BliXNA.LoadFont("ascii"));

            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            Graphics.Color(255, 0, 0);
            Graphics.DrawRect(0, 0, 40, 40);
            Graphics.Color(0, 0, 255);
            Graphics.DrawOval(50, 0, 40, 40);
            Graphics.Color(0, 255, 0);
            Graphics.Plot(5, 60);
            Graphics.DrawLine(0, 70, 119, 70);
            Graphics.Color(255, 255, 255);
            Graphics.DrawRoundedRect(50, 45, 40, 20, 5, true);
            Graphics.Color(255, 255, 0);
            // Two triangles and a leftover vertex, which is not drawn.
            Vector2[] triangle = { new Vector2(0, 80), new Vector2(40, 80), new Vector2(0, 119),
                new Vector2(100, 25), new Vector2(119, 25), new Vector2(100, 60), new Vector2(0, 0) };
            // The first triangle covers (5,85) and the second covers (105,30); the seventh vertex
            // completes no triangle.
            Graphics.DrawPoly(ref triangle);
            Graphics.Color(255, 255, 255);
            // With handles at 0,0, the opaque half spans x 60 to 67, so (66,96) reads red and
            // (70,96), under the transparent half, stays black.
            Graphics.DrawImage(ref half, 60, 90);
            Graphics.Color(0, 0, 255);
            // This rectangle is queued after the image and lands over its red part, so a blue
            // (62,92) shows that entries are drawn in call order.
            Graphics.DrawRect(62, 92, 2, 2);
            Graphics.Color(255, 255, 255);
            Graphics.SetAlpha(0.5f);
            Graphics.DrawRect(100, 0, 20, 20);
            Graphics.SetAlpha(1);
            Graphics.Text(90, 100, "WW");

            Graphics.RenderWorld(null);

            AssertColor(255, 0, 0, host.Pixel(20, 20));
            AssertColor(0, 0, 255, host.Pixel(70, 20));
            AssertColor(0, 255, 0, host.Pixel(5, 60));
            AssertColor(0, 255, 0, host.Pixel(60, 70));
            AssertColor(255, 255, 255, host.Pixel(70, 55));
            AssertColor(255, 255, 0, host.Pixel(5, 85));
            AssertColor(255, 255, 0, host.Pixel(105, 30));
            AssertColor(255, 0, 0, host.Pixel(66, 96));
            AssertColor(0, 0, 0, host.Pixel(70, 96));
            AssertColor(0, 0, 255, host.Pixel(62, 92));
            AssertColor(127, 127, 127, host.Pixel(110, 10));
            bool textDrawn = false;
            // Glyph shapes vary, so any pixel with red above 128 in the box to the right of and
            // below the text origin counts as drawn.
            for (int x = 90; x < 120; x++)
                for (int y = 100; y < 118; y++)
                    textDrawn |= host.Pixel(x, y).R > 128;
            Assert.True(textDrawn);
            Assert.Empty(Graphics.mDrawQueue);
        }

        [Fact]
        public void PrimitivesAreBatchedByTypeAndBlend()
        {
            new LibraryHost(20, 20);
            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            Graphics.Plot(1, 1);
            Graphics.Plot(2, 2);
            Graphics.SetBlend(Graphics.BlendModes.Additive);
            Graphics.SetBlend(Graphics.BlendModes.Additive);
            Graphics.Plot(3, 3);
            // The line is still open at RenderWorld, so the count stays at 2: one batch for both
            // alpha points and one for the additive point.
            Graphics.DrawLine(0, 0, 5, 5);

            // The two alpha points and the additive point are queued apart, even with the blend
            // set twice; the line is still open.
            Assert.Equal(2, Graphics.RenderWorld(null));
        }

        [Fact]
        public void ImagePoolsWrapWithinAFrame()
        {
            new LibraryHost(20, 20);
            Image half = Graphics.LoadImage("half");
            // All 3100 draws are expected back from RenderWorld, and afterwards both pool indexes
            // read 0 again.
            for (int i = 0; i < 3100; i++)
            {
                Graphics.DrawImage(ref half, 0, 0);
            }

            Assert.Equal(3100, Graphics.RenderWorld(null));
            Assert.Equal(0, imageObject.CurrentIndex);
            Assert.Equal(0, DrawObject.CurrentIndex);

            for (int i = 0; i < 3100; i++)
            {
                Graphics.DrawBlock(half, 0, 0);
            }
            Assert.Equal(3100, Graphics.RenderWorld(null));
        }

        [Fact]
        public void ImagesLoadCopyHandleFreeAndCollide()
        {
            new LibraryHost(20, 20);
            Image half = Graphics.LoadImage("half.png");
            Assert.Equal(16, Graphics.ImageWidth(half));
            Assert.Equal(8, Graphics.ImageHeight(half));
            Graphics.HandleImage(half, 3, 4);
            Assert.Equal(3, half.HandleX);
            Graphics.MidHandle(half);
            // MidHandle on the 16x8 image gives 16 / 2 = 8 and 8 / 2 = 4, replacing the 3,4 set
            // just before.
            Assert.Equal(8, half.HandleX);
            Assert.Equal(4, half.HandleY);

            Image copy = Graphics.CopyImage(half);
            Assert.Equal(8, copy.HandleX);
            // FreeImage leaves the texture alive until the next RenderWorld disposes it, and the
            // copy keeps a texture of its own.
            Graphics.FreeImage(half);
            Assert.False(half.texture.IsDisposed);
            Graphics.RenderWorld(null);
            Assert.True(half.texture.IsDisposed);
            Assert.False(copy.texture.IsDisposed);

            Image a = Graphics.LoadImage("half");
            Image b = Graphics.LoadImage("half");
            // Collision is by opaque pixels. At x 4, b's opaque columns 4 to 11 meet a's 0 to 7.
            // At x 8 they start at 8, so the 16-wide boxes still overlap but no opaque pixels
            // meet.
            Assert.True(Graphics.ImagesCollide(a, 0, 0, b, 4, 0));
            Assert.False(Graphics.ImagesCollide(a, 0, 0, b, 8, 0));
            Assert.False(Graphics.ImagesCollide(a, 0, 0, b, 40, 0));
            Image right = Graphics.LoadImage("right");
            // Placed at x -10, right has opaque columns -2 to 5, which meet a's 0 to 7. Placed at
            // x -8, they sit at 0 to 7, beside the other copy's 8 to 15, so nothing meets.
            Assert.True(Graphics.ImagesCollide(a, 0, 0, right, -10, 0));
            Assert.False(Graphics.ImagesCollide(right, 0, 0, right, -8, 0));
            // A second rectangle starting at x 10, which is the first's x plus its width, is
            // expected to overlap; one starting at 11 is not.
            Assert.True(Graphics.RectsOverlap(0, 0, 10, 10, 10, 0, 5, 5));
            Assert.False(Graphics.RectsOverlap(0, 0, 10, 10, 11, 0, 5, 5));
        }

        [Fact]
        public void AnimImagesAreCutIntoCellsLeftToRightThenDown()
        {
            new LibraryHost(20, 20);
            Graphics.AutoMidHandle(true);
            // With four 16-pixel cells per 64-pixel row, frame 5 sits at row 5 / 4 = 1, column 5 %
            // 4 = 1, giving source (16,16), and frame 6 sits at (32,16); so 5 is the first frame
            // and 2 is the count.
            Image cells = Graphics.LoadAnimImage("cells", 16, 16, 5, 2);

            Assert.Equal(16, cells.Width);
            Assert.Equal(new Rectangle(16, 16, 16, 16), cells.maFrames[0].source);
            Assert.Equal(new Rectangle(32, 16, 16, 16), cells.maFrames[1].source);
            // AutoMidHandle was turned on above, so the handle is half the 16-pixel cell width.
            Assert.Equal(8, cells.HandleX);
        }

        [Fact]
        public void FontsMeasureAndFilterText()
        {
            new LibraryHost(20, 20);
            int small = BliXNA.LoadFont("ascii");
            int big = BliXNA.LoadFont("big");
            Assert.NotEqual(small, big);

            BliXNA.SetFont(small);
            int smallHeight = BliXNA.FontHeight();
            Assert.Equal(BliXNA.StringWidth("W"), BliXNA.FontWidth());
            Assert.True(BliXNA.StringWidth("WW") > BliXNA.FontWidth());
            // The font descriptions cover character codes 32 to 126, so é is dropped.
            Assert.Equal("caf", BliXNA.RemoveInvalidChars("café"));

            BliXNA.SetFont(big);
            Assert.True(BliXNA.FontHeight() > smallHeight);
        }

        [Fact]
        public void FilesRoundTripEveryKindOfValue()
        {
            new LibraryHost(20, 20);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat");

            // Each value is read back in the order written. The asserts show that byte 200 comes
            // back unsigned, short -2 keeps its sign, and a non-ASCII string survives.
            TStream file = BliXNA.WriteFile(path);
            BliXNA.WriteLine(file, "header");
            BliXNA.WriteByte(file, 200);
            BliXNA.WriteShort(file, -2);
            BliXNA.WriteInt(file, 123456789);
            BliXNA.WriteFloat(file, 1.5f);
            BliXNA.WriteString(file, "Zürich");
            BliXNA.WriteLine(file, "last line");
            BliXNA.CloseFile(file);

            file = BliXNA.ReadFile(path);
            Assert.Equal("header", BliXNA.ReadLine(file));
            Assert.Equal(200, BliXNA.ReadByte(file));
            Assert.Equal(-2, BliXNA.ReadShort(file));
            Assert.Equal(123456789, BliXNA.ReadInt(file));
            Assert.Equal(1.5f, BliXNA.ReadFloat(file));
            Assert.Equal("Zürich", BliXNA.ReadString(file));
            // Eof is still false with one line left, and turns true only after ReadLine has
            // returned null at the end.
            Assert.False(BliXNA.Eof(file));
            Assert.Equal("last line", BliXNA.ReadLine(file));
            Assert.Null(BliXNA.ReadLine(file));
            Assert.True(BliXNA.Eof(file));
            BliXNA.CloseFile(file);

            // A missing file gives null from both ReadFile and OpenFile.
            Assert.Null(BliXNA.ReadFile(path + ".missing"));
            Assert.Null(BliXNA.OpenFile(path + ".missing"));
        }

        [Fact]
        public void FoldersChangeOnlyWhenTheyExist()
        {
            var host = new LibraryHost(20, 20);
            string workingFolder = Environment.CurrentDirectory;
            string name = "dir-" + Guid.NewGuid().ToString("N");
            // ChangeDir names are relative to the title location, so the test folder is made
            // there.
            Directory.CreateDirectory(Path.Combine(StorageContainer.TitleLocation, name));
            try
            {
                Assert.False(BliXNA.ChangeDir("missing-folder"));
                Assert.True(BliXNA.ChangeDir(name));
                Assert.Equal(Path.Combine(StorageContainer.TitleLocation, name), BliXNA.CurrentDir());
            }
            finally
            {
                // The process working folder is put back here for the tests that follow.
                Environment.CurrentDirectory = workingFolder;
            }

            Assert.False(BliXNA.ChangeContentDir("missing-folder"));
            Assert.True(BliXNA.ChangeContentDir("sub"));
            // contentPathAdd is the content path relative to the root, with a trailing backslash.
            Assert.Equal("sub\\", BliXNA.contentPathAdd());
            Assert.Equal(host.ContentFolder + "\\sub", BliXNA.CurrentContentDir());
            Assert.Equal(16, Graphics.LoadImage("half").Width);
            // From sub, ..\sub\inner goes up to the root and down to sub\inner. Then ..\..\sub
            // climbs two levels and comes back to sub, and ..\ returns to the root with an empty
            // relative path.
            Assert.True(BliXNA.ChangeContentDir("..\\sub\\inner"));
            Assert.True(BliXNA.ChangeContentDir("..\\..\\sub"));
            Assert.Equal("sub\\", BliXNA.contentPathAdd());
            Assert.True(BliXNA.ChangeContentDir("..\\"));
            Assert.Equal("", BliXNA.contentPathAdd());
        }

        [Fact]
        public void HelpersFollowBlitzRules()
        {
            new LibraryHost(20, 20);
            bool sawLow = false, sawHigh = false;
            for (int i = 0; i < 500; i++)
            {
                // Rand includes both ends, so 500 draws over the seven values -3 to 3 are expected
                // to hit each end.
                int value = BliXNA.Rand(-3, 3);
                Assert.InRange(value, -3, 3);
                sawLow |= value == -3;
                sawHigh |= value == 3;
            }
            Assert.True(sawLow && sawHigh);

            var delay = System.Diagnostics.Stopwatch.StartNew();
            BliXNA.Delay(100);
            Assert.True(delay.ElapsedMilliseconds >= 100);

            // Reseeding with the same value repeats the first Rnd, and RndSeed reports the seed.
            BliXNA.SeedRnd(42);
            float first = BliXNA.Rnd(1);
            BliXNA.SeedRnd(42);
            Assert.Equal(first, BliXNA.Rnd(1));
            Assert.Equal(42, BliXNA.RndSeed());

            string text = "Hello";
            string find = "l";
            // Positions are 1-based. Mid from 2 for 3 gives "ell", and Mid past the end is cut to
            // "lo". Instr finds the first l at 3 and, starting at 4, the second at 4.
            Assert.Equal("He", BliXNA.Left(ref text, 2));
            Assert.Equal("llo", BliXNA.Right(ref text, 3));
            Assert.Equal("ell", BliXNA.Mid(ref text, 2, 3));
            Assert.Equal("lo", BliXNA.Mid(ref text, 4, 9));
            Assert.Equal(3, BliXNA.Instr(ref text, ref find));
            Assert.Equal(4, BliXNA.Instr(ref text, ref find, 4));
            // LSet pads on the right and RSet on the left, up to the given length.
            Assert.Equal("Hello  ", BliXNA.LSet(ref text, 7));
            Assert.Equal("  Hello", BliXNA.RSet(ref text, 7));

            Assert.Equal(-50, BliXNA.MathRemap(-5, 0, 10, 0, 100));
            Assert.Equal(100, BliXNA.MathRemap(20, 0, 10, 0, 100));
            // Yaw is 0 along +Z and -90 along +X, and (0,-1,1) gives a pitch of 45, checked to
            // three decimals.
            Assert.Equal(0, BliXNA.VectorYaw(0, 0, 1));
            Assert.Equal(-90, BliXNA.VectorYaw(1, 0, 0));
            Assert.Equal(45, BliXNA.VectorPitch(0, -1, 1), 3);

            string message = "logged " + Guid.NewGuid();
            // DebugLog appends to DebugLog.txt in the temp folder, so the unique first message is
            // still there after the second call.
            BliXNA.DebugLog(message);
            BliXNA.DebugLog("second");
            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "DebugLog.txt"));
            Assert.Contains(message, log);
            Assert.Contains("second", log);
        }

        [Fact]
        public void LightsEnterTheEntityTableAndReachTheEffect()
        {
            var host = new LibraryHost(20, 20);
            int red = Light.Create(2);
            int green = Light.Create();
            Light.Color(red, 255, 0, 0);
            Light.Color(green, 0, 255, 0);
            Light.Ambient(128, 128, 128);

            // Create returns a handle that indexes Entity.mdEntities, where the light sits with
            // the Light class.
            Assert.Equal(BliXNA.entityClasses.Light, Entity.mdEntities[red].entityClass);
            Assert.Equal(new Color(255, 0, 0), ((light)Entity.mdEntities[red]).DiffuseColor);
            // Ambient 128 becomes 128 / 255 ≈ 0.502 per channel.
            Assert.Equal(0.502f, Light.gvAmbientLightColor.X, 3);

            var effect = new BasicEffect(host.GraphicsDevice, null);
            // The two lights created fill DirectionalLight0 and DirectionalLight1 in creation
            // order, and the third slot is left disabled.
            Light.setupLights();
            Light.passToShader(effect);
            Assert.True(effect.DirectionalLight0.Enabled);
            Assert.Equal(new Vector3(1, 0, 0), effect.DirectionalLight0.DiffuseColor);
            Assert.Equal(new Vector3(0, 1, 0), effect.DirectionalLight1.DiffuseColor);
            Assert.False(effect.DirectionalLight2.Enabled);
        }
    }
}
