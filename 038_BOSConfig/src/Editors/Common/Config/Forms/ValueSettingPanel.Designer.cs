using System.Windows.Forms;
using BOSConfig.Editors.Common.Config.Helpers;
using UICommon.Controls;

namespace BOSConfig.Editors.Common.Config.Forms
{
    partial class ValueSettingPanel
    {
        #region Fields

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel pnlTop;
        private DataGridView dgvObjects;
        private DataGridViewTextBoxColumn ValueName;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private GenericColumn genericrColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripType;
        private DataGridViewTextBoxColumn Path;
        private DataGridViewTextBoxColumn NameValue;
        private DataGridViewTextBoxColumn Type;
        private DataGridViewComboBoxColumn Template;
        private DataGridViewImageColumn Image;
        private DataGridViewTextBoxColumn Unit;
        private GenericColumn Value;
        private Panel helpPanel;
        private Label helpTitle;
        private Label helpDescription;
        private TableLayoutPanel tableLayout;
        #endregion Fields

        #region Methods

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.dgvObjects = new System.Windows.Forms.DataGridView();
            this.Path = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NameValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Template = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Image = new System.Windows.Forms.DataGridViewImageColumn();
            this.Unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new BOSConfig.Editors.Common.Config.Helpers.GenericColumn();
            this.contextMenuStripType = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.helpPanel = new System.Windows.Forms.Panel();
            this.helpDescription = new System.Windows.Forms.Label();
            this.helpTitle = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.genericrColumn1 = new BOSConfig.Editors.Common.Config.Helpers.GenericColumn();
            this.pnlTop.SuspendLayout();
            this.tableLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).BeginInit();
            this.helpPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.tableLayout);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(784, 503);
            this.pnlTop.TabIndex = 8;
            // 
            // tableLayout
            // 
            this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayout.Controls.Add(this.dgvObjects, 0, 0);
            this.tableLayout.Controls.Add(this.helpPanel, 0, 1);
            this.tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayout.Location = new System.Drawing.Point(0, 0);
            this.tableLayout.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayout.Name = "tableLayout";
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayout.Size = new System.Drawing.Size(784, 503);
            this.tableLayout.TabIndex = 0;
            // 
            // dgvObjects
            // 
            this.dgvObjects.AllowUserToAddRows = false;
            this.dgvObjects.AllowUserToDeleteRows = false;
            this.dgvObjects.AllowUserToResizeRows = false;
            this.dgvObjects.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvObjects.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvObjects.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvObjects.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dgvObjects.ColumnHeadersHeight = 25;
            this.dgvObjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvObjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Path,
            this.NameValue,
            this.Type,
            this.Template,
            this.Image,
            this.Unit,
            this.Value});
            this.dgvObjects.ContextMenuStrip = this.contextMenuStripType;
            this.dgvObjects.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvObjects.EnableHeadersVisualStyles = false;
            this.dgvObjects.Location = new System.Drawing.Point(2, 2);
            this.dgvObjects.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.dgvObjects.Name = "dgvObjects";
            this.dgvObjects.RowHeadersVisible = false;
            this.dgvObjects.RowHeadersWidth = 62;
            this.dgvObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            this.dgvObjects.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvObjects.Size = new System.Drawing.Size(780, 439);
            this.dgvObjects.TabIndex = 0;
            this.dgvObjects.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvObjects_CellClick);
            this.dgvObjects.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvObjects_ColumnHeaderMouseClick);
            this.dgvObjects.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvObjects_CurrentCellDirtyStateChanged);
            this.dgvObjects.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvObjects_DataError);
            this.dgvObjects.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dgvObjects_SortCompare);
            this.dgvObjects.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvObjects_EditingControlShowing);
            // 
            // Path
            // 
            this.Path.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Path.FillWeight = 178.78012F;
            this.Path.HeaderText = "Path";
            this.Path.MinimumWidth = 200;
            this.Path.Name = "Path";
            this.Path.ReadOnly = true;
            this.Path.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Path.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Path.Width = 320;
            // 
            // NameValue
            // 
            this.NameValue.FillWeight = 114.10139F;
            this.NameValue.HeaderText = "Name";
            this.NameValue.MinimumWidth = 100;
            this.NameValue.Name = "NameValue";
            this.NameValue.ReadOnly = true;
            this.NameValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.NameValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.NameValue.Width = 100;
            // 
            // Type
            // 
            this.Type.FillWeight = 68.6071F;
            this.Type.HeaderText = "Type";
            this.Type.MinimumWidth = 8;
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            this.Type.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Type.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Type.Width = 40;
            // 
            // Template
            // 
            this.Template.FillWeight = 109.70957F;
            this.Template.HeaderText = "Template";
            this.Template.MinimumWidth = 80;
            this.Template.Name = "Template";
            this.Template.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Template.Width = 80;
            // 
            // Image
            // 
            this.Image.FillWeight = 65.19253F;
            this.Image.HeaderText = "Image";
            this.Image.MinimumWidth = 8;
            this.Image.Name = "Image";
            this.Image.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Image.Width = 40;
            // 
            // Unit
            // 
            this.Unit.FillWeight = 90.69402F;
            this.Unit.HeaderText = "Unit";
            this.Unit.MinimumWidth = 8;
            this.Unit.Name = "Unit";
            this.Unit.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Unit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Unit.Width = 120;
            // 
            // Value
            // 
            this.Value.FillWeight = 72.915276F;
            this.Value.HeaderText = "Value";
            this.Value.MinimumWidth = 8;
            this.Value.Name = "Value";
            this.Value.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Value.Width = 60;
            // 
            // contextMenuStripType
            // 
            this.contextMenuStripType.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripType.Name = "contextMenuStripType";
            this.contextMenuStripType.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStripType.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            this.contextMenuStripType.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // helpPanel
            // 
            this.helpPanel.BackColor = System.Drawing.SystemColors.Control;
            this.helpPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.helpPanel.Controls.Add(this.helpDescription);
            this.helpPanel.Controls.Add(this.helpTitle);
            this.helpPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpPanel.Location = new System.Drawing.Point(2, 445);
            this.helpPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
            this.helpPanel.Name = "helpPanel";
            this.helpPanel.Size = new System.Drawing.Size(780, 57);
            this.helpPanel.TabIndex = 1;
            // 
            // helpDescription
            // 
            this.helpDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpDescription.Location = new System.Drawing.Point(0, 20);
            this.helpDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.helpDescription.Name = "helpDescription";
            this.helpDescription.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.helpDescription.Size = new System.Drawing.Size(778, 35);
            this.helpDescription.TabIndex = 0;
            // 
            // helpTitle
            // 
            this.helpTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.helpTitle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.helpTitle.Location = new System.Drawing.Point(0, 0);
            this.helpTitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.helpTitle.Name = "helpTitle";
            this.helpTitle.Padding = new System.Windows.Forms.Padding(2, 2, 2, 0);
            this.helpTitle.Size = new System.Drawing.Size(778, 20);
            this.helpTitle.TabIndex = 1;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Path";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 8;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 100;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Value";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 8;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 150;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Unit";
            this.dataGridViewTextBoxColumn3.MinimumWidth = 8;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 150;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.HeaderText = "Unit";
            this.dataGridViewTextBoxColumn4.MinimumWidth = 8;
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.Width = 150;
            // 
            // genericrColumn1
            // 
            this.genericrColumn1.HeaderText = "Value";
            this.genericrColumn1.MinimumWidth = 8;
            this.genericrColumn1.Name = "genericrColumn1";
            this.genericrColumn1.Width = 150;
            // 
            // ValueSettingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlTop);
            this.Margin = new System.Windows.Forms.Padding(0, 2, 4, 4);
            this.Name = "ValueSettingPanel";
            this.Size = new System.Drawing.Size(784, 503);
            this.pnlTop.ResumeLayout(false);
            this.tableLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).EndInit();
            this.helpPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Methods
    }
}
