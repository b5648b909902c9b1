/*
 * Shows a fixed welcome dialog whose OK button closes it with DialogResult.OK; the constructor
 * fills the label with how to use the map, the MyLocations bar and the menu bar.
 */
using System.Windows.Forms;

namespace WorldClockPC
{
    /// <summary>
    /// Shown on the first run: how to use the map and the MyLocations bar.
    /// </summary>
    public partial class FirstPlay : Form
    {
        public FirstPlay()
        {
            // Creates welcomeLabel, so it must run before the text is set.
            InitializeComponent();

            // The label keeps its fixed 396 by 200 size, so text added here wraps inside it and
            // any excess is clipped.
            welcomeLabel.Text = "Welcome to World Clock 360.\n\n"
                + "Point at a city on the map to see its name. Hold the left mouse button on it and drag it down "
                + "onto the MyLocations bar at the bottom to add it, or drop it on a location there to replace it.\n\n"
                + "Click a location on the bar for its options: show its time on the map, daylight saving, "
                + "remove, replace, or centre the map on it.\n\n"
                + "The menu bar sets your own location, adds, creates and deletes locations, and holds the options.";
        }
    }
}
