namespace RenriLia.EIB.Config
{
    partial class KNXServerSettingForm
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelConnectionStatus = new System.Windows.Forms.Label();
            this.buttonStatus = new System.Windows.Forms.Button();
            this.buttonClear = new System.Windows.Forms.Button();
            this.groupBoxServerSettings = new System.Windows.Forms.GroupBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.textBoxDevicePath = new System.Windows.Forms.TextBox();
            this.labelDevicePath = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.textBoxIndividualAddress = new System.Windows.Forms.TextBox();
            this.labelIndividualAddress = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.richTextBoxStatus = new System.Windows.Forms.RichTextBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.groupBoxServerSettings.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelConnectionStatus);
            this.panel1.Controls.Add(this.buttonStatus);
            this.panel1.Controls.Add(this.buttonClear);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(461, 36);
            this.panel1.TabIndex = 0;
            // 
            // labelConnectionStatus
            // 
            this.labelConnectionStatus.AutoSize = true;
            this.labelConnectionStatus.Location = new System.Drawing.Point(21, 11);
            this.labelConnectionStatus.Name = "labelConnectionStatus";
            this.labelConnectionStatus.Size = new System.Drawing.Size(73, 13);
            this.labelConnectionStatus.TabIndex = 5;
            this.labelConnectionStatus.Text = "Disconnected";
            // 
            // buttonStatus
            // 
            this.buttonStatus.BackColor = System.Drawing.Color.DarkRed;
            this.buttonStatus.FlatAppearance.BorderSize = 0;
            this.buttonStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonStatus.Location = new System.Drawing.Point(0, 10);
            this.buttonStatus.Name = "buttonStatus";
            this.buttonStatus.Size = new System.Drawing.Size(15, 15);
            this.buttonStatus.TabIndex = 1;
            this.buttonStatus.UseVisualStyleBackColor = false;
            // 
            // buttonClear
            // 
            this.buttonClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClear.Location = new System.Drawing.Point(386, 6);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(75, 23);
            this.buttonClear.TabIndex = 0;
            this.buttonClear.Text = "Clear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // groupBoxServerSettings
            // 
            this.groupBoxServerSettings.Controls.Add(this.panel6);
            this.groupBoxServerSettings.Controls.Add(this.panel3);
            this.groupBoxServerSettings.Controls.Add(this.panel2);
            this.groupBoxServerSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxServerSettings.Location = new System.Drawing.Point(5, 248);
            this.groupBoxServerSettings.Name = "groupBoxServerSettings";
            this.groupBoxServerSettings.Size = new System.Drawing.Size(461, 124);
            this.groupBoxServerSettings.TabIndex = 2;
            this.groupBoxServerSettings.TabStop = false;
            this.groupBoxServerSettings.Text = "Server Settings";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.textBoxDevicePath);
            this.panel6.Controls.Add(this.labelDevicePath);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(3, 76);
            this.panel6.Name = "panel6";
            this.panel6.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.panel6.Size = new System.Drawing.Size(455, 30);
            this.panel6.TabIndex = 4;
            // 
            // textBoxDevicePath
            // 
            this.textBoxDevicePath.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBoxDevicePath.Location = new System.Drawing.Point(138, 5);
            this.textBoxDevicePath.Name = "textBoxDevicePath";
            this.textBoxDevicePath.ReadOnly = true;
            this.textBoxDevicePath.Size = new System.Drawing.Size(312, 20);
            this.textBoxDevicePath.TabIndex = 1;
            // 
            // labelDevicePath
            // 
            this.labelDevicePath.AutoSize = true;
            this.labelDevicePath.Location = new System.Drawing.Point(0, 8);
            this.labelDevicePath.Name = "labelDevicePath";
            this.labelDevicePath.Size = new System.Drawing.Size(69, 13);
            this.labelDevicePath.TabIndex = 0;
            this.labelDevicePath.Text = "Device Path:";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBoxIndividualAddress);
            this.panel3.Controls.Add(this.labelIndividualAddress);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(3, 46);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.panel3.Size = new System.Drawing.Size(455, 30);
            this.panel3.TabIndex = 5;
            // 
            // textBoxIndividualAddress
            // 
            this.textBoxIndividualAddress.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBoxIndividualAddress.Location = new System.Drawing.Point(138, 5);
            this.textBoxIndividualAddress.Name = "textBoxIndividualAddress";
            this.textBoxIndividualAddress.ReadOnly = true;
            this.textBoxIndividualAddress.Size = new System.Drawing.Size(312, 20);
            this.textBoxIndividualAddress.TabIndex = 1;
            // 
            // labelIndividualAddress
            // 
            this.labelIndividualAddress.AutoSize = true;
            this.labelIndividualAddress.Location = new System.Drawing.Point(0, 8);
            this.labelIndividualAddress.Name = "labelIndividualAddress";
            this.labelIndividualAddress.Size = new System.Drawing.Size(93, 13);
            this.labelIndividualAddress.TabIndex = 0;
            this.labelIndividualAddress.Text = "IndividualAddress:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textBoxPort);
            this.panel2.Controls.Add(this.labelPort);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 16);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.panel2.Size = new System.Drawing.Size(455, 30);
            this.panel2.TabIndex = 0;
            // 
            // textBoxPort
            // 
            this.textBoxPort.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBoxPort.Location = new System.Drawing.Point(138, 5);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(312, 20);
            this.textBoxPort.TabIndex = 1;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(0, 8);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(29, 13);
            this.labelPort.TabIndex = 0;
            this.labelPort.Text = "Port:";
            // 
            // richTextBoxStatus
            // 
            this.richTextBoxStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTextBoxStatus.Location = new System.Drawing.Point(5, 41);
            this.richTextBoxStatus.Name = "richTextBoxStatus";
            this.richTextBoxStatus.ReadOnly = true;
            this.richTextBoxStatus.Size = new System.Drawing.Size(461, 207);
            this.richTextBoxStatus.TabIndex = 3;
            this.richTextBoxStatus.Text = "";
            // 
            // buttonStart
            // 
            this.buttonStart.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonStart.Enabled = false;
            this.buttonStart.Location = new System.Drawing.Point(5, 378);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(461, 44);
            this.buttonStart.TabIndex = 4;
            this.buttonStart.Text = "Start Server";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // KNXServerSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(471, 427);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.groupBoxServerSettings);
            this.Controls.Add(this.richTextBoxStatus);
            this.Controls.Add(this.panel1);
            this.Name = "KNXServerSettingForm";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "KNX Server Setting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.KNXServerSettingForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxServerSettings.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonStatus;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.GroupBox groupBoxServerSettings;
        private System.Windows.Forms.RichTextBox richTextBoxStatus;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Label labelConnectionStatus;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.TextBox textBoxDevicePath;
        private System.Windows.Forms.Label labelDevicePath;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox textBoxIndividualAddress;
        private System.Windows.Forms.Label labelIndividualAddress;
    }
}
