/*
 * Runs the library's commands inside an XNA Game. The constructor binds the library to the game
 * and its content folder, Initialize sets up the window, font, image, light and a file round trip,
 * and Draw issues the scene every frame until the time limit.
 */
using System;
using BlissCommandSet;
using Microsoft.Xna.Framework;

namespace BlissExample
{
    /// <summary>
    /// The library's example: a 640×480 window that draws shapes, an image and text each frame
    /// under a light, after writing a file with the file commands and reading it back. It closes
    /// itself after ten seconds.
    /// </summary>
    class ExampleGame : Game
    {
        BliXNA bliss = new BliXNA();
        Image image;
        int startTime;

        ExampleGame()
        {
            Content.RootDirectory = "Content";
            // Binds the library to this game and the content folder set above, before any command
            // in Initialize runs.
            bliss.InitBliXNA(this, "Content");
        }

        protected override void Initialize()
        {
            Graphics.Create(640, 480);
            BliXNA.AppTitle("BlissCommandSet example");
            BliXNA.SetFont(BliXNA.LoadFont("font"));
            image = Graphics.LoadImage("image.png");
            Graphics.MidHandle(image);

            int light = Light.Create(2);
            Light.Color(light, 255, 220, 180);
            Light.Ambient(64, 64, 64);

            TStream file = BliXNA.WriteFile("example.dat");
            BliXNA.WriteInt(file, 640);
            BliXNA.WriteString(file, "written by the example");
            BliXNA.WriteLine(file, "and a line of text");
            BliXNA.CloseFile(file);

            file = BliXNA.ReadFile("example.dat");
            // C# evaluates the arguments left to right, so the values are read in the order they
            // were written: the int, then the string, then the line.
            Console.WriteLine("Read back: {0}, {1}, {2}", BliXNA.ReadInt(file), BliXNA.ReadString(file), BliXNA.ReadLine(file));
            BliXNA.CloseFile(file);

            // Taken after the file work, so the ten seconds count from the end of setup.
            startTime = BliXNA.MilliSecs();
            base.Initialize();
        }

        protected override void Draw(GameTime gameTime)
        {
            Graphics.Cls();
            Graphics.SetBlend(Graphics.BlendModes.Alpha);
            Graphics.Color(200, 60, 40);
            Graphics.DrawRect(40, 40, 220, 140);
            Graphics.Color(60, 160, 220);
            Graphics.DrawOval(320, 40, 200, 140);
            Graphics.Color(255, 255, 255);
            Graphics.DrawLine(40, 220, 600, 220);
            Graphics.DrawRoundedRect(40, 260, 220, 100, 12, true);
            Graphics.DrawImage(ref image, 420, 310);
            Graphics.Text(40, 410, "Hello from BlissCommandSet");
            // Also reads the keyboard and pads once per frame.
            Graphics.RenderWorld(gameTime);

            // Example: with startTime 2000, End is called on the first frame drawn after 12000.
            if (BliXNA.MilliSecs() - startTime > 10000)
            {
                bliss.End();
            }
        }

        [STAThread]
        static void Main()
        {
            new ExampleGame().Run();
        }
    }
}
