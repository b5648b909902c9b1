namespace WorldClockPC
{
    partial class locationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.locationPanel = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.locationCancelButton = new System.Windows.Forms.Button();
            this.locationListBox = new System.Windows.Forms.ListBox();
            this.locationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // locationPanel
            // 
            this.locationPanel.Controls.Add(this.buttonOK);
            this.locationPanel.Controls.Add(this.label2);
            this.locationPanel.Controls.Add(this.locationCancelButton);
            this.locationPanel.Controls.Add(this.locationListBox);
            this.locationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.locationPanel.Location = new System.Drawing.Point(0, 0);
            this.locationPanel.Name = "locationPanel";
            this.locationPanel.Size = new System.Drawing.Size(284, 526);
            this.locationPanel.TabIndex = 10;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new System.Drawing.Point(53, 491);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(260, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Select Country";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // locationCancelButton
            // 
            this.locationCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.locationCancelButton.Location = new System.Drawing.Point(153, 491);
            this.locationCancelButton.Name = "locationCancelButton";
            this.locationCancelButton.Size = new System.Drawing.Size(75, 23);
            this.locationCancelButton.TabIndex = 1;
            this.locationCancelButton.Text = "Cancel";
            this.locationCancelButton.UseVisualStyleBackColor = true;
            this.locationCancelButton.Click += new System.EventHandler(this.locationCancelButton_Click);
            // 
            // locationListBox
            // 
            this.locationListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.locationListBox.FormattingEnabled = true;
            this.locationListBox.Location = new System.Drawing.Point(9, 32);
            this.locationListBox.Margin = new System.Windows.Forms.Padding(0);
            this.locationListBox.Name = "locationListBox";
            this.locationListBox.Size = new System.Drawing.Size(266, 446);
            this.locationListBox.TabIndex = 0;
            this.locationListBox.SelectedIndexChanged += new System.EventHandler(this.locationListBox_SelectedIndexChanged);
            this.locationListBox.DoubleClick += new System.EventHandler(this.locationListBox_DoubleClick);
            // 
            // locationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 526);
            this.Controls.Add(this.locationPanel);
            this.Name = "locationForm";
            this.Text = "Locations";
            this.locationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel locationPanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button locationCancelButton;
        private System.Windows.Forms.ListBox locationListBox;
        private System.Windows.Forms.Form mParentForm;
        private bool mbPickLocation;
        private Country selectedCountry;
        private System.Windows.Forms.Button buttonOK;
        private MainForm mainForm;
        private int unSelectableIndex = -1;
    }
}
