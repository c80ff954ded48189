namespace BOSConfig.Editors.Devices.GC100
{
    partial class IRDeviceListStatePanel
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
            toolStripUp = new System.Windows.Forms.ToolStrip();
            toolStripButtonAdd = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonUp = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonDown = new UICommon.Editors.ToolStripButtonSvg();
            listBox1 = new Common.Config.Controls.IndexedListBox();
            toolStripUp.SuspendLayout();
            SuspendLayout();
            // 
            // toolStripUp
            // 
            toolStripUp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonAdd, toolStripButtonEdit, toolStripButtonDelete, toolStripSeparator5, toolStripButtonUp, toolStripButtonDown });
            toolStripUp.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            toolStripUp.Location = new System.Drawing.Point(0, 0);
            toolStripUp.Name = "toolStripUp";
            toolStripUp.Size = new System.Drawing.Size(470, 23);
            toolStripUp.TabIndex = 51;
            toolStripUp.Text = "toolStrip1";
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.ImageSvg = "Add";
            toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonAdd.Name = "toolStripButtonAdd";
            toolStripButtonAdd.Size = new System.Drawing.Size(49, 20);
            toolStripButtonAdd.Text = "Add";
            toolStripButtonAdd.Click += buttonAdd_Click;
            // 
            // toolStripButtonEdit
            // 
            toolStripButtonEdit.ImageSvg = "Edit";
            toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonEdit.Name = "toolStripButtonEdit";
            toolStripButtonEdit.Size = new System.Drawing.Size(47, 20);
            toolStripButtonEdit.Text = "Edit";
            toolStripButtonEdit.Click += toolStripButtonEdit_Click;
            // 
            // toolStripButtonDelete
            // 
            toolStripButtonDelete.ImageSvg = "Delete";
            toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonDelete.Name = "toolStripButtonDelete";
            toolStripButtonDelete.Size = new System.Drawing.Size(60, 20);
            toolStripButtonDelete.Text = "Delete";
            toolStripButtonDelete.Click += buttonDelete_Click;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonUp
            // 
            toolStripButtonUp.ImageSvg = "Up";
            toolStripButtonUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonUp.Name = "toolStripButtonUp";
            toolStripButtonUp.Size = new System.Drawing.Size(42, 20);
            toolStripButtonUp.Text = "Up";
            toolStripButtonUp.Click += buttonUp_Click;
            // 
            // toolStripButtonDown
            // 
            toolStripButtonDown.ImageSvg = "Down";
            toolStripButtonDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonDown.Name = "toolStripButtonDown";
            toolStripButtonDown.Size = new System.Drawing.Size(58, 20);
            toolStripButtonDown.Text = "Down";
            toolStripButtonDown.Click += buttonDown_Click;
            // 
            // listBox1
            // 
            listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            listBox1.FormattingEnabled = true;
            listBox1.Location = new System.Drawing.Point(0, 23);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(470, 292);
            listBox1.TabIndex = 0;
            listBox1.DoubleClick += listBox1_DoubleClick;
            // 
            // IRDeviceListStatePanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(listBox1);
            Controls.Add(toolStripUp);
            Name = "IRDeviceListStatePanel";
            Size = new System.Drawing.Size(470, 315);
            toolStripUp.ResumeLayout(false);
            toolStripUp.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAdd;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDown;
        private Common.Config.Controls.IndexedListBox listBox1;
    }
}
