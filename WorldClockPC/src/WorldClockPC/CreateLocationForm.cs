using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;

namespace WorldClockPC
{
    /// <summary>
    /// Makes a location in "User Locations" from a name, a UTC offset, a daylight saving rule and
    /// a position picked on the map. Picking closes the form and keeps what was entered in the
    /// control; a click on the map then opens the form again with the position.
    /// </summary>
    public partial class CreateLocationForm : Form
    {
        public CreateLocationForm(Form owner, System.Drawing.Point formPosition, WorldDrawControl control, string name,
            Vector2? position, int? utcIndex, int? dstIndex)
        {
            InitializeComponent();

            this.control = control;
            this.position = position;

            if (owner == null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = formPosition;
            }
            else
            {
                Owner = owner;
            }

            // The offsets on offer are those the world's locations use, in order.
            foreach (Country country in World.Countries.Values)
            {
                foreach (Country.Location location in country.Locations)
                {
                    if (!utcOffsets.Contains(location.UTCoffset))
                    {
                        utcOffsets.Add(location.UTCoffset);
                    }
                }
            }
            utcOffsets.Sort();

            foreach (float offset in utcOffsets)
            {
                int minutes = (int)Math.Round(Math.Abs(offset) * 60);
                utcComboBox.Items.Add(string.Format("UTC {0}{1}:{2:00}", offset < 0 ? "-" : "+", minutes / 60, minutes % 60));
            }

            nameTextBox.Text = name;
            utcComboBox.SelectedIndex = utcIndex ?? utcOffsets.IndexOf(0);
            dstComboBox.SelectedIndex = dstIndex ?? 0;

            if (position.HasValue)
            {
                positionLabel.Text = "Latitude: " + Coordinates.DecimalToDeg(position.Value.Y, Coordinates.CoordinateType.latitude)
                    + "    Longitude: " + Coordinates.DecimalToDeg(-position.Value.X, Coordinates.CoordinateType.longitude);
            }

            updateOK();
        }

        /// <summary>
        /// The rules on offer are those that apply in the chosen offset's zone.
        /// </summary>
        private void utcComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            dstRules = DaylightSaving.FindAllInZone(utcOffsets[utcComboBox.SelectedIndex]);

            dstComboBox.Items.Clear();
            dstComboBox.Items.Add("None");
            foreach (DaylightSaving rule in dstRules)
            {
                dstComboBox.Items.Add(rule.Name);
            }
            dstComboBox.SelectedIndex = 0;
        }

        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            updateOK();
        }

        private void updateOK()
        {
            buttonOK.Enabled = nameTextBox.Text.Length > 0 && position.HasValue;
        }

        private void buttonPick_Click(object sender, EventArgs e)
        {
            control.msCreateLocationName = nameTextBox.Text;
            control.miUTCindex = utcComboBox.SelectedIndex;
            control.miDSTindex = dstComboBox.SelectedIndex;
            control.mCreateFormPosition = Location;
            control.Mode = WorldDrawControl.modes.createLocation;
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DaylightSaving rule = null;
            if (dstComboBox.SelectedIndex > 0)
            {
                rule = dstRules[dstComboBox.SelectedIndex - 1];
            }

            control.CreateUserLocation(nameTextBox.Text, position.Value.X, position.Value.Y, utcOffsets[utcComboBox.SelectedIndex], rule);
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        WorldDrawControl control;
        Vector2? position;
        List<float> utcOffsets = new List<float>();
        DaylightSaving[] dstRules;
    }
}
