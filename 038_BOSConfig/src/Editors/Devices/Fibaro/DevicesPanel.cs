/*
 * Shows a host's nodes in a read-only grid and keeps the grid current. LoadControl stores the
 * host, fills the grid through GetAllData, then registers the panel as a subnode manager so that
 * property changes reach PropertyChanged. PropertyChanged does one of four things: it replaces the
 * list, reloads it from the host, sets the status label, or updates the Type and Status cells of
 * one matching row. The Discovery button calls the host's GetDevices function only when its
 * Connected value is true, and double-clicking a row selects that node in the config.
 */
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Fibaro.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using UICommon.Editors;

namespace BOSConfig.Editors.Devices.Fibaro
{
    public class DevicesPanel : ConfigControlBase, ISubnodeManager
    {
        /// <summary>
        /// Host whose nodes are listed. It stays null until LoadControl runs, so GetAllData,
        /// PropertyChanged and CheckConnection must not be reached before it.
        /// </summary>
        private NodeHost _fibaro = null;
        /// <summary>
        /// Node list sorted by Id and bound as the grid's DataSource. PropertyChanged finds and
        /// changes entries in it by Path.
        /// </summary>
        private List<BasicNodeInfo> _nodes;
        /// <summary>
        /// Set when the grid is clicked and cleared when the mouse leaves it. The wheel handler
        /// passes it to ScrollParentIfNeeded on each wheel event.
        /// </summary>
        private bool _allowGridScroll = false;

        private IContainer components;
        private ToolStrip toolStrip1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem nodeSettingsToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnNodeId;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn ColumnType;
        private DataGridViewTextBoxColumn ColumnStatus;
        private Panel panel1;
        private Label labelPacket;
        private Button button1;
        private ToolStripButtonSvg toolStripButtonDiscovery;

        public NodeHost Host => _fibaro;

        public DevicesPanel()
        {
            InitializeComponent();
        }

        public override bool Docked { get { return true; } }

        /// <summary>
        /// Returns the node bound to the first selected row, or null when no row is selected.
        /// MultiSelect is off, so at most one row can be selected.
        /// </summary>
        public BasicNodeInfo SelectedItem
        {
            get
            {
                if (dataGridView1.SelectedRows.Count == 0)
                    return null;

                return dataGridView1.SelectedRows[0].DataBoundItem as BasicNodeInfo;
            }
        }

        /// <summary>
        /// Order matters here: _fibaro must be set before GetAllData reads it and before the panel
        /// registers itself to receive PropertyChanged calls.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject,
            NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            _fibaro = selectedObject;
            GetAllData();

            _fibaro.Config.RegisterSubnodeManager(this);

            dataGridView1.MouseWheel += dataGridView1_MouseWheel;
            dataGridView1.MouseDown += dataGridView1_MouseDown;
            dataGridView1.MouseLeave += dataGridView1_MouseLeave;
            DataGridViewHover _hoverBehavior = new(dataGridView1);
            _hoverBehavior.Attach();
        }

        public void GetAllData()
        {
            try
            {
                // The host's GetNodeInfo result is cast directly. A result of another type, or a
                // null one that then reaches OrderBy, throws and is logged by the catch below, and
                // the grid keeps its old rows.
                _nodes = (List<BasicNodeInfo>)_fibaro.CallFunction("GetNodeInfo");
                // Sorting builds a new list, so ids 5, 2, 9 are shown as 2, 5, 9.
                _nodes = _nodes.OrderBy(x => x.Id).ToList();

                // The columns built in InitializeComponent already map to Id, Name, DeviceType and
                // Status, so none are generated from the bound type.
                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.DataSource = _nodes;
                ControlResize.ResizeDataGridAndParent(dataGridView1, this);
            }
            catch (Exception ex)
            {
                _fibaro.CallFunction("WriteDebug", DebugLogSourceType.General, ex.ToString());
            }
        }

