namespace BOSConfig.Editors.Tasks.Config.Common
{
  partial class ValuePickerPanel
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.nodeTreeView1 = new BOSConfig.Editors.Common.Config.Controls.NodeTreeView();
      this.dgvObjects = new System.Windows.Forms.DataGridView();
      this.Image = new System.Windows.Forms.DataGridViewImageColumn();
      this.Path = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Template = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.filterToolStripControl = new BOSConfig.Editors.Common.Config.Controls.FilterToolStripControl(291);
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.buttonSource = new UICommon.Editors.ToolStripButtonSvg();
      this.buttonValues = new UICommon.Editors.ToolStripButtonSvg();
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
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.nodeTreeView1);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.dgvObjects);
      this.splitContainer1.Panel2.Controls.Add(this.filterToolStripControl);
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
      this.dgvObjects.Location = new System.Drawing.Point(0, 25);
      this.dgvObjects.Margin = new System.Windows.Forms.Padding(10);
      this.dgvObjects.Name = "dgvObjects";
      this.dgvObjects.RowHeadersVisible = false;
      this.dgvObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
      this.dgvObjects.RowsDefaultCellStyle = dataGridViewCellStyle1;
      this.dgvObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvObjects.Size = new System.Drawing.Size(472, 443);
      this.dgvObjects.TabIndex = 0;
      this.dgvObjects.SelectionChanged += new System.EventHandler(this.dgvObjects_SelectionChanged);
      this.dgvObjects.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvObjects_ColumnHeaderMouseCLick);

      // 
      // Image
      // 
      this.Image.HeaderText = "Image";
      this.Image.Name = "Image";
      this.Image.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.Image.Width = 50;
      this.Image.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Path
      // 
      this.Path.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.Path.HeaderText = "Path";
      this.Path.Name = "Path";
      this.Path.ReadOnly = true;
      this.Image.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
      // 
      // Template
      // 
      this.Template.HeaderText = "Template";
      this.Template.Name = "Template";
      this.Template.ReadOnly = true;
      this.Template.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.Image.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
      // 
      // Unit
      // 
      this.Unit.HeaderText = "Unit";
      this.Unit.Name = "Unit";
      this.Image.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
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
      this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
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
      // filterToolStripControl
      // 
      this.filterToolStripControl.Name = "filterToolStripControl";
      this.filterToolStripControl.Size = new System.Drawing.Size(551, 24);
      this.filterToolStripControl.Dock = System.Windows.Forms.DockStyle.Top;
      this.filterToolStripControl.FilterChanged += new System.EventHandler<string>(this.FilterToolStripControl_FilterChanged);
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

    #endregion

    private System.Windows.Forms.SplitContainer splitContainer1;
    private BOSConfig.Editors.Common.Config.Controls.NodeTreeView nodeTreeView1;
    private System.Windows.Forms.DataGridView dgvObjects;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private UICommon.Editors.ToolStripButtonSvg buttonSource;
    private UICommon.Editors.ToolStripButtonSvg buttonValues;
    private BOSConfig.Editors.Common.Config.Controls.FilterToolStripControl filterToolStripControl;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private System.Windows.Forms.DataGridViewImageColumn Image;
    private System.Windows.Forms.DataGridViewTextBoxColumn Path;
    private System.Windows.Forms.DataGridViewTextBoxColumn Template;
    private System.Windows.Forms.DataGridViewTextBoxColumn Unit;
  }
}
