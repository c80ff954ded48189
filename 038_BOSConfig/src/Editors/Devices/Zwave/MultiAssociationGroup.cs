/*
 * Shows one association group as a grid of node id, channel and name rows, with Get, Set and
 * Delete toolbar buttons. Each button sends a command through the owning MultiAssociationForm's
 * CallFunction: "GetAssocGroupInfo", "SetAssociation" or "RemoveAssociation". Byte arguments and
 * the form's MultiChannel flag are passed with each command. ShowData has to be called first to
 * store the node, form and group id. EditValue then fills the grid, matching node ids against the
 * "NodeId" setting of every child of the node's parent. The capacity label shows the group's entry
 * count against its maximum.
 */
using System;
using BOSCommon.Node.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using RenriLia.Zwave.Commands.Management.Settings;

namespace BOSConfig.Editors.Devices.Zwave
{
    public class MultiAssociationGroup : UserControl
    {
        public MultiAssociationGroup()
        {
            this.InitializeComponent();
        }

        public void ShowData(NodeHost node, MultiAssociationForm form, AssociationGroupInfo group)
        {
            this.mNode = node;
            this.mForm = form;
            this.mGroupId = group.ID;
            this.mCurrentlyInGroup = group.NodeItemList.Count;
            this.mCapacityOfGroup = group.MaxAssociations;
            this.lblCapacity.Text = "";

            this.lblCapacity.Text = "Devices contained in group: N/A";
        }

