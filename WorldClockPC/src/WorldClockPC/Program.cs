using System;
using System.Windows.Forms;

namespace WorldClockPC
{
    static class Program
    {
        /// <summary>
        /// "/s" is how Windows starts a screensaver; anything else opens the normal window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0].ToLowerInvariant() == "/s")
            {
                WorldDrawControl.ScreensaverMode = WorldDrawControl.ScreensaverModes.screensaver;
            }
            else
            {
                WorldDrawControl.ScreensaverMode = WorldDrawControl.ScreensaverModes.config;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
