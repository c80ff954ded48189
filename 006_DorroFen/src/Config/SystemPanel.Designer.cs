namespace DorroFen.Config {
    partial class SystemPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonReboot = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonShutdown = new UICommon.Editors.ToolStripButtonSvg();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new System.Drawing.Size(18, 18);
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonReboot, toolStripButtonShutdown });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip1.Size = new System.Drawing.Size(660, 26);
            toolStrip1.TabIndex = 119;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonReboot
            // 
            toolStripButtonReboot.ImageSvg = "Refresh";
            toolStripButtonReboot.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonReboot.Name = "toolStripButtonReboot";
            toolStripButtonReboot.Size = new System.Drawing.Size(75, 23);
            toolStripButtonReboot.Text = "Reboot";
            toolStripButtonReboot.Click += toolStripButtonReboot_Click;
            // 
            // toolStripButtonShutdown
            // 
            toolStripButtonShutdown.ImageSvg = "Delete";
            toolStripButtonShutdown.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonShutdown.Name = "toolStripButtonShutdown";
            toolStripButtonShutdown.Size = new System.Drawing.Size(93, 23);
            toolStripButtonShutdown.Text = "Shutdown";
            toolStripButtonShutdown.Click += toolStripButtonShutdown_Click;
            // 
            // SystemPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(toolStrip1);
            Name = "SystemPanel";
            Size = new System.Drawing.Size(660, 419);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonReboot;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonShutdown;
    }
}
