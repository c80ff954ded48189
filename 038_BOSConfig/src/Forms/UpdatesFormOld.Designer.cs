using BOSCommon.Config.Controls;
using System.Windows.Forms;
using System.Drawing;
using System;


namespace BOSConfig.Forms
{
    partial class UpdatesFormOld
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
            this.panel2 = new System.Windows.Forms.Panel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonRefreshSystem = new BOSCommon.Config.Controls.ToolStripButtonSvg();
            this.toolStripButtonInstallSystem = new BOSCommon.Config.Controls.ToolStripButtonSvg();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new BOSCommon.Config.Controls.ToolStripDropDownButtonSvg();
            this.reinstallBOSConfigToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.reinstallBOSClientToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.repairBOSServerToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.installBetaVersionToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.installBOSServerALPHAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.webBrowser1);
            this.panel2.Controls.Add(this.toolStrip3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(10, 10);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(446, 387);
            this.panel2.TabIndex = 113;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 25);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(446, 362);
            this.webBrowser1.TabIndex = 125;
            // 
            // toolStrip3
            // 
            this.toolStrip3.BackColor = System.Drawing.Color.White;
            this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonRefreshSystem,
            this.toolStripButtonInstallSystem,
            this.toolStripSeparator1,
            this.toolStripDropDownButton1});
            this.toolStrip3.Location = new System.Drawing.Point(0, 0);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip3.Size = new System.Drawing.Size(446, 25);
            this.toolStrip3.TabIndex = 124;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // toolStripButtonRefreshSystem
            // 
            this.toolStripButtonRefreshSystem.ImageSvg = "Refresh";
            this.toolStripButtonRefreshSystem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRefreshSystem.Name = "toolStripButtonRefreshSystem";
            this.toolStripButtonRefreshSystem.Size = new System.Drawing.Size(66, 22);
            this.toolStripButtonRefreshSystem.Text = "Refresh";
            this.toolStripButtonRefreshSystem.Click += new System.EventHandler(this.toolStripButtonRefreshSystem_Click);
            // 
            // toolStripButtonInstallSystem
            // 
            this.toolStripButtonInstallSystem.Enabled = false;
            this.toolStripButtonInstallSystem.ImageSvg = "OK";
            this.toolStripButtonInstallSystem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonInstallSystem.Name = "toolStripButtonInstallSystem";
            this.toolStripButtonInstallSystem.Size = new System.Drawing.Size(58, 22);
            this.toolStripButtonInstallSystem.Text = "Install";
            this.toolStripButtonInstallSystem.Click += new System.EventHandler(this.toolStripButtonInstallSystem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.reinstallBOSConfigToolStripMenuItemSvg,
            this.reinstallBOSClientToolStripMenuItemSvg,
            this.toolStripSeparator2,
            this.repairBOSServerToolStripMenuItemSvg,
            this.installBetaVersionToolStripMenuItemSvg,
            this.installBOSServerALPHAToolStripMenuItem});
            this.toolStripDropDownButton1.ImageSvg = null;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(48, 22);
            this.toolStripDropDownButton1.Text = "More";
            // 
            // reinstallBOSConfigToolStripMenuItemSvg
            // 
            this.reinstallBOSConfigToolStripMenuItemSvg.ImageSvg = null;
            this.reinstallBOSConfigToolStripMenuItemSvg.Name = "reinstallBOSConfigToolStripMenuItemSvg";
            this.reinstallBOSConfigToolStripMenuItemSvg.Size = new System.Drawing.Size(280, 22);
            this.reinstallBOSConfigToolStripMenuItemSvg.Text = "Get bOS Config Setup";
            this.reinstallBOSConfigToolStripMenuItemSvg.Click += new System.EventHandler(this.reinstallBOSConfigToolStripMenuItemSvg_Click);
            // 
            // reinstallBOSClientToolStripMenuItemSvg
            // 
            this.reinstallBOSClientToolStripMenuItemSvg.ImageSvg = null;
            this.reinstallBOSClientToolStripMenuItemSvg.Name = "reinstallBOSClientToolStripMenuItemSvg";
            this.reinstallBOSClientToolStripMenuItemSvg.Size = new System.Drawing.Size(280, 22);
            this.reinstallBOSClientToolStripMenuItemSvg.Text = "Get bOS Client Setup";
            this.reinstallBOSClientToolStripMenuItemSvg.Click += new System.EventHandler(this.reinstallBOSClientToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(277, 6);
            // 
            // repairBOSServerToolStripMenuItemSvg
            // 
            this.repairBOSServerToolStripMenuItemSvg.ImageSvg = null;
            this.repairBOSServerToolStripMenuItemSvg.Name = "repairBOSServerToolStripMenuItemSvg";
            this.repairBOSServerToolStripMenuItemSvg.Size = new System.Drawing.Size(280, 22);
            this.repairBOSServerToolStripMenuItemSvg.Text = "Repair bOS Server";
            this.repairBOSServerToolStripMenuItemSvg.Click += new System.EventHandler(this.repairBOSServerToolStripMenuItemSvg_Click);
            // 
            // installBetaVersionToolStripMenuItemSvg
            // 
            this.installBetaVersionToolStripMenuItemSvg.ImageSvg = null;
            this.installBetaVersionToolStripMenuItemSvg.Name = "installBetaVersionToolStripMenuItemSvg";
            this.installBetaVersionToolStripMenuItemSvg.Size = new System.Drawing.Size(280, 22);
            this.installBetaVersionToolStripMenuItemSvg.Text = "Install bOS Server BETA";
            this.installBetaVersionToolStripMenuItemSvg.Click += new System.EventHandler(this.installBetaVersionToolStripMenuItemSvg_Click);
            // 
            // installBOSServerALPHAToolStripMenuItem
            // 
            this.installBOSServerALPHAToolStripMenuItem.Name = "installBOSServerALPHAToolStripMenuItem";
            this.installBOSServerALPHAToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.A)));
            this.installBOSServerALPHAToolStripMenuItem.Size = new System.Drawing.Size(280, 22);
            this.installBOSServerALPHAToolStripMenuItem.Text = "Install bOS Server ALPHA";
            this.installBOSServerALPHAToolStripMenuItem.Visible = false;
            this.installBOSServerALPHAToolStripMenuItem.Click += new System.EventHandler(this.installBOSServerALPHAToolStripMenuItem_Click);
            // 
            // UpdatesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(466, 407);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "UpdatesForm";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private Panel panel2;
        private ToolStripButtonSvg toolStripButtonRefreshSystem;
        private ToolStripButtonSvg toolStripButtonInstallSystem;
        private WebBrowser webBrowser1;
        private ToolStrip toolStrip3;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButtonSvg toolStripDropDownButton1;
        private ToolStripMenuItemSvg reinstallBOSConfigToolStripMenuItemSvg;
        private ToolStripMenuItemSvg reinstallBOSClientToolStripMenuItemSvg;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItemSvg repairBOSServerToolStripMenuItemSvg;
        private ToolStripMenuItemSvg installBetaVersionToolStripMenuItemSvg;
        private ToolStripMenuItem installBOSServerALPHAToolStripMenuItem;
    }
}
