/*
 * Lets the user pick a location from lists of countries, or choose saved locations to delete, and
 * passes the choice to the main form's world drawing control. Normally the list starts with
 * country names. Double-clicking a country replaces the list with that country's locations and
 * sets mbPickLocation, after which a double-click or OK picks the location at the selected index.
 * In delete mode the list opens straight on "User Locations" with multi-select, and the current
 * location is marked and kept out of the selection through unSelectableIndex.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WorldClockPC
{
    public partial class locationForm : Form
    {
        public locationForm(MainForm mainForm)
        {
            InitializeComponent();

            this.StartPosition = FormStartPosition.CenterParent;

            this.mainForm = mainForm;
            this.mParentForm = mainForm;
            this.mbPickLocation = false;

            // Delete mode skips the country step and lets several locations be selected at once.
            if (mainForm.worldDrawControl1.Mode == WorldDrawControl.modes.deleteLocation)
            {
                mbPickLocation = true;
                populateListBoxFromCountry("User Locations");
                locationListBox.SelectionMode = SelectionMode.MultiExtended;
            }
            else
            {
                // The "User Locations" row is offered only when WorldDrawControl.customLocations
                // is not null.
                if (WorldDrawControl.customLocations != null)
                {
                    locationListBox.Items.Add("User Locations");
                }

                // The empty string is a separator row, and "More" swaps the list for every name in
                // WorldDrawControl.countryNames.
                String[] countryItems = new String[] {"United States", "United Kingdom", "Australia", "Austria", 
                                                           "Belgium", "Canada", "Denmark", "Finland", "France", "Germany", 
                                                           "Hong Kong", "India", "Ireland", "Italy", "Japan", "Korea, South", 
                                                           "Mexico", "Netherlands", "New Zealand", "Norway", "Portugal", 
                                                           "Singapore", "Spain", "Sweden", "Switzerland", "Taiwan", "", "More"};


                

                foreach (String country in countryItems)
                {
                    locationListBox.Items.Add(country);
                }
            }
        }

        private void locationCancelButton_Click(object sender, EventArgs e)
        {
            // Cancelling puts the drawing control back into edit mode whatever mode it was in, so
            // delete mode is left too.
            mainForm.worldDrawControl1.Mode = WorldDrawControl.modes.edit;
            this.Close();
          
        }

        private void locationListBox_DoubleClick(object sender, EventArgs e)
        {
            // In delete mode a double-click acts on the current selection at once, ahead of the
            // blank-row check.
            if (mainForm.worldDrawControl1.Mode == WorldDrawControl.modes.deleteLocation) {
                selectLocation();
            }
            else if (locationListBox.SelectedIndex < 0 || (String)locationListBox.SelectedItem == "")
            {
                // The blank row before "More" names no country.
                return;
            }
            else if (!mbPickLocation)
            {
                // Loading the full country list leaves mbPickLocation false, so the next
                // double-click still treats the row as a country.
                if ((String)locationListBox.Items[locationListBox.SelectedIndex] == "More")
                {
                    locationListBox.Items.Clear();
                    foreach (String countryName in WorldDrawControl.countryNames)
                    {
                        locationListBox.Items.Add(countryName);
                    }
                    return;
                }
                populateListBoxFromCountry((String)locationListBox.Items[locationListBox.SelectedIndex]);
            }
            else
            {
                selectLocation();
            }

        }

        private void populateListBoxFromCountry(String countryName)
        {
            // The country is kept so selectLocation can map a list index back to a Location; this
            // relies on the rows being added in the same order as Locations.
            selectedCountry = World.Countries[countryName];

            locationListBox.Items.Clear();
            String locationName;
            foreach (Country.Location l in selectedCountry.Locations)
            {

                locationName = l.LocationName;
                if (mainForm.worldDrawControl1.Mode == WorldDrawControl.modes.deleteLocation && l == mainForm.worldDrawControl1.CurrentLocation)
                {
                    // Read before Add, Count equals the new row's index: if the current location
                    // is the third one, Count is 2 and row 2 becomes unselectable.
                    unSelectableIndex = locationListBox.Items.Count;
                    locationName += " - Cannot Delete Current Location";
                }

                locationListBox.Items.Add(locationName);
            }

            mbPickLocation = true;
            label2.Text = "Select Location in " + countryName;


        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            selectLocation();
        }

        private void selectLocation()
        {
            if (mainForm.worldDrawControl1.Mode == WorldDrawControl.modes.deleteLocation)
            {

                int[] indices = getIndices();
                if (indices == null)
                {
                    return;
                }

                mainForm.worldDrawControl1.DeleteLocations(indices);
                mainForm.worldDrawControl1.Mode = WorldDrawControl.modes.edit;
            }
            else
            {
                // With single selection, SelectedIndex maps straight into the country's Locations
                // because the row order matches.
                mainForm.worldDrawControl1.LocationSelectedFromList(selectedCountry.Locations[locationListBox.SelectedIndex]);
            }

            mainForm.StatusLabel.Text = "";
            this.Close();
        }

        private void locationListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int locationSelectionLength = locationListBox.SelectedIndices.Count;
            // A selected current-location row is dropped from the selection and the count reduced;
            // selecting only that row gives 1, then 0, so OK is disabled.
            if (unSelectableIndex != -1 && locationListBox.SelectedIndices.Contains(unSelectableIndex))
            {
                locationListBox.SelectedIndices.Remove(unSelectableIndex);
                locationSelectionLength--;

                if (locationSelectionLength == 0)
                {
                    buttonOK.Enabled = false;
                }
            }
            
            // OK is enabled only when a location list is showing and at least one selectable row
            // is chosen.
            if (mbPickLocation)
            {
                if (locationSelectionLength > 0)
                {
                    buttonOK.Enabled = true; 
                }
 
            }
        }

        /// <summary>
        /// Returns the selected indices minus the current location, or null when nothing else is
        /// selected, which makes selectLocation return and keep the dialog open.
        /// </summary>
        int[] getIndices()
        {
            int[] indices = null;
            int locationSelectionLength = locationListBox.SelectedIndices.Count;
            if (unSelectableIndex != -1 && locationListBox.SelectedIndices.Contains(unSelectableIndex))
            {
                locationListBox.SelectedIndices.Remove(unSelectableIndex);
                locationSelectionLength--;

               
            }
            if (locationSelectionLength > 0){
                // Sized after the removal, so the array holds only the indices that may be
                // deleted.
                indices = new int[locationListBox.SelectedIndices.Count];
                locationListBox.SelectedIndices.CopyTo(indices, 0);
            }
            return indices;
        }
    }
}
