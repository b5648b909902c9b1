/*
 * Holds one chosen location for the bottom strip and draws its name, its time, and in edit mode a
 * hover popup with a remove button. Draw recalculates the width that LeftExtent and RightExtent
 * centre on X. It also records whether the cursor is over the popup or its close button, for the
 * caller to read afterwards. With TimeOverlay on, the time is drawn in a translucent box at this
 * index's slot in WorldDrawControl.overlayRectangles, nudged away from earlier slots that overlap
 * it.
 */
using BlissCommandSet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WorldClockPC
{
	/// <summary>
	/// Stores location and related data so we know whether it's overlapping other drawn objects or not. Also handles drawing.
	/// </summary>
	public class MyLocation
	{
		public MyLocation(Country.Location location)
		{
			this.location = location;

			this.name = location.LocationName;
		}

		public Country.Location Location
		{
			get { return location; }
		}

		public Rectangle Button
		{
			get { return button; }
			set { button = value; }
		}

		public bool TimeOverlay
		{
			get { return timeOverlay; }
			set { timeOverlay = value; }
		}
	public WorldDrawControl.dstOptions DSTOption
	{
		get { return dstOption; } 
		set { dstOption = value; }
	}
		public int X
		{
			get { return x; }
			set { x = value; }
		}

		/// <summary>
		/// Uses the width from the latest Draw, so it is zero before the first call.
		/// </summary>
		public int LeftExtent
		{
			get { return x - width / 2; }
		}

		public int RightExtent
		{
			get { return x + width / 2; }
		}

		public bool CursorOverLocation
		{
			get { return mbCursorOverLocation; }
		}

		public bool CursorOverClose
		{
			get { return mbCursorOverClose; }
		}

		/// <summary>
		/// Draws a location in the edit window, along with other bits and pieces (used by the main app too for displaying time overlays)
		/// </summary>
		public void Draw(bool editMode, bool currentLocation, System.Drawing.Point cursorPos, int buttonIndex,
						 string psTime, int buttonWidth, int bgWidth, out bool cursorOverButton)
		{
			cursorOverButton = false;
			
			if(currentLocation)
			{
				// The tab and its label sit just above the bottom border, marking the current
				// location.
				BlissCommandSet.Graphics.DrawImage(ref WorldDrawControl.myLocationTab, x,
				BlissCommandSet.Graphics.Height() - WorldDrawControl.miBottomBorderY - 11);
	
				BlissCommandSet.BliXNA.SetFont(WorldDrawControl.fontTiny);
				BlissCommandSet.Graphics.DrawText(ref msMyLocation, x - 30, BlissCommandSet.Graphics.Height() - WorldDrawControl.miBottomBorderY - 16);
				BlissCommandSet.BliXNA.SetFont(WorldDrawControl.fontStandard);
			}

			string city_name = name;
			// LengthTest gets the local copy by ref, so whatever it does to the string leaves the
			// stored name untouched.
			WorldDrawControl.LengthTest(ref city_name, buttonWidth);
			int city_name_width = BlissCommandSet.BliXNA.StringWidth(ref city_name);
			
			// The strip is at least bgWidth wide; a longer name widens it.
			if(city_name_width < bgWidth)
				width = bgWidth;
			else
				width = city_name_width;

			if(editMode)
			{
				Vector2 locationClosePos = new Vector2(x + width / 2 + 4, BlissCommandSet.Graphics.Height() - WorldDrawControl.miBottomBorderY + 5);
				Rectangle locationpopupBorder = new Rectangle(x - width / 2 - 16,BlissCommandSet.Graphics.Height() - WorldDrawControl.miBottomBorderY + 1 ,
					width + 32, 49);

				// Strict comparisons leave the border's own edge pixels outside the hit area.
				if(cursorPos.X > locationpopupBorder.Left && cursorPos.X < locationpopupBorder.Right
				&& cursorPos.Y > locationpopupBorder.Top && cursorPos.Y < locationpopupBorder.Bottom)
				{
					BlissCommandSet.Graphics.SetColor(16, 39, 95);
					BlissCommandSet.Graphics.DrawRect(locationpopupBorder, true);

					BlissCommandSet.Graphics.SetColor(47, 103, 180);
					BlissCommandSet.Graphics.DrawRect(locationpopupBorder, false);
					BlissCommandSet.Graphics.SetColor(Color.White);

					cursorOverButton = true;
					mbCursorOverLocation = true;

					// The current location gets no remove button, and mbCursorOverClose keeps its
					// last value while it is not tested.
					if(!currentLocation)
					{	
						if(cursorPos.X > locationClosePos.X && cursorPos.X < locationClosePos.X +10
						&& cursorPos.Y > locationClosePos.Y && cursorPos.Y < locationClosePos.Y +10)
						{
							mbCursorOverClose = true;

							BlissCommandSet.Graphics.DrawImage(ref WorldDrawControl.removeButton, locationClosePos,1);
						}
						else
						{
							mbCursorOverClose = false;
							
							BlissCommandSet.Graphics.DrawImage(ref WorldDrawControl.removeButton, locationClosePos);
						}
					}
				}
				else
					mbCursorOverLocation = false;

				if(cursorOverButton && WorldDrawControl.mbMouseDragging)
					BlissCommandSet.Graphics.DrawRect(locationpopupBorder, false);

				BlissCommandSet.Graphics.DrawImage(ref WorldDrawControl.pinImage, locationClosePos.X - width - 12, locationClosePos.Y + 9, buttonIndex);
			}
		
			BlissCommandSet.Graphics.DrawText(ref city_name, x, 
				BlissCommandSet.Graphics.Height() - WorldDrawControl.miBottomBorderY + 2,true);
			
			// time overlay/mouse over                 
			if(timeOverlay) 
			{
				BlissCommandSet.Graphics.SetColor(0, 0, 0);
				BlissCommandSet.Graphics.SetAlpha(0.5f);

				if(buttonIndex > 0)
				{
					// Checks each earlier slot once in index order: on overlap, this box jumps 36
					// pixels (24 plus 12) above that slot if this location's Position.Y is larger,
					// else below. For example, an overlapping slot at Y 100 moves this box to 64
					// or 136.
					for(int t = 0; t < buttonIndex; t++)
					{
						if(WorldDrawControl.overlayRectangles[t].Intersects(WorldDrawControl.overlayRectangles[buttonIndex]))
						{
							if(location.Position.Y > WorldDrawControl.maLocations[t].Location.Position.Y)
								WorldDrawControl.overlayRectangles[buttonIndex].Y = WorldDrawControl.overlayRectangles[t].Y - 24 - 12;
							else
								WorldDrawControl.overlayRectangles[buttonIndex].Y = WorldDrawControl.overlayRectangles[t].Y + 24 + 12;
						}
					}
				}
				Vector2 timeOverlayPos = new Vector2(WorldDrawControl.overlayRectangles[buttonIndex].X, WorldDrawControl.overlayRectangles[buttonIndex].Y);
				// The box starts 13 pixels below the slot's Y, leaving room for the tiny-font city
				// name drawn at the slot's Y.
				BlissCommandSet.Graphics.DrawRoundedRect(timeOverlayPos.X, timeOverlayPos.Y + 13, bgWidth,22,5, true);
				
				BlissCommandSet.Graphics.SetColor(Color.White);
				BlissCommandSet.Graphics.SetAlpha(1.0f);
				BlissCommandSet.Graphics.DrawText(ref psTime,(int)timeOverlayPos.X + 7, (int)timeOverlayPos.Y + 12);
				
				BlissCommandSet.BliXNA.SetFont(WorldDrawControl.fontTiny);
				WorldDrawControl.DrawOutlinedText(ref city_name, (int)timeOverlayPos.X + 7, (int)timeOverlayPos.Y);
				BlissCommandSet.BliXNA.SetFont(WorldDrawControl.fontStandard);
			}
			else
			{
				// Without the overlay, this slot's rectangle goes to resetRect and the time is
				// drawn centred 24 pixels below the name.
				WorldDrawControl.resetRect(ref WorldDrawControl.overlayRectangles[buttonIndex]);
				BlissCommandSet.Graphics.DrawText(ref psTime, x, 
					BlissCommandSet.Graphics.Height() - WorldDrawControl.miBottomBorderY + 26, true);
			}
		}

		Country.Location location;

		Rectangle button;

		bool timeOverlay = false;
		WorldDrawControl.dstOptions dstOption;
		int x;
		int width;
		string name;
		bool mbCursorOverLocation = false;
		bool mbCursorOverClose = false;

		string msMyLocation = "My Location";
	}
}
