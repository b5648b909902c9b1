/*
 * Builds the startup trial notice. The label shows either the whole days left or that the trial
 * has ended, and once it has ended the Continue button is relabelled Exit. The purchase button
 * opens the buying page, and the dialogue stays open.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace WorldClockPC
{
    /// <summary>
    /// Shown at start: the trial's days left or that it has expired, with the purchase button.
    /// </summary>
    public partial class StartDialogue : Form
    {
        public StartDialogue(TimeSpan remaining, bool expired)
        {
            InitializeComponent();

            if (expired)
            {
                trialLabel.Text = "The trial period has expired. Please purchase the full version to go on using World Clock 360.";
                buttonClose.Text = "Exit";
            }
            else
            {
                // Days is the whole-day part, so 2 days 23 hours reads "2 Days".
                trialLabel.Text = "Trial Period Remaining: " + remaining.Days + " Days";
            }

            buttonPurchase.Text = HttpWebRequest_BeginGetResponse.ButtonText();
        }

        private void buttonPurchase_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo("www.timezones.example/buy.html") { WindowStyle = ProcessWindowStyle.Minimized });
        }
    }
}
