namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    partial class ValueReferenceListEditor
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
            this.toolStripTop = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCopy = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonPaste = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonCut = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUp = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDown = new UICommon.Editors.ToolStripButtonSvg();
            this.listBox = new BOSConfig.Editors.Common.Config.Controls.IndexedListBox();
            this.contextMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemSvgAdd = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgEdit = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgDelete = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemSvgCopy = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgPaste = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgCut = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripTop.SuspendLayout();
            this.contextMenuStripRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripTop
            // 
            this.toolStripTop.BackColor = System.Drawing.Color.White;
            this.toolStripTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButtonEdit,
            this.toolStripButtonDelete,
            this.toolStripSeparator4,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonCut,
            this.toolStripSeparator5,
            this.toolStripButtonUp,
            this.toolStripButtonDown});
            this.toolStripTop.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripTop.Name = "toolStripTop";
            this.toolStripTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripTop.Size = new System.Drawing.Size(512, 23);
            this.toolStripTop.TabIndex = 50;
            this.toolStripTop.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.ImageSvg = "Add";
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(49, 20);
            this.toolStripButton1.Text = "Add";
            this.toolStripButton1.Click += new System.EventHandler(this.OnAdd);
            // 
            // toolStripButtonEdit
            // 
            this.toolStripButtonEdit.ImageSvg = "Edit";
            this.toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEdit.Name = "toolStripButtonEdit";
            this.toolStripButtonEdit.Size = new System.Drawing.Size(47, 20);
            this.toolStripButtonEdit.Text = "Edit";
            this.toolStripButtonEdit.Click += new System.EventHandler(this.OnEdit);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 20);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.OnDelete);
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
            this.toolStripButtonCopy.Click += new System.EventHandler(this.OnCopy);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.ImageSvg = "Paste";
            this.toolStripButtonPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Size = new System.Drawing.Size(55, 20);
            this.toolStripButtonPaste.Text = "Paste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.OnPaste);
            // 
            // toolStripButtonCut
            // 
            this.toolStripButtonCut.ImageSvg = "Cut";
            this.toolStripButtonCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Size = new System.Drawing.Size(46, 20);
            this.toolStripButtonCut.Text = "Cut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.OnCut);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonUp
            // 
            this.toolStripButtonUp.ImageSvg = "Up";
            this.toolStripButtonUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUp.Name = "toolStripButtonUp";
            this.toolStripButtonUp.Size = new System.Drawing.Size(42, 20);
            this.toolStripButtonUp.Text = "Up";
            this.toolStripButtonUp.Click += new System.EventHandler(this.UpCommand);
            // 
            // toolStripButtonDown
            // 
            this.toolStripButtonDown.ImageSvg = "Down";
            this.toolStripButtonDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDown.Name = "toolStripButtonDown";
            this.toolStripButtonDown.Size = new System.Drawing.Size(58, 20);
            this.toolStripButtonDown.Text = "Down";
            this.toolStripButtonDown.Click += new System.EventHandler(this.DownCommand);
            // 
            // listBox
            // 
            this.listBox.ContextMenuStrip = this.contextMenuStripRightClick;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listBox.FormattingEnabled = true;
            this.listBox.IntegralHeight = false;
            this.listBox.ItemHeight = 18;
            this.listBox.Location = new System.Drawing.Point(0, 23);
            this.listBox.Margin = new System.Windows.Forms.Padding(6, 5, 6, 0);
            this.listBox.MinimumSize = new System.Drawing.Size(450, 81);
            this.listBox.Name = "listBox";
            this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox.Size = new System.Drawing.Size(853, 119);
            this.listBox.TabIndex = 51;
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.listBox.DoubleClick += new System.EventHandler(this.OnEdit);
            this.listBox.Enter += new System.EventHandler(this.listBox_Enter);
            // 
            // contextMenuStripRightClick
            // 
            this.contextMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemSvgAdd,
            this.ToolStripMenuItemSvgEdit,
            this.ToolStripMenuItemSvgDelete,
            this.toolStripSeparator1,
            this.ToolStripMenuItemSvgCopy,
            this.ToolStripMenuItemSvgPaste,
            this.ToolStripMenuItemSvgCut});
            this.contextMenuStripRightClick.Name = "contextMenuStrip1";
            this.contextMenuStripRightClick.Size = new System.Drawing.Size(153, 190);
            // 
            // ToolStripMenuItemSvgAdd
            // 
            this.ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            this.ToolStripMenuItemSvgAdd.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.ToolStripMenuItemSvgAdd.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgAdd.Text = "Add";
            this.ToolStripMenuItemSvgAdd.Click += new System.EventHandler(this.OnAdd);
            // 
            // ToolStripMenuItemSvgEdit
            // 
            this.ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            this.ToolStripMenuItemSvgEdit.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.ToolStripMenuItemSvgEdit.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgEdit.Text = "Edit";
            this.ToolStripMenuItemSvgEdit.Click += new System.EventHandler(this.OnEdit);
            // 
            // ToolStripMenuItemSvgDelete
            // 
            this.ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            this.ToolStripMenuItemSvgDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ToolStripMenuItemSvgDelete.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgDelete.Text = "Delete";
            this.ToolStripMenuItemSvgDelete.Click += new System.EventHandler(this.OnDelete);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(141, 6);
            // 
            // ToolStripMenuItemSvgCopy
            // 
            this.ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            this.ToolStripMenuItemSvgCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.ToolStripMenuItemSvgCopy.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgCopy.Text = "Copy";
            this.ToolStripMenuItemSvgCopy.Click += new System.EventHandler(this.OnCopy);
            // 
            // ToolStripMenuItemSvgPaste
            // 
            this.ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            this.ToolStripMenuItemSvgPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.ToolStripMenuItemSvgPaste.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgPaste.Text = "Paste";
            this.ToolStripMenuItemSvgPaste.Click += new System.EventHandler(this.OnPaste);
            // 
            // ToolStripMenuItemSvgCut
            // 
            this.ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            this.ToolStripMenuItemSvgCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.ToolStripMenuItemSvgCut.Size = new System.Drawing.Size(144, 22);
            this.ToolStripMenuItemSvgCut.Text = "Cut";
            this.ToolStripMenuItemSvgCut.Click += new System.EventHandler(this.OnCut);
            // 
            // ValueReferenceListEditor
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.toolStripTop);
            this.Size = new System.Drawing.Size(853, 150);
            this.Name = "ValueReferenceListEditor";
            this.EnabledChanged += new System.EventHandler(this.CMObjectReferenceListEditor_EnabledChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.CMObjectReferenceListEditor_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.CMObjectReferenceListEditor_DragOver);
            this.toolStripTop.ResumeLayout(false);
            this.toolStripTop.PerformLayout();
            this.contextMenuStripRightClick.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripTop;
        private UICommon.Editors.ToolStripButtonSvg toolStripButton1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDown;
        private BOSConfig.Editors.Common.Config.Controls.IndexedListBox listBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCopy;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCut;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRightClick;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
    }
}
