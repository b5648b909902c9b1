using Microsoft.Xna.Framework.Graphics;

namespace BlissCommandSet
{
    /// <summary>
    /// A font loaded through the content manager, kept in the font list under its 1-based handle.
    /// </summary>
    internal class font
    {
        internal SpriteFont mfont;

        internal int index;

        internal font(string file)
        {
            mfont = BliXNA.gmContent.Load<SpriteFont>(file);
        }
    }
}
