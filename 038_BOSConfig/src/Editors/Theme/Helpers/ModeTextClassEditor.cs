using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelvaZo;

namespace BOSConfig.Editors.Theme.Helpers
{
    /// <summary>
    /// Edits the display of a Mode control's states in place: the states themselves follow the
    /// controlled enum (their value and text are read-only), so the list is only browsed and each
    /// state's icon, image and colours are set in the grid.
    /// </summary>
    public class ModeTextClassEditor : Form
    {
        public NodeHost Host;

        private ListBox listBoxValues;
        private PropertyGrid propertyGrid;

        public ModeTextClassEditor(List<ModeTextClass> modeTextArray)
        {
            InitializeComponent();
            DialogButtons.Add(this);

            listBoxValues.DataSource = modeTextArray;
            // The states are edited in place; a cancel puts clones of them as they were back into the same list,
            // which the type editor hands back to the grid (as ValueTextClassEditor does).
            List<ModeTextClass> previous = modeTextArray.ConvertAll(m => (ModeTextClass)m.Clone());
            FormClosed += (s, e) => { if (DialogResult != DialogResult.OK) { modeTextArray.Clear(); modeTextArray.AddRange(previous); } };
        }

        private void listBoxValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            propertyGrid.SelectedObject = listBoxValues.SelectedItem == null
                ? null
                : new GenericSettingsInfoGridAdapter(listBoxValues.SelectedItem, Host);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.listBoxValues = new ListBox();
            this.propertyGrid = new PropertyGrid();
            this.SuspendLayout();
            // 
            // listBoxValues
            // 
            this.listBoxValues.Dock = DockStyle.Top;
            this.listBoxValues.Name = "listBoxValues";
            this.listBoxValues.Size = new Size(377, 95);
            this.listBoxValues.TabIndex = 0;
            this.listBoxValues.SelectedIndexChanged += new EventHandler(this.listBoxValues_SelectedIndexChanged);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.HelpVisible = false;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = PropertySort.NoSort;
            this.propertyGrid.TabIndex = 1;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // ModeTextClassEditor
            // 
            this.ClientSize = new Size(397, 438);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.listBoxValues);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ModeTextClassEditor";
            this.Padding = new Padding(10);
            this.Text = "Status Values";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
