namespace WorldClockPC
{
    partial class CreateLocationForm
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
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.utcLabel = new System.Windows.Forms.Label();
            this.utcComboBox = new System.Windows.Forms.ComboBox();
            this.dstLabel = new System.Windows.Forms.Label();
            this.dstComboBox = new System.Windows.Forms.ComboBox();
            this.buttonPick = new System.Windows.Forms.Button();
            this.positionLabel = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.Location = new System.Drawing.Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(100, 13);
            this.nameLabel.Text = "Name";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(118, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(200, 20);
            this.nameTextBox.TabIndex = 0;
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // utcLabel
            // 
            this.utcLabel.Location = new System.Drawing.Point(12, 45);
            this.utcLabel.Name = "utcLabel";
            this.utcLabel.Size = new System.Drawing.Size(100, 13);
            this.utcLabel.Text = "UTC Offset";
            // 
            // utcComboBox
            // 
            this.utcComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.utcComboBox.Location = new System.Drawing.Point(118, 42);
            this.utcComboBox.Name = "utcComboBox";
            this.utcComboBox.Size = new System.Drawing.Size(200, 21);
            this.utcComboBox.TabIndex = 1;
            this.utcComboBox.SelectedIndexChanged += new System.EventHandler(this.utcComboBox_SelectedIndexChanged);
            // 
            // dstLabel
            // 
            this.dstLabel.Location = new System.Drawing.Point(12, 75);
            this.dstLabel.Name = "dstLabel";
            this.dstLabel.Size = new System.Drawing.Size(100, 13);
            this.dstLabel.Text = "Daylight Saving";
            // 
            // dstComboBox
            // 
            this.dstComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dstComboBox.Location = new System.Drawing.Point(118, 72);
            this.dstComboBox.Name = "dstComboBox";
            this.dstComboBox.Size = new System.Drawing.Size(200, 21);
            this.dstComboBox.TabIndex = 2;
            // 
            // buttonPick
            // 
            this.buttonPick.Location = new System.Drawing.Point(118, 102);
            this.buttonPick.Name = "buttonPick";
            this.buttonPick.Size = new System.Drawing.Size(200, 23);
            this.buttonPick.TabIndex = 3;
            this.buttonPick.Text = "Pick Position On Map";
            this.buttonPick.UseVisualStyleBackColor = true;
            this.buttonPick.Click += new System.EventHandler(this.buttonPick_Click);
            // 
            // positionLabel
            // 
            this.positionLabel.Location = new System.Drawing.Point(12, 135);
            this.positionLabel.Name = "positionLabel";
            this.positionLabel.Size = new System.Drawing.Size(306, 13);
            this.positionLabel.Text = "No position picked yet";
            this.positionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(82, 160);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(172, 160);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // CreateLocationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 195);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.utcLabel);
            this.Controls.Add(this.utcComboBox);
            this.Controls.Add(this.dstLabel);
            this.Controls.Add(this.dstComboBox);
            this.Controls.Add(this.buttonPick);
            this.Controls.Add(this.positionLabel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateLocationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Location";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label utcLabel;
        private System.Windows.Forms.ComboBox utcComboBox;
        private System.Windows.Forms.Label dstLabel;
        private System.Windows.Forms.ComboBox dstComboBox;
        private System.Windows.Forms.Button buttonPick;
        private System.Windows.Forms.Label positionLabel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
