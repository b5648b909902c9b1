using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BlissCommandSet
{
    /// <summary>
    /// Keyboard state, read once a frame by RenderWorld.
    /// </summary>
    internal class Key
    {
        private static KeyboardState mKeyboardState;

        private static KeyboardState mKeyboardStateCache;

        internal static void Init()
        {
            mKeyboardState = Keyboard.GetState();
            mKeyboardStateCache = mKeyboardState;
        }

        internal static void update()
        {
            mKeyboardStateCache = mKeyboardState;
            mKeyboardState = Keyboard.GetState();
        }
    }

    /// <summary>
    /// Game pad state for the four pads, read once a frame by RenderWorld.
    /// </summary>
    public class Joy
    {
        private const int kiMaxPads = 4;

        private static GamePadState[] maPadStates = new GamePadState[kiMaxPads];

        private static GamePadState[] maPadStatesCache = new GamePadState[kiMaxPads];

        internal static void Init()
        {
            for (int i = 0; i < kiMaxPads; i++)
            {
                maPadStates[i] = GamePad.GetState((PlayerIndex)i);
                maPadStatesCache[i] = maPadStates[i];
            }
        }

        /// <summary>
        /// elapsedMilliseconds is the frame's real time; the pads are simply read again.
        /// </summary>
        internal static void update(int elapsedMilliseconds)
        {
            for (int i = 0; i < kiMaxPads; i++)
            {
                maPadStatesCache[i] = maPadStates[i];
                maPadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// True in the frame in which the button went down on that pad (0 to 3), so a held button
        /// counts once.
        /// </summary>
        public static bool Hit(Buttons button, int pad)
        {
            return maPadStates[pad].IsButtonDown(button) && maPadStatesCache[pad].IsButtonUp(button);
        }
    }

    /// <summary>
    /// The XNA mouse needs only the window it reads positions from.
    /// </summary>
    internal class Mouse
    {
        /// <summary>
        /// Nothing to read before the window exists; graphicsInitialize passes its handle on.
        /// </summary>
        internal static void Init()
        {
        }

        internal static System.IntPtr WindowHandle
        {
            set { Microsoft.Xna.Framework.Input.Mouse.WindowHandle = value; }
        }
    }

    /// <summary>
    /// These files hold no sound command, so there is nothing to update each frame.
    /// </summary>
    internal class Audio
    {
        internal static void update()
        {
        }
    }
}
