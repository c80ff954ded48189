namespace BOSConfig.Editors.Devices.Zwave
{
	partial class ParametersForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGridViewParameters = new System.Windows.Forms.DataGridView();
			this.ColumnParamId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnParamName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnParamValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAddParam = new UICommon.Editors.ToolStripButtonSvg();
			this.toolStripButtonEditParam = new UICommon.Editors.ToolStripButtonSvg();
			this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonImport = new UICommon.Editors.ToolStripButtonSvg();
			this.toolStripButtonExport = new UICommon.Editors.ToolStripButtonSvg();
			this.labelStatus = new System.Windows.Forms.Label();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonDefault = new UICommon.Editors.ToolStripButtonSvg();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewParameters)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridViewParameters
			// 
			this.dataGridViewParameters.AllowUserToAddRows = false;
			this.dataGridViewParameters.AllowUserToDeleteRows = false;
			this.dataGridViewParameters.BackgroundColor = System.Drawing.Color.White;
			this.dataGridViewParameters.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridViewParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnParamId,
            this.ColumnParamName,
            this.ColumnParamValue});
			this.dataGridViewParameters.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewParameters.Location = new System.Drawing.Point(10, 37);
			this.dataGridViewParameters.MultiSelect = false;
			this.dataGridViewParameters.Name = "dataGridViewParameters";
			this.dataGridViewParameters.ReadOnly = true;
			this.dataGridViewParameters.RowHeadersVisible = false;
			this.dataGridViewParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewParameters.Size = new System.Drawing.Size(574, 391);
			this.dataGridViewParameters.TabIndex = 23;
			// 
			// ColumnParamId
			// 
			this.ColumnParamId.HeaderText = "Parameter";
			this.ColumnParamId.Name = "ColumnParamId";
			this.ColumnParamId.ReadOnly = true;
			this.ColumnParamId.Width = 70;
			// 
			// ColumnParamName
			// 
			this.ColumnParamName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnParamName.HeaderText = "Name";
			this.ColumnParamName.Name = "ColumnParamName";
			this.ColumnParamName.ReadOnly = true;
			// 
			// ColumnParamValue
			// 
			this.ColumnParamValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnParamValue.HeaderText = "Value";
			this.ColumnParamValue.Name = "ColumnParamValue";
			this.ColumnParamValue.ReadOnly = true;
			// 
			// toolStrip1
			// 
			this.toolStrip1.BackColor = System.Drawing.Color.White;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddParam,
            this.toolStripButtonEditParam,
            this.toolStripButtonDelete,
            this.toolStripSeparator2,
            this.toolStripButtonImport,
            this.toolStripButtonExport,
            this.toolStripSeparator1,
            this.toolStripButtonDefault});
			this.toolStrip1.Location = new System.Drawing.Point(10, 10);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(574, 27);
			this.toolStrip1.TabIndex = 24;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButtonAddParam
			// 
			this.toolStripButtonAddParam.ImageSvg = "Add";
			this.toolStripButtonAddParam.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAddParam.Name = "toolStripButtonAddParam";
			this.toolStripButtonAddParam.Size = new System.Drawing.Size(53, 24);
			this.toolStripButtonAddParam.Text = "Add";
			this.toolStripButtonAddParam.ToolTipText = "Adds a new empty parameter to the list.";
			this.toolStripButtonAddParam.Click += new System.EventHandler(this.toolStripButtonAddParam_Click);
			// 
			// toolStripButtonEditParam
			// 
			this.toolStripButtonEditParam.ImageSvg = "Edit";
			this.toolStripButtonEditParam.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonEditParam.Name = "toolStripButtonEditParam";
			this.toolStripButtonEditParam.Size = new System.Drawing.Size(51, 24);
			this.toolStripButtonEditParam.Text = "Edit";
			this.toolStripButtonEditParam.ToolTipText = "Displays parameter details.";
			this.toolStripButtonEditParam.Click += new System.EventHandler(this.toolStripButtonEditParam_Click);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.ImageSvg = "Delete";
			this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Size = new System.Drawing.Size(64, 24);
			this.toolStripButtonDelete.Text = "Delete";
			this.toolStripButtonDelete.ToolTipText = "Deletes the chosen parameter from the list.";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
			// 
			// toolStripButtonImport
			// 
			this.toolStripButtonImport.ImageSvg = "Import";
			this.toolStripButtonImport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonImport.Name = "toolStripButtonImport";
			this.toolStripButtonImport.Size = new System.Drawing.Size(67, 24);
			this.toolStripButtonImport.Text = "Import";
			this.toolStripButtonImport.ToolTipText = "Imports a previously exported parameter list.";
			this.toolStripButtonImport.Click += new System.EventHandler(this.toolStripButtonImport_Click);
			// 
			// toolStripButtonExport
			// 
			this.toolStripButtonExport.ImageSvg = "Export";
			this.toolStripButtonExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonExport.Name = "toolStripButtonExport";
			this.toolStripButtonExport.Size = new System.Drawing.Size(64, 24);
			this.toolStripButtonExport.Text = "Export";
			this.toolStripButtonExport.ToolTipText = "Exports current parameter list to a json file.";
			this.toolStripButtonExport.Click += new System.EventHandler(this.toolStripButtonExport_Click);
			// 
			// labelStatus
			// 
			this.labelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelStatus.Location = new System.Drawing.Point(10, 428);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(574, 25);
			this.labelStatus.TabIndex = 25;
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
			// 
			// toolStripButtonDefault
			// 
			this.toolStripButtonDefault.ImageSvg = "Export";
			this.toolStripButtonDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDefault.Name = "toolStripButtonDefault";
			this.toolStripButtonDefault.Size = new System.Drawing.Size(69, 24);
			this.toolStripButtonDefault.Text = "Default";
			this.toolStripButtonDefault.ToolTipText = "Exports current parameter list to a json file.";
			this.toolStripButtonDefault.Click += new System.EventHandler(this.toolStripButtonDefault_Click);
			// 
			// ParametersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(594, 463);
			this.Controls.Add(this.dataGridViewParameters);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.toolStrip1);
			this.Name = "ParametersForm";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Parameters";
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewParameters)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.DataGridView dataGridViewParameters;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnParamId;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnParamName;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnParamValue;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private UICommon.Editors.ToolStripButtonSvg toolStripButtonAddParam;
		private UICommon.Editors.ToolStripButtonSvg toolStripButtonEditParam;
		private UICommon.Editors.ToolStripButtonSvg toolStripButtonImport;
		private UICommon.Editors.ToolStripButtonSvg toolStripButtonExport;
		private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private UICommon.Editors.ToolStripButtonSvg toolStripButtonDefault;
	}
}
