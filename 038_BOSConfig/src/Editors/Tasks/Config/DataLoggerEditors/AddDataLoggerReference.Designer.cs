namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    public partial class AddDataLoggerReference
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDataLoggerReference));
            buttonAdd = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            mNodeTreeView = new BOSConfig.Editors.Common.Config.Controls.NodeTreeView();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            buttonSource = new UICommon.Editors.ToolStripButtonSvg();
            panel1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonAdd
            // 
            buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            buttonAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonAdd.Location = new System.Drawing.Point(284, 10);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(80, 35);
            buttonAdd.TabIndex = 4;
            buttonAdd.Text = "Add";
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(198, 10);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(80, 35);
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = "Cancel";
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonAdd);
            panel1.Controls.Add(buttonCancel);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(10, 411);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(364, 45);
            panel1.TabIndex = 19;
            // 
            // mNodeTreeView
            // 
            mNodeTreeView.AllowDrop = true;
            mNodeTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            mNodeTreeView.EnableEdit = false;
            mNodeTreeView.HideSelection = false;
            mNodeTreeView.ImageIndex = 0;
            mNodeTreeView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            mNodeTreeView.ItemHeight = 18;
            mNodeTreeView.LabelEdit = true;
            mNodeTreeView.LicenseError = false;
            mNodeTreeView.Local = false;
            mNodeTreeView.Location = new System.Drawing.Point(10, 35);
            mNodeTreeView.Name = "mNodeTreeView";
            mNodeTreeView.NewUpdates = false;
            mNodeTreeView.SelectedImageIndex = 0;
            mNodeTreeView.Size = new System.Drawing.Size(364, 376);
            mNodeTreeView.Sorted = true;
            mNodeTreeView.TabIndex = 17;
            mNodeTreeView.AfterSelect += this.deviceTreeView_AfterSelect;
            mNodeTreeView.DoubleClick += this.deviceTreeView_DoubleClick;
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            toolStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { buttonSource });
            toolStrip1.Location = new System.Drawing.Point(10, 10);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip1.Size = new System.Drawing.Size(364, 25);
            toolStrip1.TabIndex = 18;
            toolStrip1.Text = "toolStrip1";
            // 
            // buttonSource
            // 
            buttonSource.ImageSvg = "Up";
            buttonSource.ImageTransparentColor = System.Drawing.Color.Magenta;
            buttonSource.Name = "buttonSource";
            buttonSource.Size = new System.Drawing.Size(86, 22);
            buttonSource.Text = "Open node";
            buttonSource.Click += this.buttonSource_Click;
            // 
            // AddDataLoggerReference
            // 
            AcceptButton = buttonAdd;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(384, 466);
            Controls.Add(mNodeTreeView);
            Controls.Add(toolStrip1);
            Controls.Add(panel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddDataLoggerReference";
            Padding = new System.Windows.Forms.Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Add Data Logger";
            FormClosing += this.AddUI_FormClosing;
            panel1.ResumeLayout(false);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg buttonSource;
        private BOSConfig.Editors.Common.Config.Controls.NodeTreeView mNodeTreeView;
    }
}
