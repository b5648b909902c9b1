using BlissCommandSet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WorldClockPC
{
	/// <summary>
	/// Quick object for tracking a fade to/from black, so we can do things during the fade.
	/// </summary>
	public class FadeToBlack
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="frames">Number of frames to perform the fade during</param>
		public FadeToBlack(int frames)
		{
			maxCount = frames;
		}

		/// <summary>
		/// Updates the fade to black.
		/// </summary>
		/// <returns>Returns true if fade to/from black has finished.</returns>
		public bool Update()
		{
			// Once finished, nothing more is drawn and true keeps being returned on every later
			// call.
			if(!finished)
			{
				if(fullBlackExtraFrame)
				{
					// Need an extra frame at full black so the host doesn't get confused if they're
					// doing stuff at full black, but also means faders don't need special consideration
					// for finishing, they can just rely on checking FadeToBlack.Update() == true.
					fullBlackExtraFrame = false;
				}
				else
				{
					count++;
				}

				// When the fade down reaches maxCount the count restarts at zero for the fade up,
				// so a full fade takes about 2 * maxCount frames plus the extra black frame.
				if(count == maxCount)
				{
					if(fadingDown)
					{
						count = 0;
						fadingDown = false;
						fullBlackExtraFrame = true;
					}
					else
					{
						finished = true;
						return true;
					}
				}

				float alpha = 0.0f;
				if(fadingDown)
				{
					// Alpha climbs from 0 towards 1 while fading down and falls back while fading
					// up; with 30 frames, count 15 gives 0.5.
					alpha = (float)count / maxCount;
				}
				else
				{
					alpha = 1.0f - (float)count / maxCount;
				}

				BlissCommandSet.Graphics.SetColor(Color.Black);
			BlissCommandSet.Graphics.SetAlpha(alpha);
			BlissCommandSet.Graphics.DrawRect(0, 0, BlissCommandSet.Graphics.Width(), BlissCommandSet.Graphics.Height());
			}

			return finished;
		}

		/// <summary>
		/// Returns true if the black is completely full.
		/// </summary>
		public bool FullBlack
		{
			// True only during the fade up while count is still zero, which covers the extra full
			// black frame.
			get { return finished == false && fadingDown == false && count == 0; }
		}

		private bool finished = false;
		private int maxCount;

		private int count = 0;

		private bool fadingDown = true;
		private bool fullBlackExtraFrame = false;
	}
}
