using BlissCommandSet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WorldClockPC
{
	/// <summary>
	/// Label to overlay on given places on the map.
	/// </summary>
	public class Label
	{
		public Label(Country.Location location)
		{
			this.location = location;

			name = location.LocationName;
			countryName = location.Country.Name;
			width = BlissCommandSet.BliXNA.StringWidth(ref name);

			// The label starts left of the map point by its text width plus 12 pixels of padding,
			// and 3 pixels lower.
			Vector2 pos = WorldDrawControl.GPStoScreenSpace(location.Position, false, false);
					pos = WorldDrawControl.ScreenSpaceToWindow(pos,true) + WorldDrawControl.OffsetImage;
			pos.X = pos.X - (width + 12);
			pos.Y = pos.Y + 3;

			position = pos;

			originalPosition = pos;

			// snapBackTarget is the right hand end of the label, so snapping back moves to a
			// point width further right than originalPosition.
			snapBackTarget = pos;
			snapBackTarget.X += width;
		}

		/// <summary>
		/// Property to return location being stored.
		/// </summary>
		public Country.Location Location
		{
			get { return location; }
		}

		/// <summary>
		/// Property to return position of label.
		/// </summary>
		public Vector2 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Property to tell the label whether it should be drawn centred on the map, 
		/// or offset so that it doesn't overlap previously drawn labels.
		/// </summary>
		public bool Centred
		{
			set
			{
				centred = value;

				// Turning centring off restores the original position, dropping any drag offset.
				if(!centred)
					position = originalPosition;
			}
		}

		/// <summary>
		/// Property to return whether the label is currently snapping back after being repositioned.
		/// </summary>
		public bool SnappingBack
		{
			get { return snapBack; }
		}

		/// <summary>
		/// Property to return whether the label is currently being dragged.
		/// </summary>
		public bool Dragging
		{
			get { return dragging; }
			set { dragging = value; }
		}

		/// <summary>
		/// Call this to start the label snapping back to its original position.
		/// </summary>
		public void SnapBack()
		{
			snapBack = true;
			
			fromPosition = position;
			
			// The step is about 50 / distance per frame, so a 100 pixel snap takes about 2 frames;
			// it is capped at 0.5 so a short snap still takes 2 frames.
			snapBackStep = 1 / (Vector2.Distance(fromPosition, snapBackTarget) * 0.02f);
			
			if(snapBackStep > 0.5f) snapBackStep = 0.5f;
		}

		/// <summary>
		/// Draws the label, and optionally also works out whether the mouse is over it.
		/// </summary>
		/// <param name="checkForMouseOver">Should the draw function also work out if we're hovering over the label?</param>
		/// <returns>Returns true if we're currently hovering the mouse cursor over the label.</returns>
		public bool Draw(bool checkForMouseOver)
		{
			bool mouseOver = false;

			// Keeps the label's left padding on screen.
			if(position.X < 6) position.X = 6;

			if(snapBack)
			{
				position = Vector2.Lerp(fromPosition, snapBackTarget, snapBackProgress);
				snapBackProgress += snapBackStep;

				// snapBackProgress stays at 1 afterwards, so the alpha lines below make the label
				// fully transparent once it has snapped back.
				if(snapBackProgress >= 1) 
				{
					snapBack = false;
					snapBackProgress = 1;
				}
			}

			BlissCommandSet.Graphics.SetColor(0, 0, 0);

			if(checkForMouseOver)
			{
				int x = WorldDrawControl.ptCursor.X;
				int y = WorldDrawControl.ptCursor.Y;

				// The hit box covers the 6 pixel padding on each side and the 22 pixel height of
				// the box, which a centred label draws around its position.
				Vector2 corner = centred ? new Vector2(position.X - (float)width / 2, position.Y - 11) : position;
				if(x > corner.X - 6 && x < corner.X + width + 6 && y > corner.Y && y < corner.Y + 22)
				{
					mouseOver = true;
				
					BlissCommandSet.Graphics.SetColor(Color.White);
				}
			}

			BlissCommandSet.Graphics.SetAlpha(0.5f * (1 - snapBackProgress));

			if(centred)
				BlissCommandSet.Graphics.DrawRoundedRect(position.X - 6 - (float)width / 2, position.Y - 11, width + 12,22,5, true);
			else
			{
				BlissCommandSet.Graphics.DrawRoundedRect(position.X - 6, position.Y, width + 12,22,5, true);
				BlissCommandSet.BliXNA.SetFont(WorldDrawControl.fontTiny);
				WorldDrawControl.DrawOutlinedText(ref countryName, (int)position.X, (int)position.Y - 12);
			}

			BlissCommandSet.Graphics.SetColor(Color.White);
			BlissCommandSet.Graphics.SetAlpha(1 - snapBackProgress);
			BlissCommandSet.BliXNA.SetFont(WorldDrawControl.fontStandard);

			BlissCommandSet.Graphics.DrawText(ref name, position, centred, centred);

			return mouseOver;
		}

		Country.Location location;

		string name;
		string countryName;
		Vector2 position;

		bool snapBack = false;
		Vector2 originalPosition;
		Vector2 fromPosition;
		Vector2 snapBackTarget;

		int width;
		bool centred = false;
		bool dragging = false;

		float snapBackProgress = 0;
		float snapBackStep;
	}
}
