using System.ComponentModel;
using UICommon.Editors;

namespace BOSConfig.Editors.General.Settings;

partial class SecurityManagerForm
{
    private IContainer components = null;
    private ToolStrip toolStripEditingTools;
    private ToolStripButtonSvg toolStripButtonSvgRemove;
    private DataGridView dataGridViewDb;
    private ToolStripButtonSvg toolStripButtonSvg1;
    private ToolStripButtonSvg toolStripButtonSvgAdd;
    private CheckBox enableBlocking;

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
        toolStripEditingTools = new ToolStrip();
        toolStripButtonSvg1 = new ToolStripButtonSvg();
        toolStripButtonSvgAdd = new ToolStripButtonSvg();
        toolStripButtonSvgRemove = new ToolStripButtonSvg();
        dataGridViewDb = new DataGridView();
        enableBlocking = new CheckBox();
        toolStripEditingTools.SuspendLayout();
        ((ISupportInitialize)dataGridViewDb).BeginInit();
        SuspendLayout();
        toolStripEditingTools.BackColor = Color.White;
        toolStripEditingTools.GripStyle = ToolStripGripStyle.Hidden;
        toolStripEditingTools.Items.AddRange(new ToolStripItem[]
        {
			toolStripButtonSvg1,
			toolStripButtonSvgAdd,
			toolStripButtonSvgRemove
		});
        toolStripEditingTools.Location = new Point(0, 0);
        toolStripEditingTools.Name = "toolStripEditingTools";
        toolStripEditingTools.RenderMode = ToolStripRenderMode.System;
        toolStripEditingTools.Size = new Size(508, 25);
        toolStripEditingTools.TabIndex = 0;
        toolStripEditingTools.Text = "toolStrip1";
        toolStripEditingTools.Resize += toolStripEditingTools_Resize;
        toolStripButtonSvg1.ImageSvg = "Refresh";
        toolStripButtonSvg1.ImageTransparentColor = Color.Magenta;
        toolStripButtonSvg1.Name = "toolStripButtonSvg1";
        toolStripButtonSvg1.Size = new Size(66, 22);
        toolStripButtonSvg1.Text = "Refresh";
        toolStripButtonSvg1.Click += toolStripButtonSvg1_Click;
        toolStripButtonSvgAdd.ImageSvg = "Add";
        toolStripButtonSvgAdd.ImageTransparentColor = Color.Magenta;
        toolStripButtonSvgAdd.Name = "toolStripButtonSvgAdd";
        toolStripButtonSvgAdd.Size = new Size(49, 22);
        toolStripButtonSvgAdd.Text = "Add";
        toolStripButtonSvgAdd.Click += toolStripButtonSvgAdd_Click;
        toolStripButtonSvgRemove.ImageSvg = "Delete";
        toolStripButtonSvgRemove.ImageTransparentColor = Color.Magenta;
        toolStripButtonSvgRemove.Name = "toolStripButtonSvgRemove";
        toolStripButtonSvgRemove.Size = new Size(70, 22);
        toolStripButtonSvgRemove.Text = "Remove";
        toolStripButtonSvgRemove.Click += toolStripButtonSvgRemove_Click;
        dataGridViewDb.AllowUserToAddRows = false;
        dataGridViewDb.AllowUserToDeleteRows = false;
        dataGridViewDb.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridViewDb.BackgroundColor = Color.White;
        dataGridViewDb.BorderStyle = BorderStyle.None;
        dataGridViewDb.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridViewDb.Dock = DockStyle.Fill;
        dataGridViewDb.Location = new Point(0, 25);
        dataGridViewDb.Margin = new Padding(10);
        dataGridViewDb.Name = "dataGridViewDb";
        dataGridViewDb.ReadOnly = true;
        dataGridViewDb.RowHeadersVisible = false;
        dataGridViewDb.RowTemplate.Height = 25;
        dataGridViewDb.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dataGridViewDb.Size = new Size(508, 287);
        dataGridViewDb.TabIndex = 1;
        enableBlocking.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        enableBlocking.BackColor = SystemColors.Window;
        enableBlocking.Location = new Point(395, 3);
        enableBlocking.Name = "enableBlocking";
        enableBlocking.Size = new Size(110, 19);
        enableBlocking.TabIndex = 4;
        enableBlocking.Text = "Enable blocking";
        enableBlocking.TextAlign = ContentAlignment.MiddleRight;
        enableBlocking.UseVisualStyleBackColor = false;
        enableBlocking.CheckedChanged += checkBox1_CheckedChanged;
        AutoScaleDimensions = new SizeF(7f, 15f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(508, 312);
        Controls.Add(enableBlocking);
        Controls.Add(dataGridViewDb);
        Controls.Add(toolStripEditingTools);
        Name = "SecurityManagerForm";
        ShowIcon = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Blacklist Manager";
        toolStripEditingTools.ResumeLayout(false);
        toolStripEditingTools.PerformLayout();
        ((ISupportInitialize)dataGridViewDb).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
