/*
 * Draws a red message centred on a point over a translucent black box, holding it at full strength
 * before fading it out. The caller calls Update each frame and drops the warning once it returns
 * true.
 */
using BlissCommandSet;
using Microsoft.Xna.Framework.Graphics;

namespace WorldClockPC
{
	/// <summary>
	/// After moving a location underneath another, this class displays a red warning that automatically fades out.
	/// </summary>
	public class Warning
	{
		public Warning(string message)
		{
			this.message = message;

			width = BlissCommandSet.BliXNA.StringWidth(ref message);

			x = 570;
			y = 558;
		}

		public Warning(string message, int y)
		{
			this.message = message;

			width = BlissCommandSet.BliXNA.StringWidth(ref message);

			x = 570;
			this.y = y;
		}

		public Warning(string message, int x, int y)
		{
			this.message = message;

			width = BlissCommandSet.BliXNA.StringWidth(ref message);

			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Draws the warning.
		/// </summary>
		/// <returns>Returns true when warning should be removed.</returns>
		public bool Update()
		{
			float alpha = 1.0f;

			// Full strength for 100 frames, then fades over 60: at fadeCount 30 alpha is 0.5, and
			// at 60 it returns true without drawing.
			if(count == life)
			{
				fadeCount++;
				
				if(fadeCount == fadeCountMax)
					return true;

				alpha = 1 - ((float)fadeCount / fadeCountMax);
			}
			else
				count++;
			
			BlissCommandSet.Graphics.SetColor(0, 0, 0);
			BlissCommandSet.Graphics.SetAlpha(0.5f * alpha);
			// The box pads the text by 4 pixels each side and runs from 14 above y to 11 below.
			BlissCommandSet.Graphics.DrawRoundedRect(x - width / 2 - 4, y - 14,
				width + 8,25,6, true);

			BlissCommandSet.Graphics.SetColor(255,0,0);
			BlissCommandSet.Graphics.SetAlpha(alpha);
			BlissCommandSet.Graphics.DrawText(ref message, x, y, true, true);

			return false;
		}

		private string message;
		private const int life = 100;
		private int count;

		private const int fadeCountMax = 60;
		private int fadeCount;

		private int width;

		private int x;
		private int y;
	}
}
