using System;
using System.Drawing;
using System.Windows.Forms;

using BOSConfig.Editors.Tasks.Config.Common;

namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors
{
	partial class SceneMultipleAddForm
	{
		private System.ComponentModel.IContainer components;
		private Button buttonOk;
		private Button buttonCancel;
		private Panel panel1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private ValuePickerPanel valuePickerPanel1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.buttonOk = new Button();
			this.buttonCancel = new Button();
			this.panel1 = new Panel();
			this.valuePickerPanel1 = new ValuePickerPanel();
			this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			//
			// buttonOk
			//
			this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new Point(612, 10);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(80, 35);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "Add";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(526, 10);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(80, 35);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			//
			// panel1
			//
			this.panel1.Controls.Add(this.buttonCancel);
			this.panel1.Controls.Add(this.buttonOk);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(10, 413);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(692, 45);
			this.panel1.TabIndex = 2;
			//
			// valuePickerPanel1
			//
			this.valuePickerPanel1.Dock = DockStyle.Fill;
			this.valuePickerPanel1.Location = new Point(10, 10);
			this.valuePickerPanel1.Name = "valuePickerPanel1";
			this.valuePickerPanel1.SingleSelect = false;
			this.valuePickerPanel1.Size = new Size(692, 403);
			this.valuePickerPanel1.TabIndex = 3;
			this.valuePickerPanel1.SelectionChanged += new Action(this.valuePickerPanel1_SelectionChanged);
			this.valuePickerPanel1.GotoSource += new ValuePickerPanel.SelectSourceDelegate(this.valuePickerPanel1_GotoSource);
			//
			// dataGridViewTextBoxColumn1
			//
			this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.HeaderText = "Path";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			//
			// dataGridViewTextBoxColumn2
			//
			this.dataGridViewTextBoxColumn2.HeaderText = "Template";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.True;
			//
			// SceneMultipleAddForm
			//
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(712, 468);
			this.Controls.Add(this.valuePickerPanel1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.Name = "SceneMultipleAddForm";
			this.Padding = new Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Scene Add";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
