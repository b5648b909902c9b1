/*
 * Runs a Game subclass through the library's game loop. Initialize sets a 320x240 mode, a title
 * and a black clear colour. Each Draw queues and renders a red rectangle, and the third Draw
 * samples the back buffer and title, then ends the game so Run returns for the asserts. The
 * finally resets the static game reference and light list, which later tests would otherwise see.
 */
using System;
using System.IO;
using BlissCommandSet;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// A game on the library's Game path: it draws a red rectangle until the third frame,
        /// keeps that frame's pixels and ends.
        /// </summary>
        class RectangleGame : Game
        {
            BliXNA bliss = new BliXNA();
            int frames;
            public System.Drawing.Color Inside, Outside;
            public string Title;

            public RectangleGame()
            {
                bliss.InitBliXNA(this, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content"));
            }

            protected override void Initialize()
            {
                Graphics.Create(320, 240);
                BliXNA.AppTitle("Game path");
                Graphics.ClsColor(0, 0, 0);
                base.Initialize();
            }

            protected override void Draw(GameTime gameTime)
            {
                Graphics.Cls();
                Graphics.Color(255, 0, 0);
                Graphics.DrawRect(10, 10, 100, 50);
                Graphics.RenderWorld(gameTime);

                // Pre-increment counts Draw calls as 1, 2, 3, so sampling happens on the third
                // call, after RenderWorld has flushed that frame's rectangle.
                if (++frames == 3)
                {
                    // (50,30) lies inside the rectangle queued at 10,10. (200,200) lies outside it
                    // and keeps the black clear colour.
                    Inside = GraphicsDevice.BackBuffer.GetPixel(50, 30);
                    Outside = GraphicsDevice.BackBuffer.GetPixel(200, 200);
                    Title = Window.Title;
                    bliss.End();
                }
            }
        }

        [Fact]
        public void AGameCreatesItsWindowDrawsFramesAndEnds()
        {
            var game = new RectangleGame();
            try
            {
                game.Run();

                Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 0, 0), game.Inside);
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0, 0), game.Outside);
                Assert.Equal("Game path", game.Title);
                Assert.Equal(320, Graphics.Width());
                Assert.False(Graphics.IsFullScreen());
                // A 641-pixel width is expected to be rejected even with the depth left out.
                Assert.True(Graphics.ModeExists(640, 480, 32));
                Assert.False(Graphics.ModeExists(641, 480));

                // The model effect declares every parameter the lights hand to it, and takes eight
                // lights at most.
                while (Light.maLightList.Count < 9)
                {
                    Light.Create();
                }
                // Nine lights exist now, one over the cap, so the expected count of 8 shows the
                // extra light is dropped.
                Light.setupLights();
                Light.passToShader(Graphics.gmModelShader);
                Assert.Equal(Light.gvAmbientLightColor, Graphics.gmModelShader.Parameters["xAmbientLightColor"].GetValueVector3());
                Assert.Equal(8, Graphics.gmModelShader.Parameters["xLightCount"].GetValueInt32());
            }
            finally
            {
                BliXNA.gmGame = null;
                Light.maLightList.Clear();
            }
        }
    }
}