        /// <summary>
        /// Null values are dropped. The three host-level cases are checked first and each returns.
        /// Any other change goes to the node whose Path equals objectName, and nothing happens if
        /// no node matches.
        /// </summary>
        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            // Null values are ignored. Host-level properties only count for this host's path.
            if (value == null)
                return;

            if (objectName == _fibaro.Path && propertyName == "DiscoveredNodes")
            {
                // The delivered list replaces the current one outright. It is sorted into a new
                // list, so the caller's list keeps its own order.
                _nodes = (List<BasicNodeInfo>)value;
                _nodes = _nodes.OrderBy(x => x.Id).ToList();

                dataGridView1.DataSource = _nodes;
                ControlResize.ResizeDataGridAndParent(dataGridView1, this);
                return;
            }
            else
            if (objectName == Host.Path && propertyName == "StatusString")
            {
                labelPacket.Text = value.ToString();
                return;
            }
            else
            if (objectName == _fibaro.Path && propertyName == "NodeRemoved")
            {
                // A removal reloads the whole list from the host instead of changing the list in
                // place.
                GetAllData();
                return;
            }

            // The null-conditional covers updates that arrive while _nodes is still null, for
            // example after GetNodeInfo failed.
            var node = _nodes?.FirstOrDefault(x => x.Path == objectName);

            if (node != null)
            {
                // Only Status and DeviceType are copied into the node. Any other property name
                // finds the node but changes nothing apart from the refresh.
                if (propertyName == "Status")
                    node.Status = value.ToString();

                if (propertyName == "DeviceType")
                    node.DeviceType = value.ToString();

                // Rows are matched by reference to the bound object. Their cells are written
                // directly, so the grid shows the new values without being rebound.
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    var rowNode = row.DataBoundItem as BasicNodeInfo;

                    if (rowNode != null && rowNode == node)
                    {
                        row.Cells["ColumnType"].Value = rowNode.DeviceType;
                        row.Cells["ColumnStatus"].Value = rowNode.Status;
                    }
                }

