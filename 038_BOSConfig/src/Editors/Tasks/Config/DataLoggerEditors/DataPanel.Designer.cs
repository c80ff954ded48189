using BOSCommon.Node.Common;
using UICommon.Editors;

namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    partial class DataPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public override bool Docked => true;

	    /// <summary> 
	    /// Clean up any resources being used.
	    /// </summary>
	    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	    protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonBackup = new ToolStripButtonSvg();
            toolStripButtonRestore = new ToolStripButtonSvg();
            contextMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(components);
            ToolStripMenuItemSvgAdd = new UICommon.Controls.ToolStripMenuItemSvg();
            ToolStripMenuItemSvgDelete = new UICommon.Controls.ToolStripMenuItemSvg();
            ToolStripMenuItemSvgEdit = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            ToolStripMenuItemSvgCopy = new UICommon.Controls.ToolStripMenuItemSvg();
            ToolStripMenuItemSvgPaste = new UICommon.Controls.ToolStripMenuItemSvg();
            ToolStripMenuItemSvgCut = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            enableToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            disableToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            setValueToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            counterLogPanel1 = new LogPanel();
            toolStrip1.SuspendLayout();
            contextMenuStripRightClick.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = System.Drawing.Color.White;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonBackup, toolStripButtonRestore });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip1.Size = new System.Drawing.Size(482, 25);
            toolStrip1.TabIndex = 6;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonBackup
            // 
            toolStripButtonBackup.ImageSvg = "Save";
            toolStripButtonBackup.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonBackup.Name = "toolStripButtonBackup";
            toolStripButtonBackup.Size = new System.Drawing.Size(66, 22);
            toolStripButtonBackup.Text = "Backup";
            toolStripButtonBackup.Click += toolStripButtonBackup_Click;
            // 
            // toolStripButtonRestore
            // 
            toolStripButtonRestore.ImageSvg = "Open";
            toolStripButtonRestore.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRestore.Name = "toolStripButtonRestore";
            toolStripButtonRestore.Size = new System.Drawing.Size(66, 22);
            toolStripButtonRestore.Text = "Restore";
            toolStripButtonRestore.Click += toolStripButtonRestore_Click;
            // 
            // contextMenuStripRightClick
            // 
            contextMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ToolStripMenuItemSvgAdd, ToolStripMenuItemSvgDelete, ToolStripMenuItemSvgEdit, toolStripSeparator1, ToolStripMenuItemSvgCopy, ToolStripMenuItemSvgPaste, ToolStripMenuItemSvgCut, toolStripSeparator3, enableToolStripMenuItemSvg, disableToolStripMenuItemSvg, setValueToolStripMenuItemSvg });
            contextMenuStripRightClick.Name = "contextMenuStrip1";
            contextMenuStripRightClick.Size = new System.Drawing.Size(122, 214);
            // 
            // ToolStripMenuItemSvgAdd
            // 
            ToolStripMenuItemSvgAdd.ImageSvg = null;
            ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            ToolStripMenuItemSvgAdd.Size = new System.Drawing.Size(121, 22);
            ToolStripMenuItemSvgAdd.Text = "Add";
            // 
            // ToolStripMenuItemSvgDelete
            // 
            ToolStripMenuItemSvgDelete.ImageSvg = null;
            ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            ToolStripMenuItemSvgDelete.Size = new System.Drawing.Size(121, 22);
            ToolStripMenuItemSvgDelete.Text = "Delete";
            // 
            // ToolStripMenuItemSvgEdit
            // 
            ToolStripMenuItemSvgEdit.ImageSvg = null;
            ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            ToolStripMenuItemSvgEdit.Size = new System.Drawing.Size(121, 22);
            ToolStripMenuItemSvgEdit.Text = "Edit";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(118, 6);
            // 
            // ToolStripMenuItemSvgCopy
            // 
            ToolStripMenuItemSvgCopy.ImageSvg = null;
            ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            ToolStripMenuItemSvgCopy.Size = new System.Drawing.Size(121, 22);
            ToolStripMenuItemSvgCopy.Text = "Copy";
            // 
            // ToolStripMenuItemSvgPaste
            // 
            ToolStripMenuItemSvgPaste.ImageSvg = null;
            ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            ToolStripMenuItemSvgPaste.Size = new System.Drawing.Size(121, 22);
            ToolStripMenuItemSvgPaste.Text = "Paste";
            // 
            // ToolStripMenuItemSvgCut
            // 
            ToolStripMenuItemSvgCut.ImageSvg = null;
            ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            ToolStripMenuItemSvgCut.Size = new System.Drawing.Size(121, 22);
            ToolStripMenuItemSvgCut.Text = "Cut";
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(118, 6);
            // 
            // enableToolStripMenuItemSvg
            // 
            enableToolStripMenuItemSvg.ImageSvg = null;
            enableToolStripMenuItemSvg.Name = "enableToolStripMenuItemSvg";
            enableToolStripMenuItemSvg.Size = new System.Drawing.Size(121, 22);
            enableToolStripMenuItemSvg.Text = "Enable";
            // 
            // disableToolStripMenuItemSvg
            // 
            disableToolStripMenuItemSvg.ImageSvg = null;
            disableToolStripMenuItemSvg.Name = "disableToolStripMenuItemSvg";
            disableToolStripMenuItemSvg.Size = new System.Drawing.Size(121, 22);
            disableToolStripMenuItemSvg.Text = "Disable";
            // 
            // setValueToolStripMenuItemSvg
            // 
            setValueToolStripMenuItemSvg.ImageSvg = null;
            setValueToolStripMenuItemSvg.Name = "setValueToolStripMenuItemSvg";
            setValueToolStripMenuItemSvg.Size = new System.Drawing.Size(121, 22);
            setValueToolStripMenuItemSvg.Text = "Set Value";
            // 
            // counterLogPanel1
            // 
            counterLogPanel1.AutoSize = true;
            counterLogPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            counterLogPanel1.BackColor = System.Drawing.Color.White;
            counterLogPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            counterLogPanel1.Location = new System.Drawing.Point(0, 25);
            counterLogPanel1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            counterLogPanel1.MinimumSize = new System.Drawing.Size(400, 145);
            counterLogPanel1.Name = "counterLogPanel1";
            counterLogPanel1.Size = new System.Drawing.Size(803, 604);
            counterLogPanel1.TabIndex = 7;
            // 
            // DataPanel
            // 
            AllowDrop = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(counterLogPanel1);
            Controls.Add(toolStrip1);
            Name = "DataPanel";
            Size = new System.Drawing.Size(803, 635);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            contextMenuStripRightClick.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

		#endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonBackup;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonRestore;
        private LogPanel counterLogPanel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRightClick;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValueName;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private UICommon.Controls.ToolStripMenuItemSvg enableToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg disableToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg setValueToolStripMenuItemSvg;
    }
}
