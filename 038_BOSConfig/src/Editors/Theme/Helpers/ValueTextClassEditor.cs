/*
 * Lets the user edit a list of ValueTextClass entries in place. The list box is bound to the
 * caller's list, and a property grid shows a GenericSettingsInfoGridAdapter for the selected
 * entry. Add, Delete and adapter updates all change that same list, then rebind the list box
 * through UpdateListBox, which keeps the list sorted. Cancel, or Escape, refills the list from
 * clones taken in the constructor, while OK leaves the edits as they are. Host is passed to each
 * entry's Init and to each adapter.
 */
using UICommon.Controls;
using UICommon.Editors;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelvaZo.Helpers;

namespace BOSConfig.Editors.Theme.Helpers
{
    /// <summary>
    /// Edits the caller's list in place. The snapshot taken in the constructor is what Cancel puts
    /// back.
    /// </summary>
    public class ValueTextClassEditor : Form
    {
		/// <summary>
		/// Because this is a public field, it can only be assigned after the constructor has run.
		/// </summary>
		public NodeHost Host;
		/// <summary>
		/// This is the caller's own list object; every handler edits it in place and never replaces
		/// it.
		/// </summary>
		private readonly List<ValueTextClass> mValueTextArray;
        readonly List<ValueTextClass> mPreviousValueTextArray;
		/// <summary>
		/// The adapter currently shown in the grid for the selected entry; a new one replaces it on
		/// every selection change.
		/// </summary>
		GenericSettingsInfoGridAdapter mGenericSettingIGA;

		private IContainer components = null;
		private ToolStrip toolStripButtons;
		private ToolStripButtonSvg toolStripButtonAdd;
		private ToolStripButtonSvg toolStripButtonDelete;
		private ListBox listBoxValues;
		private Panel panel1;
		private Button buttonOK;
		private ContextMenuStrip contextMenuStripRightClick;
		private ToolStripMenuItemSvg addToolStripMenuItemSvg;
		private ToolStripMenuItemSvg deleteToolStripMenuItemSvg;
		private Button buttonCancel;
		public PropertyGrid propertyGrid;
		private Label label1;

		public ValueTextClassEditor(List<ValueTextClass> valueTextArray)
        {
            InitializeComponent();

            mValueTextArray = valueTextArray;
            listBoxValues.DataSource = mValueTextArray;

            foreach (ValueTextClass item in valueTextArray)
            {
				item.Init(Host, null);
			}

			// Each item is cloned, so later edits to the live items do not reach the snapshot.
			mPreviousValueTextArray = new List<ValueTextClass>(mValueTextArray.Count);
            foreach (ValueTextClass item in mValueTextArray)
            {
                mPreviousValueTextArray.Add((ValueTextClass)item.Clone());
            }

            EnableToolStripButtons();
        }

        #region Control Event Handlers

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            ValueTextClass newValueText = new ValueTextClass();

			// find highest value
			double highest = -1;
			foreach (ValueTextClass item in mValueTextArray)
			{
				if (item.Value > highest)
					highest = item.Value;
			}

			// let's take the highest plus 1
			newValueText.Value = highest + 1;

			newValueText.Init(Host, null);
			mValueTextArray.Add(newValueText);
            UpdateListBox();

			// select also the new item
			listBoxValues.SelectedIndex = -1;
			listBoxValues.SelectedItem = newValueText;
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            if (listBoxValues.SelectedItems.Count > 0)
            {
                foreach (ValueTextClass item in listBoxValues.SelectedItems)
                {
                    mValueTextArray.Remove(item);
                }
            }

            UpdateListBox();
        }

        private void UpdateListBox()
        {
            // The list stays sorted by ValueTextClass's own ordering. Setting the data source to
            // null and back makes the list box reread the changed list.
            mValueTextArray.Sort();
            listBoxValues.DataSource = null;
            // A new BindingContext drops the currency manager kept for the previous binding of
            // this list.
            listBoxValues.BindingContext = new BindingContext();
            listBoxValues.DataSource = mValueTextArray;

            EnableToolStripButtons();
        }

