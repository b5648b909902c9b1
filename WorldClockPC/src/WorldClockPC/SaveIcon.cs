using BlissCommandSet;

namespace WorldClockPC
{
	public class SaveIcon
	{
		public SaveIcon()
		{
		}

		public static void Activate()
		{
			enabled = true;
			count = 0;
		}

		public static void Update()
		{
			if(!enabled) return;

			float alpha;

			int fadeInFramesMax = 25;
			
			count++;

			// Alpha climbs over the first 25 frames, then 2 - count/25 falls back to zero over
			// frames 26 to 50.
			if(count <= fadeInFramesMax)
				alpha = (float)count / fadeInFramesMax;
			else
				alpha = 2 - ((float)count / fadeInFramesMax);

			BlissCommandSet.Graphics.SetColor(255,255,255);
			BlissCommandSet.Graphics.SetAlpha(alpha);

			// Disabling at countMax ends the icon after 50 frames until Activate is called again.
			if(count == countMax)
				enabled = false;
		}

		private static bool enabled;
		private static int count;

		private const int countMax = 50;
	}
}
