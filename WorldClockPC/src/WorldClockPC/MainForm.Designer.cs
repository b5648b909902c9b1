namespace WorldClockPC
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            this.MenuStrip1 = new System.Windows.Forms.MenuStrip();
            this.locationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setMyLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteLocationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.styleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.naturalColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oldParchmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sculptedSteelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreOnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreOnMyLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreOnGreenwichToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreOnNoonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topBarSimpleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topBarOffsetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topBarNoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showCitiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showBordersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hour24ClockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stretchToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ActivateScreenSaverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SelectFromListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.locationContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddToMyLocationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayTimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.daylightSavingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dstDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dstOnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dstOffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFromMyLocationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centreOnLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.worldDrawControl1 = new WorldClockPC.WorldDrawControl(this);
            this.MenuStrip1.SuspendLayout();
            this.locationContextMenuStrip.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MenuStrip1
            // 
            this.MenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.locationsToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.ActivateScreenSaverMenuItem,
            this.exitToolStripMenuItem,
            this.SelectFromListToolStripMenuItem,
            this.CancelToolStripMenuItem});
            this.MenuStrip1.Name = "MenuStrip1";
            this.MenuStrip1.TabIndex = 0;
            // 
            // locationsToolStripMenuItem
            // 
            this.locationsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setMyLocationToolStripMenuItem,
            this.AddLocationToolStripMenuItem,
            this.createLocationToolStripMenuItem,
            this.deleteLocationsToolStripMenuItem});
            this.locationsToolStripMenuItem.Name = "locationsToolStripMenuItem";
            this.locationsToolStripMenuItem.Text = "Locations";
            this.locationsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.locationsToolStripMenuItem_DropDownOpening);
            // 
            // setMyLocationToolStripMenuItem
            // 
            this.setMyLocationToolStripMenuItem.Name = "setMyLocationToolStripMenuItem";
            this.setMyLocationToolStripMenuItem.Text = "Set My Location";
            this.setMyLocationToolStripMenuItem.Click += new System.EventHandler(this.setMyLocationToolStripMenuItem_Click);
            // 
            // AddLocationToolStripMenuItem
            // 
            this.AddLocationToolStripMenuItem.Name = "AddLocationToolStripMenuItem";
            this.AddLocationToolStripMenuItem.Text = "Add Location";
            this.AddLocationToolStripMenuItem.Click += new System.EventHandler(this.AddLocationToolStripMenuItem_Click);
            // 
            // createLocationToolStripMenuItem
            // 
            this.createLocationToolStripMenuItem.Name = "createLocationToolStripMenuItem";
            this.createLocationToolStripMenuItem.Text = "Create Location";
            this.createLocationToolStripMenuItem.Click += new System.EventHandler(this.createLocationToolStripMenuItem_Click);
            // 
            // deleteLocationsToolStripMenuItem
            // 
            this.deleteLocationsToolStripMenuItem.Name = "deleteLocationsToolStripMenuItem";
            this.deleteLocationsToolStripMenuItem.Text = "Delete Locations";
            this.deleteLocationsToolStripMenuItem.Click += new System.EventHandler(this.deleteLocationsToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.styleToolStripMenuItem,
            this.centreOnToolStripMenuItem,
            this.topBarToolStripMenuItem,
            this.showCitiesToolStripMenuItem,
            this.showBordersToolStripMenuItem,
            this.hour24ClockToolStripMenuItem,
            this.stretchToFitToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.optionsToolStripMenuItem_DropDownOpening);
            // 
            // styleToolStripMenuItem
            // 
            this.styleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.naturalColorToolStripMenuItem,
            this.oldParchmentToolStripMenuItem,
            this.sculptedSteelToolStripMenuItem});
            this.styleToolStripMenuItem.Name = "styleToolStripMenuItem";
            this.styleToolStripMenuItem.Text = "Style";
            // 
            // naturalColorToolStripMenuItem
            // 
            this.naturalColorToolStripMenuItem.Name = "naturalColorToolStripMenuItem";
            this.naturalColorToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.styles.NaturalColor;
            this.naturalColorToolStripMenuItem.Text = "Natural Color";
            this.naturalColorToolStripMenuItem.Click += new System.EventHandler(this.styleItem_Click);
            // 
            // oldParchmentToolStripMenuItem
            // 
            this.oldParchmentToolStripMenuItem.Name = "oldParchmentToolStripMenuItem";
            this.oldParchmentToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.styles.OldParchment;
            this.oldParchmentToolStripMenuItem.Text = "Old Parchment";
            this.oldParchmentToolStripMenuItem.Click += new System.EventHandler(this.styleItem_Click);
            // 
            // sculptedSteelToolStripMenuItem
            // 
            this.sculptedSteelToolStripMenuItem.Name = "sculptedSteelToolStripMenuItem";
            this.sculptedSteelToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.styles.SculptedSteel;
            this.sculptedSteelToolStripMenuItem.Text = "Sculpted Steel";
            this.sculptedSteelToolStripMenuItem.Click += new System.EventHandler(this.styleItem_Click);
            // 
            // centreOnToolStripMenuItem
            // 
            this.centreOnToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.centreOnMyLocationToolStripMenuItem,
            this.centreOnGreenwichToolStripMenuItem,
            this.centreOnNoonToolStripMenuItem});
            this.centreOnToolStripMenuItem.Name = "centreOnToolStripMenuItem";
            this.centreOnToolStripMenuItem.Text = "Centre On";
            // 
            // centreOnMyLocationToolStripMenuItem
            // 
            this.centreOnMyLocationToolStripMenuItem.Name = "centreOnMyLocationToolStripMenuItem";
            this.centreOnMyLocationToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.centreOptions.Location;
            this.centreOnMyLocationToolStripMenuItem.Text = "My Location";
            this.centreOnMyLocationToolStripMenuItem.Click += new System.EventHandler(this.centreItem_Click);
            // 
            // centreOnGreenwichToolStripMenuItem
            // 
            this.centreOnGreenwichToolStripMenuItem.Name = "centreOnGreenwichToolStripMenuItem";
            this.centreOnGreenwichToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.centreOptions.Greenwich;
            this.centreOnGreenwichToolStripMenuItem.Text = "Greenwich";
            this.centreOnGreenwichToolStripMenuItem.Click += new System.EventHandler(this.centreItem_Click);
            // 
            // centreOnNoonToolStripMenuItem
            // 
            this.centreOnNoonToolStripMenuItem.Name = "centreOnNoonToolStripMenuItem";
            this.centreOnNoonToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.centreOptions.Noon;
            this.centreOnNoonToolStripMenuItem.Text = "Noon";
            this.centreOnNoonToolStripMenuItem.Click += new System.EventHandler(this.centreItem_Click);
            // 
            // topBarToolStripMenuItem
            // 
            this.topBarToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.topBarSimpleToolStripMenuItem,
            this.topBarOffsetsToolStripMenuItem,
            this.topBarNoneToolStripMenuItem});
            this.topBarToolStripMenuItem.Name = "topBarToolStripMenuItem";
            this.topBarToolStripMenuItem.Text = "Top Bar";
            // 
            // topBarSimpleToolStripMenuItem
            // 
            this.topBarSimpleToolStripMenuItem.Name = "topBarSimpleToolStripMenuItem";
            this.topBarSimpleToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.topBarOptions.Simple;
            this.topBarSimpleToolStripMenuItem.Text = "Simple";
            this.topBarSimpleToolStripMenuItem.Click += new System.EventHandler(this.topBarItem_Click);
            // 
            // topBarOffsetsToolStripMenuItem
            // 
            this.topBarOffsetsToolStripMenuItem.Name = "topBarOffsetsToolStripMenuItem";
            this.topBarOffsetsToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.topBarOptions.Offsets;
            this.topBarOffsetsToolStripMenuItem.Text = "Offsets";
            this.topBarOffsetsToolStripMenuItem.Click += new System.EventHandler(this.topBarItem_Click);
            // 
            // topBarNoneToolStripMenuItem
            // 
            this.topBarNoneToolStripMenuItem.Name = "topBarNoneToolStripMenuItem";
            this.topBarNoneToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.topBarOptions.None;
            this.topBarNoneToolStripMenuItem.Text = "None";
            this.topBarNoneToolStripMenuItem.Click += new System.EventHandler(this.topBarItem_Click);
            // 
            // showCitiesToolStripMenuItem
            // 
            this.showCitiesToolStripMenuItem.Name = "showCitiesToolStripMenuItem";
            this.showCitiesToolStripMenuItem.Text = "Show Cities";
            this.showCitiesToolStripMenuItem.Click += new System.EventHandler(this.showCitiesToolStripMenuItem_Click);
            // 
            // showBordersToolStripMenuItem
            // 
            this.showBordersToolStripMenuItem.Name = "showBordersToolStripMenuItem";
            this.showBordersToolStripMenuItem.Text = "Show Borders";
            this.showBordersToolStripMenuItem.Click += new System.EventHandler(this.showBordersToolStripMenuItem_Click);
            // 
            // hour24ClockToolStripMenuItem
            // 
            this.hour24ClockToolStripMenuItem.Name = "hour24ClockToolStripMenuItem";
            this.hour24ClockToolStripMenuItem.Text = "24 Hour Clock";
            this.hour24ClockToolStripMenuItem.Click += new System.EventHandler(this.hour24ClockToolStripMenuItem_Click);
            // 
            // stretchToFitToolStripMenuItem
            // 
            this.stretchToFitToolStripMenuItem.Name = "stretchToFitToolStripMenuItem";
            this.stretchToFitToolStripMenuItem.Text = "Stretch To Fit";
            this.stretchToFitToolStripMenuItem.Click += new System.EventHandler(this.stretchToFitToolStripMenuItem_Click);
            // 
            // ActivateScreenSaverMenuItem
            // 
            this.ActivateScreenSaverMenuItem.Name = "ActivateScreenSaverMenuItem";
            this.ActivateScreenSaverMenuItem.Text = "Activate Screensaver";
            this.ActivateScreenSaverMenuItem.Click += new System.EventHandler(this.ActivateScreenSaverMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // SelectFromListToolStripMenuItem
            // 
            this.SelectFromListToolStripMenuItem.Name = "SelectFromListToolStripMenuItem";
            this.SelectFromListToolStripMenuItem.Text = "Select From List";
            this.SelectFromListToolStripMenuItem.Visible = false;
            this.SelectFromListToolStripMenuItem.Click += new System.EventHandler(this.SelectFromListToolStripMenuItem_Click);
            // 
            // CancelToolStripMenuItem
            // 
            this.CancelToolStripMenuItem.Name = "CancelToolStripMenuItem";
            this.CancelToolStripMenuItem.Text = "Cancel";
            this.CancelToolStripMenuItem.Visible = false;
            this.CancelToolStripMenuItem.Click += new System.EventHandler(this.CancelToolStripMenuItem_Click);
            // 
            // locationContextMenuStrip
            // 
            this.locationContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddToMyLocationsToolStripMenuItem,
            this.displayTimeToolStripMenuItem,
            this.daylightSavingsToolStripMenuItem,
            this.removeFromMyLocationsToolStripMenuItem,
            this.replaceToolStripMenuItem,
            this.centreOnLocationToolStripMenuItem});
            this.locationContextMenuStrip.Name = "locationContextMenuStrip";
            this.locationContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.locationContextMenuStrip_Opening);
            this.locationContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.locationContextMenuStrip_Closed);
            // 
            // AddToMyLocationsToolStripMenuItem
            // 
            this.AddToMyLocationsToolStripMenuItem.Name = "addToMyLocationsToolStripMenuItem";
            this.AddToMyLocationsToolStripMenuItem.Text = "Add To My Locations";
            this.AddToMyLocationsToolStripMenuItem.Click += new System.EventHandler(this.AddToMyLocationsToolStripMenuItem_Click);
            // 
            // displayTimeToolStripMenuItem
            // 
            this.displayTimeToolStripMenuItem.Name = "displayTimeToolStripMenuItem";
            this.displayTimeToolStripMenuItem.Text = "Display Time On Map";
            this.displayTimeToolStripMenuItem.Click += new System.EventHandler(this.displayTimeToolStripMenuItem_Click);
            // 
            // daylightSavingsToolStripMenuItem
            // 
            this.daylightSavingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dstDefaultToolStripMenuItem,
            this.dstOnToolStripMenuItem,
            this.dstOffToolStripMenuItem});
            this.daylightSavingsToolStripMenuItem.Name = "daylightSavingsToolStripMenuItem";
            this.daylightSavingsToolStripMenuItem.Text = "Daylight Savings";
            // 
            // dstDefaultToolStripMenuItem
            // 
            this.dstDefaultToolStripMenuItem.Name = "dstDefaultToolStripMenuItem";
            this.dstDefaultToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.dstOptions.Default;
            this.dstDefaultToolStripMenuItem.Text = "Default";
            this.dstDefaultToolStripMenuItem.Click += new System.EventHandler(this.dstItem_Click);
            // 
            // dstOnToolStripMenuItem
            // 
            this.dstOnToolStripMenuItem.Name = "dstOnToolStripMenuItem";
            this.dstOnToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.dstOptions.On;
            this.dstOnToolStripMenuItem.Text = "On";
            this.dstOnToolStripMenuItem.Click += new System.EventHandler(this.dstItem_Click);
            // 
            // dstOffToolStripMenuItem
            // 
            this.dstOffToolStripMenuItem.Name = "dstOffToolStripMenuItem";
            this.dstOffToolStripMenuItem.Tag = WorldClockPC.WorldDrawControl.dstOptions.Off;
            this.dstOffToolStripMenuItem.Text = "Off";
            this.dstOffToolStripMenuItem.Click += new System.EventHandler(this.dstItem_Click);
            // 
            // removeFromMyLocationsToolStripMenuItem
            // 
            this.removeFromMyLocationsToolStripMenuItem.Name = "removeFromMyLocationsToolStripMenuItem";
            this.removeFromMyLocationsToolStripMenuItem.Text = "Remove From My Locations";
            this.removeFromMyLocationsToolStripMenuItem.Click += new System.EventHandler(this.removeFromMyLocationsToolStripMenuItem_Click);
            // 
            // replaceToolStripMenuItem
            // 
            this.replaceToolStripMenuItem.Name = "replaceToolStripMenuItem";
            this.replaceToolStripMenuItem.Text = "Replace";
            this.replaceToolStripMenuItem.Click += new System.EventHandler(this.replaceToolStripMenuItem_Click);
            // 
            // centreOnLocationToolStripMenuItem
            // 
            this.centreOnLocationToolStripMenuItem.Name = "centreOnLocationToolStripMenuItem";
            this.centreOnLocationToolStripMenuItem.Text = "Centre On Location";
            this.centreOnLocationToolStripMenuItem.Click += new System.EventHandler(this.centreOnLocationToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel});
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1024, 22);
            this.statusStrip1.TabIndex = 2;
            // 
            // StatusLabel
            // 
            this.StatusLabel.Name = "StatusLabel";
            // 
            // worldDrawControl1
            // 
            this.worldDrawControl1.ContextMenuStrip = this.locationContextMenuStrip;
            this.worldDrawControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.worldDrawControl1.Name = "worldDrawControl1";
            this.worldDrawControl1.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 640);
            this.Controls.Add(this.worldDrawControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.MenuStrip1);
            this.MainMenuStrip = this.MenuStrip1;
            this.Name = "MainForm";
            this.Text = "World Clock 360";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MenuStrip1.ResumeLayout(false);
            this.MenuStrip1.PerformLayout();
            this.locationContextMenuStrip.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.MenuStrip MenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem locationsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setMyLocationToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem AddLocationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createLocationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteLocationsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem styleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem naturalColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oldParchmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sculptedSteelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centreOnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centreOnMyLocationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centreOnGreenwichToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centreOnNoonToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem topBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem topBarSimpleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem topBarOffsetsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem topBarNoneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showCitiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showBordersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hour24ClockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stretchToFitToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem ActivateScreenSaverMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem SelectFromListToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem CancelToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip locationContextMenuStrip;
        public System.Windows.Forms.ToolStripMenuItem AddToMyLocationsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayTimeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem daylightSavingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dstDefaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dstOnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dstOffToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeFromMyLocationsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replaceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centreOnLocationToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        public System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        public WorldDrawControl worldDrawControl1;
    }
}
