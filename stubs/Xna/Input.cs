// Stand-in for the XNA Framework 3.1 (input), written for this project from its callers: no game
// pad is connected and the key state is always empty.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0,
        Enter = 13,
        Escape = 27,
        Space = 32
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768
    }

    public struct KeyboardState
    {
        public Keys[] GetPressedKeys()
        {
            return new Keys[0];
        }

        public bool IsKeyDown(Keys key)
        {
            return false;
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState();
        }
    }

    public struct GamePadState
    {
        public bool IsConnected
        {
            get { return false; }
        }

        public bool IsButtonDown(Buttons button)
        {
            return false;
        }

        public bool IsButtonUp(Buttons button)
        {
            return true;
        }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }
    }

    public static class Mouse
    {
        /// <summary>
        /// Only stored here; XNA reports mouse positions relative to this window.
        /// </summary>
        public static IntPtr WindowHandle { get; set; }
    }
}
