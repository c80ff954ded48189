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
        private Panel panel1;
        private Button buttonOK;
        private Button buttonCancel;

        public ModeTextClassEditor(List<ModeTextClass> modeTextArray)
        {
            InitializeComponent();

            listBoxValues.DataSource = modeTextArray;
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
            this.panel1 = new Panel();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.panel1.SuspendLayout();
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
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Dock = DockStyle.Bottom;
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
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(296, 16);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(81, 34);
            this.buttonOK.Text = "OK";
            // 
            // ModeTextClassEditor
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(397, 438);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listBoxValues);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ModeTextClassEditor";
            this.Padding = new Padding(10);
            this.Text = "Status Values";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
