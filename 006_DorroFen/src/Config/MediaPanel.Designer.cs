namespace DorroFen.Config {
    partial class MediaPanel {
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
            panelMain = new System.Windows.Forms.Panel();
            toolStrip2 = new System.Windows.Forms.ToolStrip();
            toolStripButtonMergeDefault = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonLoadDefault = new UICommon.Editors.ToolStripButtonSvg();
            panelMain.SuspendLayout();
            toolStrip2.SuspendLayout();
            SuspendLayout();
            // 
            // panelMain
            // 
            panelMain.BackColor = System.Drawing.Color.White;
            panelMain.Controls.Add(toolStrip2);
            panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            panelMain.Location = new System.Drawing.Point(0, 0);
            panelMain.Name = "panelMain";
            panelMain.Size = new System.Drawing.Size(818, 507);
            panelMain.TabIndex = 0;
            // 
            // toolStrip2
            // 
            toolStrip2.BackColor = System.Drawing.Color.White;
            toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonMergeDefault, toolStripButtonLoadDefault });
            toolStrip2.Location = new System.Drawing.Point(0, 0);
            toolStrip2.Name = "toolStrip2";
            toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip2.Size = new System.Drawing.Size(818, 25);
            toolStrip2.TabIndex = 2;
            toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButtonMergeDefault
            // 
            toolStripButtonMergeDefault.ImageSvg = "Import";
            toolStripButtonMergeDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMergeDefault.Name = "toolStripButtonMergeDefault";
            toolStripButtonMergeDefault.Size = new System.Drawing.Size(101, 22);
            toolStripButtonMergeDefault.Text = "Merge default";
            toolStripButtonMergeDefault.Click += toolStripButtonMergeDefault_Click;
            // 
            // toolStripButtonLoadDefault
            // 
            toolStripButtonLoadDefault.ImageSvg = "Undo";
            toolStripButtonLoadDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLoadDefault.Name = "toolStripButtonLoadDefault";
            toolStripButtonLoadDefault.Size = new System.Drawing.Size(93, 22);
            toolStripButtonLoadDefault.Text = "Load default";
            toolStripButtonLoadDefault.Click += toolStripButtonLoadDefault_Click;
            // 
            // MediaPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(panelMain);
            Name = "MediaPanel";
            Size = new System.Drawing.Size(818, 507);
            panelMain.ResumeLayout(false);
            panelMain.PerformLayout();
            toolStrip2.ResumeLayout(false);
            toolStrip2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonMergeDefault;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonLoadDefault;
    }
}
