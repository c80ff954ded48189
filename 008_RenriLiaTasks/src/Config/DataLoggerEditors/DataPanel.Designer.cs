using System.Windows.Forms;

namespace RenriLia.Tasks.Config.DataLoggerEditors
{
    partial class DataPanel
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
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonBackup = new BOSCommon.Config.Controls.ToolStripButtonSvg();
            this.toolStripButtonRestore = new BOSCommon.Config.Controls.ToolStripButtonSvg();
            this.contextMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemSvgAdd = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgDelete = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgEdit = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemSvgCopy = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgPaste = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgCut = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.enableToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.disableToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.setValueToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
            this.counterLogPanel1 = new RenriLia.Tasks.Config.DataLoggerEditors.LogPanel();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStripRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBackup,
            this.toolStripButtonRestore});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(482, 25);
            this.toolStrip1.TabIndex = 6;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonBackup
            // 
            this.toolStripButtonBackup.ImageSvg = "Save";
            this.toolStripButtonBackup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonBackup.Name = "toolStripButtonBackup";
            this.toolStripButtonBackup.Size = new System.Drawing.Size(66, 22);
            this.toolStripButtonBackup.Text = "Backup";
            this.toolStripButtonBackup.Click += new System.EventHandler(this.toolStripButtonBackup_Click);
            // 
            // toolStripButtonRestore
            // 
            this.toolStripButtonRestore.ImageSvg = "Open";
            this.toolStripButtonRestore.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRestore.Name = "toolStripButtonRestore";
            this.toolStripButtonRestore.Size = new System.Drawing.Size(66, 22);
            this.toolStripButtonRestore.Text = "Restore";
            this.toolStripButtonRestore.Click += new System.EventHandler(this.toolStripButtonRestore_Click);
            // 
            // contextMenuStripRightClick
            // 
            this.contextMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemSvgAdd,
            this.ToolStripMenuItemSvgDelete,
            this.ToolStripMenuItemSvgEdit,
            this.toolStripSeparator1,
            this.ToolStripMenuItemSvgCopy,
            this.ToolStripMenuItemSvgPaste,
            this.ToolStripMenuItemSvgCut,
            this.toolStripSeparator3,
            this.enableToolStripMenuItemSvg,
            this.disableToolStripMenuItemSvg,
            this.setValueToolStripMenuItemSvg});
            this.contextMenuStripRightClick.Name = "contextMenuStrip1";
            this.contextMenuStripRightClick.Size = new System.Drawing.Size(122, 214);
            // 
            // ToolStripMenuItemSvgAdd
            // 
            this.ToolStripMenuItemSvgAdd.ImageSvg = null;
            this.ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            this.ToolStripMenuItemSvgAdd.Size = new System.Drawing.Size(121, 22);
            this.ToolStripMenuItemSvgAdd.Text = "Add";
            // 
            // ToolStripMenuItemSvgDelete
            // 
            this.ToolStripMenuItemSvgDelete.ImageSvg = null;
            this.ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            this.ToolStripMenuItemSvgDelete.Size = new System.Drawing.Size(121, 22);
            this.ToolStripMenuItemSvgDelete.Text = "Delete";
            // 
            // ToolStripMenuItemSvgEdit
            // 
            this.ToolStripMenuItemSvgEdit.ImageSvg = null;
            this.ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            this.ToolStripMenuItemSvgEdit.Size = new System.Drawing.Size(121, 22);
            this.ToolStripMenuItemSvgEdit.Text = "Edit";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(118, 6);
            // 
            // ToolStripMenuItemSvgCopy
            // 
            this.ToolStripMenuItemSvgCopy.ImageSvg = null;
            this.ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            this.ToolStripMenuItemSvgCopy.Size = new System.Drawing.Size(121, 22);
            this.ToolStripMenuItemSvgCopy.Text = "Copy";
            // 
            // ToolStripMenuItemSvgPaste
            // 
            this.ToolStripMenuItemSvgPaste.ImageSvg = null;
            this.ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            this.ToolStripMenuItemSvgPaste.Size = new System.Drawing.Size(121, 22);
            this.ToolStripMenuItemSvgPaste.Text = "Paste";
            // 
            // ToolStripMenuItemSvgCut
            // 
            this.ToolStripMenuItemSvgCut.ImageSvg = null;
            this.ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            this.ToolStripMenuItemSvgCut.Size = new System.Drawing.Size(121, 22);
            this.ToolStripMenuItemSvgCut.Text = "Cut";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(118, 6);
            // 
            // enableToolStripMenuItemSvg
            // 
            this.enableToolStripMenuItemSvg.ImageSvg = null;
            this.enableToolStripMenuItemSvg.Name = "enableToolStripMenuItemSvg";
            this.enableToolStripMenuItemSvg.Size = new System.Drawing.Size(121, 22);
            this.enableToolStripMenuItemSvg.Text = "Enable";
            // 
            // disableToolStripMenuItemSvg
            // 
            this.disableToolStripMenuItemSvg.ImageSvg = null;
            this.disableToolStripMenuItemSvg.Name = "disableToolStripMenuItemSvg";
            this.disableToolStripMenuItemSvg.Size = new System.Drawing.Size(121, 22);
            this.disableToolStripMenuItemSvg.Text = "Disable";
            // 
            // setValueToolStripMenuItemSvg
            // 
            this.setValueToolStripMenuItemSvg.ImageSvg = null;
            this.setValueToolStripMenuItemSvg.Name = "setValueToolStripMenuItemSvg";
            this.setValueToolStripMenuItemSvg.Size = new System.Drawing.Size(121, 22);
            this.setValueToolStripMenuItemSvg.Text = "Set Value";
            // 
            // counterLogPanel1
            // 
            this.counterLogPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.counterLogPanel1.Location = new System.Drawing.Point(0, 25);
            this.counterLogPanel1.Name = "counterLogPanel1";
            this.counterLogPanel1.Size = new System.Drawing.Size(482, 397);
            this.counterLogPanel1.TabIndex = 7;
            // 
            // DataPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.counterLogPanel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "DataPanel";
            this.Size = new System.Drawing.Size(482, 422);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStripRightClick.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ToolStrip toolStrip1;
        private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonBackup;
        private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonRestore;
        private ContextMenuStrip contextMenuStripRightClick;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private ToolStripSeparator toolStripSeparator1;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValueName;
        private ToolStripSeparator toolStripSeparator3;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg enableToolStripMenuItemSvg;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg disableToolStripMenuItemSvg;
        private BOSCommon.Config.Controls.ToolStripMenuItemSvg setValueToolStripMenuItemSvg;
        private LogPanel counterLogPanel1;
    }
}
