/*
 * Shows a configuration tree on the left and, for the node picked there, a grid of the editable
 * values of that node's subnodes, and hands the chosen grid rows to the caller. ShowData picks the
 * starting host, restores the tree path last saved under the "ValuePickerPanelPath" storage key,
 * hooks tree selection and fills the grid. Each later tree selection saves the new path, replaces
 * Host and refills the grid. ShowNodeValues matches values against their node type info, AddRows
 * and Display decide which become rows, and then the selection is applied and SelectionChanged is
 * raised. The toolbar opens a value-editing dialog and refills afterwards, or raises GotoSource
 * with the selected tree node's path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Config.Forms;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon.BAC;
using BOSCommon.BAC.Context;
using BOSCommon.Drawing;
using BOSCommon.Interfaces;

namespace RenriLia.Tasks.Config.Common
{
    public class ValuePickerPanel : UserControl
    {
        private ObjectReference mCMObjectReference;
        private object mValue;
        private NodeHost mTemplateHost;
        public delegate void SelectSourceDelegate(string target);

        /// <summary>
        /// When true the grid allows only one selected row, and after each refill only rows whose
        /// value name equals SelectedValue are selected; when false every row is selected after a
        /// refill.
        /// </summary>
        public bool SingleSelect { get; set; }

        public event Action SelectionChanged;

        /// <summary>
        /// Receives the path of the NodeHost behind the selected tree node when the "Open node"
        /// button is clicked.
        /// </summary>
        public event SelectSourceDelegate GotoSource;
        
        public ValuePickerPanel()
        {
            this.InitializeComponent();
        }

        public DataGridViewSelectedRowCollection SelectedRows
        {
            get { return this.dgvObjects.SelectedRows; }
        }

        /// <summary>
        /// Compared with each row's NodeValueData.Name in single-select mode; ShowValue sets it
        /// before filling so the matching row comes up selected.
        /// </summary>
        public String SelectedValue;
        public void ShowValue(IConfig config, NodeHost parentTask, String valueName)
        {
            this.SelectedValue = valueName;
            this.ShowData(config, parentTask);
        }

        /// <summary>
        /// Node whose subnodes fill the grid; it is replaced on every tree selection, so the grid
        /// always reflects the last selected tree node.
        /// </summary>
        private NodeHost Host;

        public void ShowData(IConfig config, NodeHost parentTask)
        {
            // MultiSelect is applied only here, so SingleSelect must be set before ShowData is
            // called.
            this.dgvObjects.MultiSelect = !this.SingleSelect;

            if (parentTask != null)
                this.Host = parentTask;
            else
                this.Host = config.Configuration;

            this.nodeTreeView1.ShowConfigurationClone(config);

            this.nodeTreeView1.Nodes[0].Expand();

            // Reads the path saved by the AfterSelect handler, passing the host's path along, and
            // selects it in the tree.
            var path = (string)BOSCommon.Config.Helpers.AppDataStorage.GetData("ValuePickerPanelPath", this.Host.Path);

            this.nodeTreeView1.SelectPath(path);

            // The handler is attached after SelectPath, so any AfterSelect raised while restoring
            // the path reaches no handler of this class.
            this.nodeTreeView1.AfterSelect += this.propertySelector1_CMObjectReferenceChanged;

            // ShowNodeValues only appends rows, so every caller clears the grid first.
            this.dgvObjects.Rows.Clear();
            this.ShowNodeValues();
        }

        private void propertySelector1_CMObjectReferenceChanged(object sender, TreeViewEventArgs treeViewEventArgs)
        {
            // Each tree node's Tag carries its NodeHost, which becomes the new source of grid
            // rows.
            this.Host = (NodeHost)this.nodeTreeView1.SelectedNode.Tag;
            BOSCommon.Config.Helpers.AppDataStorage.SetData("ValuePickerPanelPath", this.Host.Path);
            this.dgvObjects.Rows.Clear();
            this.ShowNodeValues();
        }

        public void ShowNodeValues()
        {
            // For this path the method returns before filling, applying a selection or raising
            // SelectionChanged.
            if (this.Host.Path == "Building") return;
            
            var list = this.Host.Config.GetNodeCopy(this.Host.Path).GetSubnodeListWithValues();
            if (list != null)
            {
                this.dgvObjects.AutoGenerateColumns = false;
                
                foreach (var value in list)
                {
                    // Rows follow the declaration order of the type info's values, not the order
                    // of the entry's values; a value is added only when an entry value has the
                    // same name as a declared one.
                    var nodeTypeInfo = NamespaceBrowser.GetNodeTypeInfo(this.Host.Config.Configuration.GetNode(value.Path).NodeObjectType);
                    foreach (var info in nodeTypeInfo.NodeValues)
                    {
                        foreach (NodeValueData vd in value.Values)
                        {
                            if (vd.Name == info.Name)
                            {
                                if (info.Hidden) continue;
                                if (info.ReadOnly) continue;
                                // Binds the value to the node found under MainNode at the entry's
                                // path; if that lookup yields null, AddRows drops the row.
                                vd.Host = this.Host.MainNode.GetNode(value.Path);
                                this.AddRows(vd);
                            }
                        }
                    }
                }
            }

            if (!this.SingleSelect) this.dgvObjects.SelectAll();
            else
            {
                this.dgvObjects.ClearSelection();
                foreach (DataGridViewRow row in this.dgvObjects.Rows)
                {
                    var vd = (NodeValueData) row.Tag;
                    if (vd.Name == this.SelectedValue) row.Selected = true;
                }
            }

            // Raised after every fill, even when the selection ends up the same.
            if (this.SelectionChanged != null) this.SelectionChanged();
        }
        /// <summary>
        /// Cells are added in the column order Image, Path, Template, Unit, so this order must
        /// match the grid's columns.
        /// </summary>
        private void AddRows(NodeValueData vd)
        {
            if (vd.Host == null) return;

            if (!this.Display(vd))
                return;

            var dgvRow = new DataGridViewRow() { Tag = vd };

            var dgvCheckBoxCell = new DataGridViewImageCell();
            var image = vd.GetImage();
            // An empty image name leaves the image cell without a value; a name that resolves to
            // MainNode itself or to nothing gets a blank 1x1 bitmap.
            if (!string.IsNullOrEmpty(image))
            {
                var imageNode = this.Host.MainNode.GetNode(image);
                if (imageNode != null && imageNode != this.Host.MainNode)
                {
                    dgvCheckBoxCell.Value = imageNode.GetIcon(20);
                    dgvCheckBoxCell.Tag = image;
                }
                else
                    dgvCheckBoxCell.Value = new Bitmap(1, 1);
            }

            dgvRow.Cells.Add(dgvCheckBoxCell);

            // For example, host path "Floor1.Room2" and value name "SetPoint" give
            // "Floor1.Room2.SetPoint".
            var pathCell = new DataGridViewTextBoxCell() { Value = vd.Host.Path + "." + vd.Name };
            dgvRow.Cells.Add(pathCell);

            pathCell.ReadOnly = true;

            var templateCell = new DataGridViewTextBoxCell() { Value = vd.Template };
            dgvRow.Cells.Add(templateCell);

            var unitCell = new DataGridViewTextBoxCell();
            if (!string.IsNullOrEmpty(vd.UnitDescription))
            {
                unitCell.Value = vd.UnitDescription;
            }
            else
            {
                unitCell.Value = "";
            }
            dgvRow.Cells.Add(unitCell);

            unitCell.ReadOnly = true;

            this.dgvObjects.Rows.Add(dgvRow);

        }

        /// <summary>
        /// A value without a template is shown only when its type is one of the four
        /// assembly-qualified type names below; a value with a template is shown unless it is
        /// read-only.
        /// </summary>
        private bool Display(NodeValueData vd)
        {
            if (string.IsNullOrEmpty(vd.Template))
            {
                if (vd.Type == "BOSCommon.Drawing.Color, BOSCommon" ||
                    vd.Type == "System.String, mscorlib" ||
                    vd.Type == "BOSCommon.ValueTypes.CMString, BOSCommon" ||
                    vd.Type == "BOSCommon.ValueTypes.BOSEnum, BOSCommon")
                    return true;
            }
            else
            {
                if (vd.ReadOnly) return false;
                if (string.IsNullOrEmpty(vd.Template)) return false;

                return true;
            }
            return false;
        }

        private void buttonEditValues_Click(object sender, EventArgs e)
        {
            // The dialog is modal, so the refill below runs after it closes and shows any edited
            // values.
            var form = new ValueSettingForm(this.Host);
            form.ShowNodeValues(this.Host);
            form.ShowDialog();

            this.dgvObjects.Rows.Clear();
            this.ShowNodeValues();
        }

        private void buttonSource_Click_1(object sender, EventArgs e)
        {
            // Does nothing when no tree node is selected or nobody handles GotoSource.
            if (this.nodeTreeView1.SelectedNode == null) return;
            var node = this.nodeTreeView1.SelectedNode.Tag;

            if (this.GotoSource != null)
                this.GotoSource(((NodeHost) node).Path);
        }
        
        private void dgvObjects_SelectionChanged(object sender, EventArgs e)
        {
            if (this.SelectionChanged != null) this.SelectionChanged();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private BOSCommon.Config.Controls.NodeTreeView nodeTreeView1;
        private System.Windows.Forms.DataGridView dgvObjects;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewImageColumn Image;
        private System.Windows.Forms.DataGridViewTextBoxColumn Path;
        private System.Windows.Forms.DataGridViewTextBoxColumn Template;
        private System.Windows.Forms.DataGridViewTextBoxColumn Unit;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private BOSCommon.Config.Controls.ToolStripButtonSvg buttonSource;
        private BOSCommon.Config.Controls.ToolStripButtonSvg buttonValues;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle rowsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.nodeTreeView1 = new BOSCommon.Config.Controls.NodeTreeView();
            this.dgvObjects = new System.Windows.Forms.DataGridView();
            this.Image = new System.Windows.Forms.DataGridViewImageColumn();
            this.Path = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Template = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.buttonSource = new BOSCommon.Config.Controls.ToolStripButtonSvg();
            this.buttonValues = new BOSCommon.Config.Controls.ToolStripButtonSvg();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.nodeTreeView1);
            this.splitContainer1.Panel2.Controls.Add(this.dgvObjects);
            this.splitContainer1.Size = new System.Drawing.Size(712, 443);
            this.splitContainer1.SplitterDistance = 236;
            this.splitContainer1.TabIndex = 3;
            // 
            // nodeTreeView1
            // 
            this.nodeTreeView1.AllowDrop = true;
            this.nodeTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nodeTreeView1.EnableEdit = false;
            this.nodeTreeView1.HideSelection = false;
            this.nodeTreeView1.ImageIndex = 0;
            this.nodeTreeView1.ItemHeight = 18;
            this.nodeTreeView1.LicenseError = false;
            this.nodeTreeView1.Local = false;
            this.nodeTreeView1.Location = new System.Drawing.Point(0, 0);
            this.nodeTreeView1.Name = "nodeTreeView1";
            this.nodeTreeView1.NewUpdates = false;
            this.nodeTreeView1.SelectedImageIndex = 0;
            this.nodeTreeView1.Size = new System.Drawing.Size(236, 443);
            this.nodeTreeView1.TabIndex = 0;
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
            this.dgvObjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Image,
            this.Path,
            this.Template,
            this.Unit});
            this.dgvObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvObjects.EnableHeadersVisualStyles = false;
            this.dgvObjects.Location = new System.Drawing.Point(0, 0);
            this.dgvObjects.Margin = new System.Windows.Forms.Padding(10);
            this.dgvObjects.Name = "dgvObjects";
            this.dgvObjects.RowHeadersVisible = false;
            this.dgvObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowsCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvObjects.RowsDefaultCellStyle = rowsCellStyle;
            this.dgvObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvObjects.Size = new System.Drawing.Size(472, 443);
            this.dgvObjects.TabIndex = 0;
            this.dgvObjects.SelectionChanged += new System.EventHandler(this.dgvObjects_SelectionChanged);
            // 
            // Image
            // 
            this.Image.HeaderText = "Image";
            this.Image.Name = "Image";
            this.Image.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Image.Width = 50;
            // 
            // Path
            // 
            this.Path.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Path.HeaderText = "Path";
            this.Path.Name = "Path";
            this.Path.ReadOnly = true;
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
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Path";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Template";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonSource,
            this.buttonValues});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(712, 25);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // buttonSource
            // 
            this.buttonSource.ImageSvg = "Up";
            this.buttonSource.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSource.Name = "buttonSource";
            this.buttonSource.Size = new System.Drawing.Size(86, 22);
            this.buttonSource.Text = "Open node";
            this.buttonSource.Click += new System.EventHandler(this.buttonSource_Click_1);
            // 
            // buttonValues
            // 
            this.buttonValues.ImageSvg = "Copy";
            this.buttonValues.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonValues.Name = "buttonValues";
            this.buttonValues.Size = new System.Drawing.Size(83, 22);
            this.buttonValues.Text = "Edit values";
            this.buttonValues.Click += new System.EventHandler(this.buttonEditValues_Click);
            // 
            // ValuePickerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ValuePickerPanel";
            this.Size = new System.Drawing.Size(712, 468);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// DataGridView whose rows are never marked selected while the control is disabled; when it is
    /// enabled, selection requests pass through unchanged.
    /// </summary>
    internal class UnselectedDataGridView : DataGridView
    {
        protected override void SetSelectedRowCore(Int32 rowIndex, Boolean setSelected)
        {
            if (this.Enabled)
            {
                base.SetSelectedRowCore(rowIndex, setSelected);
            }
            else
            {
                base.SetSelectedRowCore(rowIndex, false);
            }
        }
    }
}
