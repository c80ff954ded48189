using BOSConfig.Editors.Common.Config.Controls;
using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors
{
    partial class ScheduleCommandEditor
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
            this.components = new System.ComponentModel.Container();
            this.toolStripUp = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new BOSConfig.Editors.Common.Config.Controls.ToolStripDropDownButtonSvg();
            this.ifTriggerToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.highLowTriggerToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.setCustomValueToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCopy = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonPaste = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonCut = new UICommon.Editors.ToolStripButtonSvg();
            this.listBox = new System.Windows.Forms.ListBox();
            this.contextMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemSvgAdd = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ifTriggerToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.highLowTriggerToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.setCustomValueToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgEdit = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgDelete = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvg1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemSvgCopy = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgPaste = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgCut = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripUp.SuspendLayout();
            this.contextMenuStripRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripUp
            // 
            this.toolStripUp.BackColor = System.Drawing.Color.White;
            this.toolStripUp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripButtonEdit,
            this.toolStripButtonDelete,
            this.toolStripSeparator4,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonCut});
            this.toolStripUp.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripUp.Location = new System.Drawing.Point(0, 0);
            this.toolStripUp.Name = "toolStripUp";
            this.toolStripUp.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripUp.Size = new System.Drawing.Size(462, 23);
            this.toolStripUp.TabIndex = 50;
            this.toolStripUp.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ifTriggerToolStripMenuItemSvg,
            this.highLowTriggerToolStripMenuItemSvg,
            this.setCustomValueToolStripMenuItemSvg});
            this.toolStripDropDownButton1.ImageSvg = "Add";
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(58, 20);
            this.toolStripDropDownButton1.Text = "Add";
            // 
            // ifTriggerToolStripMenuItemSvg
            // 
            this.ifTriggerToolStripMenuItemSvg.ImageSvg = null;
            this.ifTriggerToolStripMenuItemSvg.Name = "ifTriggerToolStripMenuItemSvg";
            this.ifTriggerToolStripMenuItemSvg.Size = new System.Drawing.Size(147, 22);
            this.ifTriggerToolStripMenuItemSvg.Text = "Function";
            this.ifTriggerToolStripMenuItemSvg.Click += new System.EventHandler(this.runFunctionToolStripMenuItemSvg_Click);
            // 
            // highLowTriggerToolStripMenuItemSvg
            // 
            this.highLowTriggerToolStripMenuItemSvg.ImageSvg = null;
            this.highLowTriggerToolStripMenuItemSvg.Name = "highLowTriggerToolStripMenuItemSvg";
            this.highLowTriggerToolStripMenuItemSvg.Size = new System.Drawing.Size(147, 22);
            this.highLowTriggerToolStripMenuItemSvg.Text = "Fixed Value";
            this.highLowTriggerToolStripMenuItemSvg.Click += new System.EventHandler(this.setFixedValueToolStripMenuItemSvg_Click);
            // 
            // setCustomValueToolStripMenuItemSvg
            // 
            this.setCustomValueToolStripMenuItemSvg.ImageSvg = null;
            this.setCustomValueToolStripMenuItemSvg.Name = "setCustomValueToolStripMenuItemSvg";
            this.setCustomValueToolStripMenuItemSvg.Size = new System.Drawing.Size(147, 22);
            this.setCustomValueToolStripMenuItemSvg.Text = "Custom Value";
            this.setCustomValueToolStripMenuItemSvg.Click += new System.EventHandler(this.setCustomValueToolStripMenuItemSvg_Click);
            // 
            // toolStripButtonEdit
            // 
            this.toolStripButtonEdit.ImageSvg = "Edit";
            this.toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEdit.Name = "toolStripButtonEdit";
            this.toolStripButtonEdit.Size = new System.Drawing.Size(47, 20);
            this.toolStripButtonEdit.Text = "Edit";
            this.toolStripButtonEdit.Click += new System.EventHandler(this.EditComm_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 20);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.OnNodeDelete);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.ImageSvg = "Copy";
            this.toolStripButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Size = new System.Drawing.Size(55, 20);
            this.toolStripButtonCopy.Text = "Copy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.OnNodeCopy);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.ImageSvg = "Paste";
            this.toolStripButtonPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Size = new System.Drawing.Size(55, 20);
            this.toolStripButtonPaste.Text = "Paste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.OnNodePaste);
            // 
            // toolStripButtonCut
            // 
            this.toolStripButtonCut.ImageSvg = "Cut";
            this.toolStripButtonCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Size = new System.Drawing.Size(46, 20);
            this.toolStripButtonCut.Text = "Cut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.OnNodeCut);
            // 
            // listBox
            // 
            this.listBox.ContextMenuStrip = this.contextMenuStripRightClick;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(0, 23);
            this.listBox.Name = "listBox";
            this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox.Size = new System.Drawing.Size(462, 255);
            this.listBox.Sorted = true;
            this.listBox.TabIndex = 51;
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.listBox.DoubleClick += new System.EventHandler(this.EditComm_Click);
            this.listBox.Enter += new System.EventHandler(this.listBox_Enter);
            // 
            // contextMenuStripRightClick
            // 
            this.contextMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemSvgAdd,
            this.ToolStripMenuItemSvgEdit,
            this.ToolStripMenuItemSvgDelete,
            this.ToolStripMenuItemSvg1,
            this.ToolStripMenuItemSvgCopy,
            this.ToolStripMenuItemSvgPaste,
            this.ToolStripMenuItemSvgCut});
            this.contextMenuStripRightClick.Name = "contextMenuStrip1";
            this.contextMenuStripRightClick.Size = new System.Drawing.Size(145, 142);
            // 
            // ToolStripMenuItemSvgAdd
            // 
            this.ToolStripMenuItemSvgAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ifTriggerToolStripMenuItemSvg1,
            this.highLowTriggerToolStripMenuItemSvg1,
            this.setCustomValueToolStripMenuItemSvg1});
            this.ToolStripMenuItemSvgAdd.ImageSvg = null;
            this.ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            this.ToolStripMenuItemSvgAdd.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.ToolStripMenuItemSvgAdd.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgAdd.Text = "Add";
            // 
            // ifTriggerToolStripMenuItemSvg1
            // 
            this.ifTriggerToolStripMenuItemSvg1.ImageSvg = null;
            this.ifTriggerToolStripMenuItemSvg1.Name = "ifTriggerToolStripMenuItemSvg1";
            this.ifTriggerToolStripMenuItemSvg1.Size = new System.Drawing.Size(160, 22);
            this.ifTriggerToolStripMenuItemSvg1.Text = "RunFunction";
            this.ifTriggerToolStripMenuItemSvg1.Click += new System.EventHandler(this.runFunctionToolStripMenuItemSvg_Click);
            // 
            // highLowTriggerToolStripMenuItemSvg1
            // 
            this.highLowTriggerToolStripMenuItemSvg1.ImageSvg = null;
            this.highLowTriggerToolStripMenuItemSvg1.Name = "highLowTriggerToolStripMenuItemSvg1";
            this.highLowTriggerToolStripMenuItemSvg1.Size = new System.Drawing.Size(160, 22);
            this.highLowTriggerToolStripMenuItemSvg1.Text = "SetFixedValue";
            this.highLowTriggerToolStripMenuItemSvg1.Click += new System.EventHandler(this.setFixedValueToolStripMenuItemSvg_Click);
            // 
            // setCustomValueToolStripMenuItemSvg1
            // 
            this.setCustomValueToolStripMenuItemSvg1.ImageSvg = null;
            this.setCustomValueToolStripMenuItemSvg1.Name = "setCustomValueToolStripMenuItemSvg1";
            this.setCustomValueToolStripMenuItemSvg1.Size = new System.Drawing.Size(160, 22);
            this.setCustomValueToolStripMenuItemSvg1.Text = "SetCustomValue";
            this.setCustomValueToolStripMenuItemSvg1.Click += new System.EventHandler(this.setCustomValueToolStripMenuItemSvg_Click);
            // 
            // ToolStripMenuItemSvgEdit
            // 
            this.ToolStripMenuItemSvgEdit.ImageSvg = null;
            this.ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            this.ToolStripMenuItemSvgEdit.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.ToolStripMenuItemSvgEdit.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgEdit.Text = "Edit";
            this.ToolStripMenuItemSvgEdit.Click += new System.EventHandler(this.EditComm_Click);
            // 
            // ToolStripMenuItemSvgDelete
            // 
            this.ToolStripMenuItemSvgDelete.ImageSvg = null;
            this.ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            this.ToolStripMenuItemSvgDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ToolStripMenuItemSvgDelete.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgDelete.Text = "Delete";
            this.ToolStripMenuItemSvgDelete.Click += new System.EventHandler(this.OnNodeDelete);
            // 
            // ToolStripMenuItemSvg1
            // 
            this.ToolStripMenuItemSvg1.Name = "ToolStripMenuItemSvg1";
            this.ToolStripMenuItemSvg1.Size = new System.Drawing.Size(141, 6);
            // 
            // ToolStripMenuItemSvgCopy
            // 
            this.ToolStripMenuItemSvgCopy.ImageSvg = null;
            this.ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            this.ToolStripMenuItemSvgCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.ToolStripMenuItemSvgCopy.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgCopy.Text = "Copy";
            this.ToolStripMenuItemSvgCopy.Click += new System.EventHandler(this.OnNodeCopy);
            // 
            // ToolStripMenuItemSvgPaste
            // 
            this.ToolStripMenuItemSvgPaste.ImageSvg = null;
            this.ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            this.ToolStripMenuItemSvgPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.ToolStripMenuItemSvgPaste.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgPaste.Text = "Paste";
            this.ToolStripMenuItemSvgPaste.Click += new System.EventHandler(this.OnNodePaste);
            // 
            // ToolStripMenuItemSvgCut
            // 
            this.ToolStripMenuItemSvgCut.ImageSvg = null;
            this.ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            this.ToolStripMenuItemSvgCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.ToolStripMenuItemSvgCut.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgCut.Text = "Cut";
            this.ToolStripMenuItemSvgCut.Click += new System.EventHandler(this.OnNodeCut);
            // 
            // ScheduleCommandEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.toolStripUp);
            this.Name = "ScheduleCommandEditor";
            this.Size = new System.Drawing.Size(462, 278);
            this.toolStripUp.ResumeLayout(false);
            this.toolStripUp.PerformLayout();
            this.contextMenuStripRightClick.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStripUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private System.Windows.Forms.ListBox listBox;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRightClick;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCopy;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonPaste;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCut;
        private System.Windows.Forms.ToolStripSeparator ToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
        private BOSConfig.Editors.Common.Config.Controls.ToolStripDropDownButtonSvg toolStripDropDownButton1;
        private UICommon.Controls.ToolStripMenuItemSvg ifTriggerToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg highLowTriggerToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg ifTriggerToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg highLowTriggerToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg setCustomValueToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg setCustomValueToolStripMenuItemSvg1;
    }
}
