/*
 * Connects the window's menus and the map's right-click menu to a WorldDrawControl instance and to
 * that type's static display options, and has the control save its data when the window closes.
 * The constructor reads the current user's screensaver registry value to decide whether to offer
 * the screensaver item, and in screensaver mode it removes the border, menu bar and status bar and
 * maximizes the window. Choosing flows call startChoosing to switch the control's mode and strip
 * the menu bar, and the Select From List and Cancel handlers then call RevertToEditMode.
 * Checkmarks are never stored; they are recomputed from current settings each time a menu opens.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WorldClockPC
{
    /// <summary>
    /// The program's window: the menu bar, the map control with its location menu, and the status
    /// bar. Every menu item hands on to what WorldDrawControl and locationForm offer.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Opened under HKEY_CURRENT_USER; the value named next holds the path of the user's chosen
        /// screensaver program.
        /// </summary>
        const string ksDesktopKey = @"Control Panel\Desktop";
        const string ksScreenSaverValue = "SCRNSAVE.EXE";

        /// <summary>
        /// True while the user's screensaver is not already this program.
        /// </summary>
        public bool mbShowScreenSaverOption;

        public MainForm()
        {
            InitializeComponent();

            // CreateSubKey opens the key or creates it, so desktop is not null here. A missing
            // value casts to null, which never equals the executable path, so the option is shown.
            RegistryKey desktop = Registry.CurrentUser.CreateSubKey(ksDesktopKey);
            mbShowScreenSaverOption = (string)desktop.GetValue(ksScreenSaverValue) != Application.ExecutablePath;
            ActivateScreenSaverMenuItem.Visible = mbShowScreenSaverOption;

            // In screensaver mode the map fills the whole screen with no border and no menu or
            // status bar.
            if (WorldDrawControl.ScreensaverMode == WorldDrawControl.ScreensaverModes.screensaver)
            {
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
                MenuStrip1.Visible = false;
                statusStrip1.Visible = false;
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The start call is skipped in screensaver runs, so it happens only when the window
            // opens normally with its menus.
            if (WorldDrawControl.ScreensaverMode != WorldDrawControl.ScreensaverModes.screensaver)
            {
                HttpWebRequest_BeginGetResponse.Start();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close path, including Exit, which goes through Close.
            worldDrawControl1.saveData();
        }

        /// <summary>
        /// Set and replace wait for a click on the map, so only Select From List and Cancel stay
        /// on the menu bar until RevertToEditMode restores it.
        /// </summary>
        private void startChoosing(WorldDrawControl.modes mode)
        {
            worldDrawControl1.Mode = mode;

            // This hides every top-level item, including Locations and Options. The designer
            // creates the two items shown next as invisible, so they appear only while a choice is
            // pending.
            foreach (ToolStripItem item in MenuStrip1.Items)
            {
                item.Visible = false;
            }

            SelectFromListToolStripMenuItem.Visible = true;
            CancelToolStripMenuItem.Visible = true;
            StatusLabel.Text = WorldDrawControl.ksStatusClickLocation;
        }

        /// <summary>
        /// The list applies the choice for the current mode; closing it any other way leaves the
        /// map in edit mode.
        /// </summary>
        private void showLocationForm()
        {
            locationForm dialog = new locationForm(this);
            dialog.ShowDialog(this);
            // The reset runs after ShowDialog returns, whatever result the dialog ends with.
            worldDrawControl1.Mode = WorldDrawControl.modes.edit;
        }

        private void locationsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The item is enabled once customLocations exists, even if that collection holds no
            // entries.
            deleteLocationsToolStripMenuItem.Enabled = WorldDrawControl.customLocations != null;
        }

        private void setMyLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startChoosing(WorldDrawControl.modes.setLocation);
        }

        private void AddLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The mode is set before the list opens so that the list adds the chosen entry;
            // showLocationForm then resets the mode to edit.
            worldDrawControl1.Mode = WorldDrawControl.modes.addLocation;
            showLocationForm();
        }

        private void createLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the other location items, this one sets no mode, so the map stays in its
            // current mode while the dialog is open.
            CreateLocationForm dialog = new CreateLocationForm(this, System.Drawing.Point.Empty, worldDrawControl1, "", null, null, null);
            dialog.ShowDialog(this);
        }

        private void deleteLocationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.Mode = WorldDrawControl.modes.deleteLocation;
            showLocationForm();
        }

        private void SelectFromListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The list may complete the pending set or replace. The menu bar is restored
            // afterwards whether or not an entry was chosen.
            showLocationForm();
            worldDrawControl1.RevertToEditMode();
        }

        private void CancelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ends a pending choice without applying it and clears the click prompt that
            // startChoosing put on the status bar.
            worldDrawControl1.RevertToEditMode();
            worldDrawControl1.Mode = WorldDrawControl.modes.edit;
            StatusLabel.Text = "";
        }

        private void optionsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in styleToolStripMenuItem.DropDownItems)
            {
                // The cast assumes every item in this submenu is a ToolStripMenuItem tagged with
                // this enum, as the designer sets up. An untagged item or a separator added here
                // would throw when the menu opens.
                item.Checked = (WorldDrawControl.styles)item.Tag == WorldDrawControl.style;
            }
            foreach (ToolStripMenuItem item in centreOnToolStripMenuItem.DropDownItems)
            {
                item.Checked = (WorldDrawControl.centreOptions)item.Tag == WorldDrawControl.centreOption;
            }
            foreach (ToolStripMenuItem item in topBarToolStripMenuItem.DropDownItems)
            {
                item.Checked = (WorldDrawControl.topBarOptions)item.Tag == WorldDrawControl.topBarOption;
            }

            // These four settings belong to the control instance, while the three groups above are
            // static on WorldDrawControl.
            showCitiesToolStripMenuItem.Checked = worldDrawControl1.mbDisplayCities;
            showBordersToolStripMenuItem.Checked = worldDrawControl1.mbDisplayBorders;
            hour24ClockToolStripMenuItem.Checked = worldDrawControl1.mb24Hour;
            stretchToFitToolStripMenuItem.Checked = worldDrawControl1.mbStretchToFit;
        }

        private void styleItem_Click(object sender, EventArgs e)
        {
            // The designer tags each style item with its enum value, so one handler serves all
            // three. The checkmark catches up the next time Options opens.
            WorldDrawControl.style = (WorldDrawControl.styles)((ToolStripItem)sender).Tag;
        }

        private void centreItem_Click(object sender, EventArgs e)
        {
            WorldDrawControl.centreOption = (WorldDrawControl.centreOptions)((ToolStripItem)sender).Tag;
        }

        private void topBarItem_Click(object sender, EventArgs e)
        {
            WorldDrawControl.topBarOption = (WorldDrawControl.topBarOptions)((ToolStripItem)sender).Tag;
        }

        private void showCitiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each toggle flips the current value; the checkmark is refreshed when the menu next
            // opens, not here.
            worldDrawControl1.mbDisplayCities = !worldDrawControl1.mbDisplayCities;
        }

        private void showBordersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.mbDisplayBorders = !worldDrawControl1.mbDisplayBorders;
        }

        private void hour24ClockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.mb24Hour = !worldDrawControl1.mb24Hour;
        }

        private void stretchToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.mbStretchToFit = !worldDrawControl1.mbStretchToFit;
        }

        /// <summary>
        /// Windows starts the program named here, with "/s", as the screensaver.
        /// </summary>
        private void ActivateScreenSaverMenuItem_Click(object sender, EventArgs e)
        {
            // Writes the exact string the constructor compares against, so later launches hide
            // this item too.
            Registry.CurrentUser.CreateSubKey(ksDesktopKey).SetValue(ksScreenSaverValue, Application.ExecutablePath);
            mbShowScreenSaverOption = false;
            ActivateScreenSaverMenuItem.Visible = false;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void locationContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The Closed handler clears this flag, so the two handlers must stay paired.
            worldDrawControl1.InContextMenu = true;
            displayTimeToolStripMenuItem.Checked = worldDrawControl1.GetTimeDisplayState;
            foreach (ToolStripMenuItem item in daylightSavingsToolStripMenuItem.DropDownItems)
            {
                // Same Tag convention as the Options submenus, compared with the value the control
                // reports for the location.
                item.Checked = (WorldDrawControl.dstOptions)item.Tag == worldDrawControl1.GetDSTOptions;
            }
        }

        private void locationContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            worldDrawControl1.InContextMenu = false;
        }

        private void AddToMyLocationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.AddLocationUnderMouseToMyLocations();
        }

        private void displayTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the state that the Opening handler showed as this item's checkmark.
            worldDrawControl1.DisplayTime(!worldDrawControl1.GetTimeDisplayState);
        }

        private void dstItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.ChangeLocationDST((WorldDrawControl.dstOptions)((ToolStripItem)sender).Tag);
        }

        private void removeFromMyLocationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.RemoveSelectedLocationFromMyLocations();
        }

        private void replaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Replace uses the same click-on-map flow as Set My Location, only with a different
            // mode.
            startChoosing(WorldDrawControl.modes.replaceLocation);
        }

        private void centreOnLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            worldDrawControl1.CentreViewOnSelectedLocation();
        }
    }
}
