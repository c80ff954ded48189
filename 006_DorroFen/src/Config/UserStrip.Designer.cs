namespace DorroFen.Config {
    partial class UserStrip {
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
            toolStripButtonPassword = new UICommon.Editors.ToolStripButtonSvg();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = System.Drawing.Color.White;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonPassword });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip1.Size = new System.Drawing.Size(300, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonPassword
            // 
            toolStripButtonPassword.ImageSvg = "Refresh";
            toolStripButtonPassword.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonPassword.Name = "toolStripButtonPassword";
            toolStripButtonPassword.Size = new System.Drawing.Size(121, 22);
            toolStripButtonPassword.Text = "Change Password";
            toolStripButtonPassword.ToolTipText = "Reset";
            toolStripButtonPassword.Click += toolStripButtonPassword_Click;
            // 
            // UserStrip
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(toolStrip1);
            MinimumSize = new System.Drawing.Size(300, 0);
            Name = "UserStrip";
            Size = new System.Drawing.Size(300, 25);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonPassword;
    }
}
