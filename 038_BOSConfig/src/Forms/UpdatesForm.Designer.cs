namespace BOSConfig.Forms
{
    partial class UpdatesForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.webView2 = new UICommon.Controls.BOSWebView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.labelUpdateTo = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonInstall = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.versionTypeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.pullRequestComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.advancedDropDownButton = new BOSConfig.Editors.Common.Config.Controls.ToolStripDropDownButtonSvg();
            this.reinstallServerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAdvanced = new System.Windows.Forms.ToolStripSeparator();
            this.reinstallConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reinstallClientMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.webView2);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.toolStrip3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(12, 12);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(909, 652);
            this.panel2.TabIndex = 113;
            // 
            // webView2
            // 
            this.webView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView2.Location = new System.Drawing.Point(0, 51);
            this.webView2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.webView2.Name = "webView2";
            this.webView2.Size = new System.Drawing.Size(909, 555);
            this.webView2.TabIndex = 128;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.labelUpdateTo);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 25);
            this.panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(909, 26);
            this.panel3.TabIndex = 127;
            // 
            // labelUpdateTo
            // 
            this.labelUpdateTo.AutoSize = true;
            this.labelUpdateTo.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelUpdateTo.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.labelUpdateTo.Location = new System.Drawing.Point(0, 0);
            this.labelUpdateTo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUpdateTo.Name = "labelUpdateTo";
            this.labelUpdateTo.Size = new System.Drawing.Size(95, 19);
            this.labelUpdateTo.TabIndex = 12;
            this.labelUpdateTo.Text = "0.0.0 ➔  0.0.0";
            this.labelUpdateTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonInstall);
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 606);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(909, 46);
            this.panel1.TabIndex = 126;
            // 
            // buttonInstall
            // 
            this.buttonInstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonInstall.Enabled = false;
            this.buttonInstall.Location = new System.Drawing.Point(0, 6);
            this.buttonInstall.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.buttonInstall.Name = "buttonInstall";
            this.buttonInstall.Size = new System.Drawing.Size(93, 40);
            this.buttonInstall.TabIndex = 1;
            this.buttonInstall.Text = "Install";
            this.buttonInstall.UseVisualStyleBackColor = true;
            this.buttonInstall.Click += new System.EventHandler(this.toolStripButtonInstallSystem_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(816, 7);
            this.buttonClose.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(93, 40);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // toolStrip3
            // 
            this.toolStrip3.BackColor = System.Drawing.Color.White;
            this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.versionTypeComboBox,
            this.pullRequestComboBox,
            this.toolStripSeparator3,
            this.advancedDropDownButton});
            this.toolStrip3.Location = new System.Drawing.Point(0, 0);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip3.Size = new System.Drawing.Size(909, 25);
            this.toolStrip3.TabIndex = 124;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // versionTypeComboBox
            // 
            this.versionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.versionTypeComboBox.Items.AddRange(new object[] {
            "Release",
            "Beta"});
            this.versionTypeComboBox.Name = "versionTypeComboBox";
            this.versionTypeComboBox.Size = new System.Drawing.Size(140, 25);
            // 
            // pullRequestComboBox
            // 
            this.pullRequestComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pullRequestComboBox.Name = "pullRequestComboBox";
            this.pullRequestComboBox.Size = new System.Drawing.Size(230, 25);
            this.pullRequestComboBox.Visible = false;
            this.pullRequestComboBox.SelectedIndexChanged += new System.EventHandler(this.pullRequestComboBox_SelectedIndexChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // advancedDropDownButton
            // 
            this.advancedDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.reinstallConfigMenuItem,
            this.reinstallClientMenuItem,
            this.toolStripSeparatorAdvanced,
            this.reinstallServerMenuItem,
            this.revertMenuItem});
            this.advancedDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.advancedDropDownButton.Name = "advancedDropDownButton";
            this.advancedDropDownButton.Size = new System.Drawing.Size(93, 22);
            this.advancedDropDownButton.Text = "Advanced";
            this.advancedDropDownButton.ImageSvg = "Settings";
            // 
            // reinstallServerMenuItem
            // 
            this.reinstallServerMenuItem.Enabled = false;
            this.reinstallServerMenuItem.Name = "reinstallServerMenuItem";
            this.reinstallServerMenuItem.Size = new System.Drawing.Size(180, 22);
            this.reinstallServerMenuItem.Text = "Reinstall Server";
            this.reinstallServerMenuItem.Click += new System.EventHandler(this.reinstallServerMenuItem_Click);
            // 
            // toolStripSeparatorAdvanced
            // 
            this.toolStripSeparatorAdvanced.Name = "toolStripSeparatorAdvanced";
            this.toolStripSeparatorAdvanced.Size = new System.Drawing.Size(177, 6);
            // 
            // reinstallConfigMenuItem
            // 
            this.reinstallConfigMenuItem.Name = "reinstallConfigMenuItem";
            this.reinstallConfigMenuItem.Size = new System.Drawing.Size(180, 22);
            this.reinstallConfigMenuItem.Text = "Reinstall Config";
            this.reinstallConfigMenuItem.Click += new System.EventHandler(this.GetBOSConfig);
            // 
            // reinstallClientMenuItem
            // 
            this.reinstallClientMenuItem.Name = "reinstallClientMenuItem";
            this.reinstallClientMenuItem.Size = new System.Drawing.Size(180, 22);
            this.reinstallClientMenuItem.Text = "Reinstall Client";
            this.reinstallClientMenuItem.Click += new System.EventHandler(this.GetBOSClient);
            // 
            // revertMenuItem
            // 
            this.revertMenuItem.ForeColor = System.Drawing.Color.Red;
            this.revertMenuItem.Name = "revertMenuItem";
            this.revertMenuItem.Size = new System.Drawing.Size(180, 22);
            this.revertMenuItem.Text = "Revert Server to Previous Version";
            this.revertMenuItem.Visible = false;
            this.revertMenuItem.Click += new System.EventHandler(this.revertMenuItem_Click);
            // 
            // UpdatesForm
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(933, 676);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "UpdatesForm";
            this.Padding = new System.Windows.Forms.Padding(12);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Updates";
            this.Load += new System.EventHandler(this.UpdatesForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UpdatesForm_KeyDown);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStrip toolStrip3;
        private System.Windows.Forms.ToolStripComboBox versionTypeComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonInstall;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Panel panel3;
        private BOSConfig.Editors.Common.Config.Controls.ToolStripDropDownButtonSvg advancedDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem reinstallServerMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAdvanced;
        private System.Windows.Forms.ToolStripMenuItem reinstallConfigMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reinstallClientMenuItem;
        private System.Windows.Forms.ToolStripMenuItem revertMenuItem;
        private UICommon.Controls.BOSWebView webView2;
        private System.Windows.Forms.Label labelUpdateTo;
        private System.Windows.Forms.ToolStripComboBox pullRequestComboBox;
    }
}