                dataGridView1.Refresh();
            }
        }

        private void toolStripButtonDiscover_Click(object sender, EventArgs e)
        {
            // When the host is not connected, a message box is shown and discovery is skipped.
            if (!CheckConnection())
                return;
            _fibaro.CallFunction("GetDevices");
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (SelectedItem != null)
                Host.Config.SelectNode(SelectedItem.Path);
        }

        private bool CheckConnection()
        {
            // The Connected value is unboxed directly, so a null or non-bool value throws.
            if ((bool)_fibaro.GetValue("Connected"))
                return true;

            MessageBox.Show("Device not connected.", "Device not connected", MessageBoxButtons.OK);
            return false;
        }

        #region mouse

        /// <summary>
        /// Clicking focuses the grid and sets the flag that later wheel events pass on.
        /// </summary>
        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            _allowGridScroll = true;
            dataGridView1.Focus();
        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            _allowGridScroll = false;
        }

        private void dataGridView1_MouseWheel(object sender, MouseEventArgs e)
        {
            this.ScrollParentIfNeeded(_allowGridScroll, e);
        }

        #endregion mouse

        /// <summary>
        /// Disposes designer-owned components, such as the context menu, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the Discovery toolbar sits at the top, the read-only full-row-select
        /// grid is docked below it, and the status label fills a panel docked at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            toolStrip1 = new ToolStrip();
            toolStripButtonDiscovery = new ToolStripButtonSvg();
            contextMenuStrip1 = new ContextMenuStrip(components);
            nodeSettingsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            renameToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            dataGridView1 = new DataGridView();
            ColumnNodeId = new DataGridViewTextBoxColumn();
            ColumnName = new DataGridViewTextBoxColumn();
            ColumnType = new DataGridViewTextBoxColumn();
            ColumnStatus = new DataGridViewTextBoxColumn();
            panel1 = new Panel();
            labelPacket = new Label();
            button1 = new Button();
            toolStrip1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new Size(20, 20);
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonDiscovery });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            toolStrip1.Size = new Size(400, 27);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonDiscovery
            // 
            toolStripButtonDiscovery.ImageSvg = "Refresh";
            toolStripButtonDiscovery.ImageTransparentColor = Color.Magenta;
            toolStripButtonDiscovery.Name = "toolStripButtonDiscovery";
            toolStripButtonDiscovery.Size = new Size(82, 24);
            toolStripButtonDiscovery.Text = "Discovery";
            toolStripButtonDiscovery.Click += new EventHandler(toolStripButtonDiscover_Click);
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { nodeSettingsToolStripMenuItem, toolStripSeparator1, renameToolStripMenuItem, deleteToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(137, 76);
            // 
            // nodeSettingsToolStripMenuItem
            // 
            nodeSettingsToolStripMenuItem.Name = "nodeSettingsToolStripMenuItem";
            nodeSettingsToolStripMenuItem.Size = new Size(136, 22);
            nodeSettingsToolStripMenuItem.Text = "Settings";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(133, 6);
            // 
            // renameToolStripMenuItem
            // 
            renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            renameToolStripMenuItem.ShortcutKeys = Keys.F2;
            renameToolStripMenuItem.Size = new Size(136, 22);
            renameToolStripMenuItem.Text = "Rename";
            // 
            // deleteToolStripMenuItem
            // 
            deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            deleteToolStripMenuItem.ShortcutKeys = Keys.Delete;
            deleteToolStripMenuItem.Size = new Size(136, 22);
            deleteToolStripMenuItem.Text = "Delete";
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.BackgroundColor = SystemColors.Window;
            dataGridView1.BorderStyle = BorderStyle.None;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { ColumnNodeId, ColumnName, ColumnType, ColumnStatus });
            dataGridView1.Dock = DockStyle.Top;
            dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridView1.Location = new Point(0, 27);
            dataGridView1.Margin = new Padding(4, 3, 4, 3);
            dataGridView1.MinimumSize = new Size(400, 80);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.ScrollBars = ScrollBars.Horizontal;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(400, 80);
            dataGridView1.TabIndex = 8;
            dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(dataGridView1_CellDoubleClick);
            // 
            // ColumnNodeId
            // 
            ColumnNodeId.DataPropertyName = "Id";
            ColumnNodeId.HeaderText = "ID";
            ColumnNodeId.Name = "ColumnNodeId";
            ColumnNodeId.ReadOnly = true;
            // 
            // ColumnName
            // 
            ColumnName.DataPropertyName = "Name";
            ColumnName.HeaderText = "Name";
            ColumnName.Name = "ColumnName";
            ColumnName.ReadOnly = true;
            // 
            // ColumnType
            // 
            ColumnType.DataPropertyName = "DeviceType";
            ColumnType.HeaderText = "Type";
            ColumnType.Name = "ColumnType";
            ColumnType.ReadOnly = true;
            // 
            // ColumnStatus
            // 
            ColumnStatus.DataPropertyName = "Status";
            ColumnStatus.HeaderText = "Status";
            ColumnStatus.Name = "ColumnStatus";
            ColumnStatus.ReadOnly = true;
            // 
            // panel1
            // 
            panel1.Controls.Add(labelPacket);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 107);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(400, 30);
            panel1.TabIndex = 9;
            // 
            // labelPacket
            // 
            labelPacket.Dock = DockStyle.Fill;
            labelPacket.Location = new Point(0, 0);
            labelPacket.Margin = new Padding(4, 0, 4, 0);
            labelPacket.Name = "labelPacket";
            labelPacket.Size = new Size(400, 30);
            labelPacket.TabIndex = 0;
            labelPacket.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            button1.Location = new Point(0, 0);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 0;
            // 
            // DevicesPanel
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(dataGridView1);
            Controls.Add(panel1);
            Controls.Add(toolStrip1);
            Margin = new Padding(4, 3, 4, 3);
            MinimumSize = new Size(400, 127);
            Name = "DevicesPanel";
            Size = new Size(400, 137);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)dataGridView1).EndInit();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
