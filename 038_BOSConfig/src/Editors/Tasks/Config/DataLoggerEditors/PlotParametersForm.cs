/*
 * Lets the user choose which logger nodes a chart control plots and set each one's plot
 * parameters. ShowCMObjectReferences has to be called first: it keeps the caller's list and puts a
 * copy in References, so Add, Edit and Delete change only the copy. PickReference opens
 * AddDataLoggerReference for the control's type and returns a reference or null. The selected
 * entry's ExtendedParameters are wrapped in a grid adapter for editing, and only the OK handler
 * copies References back into the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using TelvaZo.Common;
using TelvaZo.References;

namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    /// <summary>
    /// The loggers a chart control (a MultipleObjectControl such as 008's DataLogger) shows: they are
    /// added and changed through AddDataLoggerReference, and each one's plot parameters (its
    /// ExtendedParameters) are set in the grid. The list is worked on as References; OK writes it into
    /// the list that was shown, Cancel leaves that list as it was.
    /// </summary>
    public class PlotParametersForm : Form
    {
        /// <summary>
        /// Replaced by ShowCMObjectReferences with a new list that holds the same reference objects
        /// as the caller's list.
        /// </summary>
        public List<ThemeObjectReference> References = new List<ThemeObjectReference>();

        private IConfig mConfig;
        /// <summary>
        /// The caller's list, refilled on OK. When it is null, OK writes nothing back.
        /// </summary>
        private List<ThemeObjectReference> mShownReferences;
        private MultipleObjectControl mControl;

        private ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAdd;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private ListBox listBoxReferences;
        private PropertyGrid propertyGrid;

        public PlotParametersForm()
        {
            InitializeComponent();
            DialogButtons.Add(this).Click += buttonOK_Click;
        }

        public void ShowCMObjectReferences(IConfig config, List<ThemeObjectReference> references, MultipleObjectControl control)
        {
            mConfig = config;
            mShownReferences = references;
            mControl = control;
            // A null list is shown as an empty one.
            References = new List<ThemeObjectReference>(references ?? new List<ThemeObjectReference>());
            RefreshList(null);
        }

        private void RefreshList(ThemeObjectReference selected)
        {
            // A List<T> raises no change notifications, so the list is bound again.
            listBoxReferences.DataSource = null;
            listBoxReferences.BindingContext = new BindingContext();
            listBoxReferences.DataSource = References;
            listBoxReferences.SelectedItem = selected;
            // Binding a list box selects its first item, so when no item is to be selected the
            // selection is cleared explicitly.
            if (selected == null)
            {
                listBoxReferences.ClearSelected();
            }

            EnableButtons();
        }

        private void EnableButtons()
        {
            toolStripButtonEdit.Enabled = toolStripButtonDelete.Enabled = listBoxReferences.SelectedItem != null;
        }

        /// <summary>
        /// The tree offers the nodes that show in the control's type; the picked node's path is the
        /// reference's ObjectName (the server resolves it when the control is stored).
        /// </summary>
        private ThemeObjectReference PickReference(ThemeObjectReference edited)
        {
            var form = new AddDataLoggerReference(mConfig);
            if (edited == null)
            {
                // AddRefernce starts a new reference; EditReference loads the given one. Both are
                // given the control's runtime type.
                form.AddRefernce(mConfig, mControl.GetType());
            }
            else
            {
                form.EditReference(mConfig, edited, mControl.GetType());
            }

            // A cancelled dialog, or a reference with no chosen host, returns null, and the
            // callers then leave the list unchanged.
            if (form.ShowDialog(this) != DialogResult.OK || form.Reference?.ReferencedHost == null)
            {
                return null;
            }

            ThemeObjectReference reference = form.Reference;
            reference.ObjectName = reference.ReferencedHost.Path;
            return reference;
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            ThemeObjectReference reference = PickReference(null);
            if (reference != null)
            {
                References.Add(reference);
                RefreshList(reference);
            }
        }

        private void toolStripButtonEdit_Click(object sender, EventArgs e)
        {
            if (!(listBoxReferences.SelectedItem is ThemeObjectReference selected))
            {
                return;
            }

            // The index is read before the dialog opens, so the picked reference goes back into
            // the same position.
            int index = References.IndexOf(selected);
            ThemeObjectReference reference = PickReference(selected);
            if (reference != null)
            {
                References[index] = reference;
                RefreshList(reference);
            }
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            if (listBoxReferences.SelectedItem is ThemeObjectReference selected)
            {
                // Remove deletes the first entry equal to the selection. The selection is then
                // cleared, which empties the grid and disables Edit and Delete.
                References.Remove(selected);
                RefreshList(null);
            }
        }

        private void listBoxReferences_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected, or no parameters, the grid is emptied. mControl?.Host passes
            // null when no control was given.
            object parameters = (listBoxReferences.SelectedItem as ThemeObjectReference)?.ExtendedParameters;
            propertyGrid.SelectedObject = parameters == null ? null : new GenericSettingsInfoGridAdapter(parameters, mControl?.Host);
            EnableButtons();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Clear then AddRange refills the caller's own list object, so whoever holds that list
            // sees the new entries.
            if (mShownReferences != null)
            {
                mShownReferences.Clear();
                mShownReferences.AddRange(References);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The grid, the list and then the toolbar are added, so docking puts the toolbar at the
        /// top, the list under it and the grid in the rest of the form. A double-click on the list
        /// reuses the Edit handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.toolStripButtonAdd = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            this.listBoxReferences = new ListBox();
            this.propertyGrid = new PropertyGrid();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = DockStyle.Top;
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripButtonAdd, this.toolStripButtonEdit, this.toolStripButtonDelete });
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.TabIndex = 0;
            // 
            // toolStripButtonAdd
            // 
            this.toolStripButtonAdd.ImageSvg = "Add";
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.Text = "Add";
            this.toolStripButtonAdd.Click += new EventHandler(this.toolStripButtonAdd_Click);
            // 
            // toolStripButtonEdit
            // 
            this.toolStripButtonEdit.ImageSvg = "Edit";
            this.toolStripButtonEdit.Name = "toolStripButtonEdit";
            this.toolStripButtonEdit.Text = "Edit";
            this.toolStripButtonEdit.Click += new EventHandler(this.toolStripButtonEdit_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new EventHandler(this.toolStripButtonDelete_Click);
            // 
            // listBoxReferences
            // 
            this.listBoxReferences.Dock = DockStyle.Top;
            this.listBoxReferences.Name = "listBoxReferences";
            this.listBoxReferences.Size = new Size(377, 110);
            this.listBoxReferences.TabIndex = 1;
            this.listBoxReferences.SelectedIndexChanged += new EventHandler(this.listBoxReferences_SelectedIndexChanged);
            this.listBoxReferences.DoubleClick += new EventHandler(this.toolStripButtonEdit_Click);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.HelpVisible = false;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = PropertySort.NoSort;
            this.propertyGrid.TabIndex = 2;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // PlotParametersForm
            // 
            this.ClientSize = new Size(397, 438);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.listBoxReferences);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "PlotParametersForm";
            this.Padding = new Padding(10);
            this.ShowInTaskbar = false;
            this.Text = "Data Loggers";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
