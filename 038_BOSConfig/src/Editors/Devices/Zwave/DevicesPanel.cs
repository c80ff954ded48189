/*
 * Lists the nodes reported by a NodeHost in a read-only grid and sends toolbar and menu commands
 * back to that host as named function calls. LoadControl must run first: it stores Host, shows the
 * current procedure, fills the grid through GetAllData and registers the panel so that
 * PropertyChanged receives later updates. _nodes is the grid's data source: a discovery update
 * replaces it whole, while a per-node update changes one entry in place. Commands that reach the
 * device first pass CheckConnection. _procedureName links SetProcedure to SetProcedureStatus, and
 * _allowGridScroll links the mouse handlers.
 */
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Zwave.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.Zwave
{
    public partial class DevicesPanel : ConfigControlBase, ISubnodeManager
    {
        /// <summary>
        /// Hidden from designer serialization, so the form designer never writes Host into
        /// generated code; it is null until LoadControl sets it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeHost Host { get; private set; }

        List<BasicNodeInfo> _nodes; 

        public DevicesPanel()
        {
            InitializeComponent();
        }

        public override bool Docked => true;

        /// <summary>
        /// MultiSelect is off and whole rows are selected, so at most one row counts; this returns
        /// null when nothing is selected.
        /// </summary>
        public BasicNodeInfo SelectedItem
        {
            get
            {
                if (dataGridView1.SelectedRows.Count <= 0) return null;
                return (BasicNodeInfo)dataGridView1.SelectedRows[0].DataBoundItem;
            }
        }

        /// <summary>
        /// Host must be set before the two Set calls read from it, and SetProcedure must run before
        /// SetProcedureStatus because the status label is prefixed with _procedureName.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            Host = selectedObject;
            SetProcedure((string)Host.GetValue("Procedure"));
            SetProcedureStatus((string)Host.GetValue("ProcedureStatus"));
            GetAllData();

            selectedObject.Config.RegisterSubnodeManager(this);
            dataGridView1.MouseWheel += dataGridView1_MouseWheel;
            dataGridView1.MouseDown += dataGridView1_MouseDown;
            dataGridView1.MouseLeave += dataGridView1_MouseLeave;

            var helper = new Common.Config.Helpers.DataGridViewHover(dataGridView1);
            helper.Attach();
        }

        /// <summary>
        /// AutoGenerateColumns is false, so only the five designer columns appear, each bound
        /// through its DataPropertyName. Any exception, such as a failed cast of the host result,
        /// is written to the host's debug log and the grid keeps its previous data.
        /// </summary>
        public void GetAllData()
        {
            try
            {
                _nodes = (List<BasicNodeInfo>)Host.CallFunction("GetNodeInfos", null);
                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.DataSource = _nodes;
                Common.Config.Helpers.ControlResize.ResizeDataGridAndParent(dataGridView1, this);

                labelPacket.Text = (string)Host.GetSetting("StatusString");
            }
            catch (Exception ex)
            {
                Host.CallFunction("WriteDebug", BOSCommon.Log.Data.DebugLogSourceType.Communication, ex.ToString());
            }
        }

        /// <summary>
        /// A null value is dropped before dispatch. Host-level properties are matched against
        /// Host.Path, and any other objectName is treated as the Path of one listed node.
        /// </summary>
        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            if (value == null) return;
            if (objectName == Host.Path && propertyName == "DiscoveredNodes")
            {
                _nodes = ((System.Collections.IEnumerable)value).Cast<BasicNodeInfo>().ToList();
                // Orders the discovered list by Id, so ids 5, 2, 9 are shown as 2, 5, 9.
                _nodes = _nodes.OrderBy(x => x.Id).ToList();
                dataGridView1.DataSource = _nodes;
                Common.Config.Helpers.ControlResize.ResizeDataGridAndParent(dataGridView1, this);
            }
            else if (objectName == Host.Path && propertyName == "Procedure")
            {
                SetProcedure((string)value);
            }
            else if (objectName == Host.Path && propertyName == "ProcedureStatus")
            {
                SetProcedureStatus((string)value);
            }
            else if (objectName == Host.Path && propertyName == "StatusString")
            {
                labelPacket.Text = (string)value;
            }
            else
            {
                // Does nothing when _nodes is still null or when no node has this path.
                var node = _nodes?.FirstOrDefault(x => x.Path == objectName);
                if (node != null)
                {
                    if (propertyName == "Status")
                    {
                        node.Status = (NodeStatus)value;
                     }
                    if (propertyName == "ClassName") node.ClassName = (string)value;
                    if (propertyName == "Listening") node.Listening = (bool)value;
                    // Copies the changed fields into the cells of the bound row, then Refresh
                    // repaints the grid.
                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {
                        var item = row.DataBoundItem as BasicNodeInfo;
                        if (item != null && item == node)
                        {
                            row.Cells["ColumnType"].Value = item.ClassName;
                            row.Cells["ColumnListening"].Value = item.Listening;
                            row.Cells["ColumnStatus"].Value = item.Status;
                        }
                    }
                    dataGridView1.Refresh();

                }
            }
        }

        private void toolStripButtonDiscover_Click(object sender, EventArgs e)
        {
            StartProcedure("Discovery");
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            StartProcedure("Inclusion");
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (SelectedItem != null) Host.Config.SelectNode(SelectedItem.Path);
        }

        private void toolStripButtonRemove_Click(object sender, EventArgs e)
        {
            StartProcedure("Exclusion");
        }


        /// <summary>
        /// Runs directly, without going through StartProcedure.
        /// </summary>
        private void learnModeToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            if (!CheckConnection()) return;
            Host.CallFunction("LearnMode");
        }

        private void controllerChangeToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            StartProcedure("Controller Change");
        }

        private void itemSoftReset_Click(object sender, EventArgs e)
        {
            if (!CheckConnection()) return;
            Host.CallFunction("SoftReset");
        }

        private void itemResetToDefault_Click(object sender, EventArgs e)
        {
            if (!CheckConnection()) return;
            if (MessageBox.Show("This will erase all saved nodes and network settings from the controller. Do you want to continue?", "Reset to factory defaults", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Host.CallFunction("HardReset");
            }
        }

        private void networkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartProcedure("Network Heal");
        }

        /// <summary>
        /// Procedure names are plain strings such as "Discovery" or "Network Heal". The procedure
        /// strip is not shown here; it appears only when a non-empty Procedure value arrives
        /// through PropertyChanged or LoadControl.
        /// </summary>
        public void StartProcedure(string name)
        {
            if (!CheckConnection()) return;
            Host.CallFunction("StartProcedure", name);
        }

        /// <summary>
        /// With no row selected, nothing happens once the connection check passes.
        /// </summary>
        private void isFailedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!CheckConnection()) return;
            if (SelectedItem != null)
                Host.CallFunction("IsFailed", SelectedItem.Id);
        }

        private void removeFailedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!CheckConnection()) return;
            if (SelectedItem != null)
                Host.CallFunction("RemoveFailed", SelectedItem.Id);
        }

        string _procedureName;
        /// <summary>
        /// The strip is visible only for a non-empty name: "Inclusion" shows it, and null or ""
        /// hides it.
        /// </summary>
        private void SetProcedure(string value)
        {
            _procedureName = value;
            panelProcedure.Visible = !string.IsNullOrEmpty(value);
        }
        /// <summary>
        /// For example, procedure "Inclusion" with status "Waiting" gives "Inclusion: Waiting".
        /// </summary>
        private void SetProcedureStatus(string value)
        {
            labelProcedure.Text = _procedureName + ": " + value;
        }

        private bool CheckConnection()
        {
            // The Connected value is cast straight to bool.
            if ((bool)Host.GetValue("Connected")) return true;
            MessageBox.Show("Device not connected.", "Device not connected", MessageBoxButtons.OK);
            return false;
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // Stop skips the connection check.
            Host.CallFunction("StopProcedure", null);
        }

        


        /// <summary>
        /// Set to true by a click in the grid and back to false when the pointer leaves. Each wheel
        /// event passes it to ScrollParentIfNeeded, so that helper knows whether the grid was
        /// clicked since the pointer entered.
        /// </summary>
        bool _allowGridScroll = false;
        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            _allowGridScroll = true;
            // Focusing the grid makes WinForms route later wheel events to it.
            dataGridView1.Focus();
        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            _allowGridScroll = false;
        }

        private void dataGridView1_MouseWheel(object sender, MouseEventArgs e)
        {
            Common.Config.Helpers.ScrollParent.ScrollParentIfNeeded(this, _allowGridScroll, e);
        }
    }
}
