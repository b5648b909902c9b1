/*
 * Drives the clock program as a user would, through ClockHost. ClockHost starts the program as a
 * first run, a later run or a screensaver, and answers dialogs with handlers registered before the
 * action that opens them. It also moves and clicks the mouse in map or bar coordinates and steps
 * frames. The bar of locations and most options are static on WorldDrawControl and World, and
 * settings are saved to a file between starts, so the later-run tests first start and close a
 * first run to have settings to load. Most tests close the clock in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using WorldClockPC;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The status text expected while the pointer rests on a city in the normal mode.
        /// </summary>
        const string ksStatusLocationActions = "Hold the Left Mouse Button and drag this location down to the MyLocations bar";

        static System.Drawing.Point BarSpace(ClockHost clock)
        {
            // A bar point 20 pixels in and 25 below the line where the bottom border starts;
            // dropping a city here adds a location instead of replacing a button.
            return new System.Drawing.Point(20, clock.Control.ClientSize.Height - WorldDrawControl.miBottomBorderY + 25);
        }

        static void AddToBar(ClockHost clock, Country.Location location)
        {
            // Skips the map: addLocation mode plus a list selection adds the location, and two
            // frames run before the caller reads the bar.
            clock.Control.Mode = WorldDrawControl.modes.addLocation;
            clock.Control.LocationSelectedFromList(location);
            clock.Frames(2);
        }

        /// <summary>
        /// Walks the location list as a user would: "More", then the country, then the city.
        /// </summary>
        static void ChooseFromList(locationForm form, string country, string city)
        {
            ListBox list = ClockHost.Find<ListBox>(form, "locationListBox");
            // Each double-click moves one level down, so each IndexOf must find its row in the
            // list shown at that moment.
            list.SelectedIndex = list.Items.IndexOf("More");
            ClockHost.Handle(form, "locationListBox_DoubleClick");
            list.SelectedIndex = list.Items.IndexOf(country);
            ClockHost.Handle(form, "locationListBox_DoubleClick");
            list.SelectedIndex = list.Items.IndexOf(city);
            ClockHost.Handle(form, "buttonOK_Click");
        }

        [Fact]
        public void FirstRunShowsTheWelcomeTheMapWithItsNightSideAndTheBar()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                // A first run opens only the welcome dialog, with slot 0 holding a United States
                // city.
                Assert.IsType<FirstPlay>(clock.Dialogs.Single());
                Assert.Equal("United States", WorldDrawControl.maLocations[0].Location.Country.Name);

                System.Drawing.Bitmap frame = clock.Control.GraphicsDevice.BackBuffer;
                int left = (int)WorldDrawControl.OffsetImage.X + 10;
                // The map image is 2048 pixels wide before scaling, so its screen span runs from
                // OffsetImage.X to OffsetImage.X + 2048 × ScaleImage.X. At offset 0 and scale 0.5,
                // the scan covers every second pixel from 10 to 1014.
                int right = (int)(WorldDrawControl.OffsetImage.X + 2048 * WorldDrawControl.ScaleImage.X) - 10;
                bool day = false, night = false;
                for (int x = left; x < right; x += 2)
                {
                    System.Drawing.Color pixel = frame.GetPixel(x, frame.Height / 2);
                    day |= pixel.B > 140;
                    // Bright blue marks the lit side, and dark, low-red pixels mark the night
                    // side; a map without its night shading gives no night pixel along the middle
                    // row.
                    night |= pixel.B < 110 && pixel.R < 60;
                }
                Assert.True(day && night);
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void LaterRunShowsTheExpiredTrialWithThePriceOpensTheBuyPageAndCloses()
        {
            ClockHost.Start(firstRun: true).Close();
            // Waits up to 200 × 50 ms = 10 s until HttpWebRequest_BeginGetResponse.ButtonText
            // contains ClockHost.Price, since the start dialog below is expected to show that
            // price.
            for (int i = 0; i < 200 && !HttpWebRequest_BeginGetResponse.ButtonText().Contains(ClockHost.Price); i++)
            {
                Thread.Sleep(50);
            }

            string trialText = null, purchaseText = null;
            var handlers = new Dictionary<Type, Action<Form>>();
            // Runs when the start dialog appears: it copies the label and button text out, clicks
            // purchase and closes the dialog.
            handlers[typeof(StartDialogue)] = dialog =>
            {
                trialText = ClockHost.Find<System.Windows.Forms.Label>(dialog, "trialLabel").Text;
                purchaseText = ClockHost.Find<Button>(dialog, "buttonPurchase").Text;
                ClockHost.Handle(dialog, "buttonPurchase_Click");
                dialog.Close();
            };
            var clock = ClockHost.Start(firstRun: false, handlers: handlers);

            Assert.IsType<StartDialogue>(clock.Dialogs.Single());
            Assert.Contains("expired", trialText);
            Assert.Equal("Purchase World Clock 360 for only " + ClockHost.Price, purchaseText);
            // With the trial expired, closing the start dialog is expected to end the program and
            // dispose the main form.
            Assert.True(clock.Form.IsDisposed);
        }

        [Fact]
        public void PointingAtCitiesShowsTheirStatusAndAClickPicksOneOfSeveral()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                Country.Location reykjavik = ClockHost.City("Iceland", "Reykjavík");
                clock.MoveTo(clock.MapPoint(reykjavik), 3);
                // After the move, the city reports the pointer over it and the status bar shows
                // the action hint.
                Assert.True(reykjavik.PointerIsOver);
                Assert.Equal(ksStatusLocationActions, clock.Form.StatusLabel.Text);

                clock.Control.CreateUserLocation("Twin A", 40f, -30f, -3, null);
                // The two points, 0.3 degrees apart, are close enough on the map that hovering
                // there offers a choice between them.
                clock.Control.CreateUserLocation("Twin B", 40.3f, -30.3f, -3, null);
                System.Drawing.Point twins = clock.MapPoint(ClockHost.City("User Locations", "Twin A"));
                clock.MoveTo(twins, 3);
                Assert.Equal("Click Left Mouse Button to select one of these locations", clock.Form.StatusLabel.Text);

                // A press opens the choice; the labels stack 35 pixels apart below the first.
                clock.Press();
                clock.Frames(1);
                clock.Release();
                // 48 pixels below the point lands on the second stacked label, Twin B; pressing
                // there and dragging to the bar adds it as slot 1.
                clock.MoveTo(new System.Drawing.Point(twins.X - 10, twins.Y + 48), 2);
                clock.Press();
                clock.Frames(1);
                clock.MoveTo(BarSpace(clock), 3);
                clock.Release();
                clock.Frames(1);

                Assert.Equal("Twin B", ClockHost.SlotName(1));
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void DraggingACityToTheBarAddsItOrReplacesTheButtonDroppedOn()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                clock.Drag(ClockHost.City("Japan", "Tokyo"), BarSpace(clock));
                Assert.Equal("Tokyo", ClockHost.SlotName(1));

                // Dropping on button 1 replaces Tokyo with Paris, and slot 2 stays empty, so the
                // bar did not grow.
                clock.Drag(ClockHost.City("France", "Paris"), clock.BarPoint(1));
                Assert.Equal("Paris", ClockHost.SlotName(1));
                Assert.Null(ClockHost.SlotName(2));
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void AddLocationChoosesFromTheFullCountryList()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                // The handler is registered before the menu click because the dialog opens during
                // that click.
                clock.OnDialog<locationForm>(form =>
                {
                    // A double-click on the blank row before "More" does nothing.
                    ListBox list = ClockHost.Find<ListBox>(form, "locationListBox");
                    list.SelectedIndex = list.Items.IndexOf("");
                    ClockHost.Handle(form, "locationListBox_DoubleClick");
                    ChooseFromList(form, "Japan", "Tokyo");
                });
                clock.MenuItem("AddLocationToolStripMenuItem").PerformClick();

                Assert.Equal("Tokyo", ClockHost.SlotName(1));
                // Choosing from the list also returns the control to edit mode.
                Assert.Equal(WorldDrawControl.modes.edit, clock.Control.Mode);
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void SetMyLocationTakesAMapClickOrTheListAndCancelRestoresTheBar()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                ToolStripMenuItem setMyLocation = clock.MenuItem("setMyLocationToolStripMenuItem");
                setMyLocation.PerformClick();
                // The pick mode shows Cancel and hides the options menu until it ends.
                Assert.Equal(WorldDrawControl.modes.setLocation, clock.Control.Mode);
                Assert.Equal(WorldDrawControl.ksStatusClickLocation, clock.Form.StatusLabel.Text);
                Assert.True(clock.Form.CancelToolStripMenuItem.Available);
                Assert.False(clock.MenuItem("optionsToolStripMenuItem").Available);

                clock.Click(clock.MapPoint(ClockHost.City("Iceland", "Reykjavík")));
                // A map click in this mode replaces slot 0, the current location, and restores the
                // menus.
                Assert.Equal("Reykjavík", ClockHost.SlotName(0));
                Assert.Equal(WorldDrawControl.modes.edit, clock.Control.Mode);
                Assert.False(clock.Form.CancelToolStripMenuItem.Available);
                Assert.True(clock.MenuItem("optionsToolStripMenuItem").Available);

                setMyLocation.PerformClick();
                clock.OnDialog<locationForm>(form => ChooseFromList(form, "Japan", "Tokyo"));
                // The list route replaces slot 0 too, and its menu item is hidden again
                // afterwards.
                clock.Form.SelectFromListToolStripMenuItem.PerformClick();
                Assert.Equal("Tokyo", ClockHost.SlotName(0));
                Assert.False(clock.Form.SelectFromListToolStripMenuItem.Available);

                setMyLocation.PerformClick();
                // Cancel leaves slot 0 as Tokyo and puts edit mode and the options menu back.
                clock.Form.CancelToolStripMenuItem.PerformClick();
                Assert.Equal(WorldDrawControl.modes.edit, clock.Control.Mode);
                Assert.Equal("Tokyo", ClockHost.SlotName(0));
                Assert.True(clock.MenuItem("optionsToolStripMenuItem").Available);
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void TheLocationMenuActsOnTheButtonClicked()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                Country.Location reykjavik = ClockHost.City("Iceland", "Reykjavík");
                AddToBar(clock, reykjavik);
                // Reykjavík fills slot 1 and Tokyo fills slot 2.
                AddToBar(clock, ClockHost.City("Japan", "Tokyo"));

                // A click on a bar button opens the context menu for that button; slot 1 can be
                // removed, and adding is not offered.
                clock.Click(clock.BarPoint(1));
                Assert.True(clock.Control.ContextMenuStrip.Visible);
                Assert.True(clock.ContextItem("removeFromMyLocationsToolStripMenuItem").Available);
                Assert.False(clock.ContextItem("addToMyLocationsToolStripMenuItem").Available);
                clock.ContextItem("displayTimeToolStripMenuItem").PerformClick();
                clock.ContextItem("dstOnToolStripMenuItem").PerformClick();
                // Time overlay, daylight saving on and centring all act on slot 1; forty frames
                // later Reykjavík sits within 10 pixels of the horizontal middle.
                clock.ContextItem("centreOnLocationToolStripMenuItem").PerformClick();
                clock.Control.ContextMenuStrip.Close();
                Assert.True(WorldDrawControl.maLocations[1].TimeOverlay);
                Assert.Equal(WorldDrawControl.dstOptions.On, WorldDrawControl.maLocations[1].DSTOption);
                clock.Frames(40);
                int middle = clock.Control.ClientSize.Width / 2;
                Assert.InRange(clock.MapPoint(reykjavik).X, middle - 10, middle + 10);

                // The current location offers neither remove nor replace.
                clock.Click(clock.BarPoint(0));
                Assert.False(clock.ContextItem("removeFromMyLocationsToolStripMenuItem").Available);
                Assert.False(clock.ContextItem("replaceToolStripMenuItem").Available);
                clock.Control.ContextMenuStrip.Close();

                clock.Click(clock.BarPoint(2));
                // Replace switches to replaceLocation mode, and the next map click puts Paris into
                // slot 2 in place of Tokyo.
                clock.ContextItem("replaceToolStripMenuItem").PerformClick();
                clock.Control.ContextMenuStrip.Close();
                Assert.Equal(WorldDrawControl.modes.replaceLocation, clock.Control.Mode);
                clock.Click(clock.MapPoint(ClockHost.City("France", "Paris")));
                Assert.Equal("Paris", ClockHost.SlotName(2));

                clock.Click(clock.BarPoint(2));
                // Removing Paris empties slot 2 and leaves Reykjavík in slot 1.
                clock.ContextItem("removeFromMyLocationsToolStripMenuItem").PerformClick();
                clock.Control.ContextMenuStrip.Close();
                Assert.Null(ClockHost.SlotName(2));
                Assert.Equal("Reykjavík", ClockHost.SlotName(1));
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void TheCloseBoxOnABarButtonRemovesItsLocation()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                AddToBar(clock, ClockHost.City("Japan", "Tokyo"));
                // The pointer rests on button 1 first; the click then lands 9 pixels past its
                // right extent and 10 below the border line, which is expected to remove that
                // location.
                clock.MoveTo(clock.BarPoint(1));
                clock.Click(new System.Drawing.Point(WorldDrawControl.maLocations[1].RightExtent + 9,
                    clock.Control.ClientSize.Height - WorldDrawControl.miBottomBorderY + 10));

                Assert.Null(ClockHost.SlotName(1));
                Assert.Equal("New York, N.Y.", ClockHost.SlotName(0));
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void CreateLocationTakesItsPositionFromTheMapAndNeedsAName()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                clock.OnDialog<CreateLocationForm>(form =>
                {
                    // OK is expected to stay disabled, with a name, an offset and a rule set,
                    // while no map position has been picked.
                    Assert.False(ClockHost.Find<Button>(form, "buttonOK").Enabled);
                    ClockHost.Find<TextBox>(form, "nameTextBox").Text = "Cabin";
                    ComboBox utc = ClockHost.Find<ComboBox>(form, "utcComboBox");
                    utc.SelectedIndex = utc.Items.IndexOf("UTC +1:00");
                    ComboBox dst = ClockHost.Find<ComboBox>(form, "dstComboBox");
                    // With UTC +1:00 selected, the rule list is expected to leave out Eastern
                    // Time.
                    Assert.DoesNotContain("Eastern Time", dst.Items.Cast<string>());
                    dst.SelectedIndex = dst.Items.IndexOf("European Union");
                    Assert.False(ClockHost.Find<Button>(form, "buttonOK").Enabled);
                    // Pick leads to createLocation mode once the menu click returns; the next map
                    // click brings this form back, handled below.
                    ClockHost.Handle(form, "buttonPick_Click");
                });
                clock.MenuItem("createLocationToolStripMenuItem").PerformClick();
                Assert.Equal(WorldDrawControl.modes.createLocation, clock.Control.Mode);

                clock.OnDialog<CreateLocationForm>(form =>
                {
                    TextBox name = ClockHost.Find<TextBox>(form, "nameTextBox");
                    Button ok = ClockHost.Find<Button>(form, "buttonOK");
                    Assert.Equal("Cabin", name.Text);
                    Assert.Contains("Latitude", ClockHost.Find<System.Windows.Forms.Label>(form, "positionLabel").Text);
                    // Clearing the name disables OK and typing it back enables it, so a picked
                    // position alone is not enough.
                    name.Text = "";
                    Assert.False(ok.Enabled);
                    name.Text = "Cabin";
                    Assert.True(ok.Enabled);
                    ClockHost.Handle(form, "buttonOK_Click");
                });
                // A third of the way across and halfway down; the saved location must map back to
                // within 3 pixels of this point.
                var target = new System.Drawing.Point(clock.Control.ClientSize.Width / 3, clock.Control.ClientSize.Height / 2);
                clock.Click(target);

                // The new location lands in the User Locations country with the chosen offset and
                // rule.
                Country.Location cabin = World.Countries["User Locations"].Locations.Single();
                Assert.Equal("Cabin", cabin.LocationName);
                Assert.Equal(1f, cabin.UTCoffset);
                Assert.Equal("European Union", cabin.DSTRule.Name);
                Assert.InRange(clock.MapPoint(cabin).X, target.X - 3, target.X + 3);
                Assert.InRange(clock.MapPoint(cabin).Y, target.Y - 3, target.Y + 3);
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void DeleteLocationsRemovesSeveralButNeverTheCurrentLocation()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                foreach (string name in new[] { "A", "B", "C" })
                {
                    // Three user locations at the same spot, with B then made current.
                    clock.Control.CreateUserLocation(name, 10f, 10f, 0, null);
                }
                clock.Control.Mode = WorldDrawControl.modes.setLocation;
                clock.Control.LocationSelectedFromList(ClockHost.City("User Locations", "B"));

                clock.OnDialog<locationForm>(form =>
                {
                    ListBox list = ClockHost.Find<ListBox>(form, "locationListBox");
                    // Row 1 is B, marked as current; selecting every row and pressing OK deletes
                    // the others but keeps B.
                    Assert.Equal("B - Cannot Delete Current Location", list.Items[1]);
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        list.SelectedIndices.Add(i);
                    }
                    ClockHost.Handle(form, "buttonOK_Click");
                });
                clock.MenuItem("deleteLocationsToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "B" }, World.Countries["User Locations"].Locations.Select(l => l.LocationName));

                // Asked directly, the current location still stays.
                clock.Control.DeleteLocations(new[] { 0 });
                Assert.Single(World.Countries["User Locations"].Locations);

                // Once it is no longer current, deleting the last one removes the country.
                clock.Control.Mode = WorldDrawControl.modes.setLocation;
                clock.Control.LocationSelectedFromList(ClockHost.City("Japan", "Tokyo"));
                // With Tokyo current, B can go; the now empty User Locations country is removed
                // and customLocations becomes null.
                clock.Control.DeleteLocations(new[] { 0 });
                Assert.False(World.Countries.ContainsKey("User Locations"));
                Assert.Null(WorldDrawControl.customLocations);
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void OptionsSetTheMapAndShowTheirChecks()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                clock.MenuItem("sculptedSteelToolStripMenuItem").PerformClick();
                clock.MenuItem("centreOnNoonToolStripMenuItem").PerformClick();
                clock.MenuItem("topBarOffsetsToolStripMenuItem").PerformClick();
                clock.MenuItem("showCitiesToolStripMenuItem").PerformClick();
                clock.MenuItem("showBordersToolStripMenuItem").PerformClick();
                clock.MenuItem("hour24ClockToolStripMenuItem").PerformClick();
                clock.MenuItem("stretchToFitToolStripMenuItem").PerformClick();
                clock.Frames(2);
                // The drop-down opening handler runs before the check marks are read, as it would
                // when the menu opens.
                ClockHost.Handle(clock.Form, "optionsToolStripMenuItem_DropDownOpening");

                Assert.Equal(WorldDrawControl.styles.SculptedSteel, WorldDrawControl.style);
                Assert.Equal(WorldDrawControl.centreOptions.Noon, WorldDrawControl.centreOption);
                Assert.Equal(WorldDrawControl.topBarOptions.Offsets, WorldDrawControl.topBarOption);
                Assert.False(clock.Control.mbDisplayCities);
                Assert.False(clock.Control.mbDisplayBorders);
                Assert.False(clock.Control.mb24Hour);
                Assert.True(clock.Control.mbStretchToFit);
                Assert.True(clock.MenuItem("sculptedSteelToolStripMenuItem").Checked);
                Assert.False(clock.MenuItem("naturalColorToolStripMenuItem").Checked);
                Assert.True(clock.MenuItem("stretchToFitToolStripMenuItem").Checked);
                // Stretch to fit is expected to leave no horizontal offset.
                Assert.Equal(0, WorldDrawControl.OffsetImage.X);

                // In the trial another style is only a preview.
                clock.Frames(400);
                // 400 frames later the style is back to NaturalColor.
                Assert.Equal(WorldDrawControl.styles.NaturalColor, WorldDrawControl.style);
            }
            finally
            {
                clock.Close();
            }
        }

        [Fact]
        public void SettingsBarAndUserLocationsAreRestoredOnTheNextStart()
        {
            var clock = ClockHost.Start(firstRun: true);
            // There is no finally here, because the first clock must close and save its settings
            // before the second start reads them.
            clock.MenuItem("centreOnGreenwichToolStripMenuItem").PerformClick();
            clock.MenuItem("topBarNoneToolStripMenuItem").PerformClick();
            clock.MenuItem("hour24ClockToolStripMenuItem").PerformClick();
            clock.Control.CreateUserLocation("Home", 1.5f, 51f, 0, DaylightSaving.FindByName("European Union"));
            AddToBar(clock, ClockHost.City("Japan", "Tokyo"));
            AddToBar(clock, ClockHost.City("User Locations", "Home"));
            // Slot 1 is Tokyo and slot 2 is Home; both per-button settings are expected back after
            // the restart.
            WorldDrawControl.maLocations[1].TimeOverlay = true;
            WorldDrawControl.maLocations[2].DSTOption = WorldDrawControl.dstOptions.Off;
            clock.Close();

            var restarted = ClockHost.Start(firstRun: false);
            WorldDrawControl control = restarted.Control;
            Assert.Equal(WorldDrawControl.centreOptions.Greenwich, WorldDrawControl.centreOption);
            Assert.Equal(WorldDrawControl.topBarOptions.None, WorldDrawControl.topBarOption);
            Assert.False(control.mb24Hour);
            Assert.True(control.mbDisplayCities);
            // Slot 0 is still the first run's home city, and slot 3 is empty.
            Assert.Equal(new[] { "New York, N.Y.", "Tokyo", "Home", null }, Enumerable.Range(0, 4).Select(ClockHost.SlotName));
            Assert.True(WorldDrawControl.maLocations[1].TimeOverlay);
            Assert.Equal(WorldDrawControl.dstOptions.Off, WorldDrawControl.maLocations[2].DSTOption);
            Country.Location home = WorldDrawControl.maLocations[2].Location;
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(1.5f, 51f), home.Position);
            Assert.Equal("European Union", home.DSTRule.Name);
            restarted.Close();
        }

        [Fact]
        public void TheScreensaverRunsFullScreenWithoutMenusAndAnExpiredTrialClosesIt()
        {
            ClockHost.Start(firstRun: true).Close();
            // The screensaver run must leave the settings file's write time as it was.
            DateTime saved = File.GetLastWriteTimeUtc(ClockHost.SettingsFile);

            var clock = ClockHost.Start(firstRun: false, screensaver: true);

            // Screensaver mode is borderless and maximised, shows no dialog, and its main form is
            // already disposed when Start returns.
            Assert.Equal(FormBorderStyle.None, clock.Form.FormBorderStyle);
            Assert.Equal(FormWindowState.Maximized, clock.Form.WindowState);
            Assert.Empty(clock.Dialogs);
            Assert.True(clock.Form.IsDisposed);
            Assert.Equal(saved, File.GetLastWriteTimeUtc(ClockHost.SettingsFile));
        }

        [Fact]
        public void ActivateScreensaverMakesThisProgramTheScreensaver()
        {
            var clock = ClockHost.Start(firstRun: true);
            try
            {
                clock.Form.ActivateScreenSaverMenuItem.PerformClick();

                // Activation is expected to write this executable's path as SCRNSAVE.EXE under the
                // current user's Control Panel\Desktop key, then hide its own menu item.
                RegistryKey desktop = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
                Assert.Equal(Application.ExecutablePath, desktop.GetValue("SCRNSAVE.EXE"));
                Assert.False(clock.Form.mbShowScreenSaverOption);
                Assert.False(clock.Form.ActivateScreenSaverMenuItem.Available);
            }
            finally
            {
                clock.Close();
            }
        }
    }
}