        private void btnGetGroupInfo_Click(object sender, EventArgs e)
        {
            // Only the group id and the mode flag are sent; the grid changes when new data arrives
            // through the form.
            this.mForm.CallFunction("GetAssocGroupInfo", new object[] { (byte)this.mGroupId, this.mForm.MultiChannel});
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            try
            {
                // GetSetting must return a boxed byte, because this cast unboxes rather than
                // converts.
                var nodeId = (byte)this.mNode.GetSetting("NodeId");
                var selectForm = new SelectNodeForm(this.mForm.MultiChannel);
                // Fills the picker from the parent's nodes and passes this node's own id along.
                selectForm.FillListBox(mNode.Parent, nodeId);
                selectForm.ShowDialog();
                if (selectForm.DialogResult == DialogResult.OK)
                {
                    // The chosen node id, group id and channel are each narrowed to byte before
                    // sending.
                    this.mForm.CallFunction("SetAssociation", new object[] {(byte)selectForm.NodeId, (byte)this.mGroupId, (byte)selectForm.Channel, this.mForm.MultiChannel});
                }
            }
            catch (NullReferenceException NullReferenceException)
            {
                this.mNode.Exception("[NullException]", NullReferenceException);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so there is at most one selected row. Cells 0 and 1 hold the
            // tuple's Item1 (node id) and Item2 (channel) as ints.
            if (this.dataGridView1.SelectedRows.Count > 0)
            {
                var nodeId = (int)this.dataGridView1.SelectedRows[0].Cells[0].Value;
                var nodeChannel = (int)this.dataGridView1.SelectedRows[0].Cells[1].Value;
                this.mForm.CallFunction("RemoveAssociation", new object[] { (byte)nodeId, (byte)this.mGroupId, (byte)nodeChannel, this.mForm.MultiChannel });
            }
        }

        // Takes the passed in AssociationGroupInfo object and fill the datagrid view with values in the object
        public void EditValue(AssociationGroupInfo ai)
        {
            // Example: entries (5,1),(5,1),(5,2),(9,0), with one child whose NodeId is 5 named
            // "Lamp" and none with 9. The rows are (5,1,Lamp), (5,2,Lamp) and (9,0,"Unknown Node
            // ID").
            List<Tuple<int, int, string>> values = new List<Tuple<int, int, string>>();
            foreach (NodeItem item in ai.NodeItemList)
            {
                bool nodeFoundInHosts = false;
                foreach (NodeHost childNode in this.mNode.Parent.GetChildren())
                {
                    if (item.NodeId == (byte)childNode.GetSetting("NodeId"))
                    {
                        if (!ContainsNodeIdAnEndpointId(values, item.NodeId, item.Channel))
                        {
                            values.Add(new Tuple<int, int, string>(item.NodeId, item.Channel, childNode.Name));
                        }

                        nodeFoundInHosts = true;
                        break;
                    }
                }

                if (!nodeFoundInHosts)
                {
                    // Entries that match no child are added without the duplicate check.
                    values.Add(new Tuple<int, int, string>(item.NodeId, item.Channel, "Unknown Node ID"));
                }
            }

            this.dataGridView1.DataSource = values;
            // Item1 to Item3 are the column names that binding generates from the Tuple
            // properties; they are renamed here.
            this.dataGridView1.Columns["Item1"].HeaderText = "Node Id";
            this.dataGridView1.Columns["Item2"].HeaderText = "Channel";
            this.dataGridView1.Columns["Item3"].HeaderText = "Name";

            // The count comes from the raw list, not from the grid. In the example above the label
            // reads 4, although only three rows are shown.
            this.mCurrentlyInGroup = ai.NodeItemList.Count;
            this.mCapacityOfGroup = ai.MaxAssociations;
            this.lblCapacity.Text = $"Devices contained in group {this.mGroupId}: {this.mCurrentlyInGroup}/{this.mCapacityOfGroup}";
        }

        // For devices with multichannel end points we can have the same node id in a group multiple times so long as the endpoint id is 
        // different.  Each node id and endpoint id pair is shown in only one row of the table.
        private static bool ContainsNodeIdAnEndpointId(IEnumerable<Tuple<int, int, string>> nodeList, int nodeId, int endpointId)
        {
            // This is a linear scan, so filling the grid grows quadratically with the number of
            // entries in the group.
            foreach (var node in nodeList)
            {
                var existingNodeId = node.Item1;
                if (nodeId == existingNodeId && endpointId == node.Item2)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.lblCapacity = new System.Windows.Forms.Label();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonGet = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSet = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 25);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(394, 258);
            this.dataGridView1.TabIndex = 43;
            // 
            // lblCapacity
            // 
            this.lblCapacity.AutoSize = true;
            this.lblCapacity.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblCapacity.Location = new System.Drawing.Point(0, 283);
            this.lblCapacity.Name = "lblCapacity";
            this.lblCapacity.Size = new System.Drawing.Size(58, 13);
            this.lblCapacity.TabIndex = 42;
            this.lblCapacity.Text = "lblCapacity";
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.Color.White;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonGet,
            this.toolStripButtonSet,
            this.toolStripButtonDelete});
            this.toolStrip2.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip2.Size = new System.Drawing.Size(394, 25);
            this.toolStrip2.TabIndex = 44;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButtonGet
            // 
            this.toolStripButtonGet.ImageSvg = "Download";
            this.toolStripButtonGet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonGet.Name = "toolStripButtonGet";
            this.toolStripButtonGet.Size = new System.Drawing.Size(45, 22);
            this.toolStripButtonGet.Text = "Get";
            this.toolStripButtonGet.Click += new System.EventHandler(this.btnGetGroupInfo_Click);
            // 
            // toolStripButtonSet
            // 
            this.toolStripButtonSet.ImageSvg = "Upload";
            this.toolStripButtonSet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSet.Name = "toolStripButtonSet";
            this.toolStripButtonSet.Size = new System.Drawing.Size(43, 22);
            this.toolStripButtonSet.Text = "Set";
            this.toolStripButtonSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 22);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // MultiAssociationGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.lblCapacity);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "MultiAssociationGroup";
            this.Size = new System.Drawing.Size(394, 296);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The count and capacity are set by ShowData and again by each EditValue call, and they
        /// feed only the label text.
        /// </summary>
        private int mCurrentlyInGroup;
        private int mCapacityOfGroup;
        /// <summary>
        /// This is the group id copied from the group's ID and narrowed to byte in every command.
        /// </summary>
        private int mGroupId;
        private NodeHost mNode;
        private MultiAssociationForm mForm;
        private IContainer components;
        private DataGridView dataGridView1;
        private Label lblCapacity;
        private ToolStrip toolStrip2;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonGet;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSet;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
    }
}