		#endregion
		#region Dialog Control Event Handlers

		/// <summary>
		/// Escape also runs this because the button is the form's CancelButton, and its
		/// DialogResult closes the form afterwards.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Refills the same list object instead of replacing it, because the caller holds this
            // reference. Cloning again means the snapshot itself is never handed out.
            mValueTextArray.Clear();
            foreach (ValueTextClass item in mPreviousValueTextArray)
            {
                mValueTextArray.Add((ValueTextClass)item.Clone());
            }
            mValueTextArray.Sort();
        }

        #endregion

        private void EnableToolStripButtons()
        {
            // Add stays enabled at all times; only Delete depends on there being a selection.
            bool somethingIsSelected = listBoxValues.SelectedItems.Count > 0;

            toolStripButtonDelete.Enabled =
            deleteToolStripMenuItemSvg.Enabled =
                somethingIsSelected;
        }

		private void listBoxValues_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableToolStripButtons();

			if (mGenericSettingIGA != null)
			{
				mGenericSettingIGA.Refresh -= GenericSettingIGA_Refresh;
			}

			// With several items selected, SelectedItem is the first of them, so the grid edits
			// only that one.
			if (listBoxValues.SelectedItem != null)
			{
				mGenericSettingIGA = new GenericSettingsInfoGridAdapter(
					(ValueTextClass)listBoxValues.SelectedItem,
					Host);
				mGenericSettingIGA.Update += GenericSettingIGA_Refresh;
				propertyGrid.SelectedObject = mGenericSettingIGA;
			}
		}

		private void GenericSettingIGA_Refresh()
		{
			// Every entry, not only the edited one, is initialized again with Host before the list
			// is re-sorted.
			foreach (ValueTextClass item in mValueTextArray)
			{
				item.Init(Host, null);
			}

			// Rebinding can move the item and drop the selection. Setting null and then the same
			// object raises the selection change again, so the grid gets a new adapter for it.
			object selected = listBoxValues.SelectedItem;
			this.UpdateListBox();
			listBoxValues.SelectedItem = null;
			listBoxValues.SelectedItem = selected;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Docking runs from the last-added control back to the first, so the toolbar takes the top
		/// edge ahead of the list box and label, panel1 takes the bottom, and the property grid,
		/// added first, fills what is left.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolStripButtons = new ToolStrip();
			this.toolStripButtonAdd = new ToolStripButtonSvg();
			this.toolStripButtonDelete = new ToolStripButtonSvg();
			this.listBoxValues = new ListBox();
			this.contextMenuStripRightClick = new ContextMenuStrip();
			this.addToolStripMenuItemSvg = new ToolStripMenuItemSvg();
			this.deleteToolStripMenuItemSvg = new ToolStripMenuItemSvg();
			this.panel1 = new Panel();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.propertyGrid = new PropertyGrid();
			this.label1 = new Label();
			this.toolStripButtons.SuspendLayout();
			this.contextMenuStripRightClick.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripButtons
			// 
			this.toolStripButtons.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStripButtons.Items.AddRange(new ToolStripItem[] {
				this.toolStripButtonAdd,
				this.toolStripButtonDelete});
			this.toolStripButtons.Location = new Point(10, 10);
			this.toolStripButtons.Name = "toolStripButtons";
			this.toolStripButtons.RenderMode = ToolStripRenderMode.System;
			this.toolStripButtons.Size = new Size(377, 25);
			this.toolStripButtons.TabIndex = 0;
			this.toolStripButtons.Text = "toolStrip1";
			// 
			// toolStripButtonAdd
			// 
			this.toolStripButtonAdd.ImageSvg = "Add";
			this.toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
			this.toolStripButtonAdd.Name = "toolStripButtonAdd";
			this.toolStripButtonAdd.Size = new Size(49, 22);
			this.toolStripButtonAdd.Text = "Add";
			this.toolStripButtonAdd.Click += new EventHandler(this.toolStripButtonAdd_Click);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.ImageSvg = "Delete";
			this.toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Size = new Size(60, 22);
			this.toolStripButtonDelete.Text = "Delete";
			this.toolStripButtonDelete.Click += new EventHandler(this.toolStripButtonDelete_Click);
			// 
			// listBoxValues
			// 
			this.listBoxValues.ContextMenuStrip = this.contextMenuStripRightClick;
			this.listBoxValues.Dock = DockStyle.Top;
			this.listBoxValues.FormattingEnabled = true;
			this.listBoxValues.Location = new Point(10, 35);
			this.listBoxValues.Name = "listBoxValues";
			this.listBoxValues.SelectionMode = SelectionMode.MultiExtended;
			this.listBoxValues.Size = new Size(377, 95);
			this.listBoxValues.TabIndex = 1;
			this.listBoxValues.SelectedIndexChanged += new EventHandler(this.listBoxValues_SelectedIndexChanged);
			// 
			// contextMenuStripRightClick
			// 
			this.contextMenuStripRightClick.Items.AddRange(new ToolStripItem[] {
				this.addToolStripMenuItemSvg,
				this.deleteToolStripMenuItemSvg});
			this.contextMenuStripRightClick.Name = "contextMenuStripRightClick";
			this.contextMenuStripRightClick.Size = new Size(139, 48);
			// 
			// addToolStripMenuItemSvg
			// 
			this.addToolStripMenuItemSvg.ImageSvg = null;
			this.addToolStripMenuItemSvg.Name = "addToolStripMenuItemSvg";
			this.addToolStripMenuItemSvg.ShortcutKeys = Keys.Control | Keys.A;
			this.addToolStripMenuItemSvg.Size = new Size(138, 22);
			this.addToolStripMenuItemSvg.Text = "Add";
			this.addToolStripMenuItemSvg.Click += new EventHandler(this.toolStripButtonAdd_Click);
			// 
			// deleteToolStripMenuItemSvg
			// 
			this.deleteToolStripMenuItemSvg.ImageSvg = null;
			this.deleteToolStripMenuItemSvg.Name = "deleteToolStripMenuItemSvg";
			this.deleteToolStripMenuItemSvg.ShortcutKeys = Keys.Delete;
			this.deleteToolStripMenuItemSvg.Size = new Size(138, 22);
			this.deleteToolStripMenuItemSvg.Text = "Delete";
			this.deleteToolStripMenuItemSvg.Click += new EventHandler(this.toolStripButtonDelete_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonCancel);
			this.panel1.Controls.Add(this.buttonOK);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(10, 378);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(377, 50);
			this.panel1.TabIndex = 2;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(209, 16);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(81, 34);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(296, 16);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(81, 34);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// propertyGrid
			// 
			this.propertyGrid.CategoryForeColor = SystemColors.InactiveCaptionText;
			this.propertyGrid.Dock = DockStyle.Fill;
			this.propertyGrid.HelpVisible = false;
			this.propertyGrid.Location = new Point(10, 143);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = PropertySort.NoSort;
			this.propertyGrid.Size = new Size(377, 235);
			this.propertyGrid.TabIndex = 52;
			this.propertyGrid.ToolbarVisible = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Dock = DockStyle.Top;
			this.label1.Location = new Point(10, 130);
			this.label1.Name = "label1";
			this.label1.Size = new Size(45, 13);
			this.label1.TabIndex = 53;
			this.label1.Text = "Settings";
			// 
			// ValueTextClassEditor
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(397, 438);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.listBoxValues);
			this.Controls.Add(this.toolStripButtons);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "ValueTextClassEditor";
			this.Padding = new Padding(10);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Status Values";
			this.toolStripButtons.ResumeLayout(false);
			this.toolStripButtons.PerformLayout();
			this.contextMenuStripRightClick.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
