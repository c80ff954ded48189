using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RenriLia.Tasks.Config.SceneCommandEditors
{

  partial class SceneListControl
  {
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null)) components.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();

      this.toolStrip1 = new ToolStrip();
      this.toolStripButtonAddMultiple = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButtonDelete = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButtonEdit = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonCopy = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButtonPaste = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButtonCut = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonTop = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButtonUp = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButton = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.toolStripButtonBottom = new BOSCommon.Config.Controls.ToolStripButtonSvg();
      this.contextMenuStripRightClick = new ContextMenuStrip(this.components);
      this.ToolStripMenuItemSvgAdd = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvgDelete = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvgEdit = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.ToolStripMenuItemSvgCopy = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvgPaste = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvgCut = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvg2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripMenuItemSvgTop = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvgUp = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.ToolStripMenuItemSvgDown = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.toolStripMenuItemSvgBottom = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.enableToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.disableToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.setValueToolStripMenuItemSvg = new BOSCommon.Config.Controls.ToolStripMenuItemSvg();
      this.dgvObjects = new System.Windows.Forms.DataGridView();
      this.Selected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.Image = new System.Windows.Forms.DataGridViewImageColumn();
      this.DisplayName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Template = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Value = new BOSCommon.Config.Helpers.GenericColumn();
      this.toolStrip1.SuspendLayout();
      this.contextMenuStripRightClick.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).BeginInit();
      this.SuspendLayout();
      // 
      // toolStrip1
      // 
      this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonAddMultiple,
            this.toolStripButtonDelete,
            this.toolStripButtonEdit,
            this.toolStripSeparator2,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonCut,
            this.toolStripSeparator5,
            this.toolStripButtonTop,
            this.toolStripButtonUp,
            this.toolStripButton,
            this.toolStripButtonBottom
            });
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.toolStrip1.Size = new System.Drawing.Size(663, 25);
      this.toolStrip1.TabIndex = 6;
      this.toolStrip1.Text = "toolStrip1";
      // 
      // toolStripButtonAddMultiple
      // 
      this.toolStripButtonAddMultiple.ImageSvg = "Add";
      this.toolStripButtonAddMultiple.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonAddMultiple.Name = "toolStripButtonAddMultiple";
      this.toolStripButtonAddMultiple.Size = new System.Drawing.Size(49, 22);
      this.toolStripButtonAddMultiple.Text = "Add";
      this.toolStripButtonAddMultiple.Click += new System.EventHandler(this.toolStripButtonAddMultiple_Click);
      // 
      // toolStripButtonDelete
      // 
      this.toolStripButtonDelete.ImageSvg = "Delete";
      this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonDelete.Name = "toolStripButtonDelete";
      this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 22);
      this.toolStripButtonDelete.Text = "Delete";
      this.toolStripButtonDelete.Click += new System.EventHandler(this.OnDelete);
      // 
      // toolStripButtonEdit
      // 
      this.toolStripButtonEdit.ImageSvg = "Edit";
      this.toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonEdit.Name = "toolStripButtonEdit";
      this.toolStripButtonEdit.Size = new System.Drawing.Size(47, 22);
      this.toolStripButtonEdit.Text = "Edit";
      this.toolStripButtonEdit.Click += new System.EventHandler(this.OnEdit);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripButtonCopy
      // 
      this.toolStripButtonCopy.ImageSvg = "Copy";
      this.toolStripButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonCopy.Name = "toolStripButtonCopy";
      this.toolStripButtonCopy.Size = new System.Drawing.Size(55, 22);
      this.toolStripButtonCopy.Text = "Copy";
      this.toolStripButtonCopy.Click += new System.EventHandler(this.OnCopy);
      // 
      // toolStripButtonPaste
      // 
      this.toolStripButtonPaste.ImageSvg = "Paste";
      this.toolStripButtonPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonPaste.Name = "toolStripButtonPaste";
      this.toolStripButtonPaste.Size = new System.Drawing.Size(55, 22);
      this.toolStripButtonPaste.Text = "Paste";
      this.toolStripButtonPaste.Click += new System.EventHandler(this.OnPaste);
      // 
      // toolStripButtonCut
      // 
      this.toolStripButtonCut.ImageSvg = "Cut";
      this.toolStripButtonCut.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonCut.Name = "toolStripButtonCut";
      this.toolStripButtonCut.Size = new System.Drawing.Size(46, 22);
      this.toolStripButtonCut.Text = "Cut";
      this.toolStripButtonCut.Click += new System.EventHandler(this.OnCut);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripButtonTop
      // 
      this.toolStripButtonTop.ImageSvg = "Top";
      this.toolStripButtonTop.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonTop.Name = "toolStripButtonTop";
      this.toolStripButtonTop.Size = new System.Drawing.Size(46, 22);
      this.toolStripButtonTop.Text = "Top";
      this.toolStripButtonTop.Click += new System.EventHandler(this.toolStripButtonTop_Click);
      // 
      // toolStripButtonUp
      // 
      this.toolStripButtonUp.ImageSvg = "Up";
      this.toolStripButtonUp.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonUp.Name = "toolStripButtonUp";
      this.toolStripButtonUp.Size = new System.Drawing.Size(42, 22);
      this.toolStripButtonUp.Text = "Up";
      this.toolStripButtonUp.Click += new System.EventHandler(this.toolStripButtonUp_Click);
      // 
      // toolStripButton
      // 
      this.toolStripButton.ImageSvg = "Down";
      this.toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButton.Name = "toolStripButton";
      this.toolStripButton.Size = new System.Drawing.Size(58, 22);
      this.toolStripButton.Text = "Down";
      this.toolStripButton.Click += new System.EventHandler(this.toolStripButtonDown_Click);
      // 
      // toolStripButtonBottom
      // 
      this.toolStripButtonBottom.ImageSvg = "Bottom";
      this.toolStripButtonBottom.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonBottom.Name = "toolStripButtonBottom";
      this.toolStripButtonBottom.Size = new System.Drawing.Size(67, 22);
      this.toolStripButtonBottom.Text = "Bottom";
      this.toolStripButtonBottom.Click += new System.EventHandler(this.toolStripButtonBottom_Click);
      // 
      // contextMenuStripRightClick
      // 
      this.contextMenuStripRightClick.Items.AddRange(new ToolStripItem[] {
            this.ToolStripMenuItemSvgAdd,
            this.ToolStripMenuItemSvgDelete,
            this.ToolStripMenuItemSvgEdit,
            this.toolStripSeparator1,
            this.ToolStripMenuItemSvgCopy,
            this.ToolStripMenuItemSvgPaste,
            this.ToolStripMenuItemSvgCut,
            this.ToolStripMenuItemSvg2,
            this.toolStripMenuItemSvgTop,
            this.ToolStripMenuItemSvgUp,
            this.ToolStripMenuItemSvgDown,
            this.toolStripMenuItemSvgBottom,
            this.toolStripSeparator3,
            this.enableToolStripMenuItemSvg,
            this.disableToolStripMenuItemSvg,
            this.setValueToolStripMenuItemSvg});
      this.contextMenuStripRightClick.Name = "contextMenuStrip1";
      this.contextMenuStripRightClick.Size = new System.Drawing.Size(212, 308);
      this.contextMenuStripRightClick.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripRightClick_Opening);
      // 
      // ToolStripMenuItemSvgAdd
      // 
      this.ToolStripMenuItemSvgAdd.ImageSvg = null;
      this.ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
      this.ToolStripMenuItemSvgAdd.ShortcutKeys = ((Keys)((Keys.Control | Keys.Shift | Keys.A)));
      this.ToolStripMenuItemSvgAdd.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgAdd.Text = "Add";
      this.ToolStripMenuItemSvgAdd.Click += new System.EventHandler(this.OnAdd);
      // 
      // ToolStripMenuItemSvgDelete
      // 
      this.ToolStripMenuItemSvgDelete.ImageSvg = null;
      this.ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
      this.ToolStripMenuItemSvgDelete.ShortcutKeys = Keys.Delete;
      this.ToolStripMenuItemSvgDelete.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgDelete.Text = "Delete";
      this.ToolStripMenuItemSvgDelete.Click += new System.EventHandler(this.OnDelete);
      // 
      // ToolStripMenuItemSvgEdit
      // 
      this.ToolStripMenuItemSvgEdit.ImageSvg = null;
      this.ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
      this.ToolStripMenuItemSvgEdit.ShortcutKeys = Keys.F2;
      this.ToolStripMenuItemSvgEdit.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgEdit.Text = "Edit";
      this.ToolStripMenuItemSvgEdit.Click += new System.EventHandler(this.OnEdit);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(208, 6);
      // 
      // ToolStripMenuItemSvgCopy
      // 
      this.ToolStripMenuItemSvgCopy.ImageSvg = null;
      this.ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
      this.ToolStripMenuItemSvgCopy.ShortcutKeys = ((Keys)((Keys.Control | Keys.C)));
      this.ToolStripMenuItemSvgCopy.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgCopy.Text = "Copy";
      this.ToolStripMenuItemSvgCopy.Click += new System.EventHandler(this.OnCopy);
      // 
      // ToolStripMenuItemSvgPaste
      // 
      this.ToolStripMenuItemSvgPaste.ImageSvg = null;
      this.ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
      this.ToolStripMenuItemSvgPaste.ShortcutKeys = ((Keys)((Keys.Control | Keys.V)));
      this.ToolStripMenuItemSvgPaste.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgPaste.Text = "Paste";
      this.ToolStripMenuItemSvgPaste.Click += new System.EventHandler(this.OnPaste);
      // 
      // ToolStripMenuItemSvgCut
      // 
      this.ToolStripMenuItemSvgCut.ImageSvg = null;
      this.ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
      this.ToolStripMenuItemSvgCut.ShortcutKeys = ((Keys)((Keys.Control | Keys.X)));
      this.ToolStripMenuItemSvgCut.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgCut.Text = "Cut";
      this.ToolStripMenuItemSvgCut.Click += new System.EventHandler(this.OnCut);
      // 
      // ToolStripMenuItemSvg2
      // 
      this.ToolStripMenuItemSvg2.Name = "ToolStripMenuItemSvg2";
      this.ToolStripMenuItemSvg2.Size = new System.Drawing.Size(208, 6);
      // 
      // toolStripMenuItemSvgTop
      // 
      this.toolStripMenuItemSvgTop.ImageSvg = "";
      this.toolStripMenuItemSvgTop.Name = "toolStripMenuItemSvgTop";
      this.toolStripMenuItemSvgTop.ShortcutKeys = ((Keys)((((Keys.Control | Keys.Shift) | Keys.Space) | Keys.MButton) | Keys.RButton));
      this.toolStripMenuItemSvgTop.Size = new System.Drawing.Size(211, 22);
      this.toolStripMenuItemSvgTop.Text = "Top";
      this.toolStripMenuItemSvgTop.Click += new System.EventHandler(this.toolStripButtonTop_Click);
      // 
      // ToolStripMenuItemSvgUp
      // 
      this.ToolStripMenuItemSvgUp.ImageSvg = "";
      this.ToolStripMenuItemSvgUp.Name = "ToolStripMenuItemSvgUp";
      this.ToolStripMenuItemSvgUp.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Space) | Keys.MButton) | Keys.RButton));
      this.ToolStripMenuItemSvgUp.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgUp.Text = "Up";
      this.ToolStripMenuItemSvgUp.Click += new System.EventHandler(this.toolStripButtonUp_Click);
      // 
      // ToolStripMenuItemSvgDown
      // 
      this.ToolStripMenuItemSvgDown.ImageSvg = "";
      this.ToolStripMenuItemSvgDown.Name = "ToolStripMenuItemSvgDown";
      this.ToolStripMenuItemSvgDown.ShortcutKeys = ((Keys)((Keys.Control | Keys.Space) | Keys.Back));
      this.ToolStripMenuItemSvgDown.Size = new System.Drawing.Size(211, 22);
      this.ToolStripMenuItemSvgDown.Text = "Down";
      this.ToolStripMenuItemSvgDown.Click += new System.EventHandler(this.toolStripButtonDown_Click);
      // 
      // toolStripMenuItemSvgBottom
      // 
      this.toolStripMenuItemSvgBottom.ImageSvg = "";
      this.toolStripMenuItemSvgBottom.Name = "toolStripMenuItemSvgBottom";
      this.toolStripMenuItemSvgBottom.ShortcutKeys = ((Keys)((((Keys.Control | Keys.Shift) | Keys.Space) | Keys.Back)));
      this.toolStripMenuItemSvgBottom.Size = new System.Drawing.Size(211, 22);
      this.toolStripMenuItemSvgBottom.Text = "Bottom";
      this.toolStripMenuItemSvgBottom.Click += new System.EventHandler(this.toolStripButtonBottom_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(208, 6);
      // 
      // enableToolStripMenuItemSvg
      // 
      this.enableToolStripMenuItemSvg.ImageSvg = null;
      this.enableToolStripMenuItemSvg.Name = "enableToolStripMenuItemSvg";
      this.enableToolStripMenuItemSvg.ShortcutKeys = ((Keys)((Keys.Control | Keys.E)));
      this.enableToolStripMenuItemSvg.Size = new System.Drawing.Size(211, 22);
      this.enableToolStripMenuItemSvg.Text = "Enable";
      this.enableToolStripMenuItemSvg.Click += new System.EventHandler(this.enableToolStripMenuItemSvg_Click);
      // 
      // disableToolStripMenuItemSvg
      // 
      this.disableToolStripMenuItemSvg.ImageSvg = null;
      this.disableToolStripMenuItemSvg.Name = "disableToolStripMenuItemSvg";
      this.disableToolStripMenuItemSvg.ShortcutKeys = ((Keys)((Keys.Control | Keys.D)));
      this.disableToolStripMenuItemSvg.Size = new System.Drawing.Size(211, 22);
      this.disableToolStripMenuItemSvg.Text = "Disable";
      this.disableToolStripMenuItemSvg.Click += new System.EventHandler(this.disableToolStripMenuItemSvg_Click);
      // 
      // setValueToolStripMenuItemSvg
      // 
      this.setValueToolStripMenuItemSvg.ImageSvg = null;
      this.setValueToolStripMenuItemSvg.Name = "setValueToolStripMenuItemSvg";
      this.setValueToolStripMenuItemSvg.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
      this.setValueToolStripMenuItemSvg.Size = new System.Drawing.Size(211, 22);
      this.setValueToolStripMenuItemSvg.Text = "Set Value";
      this.setValueToolStripMenuItemSvg.Click += new System.EventHandler(this.setValueToolStripMenuItemSvg_Click);
      // 
      // dgvObjects
      // 
      this.dgvObjects.AllowUserToAddRows = false;
      this.dgvObjects.AllowUserToDeleteRows = false;
      this.dgvObjects.AllowUserToResizeRows = false;
      this.dgvObjects.BackgroundColor = System.Drawing.Color.White;
      this.dgvObjects.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.dgvObjects.ColumnHeadersHeight = 25;
      this.dgvObjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dgvObjects.Columns.AddRange(new DataGridViewColumn[] {
            this.Selected,
            this.Image,
            this.DisplayName,
            this.Template,
            this.Unit,
            this.Value});
      this.dgvObjects.ContextMenuStrip = this.contextMenuStripRightClick;
      this.dgvObjects.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgvObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
      this.dgvObjects.EnableHeadersVisualStyles = false;
      this.dgvObjects.Location = new System.Drawing.Point(0, 25);
      this.dgvObjects.Margin = new System.Windows.Forms.Padding(10);
      this.dgvObjects.Name = "dgvObjects";
      this.dgvObjects.RowHeadersVisible = false;
      this.dgvObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
      this.dgvObjects.RowsDefaultCellStyle = dataGridViewCellStyle1;
      this.dgvObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvObjects.Size = new System.Drawing.Size(663, 397);
      this.dgvObjects.TabIndex = 106;
      this.dgvObjects.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvObjects_CellDoubleClick);
      this.dgvObjects.CellValueChanged += new DataGridViewCellEventHandler(this.dgvObjects_CellValueChanged);
      this.dgvObjects.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgvObjects_EditingControlShowing);
      this.dgvObjects.CellEndEdit += new DataGridViewCellEventHandler(this.dgvObjects_CellEndEdit);
      this.dgvObjects.SelectionChanged += new System.EventHandler(this.dgvObjects_SelectionChanged);
      // 
      // Selected
      // 
      this.Selected.HeaderText = "Enabled";
      this.Selected.Name = "Selected";
      this.Selected.Width = 50;
      // 
      // Image
      // 
      this.Image.HeaderText = "Image";
      this.Image.Name = "Image";
      this.Image.ReadOnly = true;
      this.Image.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.Image.Width = 50;
      // 
      // DisplayName
      // 
      this.DisplayName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.DisplayName.HeaderText = "Display Name";
      this.DisplayName.Name = "DisplayName";
      this.DisplayName.ReadOnly = true;
      // 
      // Template
      // 
      this.Template.HeaderText = "Template";
      this.Template.Name = "Template";
      this.Template.ReadOnly = true;
      this.Template.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      // 
      // Unit
      // 
      this.Unit.HeaderText = "Unit";
      this.Unit.Name = "Unit";
      this.Unit.ReadOnly = true;
      // 
      // Value
      // 
      this.Value.HeaderText = "Value";
      this.Value.Name = "Value";
      // 
      // SceneListControl
      // 
      this.AllowDrop = true;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.dgvObjects);
      this.Controls.Add(this.toolStrip1);
      this.Name = "SceneListControl";
      this.Size = new System.Drawing.Size(663, 422);
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
      this.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.contextMenuStripRightClick.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonDelete;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonEdit;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonCopy;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonPaste;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonCut;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripRightClick;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
    private System.Windows.Forms.DataGridView dgvObjects;
    private System.Windows.Forms.DataGridViewTextBoxColumn ValueName;
    private System.Windows.Forms.DataGridViewCheckBoxColumn Selected;
    private System.Windows.Forms.DataGridViewImageColumn Image;
    private System.Windows.Forms.DataGridViewTextBoxColumn DisplayName;
    private System.Windows.Forms.DataGridViewTextBoxColumn Template;
    private System.Windows.Forms.DataGridViewTextBoxColumn Unit;
    private BOSCommon.Config.Helpers.GenericColumn Value;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg enableToolStripMenuItemSvg;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg disableToolStripMenuItemSvg;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg setValueToolStripMenuItemSvg;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonUp;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButton;
    private System.Windows.Forms.ToolStripSeparator ToolStripMenuItemSvg2;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgUp;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDown;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonAddMultiple;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonTop;
    private BOSCommon.Config.Controls.ToolStripButtonSvg toolStripButtonBottom;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg toolStripMenuItemSvgTop;
    private BOSCommon.Config.Controls.ToolStripMenuItemSvg toolStripMenuItemSvgBottom;

    private BOSCommon.Node.Common.NodeHost mHost;

    public RenriLia.Tasks.Common.Scene.SceneValue SelectedObject
    {
      get
      {
        if(dgvObjects.SelectedRows.Count > 0) return (dgvObjects.SelectedRows[dgvObjects.SelectedRows.Count - 1].Tag) as RenriLia.Tasks.Common.Scene.SceneValue;
        return null;
      }
    }

    public List<RenriLia.Tasks.Common.Scene.SceneValue> SelectedObjects
    {
      get
      {
        return dgvObjects.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningRow).Reverse().Select((DataGridViewRow row) => (RenriLia.Tasks.Common.Scene.SceneValue)(row.Tag)).Distinct().ToList() ;
      }
    }
    public int[] SelectedList
    {
      get
      {
        return (from x in SelectedObjects.ToList() select mSettings.Values.IndexOf(x)).OrderBy(x => x).Select(x => x).ToArray();
      }
    }

    public int SelectedIndex
    {
      get
      {
        if(dgvObjects.SelectedRows.Count > 0)
        {
          return dgvObjects.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index);
        }
        return -1;
      }
    }

    public override void OnAfterNodeEdited()
    {

      Host.CallFunction("SetSettings2", new object[] { mSettings });
    }

    public override bool Docked => true;

    public SceneListControl()
    {
      InitializeComponent();
    }

    public override void LoadControl(BOSCommon.Interfaces.IConfig configuration, BOSCommon.Node.Common.NodeHost selectedObject, BOSCommon.Node.Attributes.NodeSettingData value)
    {
      base.LoadControl(configuration, selectedObject, value);
      mHost = selectedObject;
      this.Enabled = true;
      RefreshList();
      dgvObjects.ClearSelection();
    }
    public void RefreshList()
    {
      mSettings = ((RenriLia.Tasks.Common.Scene.SceneParameters)mHost.GetSetting("Settings"));
      dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
      dgvObjects.Rows.Clear();
      foreach(RenriLia.Tasks.Common.Scene.SceneValue r in mSettings.Values)
      {
        try
        {
          AddRows(r);
        }
        catch(Exception)
        {
        }
      }
      EnableButtonsAndContextMenuStripItems();
      dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
      dgvObjects.ClearSelection();
    }

    private void AddRows(RenriLia.Tasks.Common.Scene.SceneValue vd)
    {
      DataGridViewRow row = new DataGridViewRow() { Tag = vd };
      DataGridViewCheckBoxCell cbCell = new DataGridViewCheckBoxCell() { Value = vd.Enabled };
      row.Cells.Add(cbCell);
      DataGridViewImageCell imcell = new DataGridViewImageCell();
      String image = vd.GetImage();
      if(!String.IsNullOrEmpty(image))
      {
        BOSCommon.Node.Common.NodeHost f = Host.MainNode.GetNode(image);
        if(f != null && f != Host.MainNode)
        {
          System.Drawing.Image ic = (System.Drawing.Image)f.GetIcon(20);
          imcell.Value = ic;
        }
      }
      else
      {
        imcell.Value = new System.Drawing.Bitmap(1, 1);
      }
      row.Cells.Add(imcell);
      DataGridViewTextBoxCell dgviodn = new DataGridViewTextBoxCell() { Value = vd.DisplayName + " (" + (vd.Reference)?.ToString() + ")" };
      row.Cells.Add(dgviodn);
      DataGridViewTextBoxCell dataGridViewComboBoxCellUsers = new DataGridViewTextBoxCell();
      if(vd.ValueTemplate != null)
      {
        dataGridViewComboBoxCellUsers.Value = vd.ValueTemplate;
      }
      row.Cells.Add(dataGridViewComboBoxCellUsers);

      DataGridViewTextBoxCell unitCell = new DataGridViewTextBoxCell() { Value = (String.IsNullOrEmpty((vd.Unit)) == false) ? vd.Unit : "" };
      row.Cells.Add(unitCell);
      unitCell.ReadOnly = true;

      BOSCommon.Config.Helpers.GenericCell dataGridViewComboBoxCell = new BOSCommon.Config.Helpers.GenericCell() { Value = vd.Value };
      row.Cells.Add(dataGridViewComboBoxCell);
      dgvObjects.Rows.Add(row);
      if(vd.Reference.Error)
      {
        row.DefaultCellStyle.BackColor = Color.LightCoral;
      }
    }

    private void EnableButtonsAndContextMenuStripItems()
    {
      bool v = toolStripButtonDelete.Enabled = toolStripButtonCut.Enabled = SelectedObjects.Count != 0;
      toolStripButtonCopy.Enabled = v;
      ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCut.Enabled = v = SelectedObjects.Count != 0;

      toolStripButtonEdit.Enabled = ToolStripMenuItemSvgEdit.Enabled = SelectedObjects.Count > 0;
      System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
      if(iData != null && iData.GetDataPresent("SceneTaskList"))
      {
        toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = v = true;
      }
      else
      {
        toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = v = false;
      }
    }

    private void AddCommands(List<RenriLia.Tasks.Common.Scene.SceneValue> commands)
    {
      int pos = 1;
      foreach(RenriLia.Tasks.Common.Scene.SceneValue sod in commands)
      {
        if(CheckIfCanBeAdded(sod, null))
        {
          if(dgvObjects.SelectedRows.Count > 0)
          {
            mSettings.Values.Insert(SelectedIndex + pos++, sod);
          }
          else
          {
            mSettings.Values.Add(sod);
          }
        }
      }
      OnAfterNodeEdited();
      RefreshList();
      SelectItems(commands);
    }
    private void AddCommand(RenriLia.Tasks.Common.Scene.SceneValue command)
    {
      if(CheckIfCanBeAdded(command, null))
      {
        if(dgvObjects.SelectedRows.Count > 0)
        {
          mSettings.Values.Insert(SelectedIndex + 1, command);
        }
        else
        {
          mSettings.Values.Add(command);
        }
        OnAfterNodeEdited();
        RefreshList();
        SelectItem(command);
      }
    }

    private bool CheckIfCanBeAdded(RenriLia.Tasks.Common.Scene.SceneValue command, RenriLia.Tasks.Common.Scene.SceneValue editedCommand)
    {
      foreach(RenriLia.Tasks.Common.Scene.SceneValue sod in mSettings.Values)
      {
        if(editedCommand == null || editedCommand.Equals(sod) == false)
        {
          if(sod.Reference.ObjectName == command.Reference.ObjectName && sod.Reference.PropertyName == command.Reference.PropertyName)
          {
            System.Windows.Forms.MessageBox.Show(this, "Property " + sod.Reference.ObjectName + "." + sod.Reference.PropertyName + " already exists.", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return false;
          }
        }
      }
      return true;
    }
    #region Event   

    private void OnAdd(object sender, EventArgs e)
    {
      SceneAddForm sca = new SceneAddForm();
      RenriLia.Tasks.Common.Scene.SceneValue sod = new RenriLia.Tasks.Common.Scene.SceneValue();
      sod.Init(mHost, null);
      sca.Edit(sod, this.Config, Host.MainNode);
      sca.ShowDialog(this.ParentForm);
      if(sca.DialogResult == System.Windows.Forms.DialogResult.OK)
      {
        OnBeforeNodeEdited();
        AddCommand(sod);
      }
    }

    private void OnEdit(object sender, EventArgs e)
    {
      SceneAddForm sca = new SceneAddForm();
      RenriLia.Tasks.Common.Scene.SceneValue sod = SelectedObject;
      sca.Edit(sod, this.Config, Host.MainNode);
      sca.ShowDialog(this.ParentForm);
      if(sca.DialogResult == System.Windows.Forms.DialogResult.OK)
      {
        OnBeforeNodeEdited();
        OnAfterNodeEdited();
        RefreshList();
        SelectItem(sod);
      }
    }

    private void OnDelete(object sender, EventArgs e)
    {
      if(SelectedObjects.Count > 0)
      {
        OnBeforeNodeEdited();
        foreach(RenriLia.Tasks.Common.Scene.SceneValue so in SelectedObjects)
        {
          mSettings.Values.Remove(so);
        }
        int ind = SelectedIndex - SelectedObjects.Count + 1;
        OnAfterNodeEdited();
        RefreshList();
        if(dgvObjects.Rows.Count > 0)
        {
          if(ind >= 0 && dgvObjects.Rows.Count > ind)
          {
            dgvObjects.Rows[ind].Selected = true;
          }
          else
          {
            dgvObjects.Rows[dgvObjects.Rows.Count - 1].Selected = true;
          }
        }
      }
    }

    private void OnCopy(object sender, EventArgs e)
    {
      try
      {
        System.Windows.Forms.IDataObject iData = new System.Windows.Forms.DataObject();
        List<RenriLia.Tasks.Common.Scene.SceneValue> stuff = new List<RenriLia.Tasks.Common.Scene.SceneValue>();
        foreach(RenriLia.Tasks.Common.Scene.SceneValue so in SelectedObjects)
        {
          RenriLia.Tasks.Common.Scene.SceneValue d = (RenriLia.Tasks.Common.Scene.SceneValue)so.Clone();
          stuff.Add(d);
        }
        iData.SetData("SceneTaskList", false, stuff);
        System.Windows.Forms.Clipboard.SetDataObject(iData);
        EnableButtonsAndContextMenuStripItems();
      }
      catch(Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
    }

    private void OnPaste(object sender, EventArgs e)
    {

      try
      {
        System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
        if(iData != null && iData.GetDataPresent("SceneTaskList"))
        {
          List<RenriLia.Tasks.Common.Scene.SceneValue> stuff = (List<RenriLia.Tasks.Common.Scene.SceneValue>)iData.GetData("SceneTaskList");
          OnBeforeNodeEdited();
          AddCommands(stuff);
        }
      }
      catch(Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
    }

    private void OnCut(object sender, EventArgs e)
    {
      OnCopy(sender, e);
      OnDelete(sender, e);
    }
    #endregion



    private void OnDragOver(object sender, System.Windows.Forms.DragEventArgs e)
    {
      e.Effect = System.Windows.Forms.DragDropEffects.Copy;

    }

    private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false) == true)
      {
        BOSCommon.Node.Common.NodeHost toAdd = (BOSCommon.Node.Common.NodeHost)((System.Windows.Forms.TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode")).Tag;
        SceneAddForm sca = new SceneAddForm();
        RenriLia.Tasks.Common.Scene.SceneValue sod = new RenriLia.Tasks.Common.Scene.SceneValue() { Reference = new BOSCommon.References.ValueReference() { ObjectName = toAdd.Path } };
        sca.Edit(sod, this.Config, toAdd);
        sca.ShowDialog(this.ParentForm);
        if(sca.DialogResult == System.Windows.Forms.DialogResult.OK)
        {
          OnBeforeNodeEdited();
          AddCommand(sod);
        }
      }
    }

    private void dgvObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if(e.RowIndex == -1) return;
      DataGridViewRow row = dgvObjects.Rows[e.RowIndex];
      if(e.ColumnIndex == dgvObjects.Columns.IndexOf(this.Selected))
      {
        OnBeforeNodeEdited();
        ((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag).Enabled = (bool)dgvObjects[e.ColumnIndex, e.RowIndex].Value;
        OnAfterNodeEdited();
      }
      else if(e.ColumnIndex == dgvObjects.Columns.IndexOf(this.Value))
      {
        OnBeforeNodeEdited();
        ((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag).Value = (object)dgvObjects[e.ColumnIndex, e.RowIndex].Value;
        OnAfterNodeEdited();
      }
    }

    private void dgvObjects_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      SetEditShortcuts(false);
    }

    private void dgvObjects_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      SetEditShortcuts(true);
    }

    private void SetEditShortcuts(bool on)
    {
      ToolStripMenuItemSvgDelete.ShortcutKeys = on ? Keys.Delete : Keys.None;
      ToolStripMenuItemSvgCopy.ShortcutKeys = on ? (Keys.Control | Keys.C) : Keys.None;
      ToolStripMenuItemSvgPaste.ShortcutKeys = on ? (Keys.Control | Keys.V) : Keys.None;
      ToolStripMenuItemSvgCut.ShortcutKeys = on ? (Keys.Control | Keys.X) : Keys.None;
    }

    private void dgvObjects_SelectionChanged(object sender, EventArgs e)
    {

      EnableButtonsAndContextMenuStripItems();

    }

    private void dgvObjects_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || SelectedObject == null)
        return;
      OnEdit(null, null);
    }

    private void contextMenuStripRightClick_Opening(object sender, CancelEventArgs e)
    {
      e.Cancel = false;
      int pos = 0;
      Type t = null;
      foreach(DataGridViewRow row in dgvObjects.SelectedRows)
      {
        RenriLia.Tasks.Common.Scene.SceneValue so = (RenriLia.Tasks.Common.Scene.SceneValue)row.Tag;
        if(t == null) t = so.Value.GetType();
        if(t == so.Value.GetType()) pos++;
      }
      setValueToolStripMenuItemSvg.Enabled = pos == dgvObjects.SelectedRows.Count;
    }

    private void enableToolStripMenuItemSvg_Click(object sender, EventArgs e)
    {
      dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
      OnBeforeNodeEdited();
      foreach(DataGridViewRow row in dgvObjects.SelectedRows)
      {
        row.Cells[dgvObjects.Columns.IndexOf(this.Selected)].Value = true;
        ((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag).Enabled = true;
      }
      OnAfterNodeEdited();
      dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
    }

    private void disableToolStripMenuItemSvg_Click(object sender, EventArgs e)
    {
      dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
      OnBeforeNodeEdited();
      foreach(DataGridViewRow row in dgvObjects.SelectedRows)
      {
        row.Cells[dgvObjects.Columns.IndexOf(this.Selected)].Value = false;
        ((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag).Enabled = false;
      }
      OnAfterNodeEdited();
      dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
    }

    private void setValueToolStripMenuItemSvg_Click(object sender, EventArgs e)
    {
      if(dgvObjects.SelectedRows.Count == 0) return;
      dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
      BOSCommon.Config.Forms.SetValueForm svf = new BOSCommon.Config.Forms.SetValueForm();
      RenriLia.Tasks.Common.Scene.SceneValue so = (RenriLia.Tasks.Common.Scene.SceneValue)dgvObjects.SelectedRows[0].Tag;
      svf.ShowValue(so.Value);
      svf.ShowDialog();
      if(svf.DialogResult == System.Windows.Forms.DialogResult.OK)
      {
        OnBeforeNodeEdited();
        foreach(DataGridViewRow row in dgvObjects.SelectedRows)
        {
          row.Cells[dgvObjects.Columns.IndexOf(this.Value)].Value = svf.Value;
          ((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag).Value = svf.Value;
        }
        OnAfterNodeEdited();
      }
      dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
    }

    private void toolStripButtonUp_Click(object sender, EventArgs e)
    {
      if(SelectedList.Length < 1) return;
      List<RenriLia.Tasks.Common.Scene.SceneValue> items = (from x in SelectedObjects.ToList() select x).ToList();
      OnBeforeNodeEdited();
      foreach(var p in SelectedList)
      {
        if(p <= 0) break;
        var item = mSettings.Values[p];
        mSettings.Values.RemoveAt(p);
        mSettings.Values.Insert(p - 1, item);
      }
      OnAfterNodeEdited();
      RefreshList();
      SelectItems(items);
    }

    private void toolStripButtonDown_Click(object sender, EventArgs e)
    {
      if(SelectedList.Length < 1) return;
      List<RenriLia.Tasks.Common.Scene.SceneValue> items = (from x in SelectedObjects.ToList() select x).ToList();
      OnBeforeNodeEdited();
      foreach(var p in SelectedList.Reverse())
      {
        if(p < mSettings.Values.Count - 1)
        {
          var item = mSettings.Values[p];
          mSettings.Values.RemoveAt(p);
          mSettings.Values.Insert(p + 1, item);
        }
        else return;
      }
      OnAfterNodeEdited();
      RefreshList();
      SelectItems(items);
    }

    private void SelectItem(RenriLia.Tasks.Common.Scene.SceneValue item)
    {
      foreach(DataGridViewRow row in dgvObjects.Rows)
      {
        row.Selected = object.Equals((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag, item);
      }
    }

    private void SelectItems(List<RenriLia.Tasks.Common.Scene.SceneValue> items)
    {
      foreach(DataGridViewRow row in dgvObjects.Rows)
      {
        row.Selected = items.Contains(((RenriLia.Tasks.Common.Scene.SceneValue)row.Tag));
      }
    }

    private void toolStripButtonAddMultiple_Click(object sender, EventArgs e)
    {
      SceneMultipleAddForm sca = new SceneMultipleAddForm();
      sca.ShowData(this.Config, mHost.MainNode);
      sca.ShowDialog(this.ParentForm);
      if(sca.DialogResult == System.Windows.Forms.DialogResult.OK)
      {
        OnBeforeNodeEdited();
        AddCommands(sca.SelectedValues);
      }
    }

    private void toolStripButtonTop_Click(object sender, EventArgs e)
    {
      if(SelectedList.Length < 1) return;
      List<RenriLia.Tasks.Common.Scene.SceneValue> items = (from x in SelectedObjects.ToList() select x).ToList();
      int pos = 0;
      OnBeforeNodeEdited();
      foreach(var p in SelectedList)
      {
        if(p <= 0) break;
        var item = mSettings.Values[p];
        mSettings.Values.RemoveAt(p);
        mSettings.Values.Insert(pos++, item);
      }
      OnAfterNodeEdited();
      RefreshList();
      SelectItems(items);
    }

    private void toolStripButtonBottom_Click(object sender, EventArgs e)
    {
      if(SelectedList.Length < 1) return;
      List<RenriLia.Tasks.Common.Scene.SceneValue> items = (from x in SelectedObjects.ToList() select x).ToList();
      int pos = mSettings.Values.Count - 1;
      OnBeforeNodeEdited();
      foreach(var p in SelectedList.Reverse())
      {
        if(p < mSettings.Values.Count - 1)
        {
          var item = mSettings.Values[p];
          mSettings.Values.RemoveAt(p);
          mSettings.Values.Insert(pos--, item);
        }
        else return;
      }
      OnAfterNodeEdited();
      RefreshList();
      SelectItems(items);
    }
  }
}
