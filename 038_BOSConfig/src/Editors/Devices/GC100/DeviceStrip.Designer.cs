namespace BOSConfig.Editors.Devices.GC100
{
    partial class DeviceStrip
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonImport = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonLearn = new UICommon.Editors.ToolStripButtonSvg();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = System.Drawing.Color.White;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonImport, toolStripButtonLearn });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip1.Size = new System.Drawing.Size(300, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonImport
            // 
            toolStripButtonImport.ImageSvg = "Import";
            toolStripButtonImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonImport.Name = "toolStripButtonImport";
            toolStripButtonImport.Size = new System.Drawing.Size(142, 22);
            toolStripButtonImport.Text = "Import from database";
            toolStripButtonImport.ToolTipText = "Import from database";
            toolStripButtonImport.Click += toolStripButtonImport_Click;
            // 
            // toolStripButtonLearn
            // 
            toolStripButtonLearn.ImageSvg = "Add";
            toolStripButtonLearn.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLearn.Name = "toolStripButtonLearn";
            toolStripButtonLearn.Size = new System.Drawing.Size(56, 22);
            toolStripButtonLearn.Text = "Learn";
            toolStripButtonLearn.Click += toolStripButtonLearn_Click;
            // 
            // DeviceStrip
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(toolStrip1);
            MinimumSize = new System.Drawing.Size(300, 0);
            Name = "DeviceStrip";
            Size = new System.Drawing.Size(300, 25);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonImport;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonLearn;
    }
}
