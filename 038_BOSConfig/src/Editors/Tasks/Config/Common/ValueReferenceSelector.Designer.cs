namespace BOSConfig.Editors.Tasks.Config.Common;

partial class ValueReferenceSelector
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
        label6 = new System.Windows.Forms.Label();
        labelProperty = new System.Windows.Forms.Label();
        panel1 = new System.Windows.Forms.Panel();
        buttonAdd = new System.Windows.Forms.Button();
        buttonDelete = new System.Windows.Forms.Button();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Dock = System.Windows.Forms.DockStyle.Top;
        label6.Location = new System.Drawing.Point(0, 0);
        label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        label6.Name = "label6";
        label6.Size = new System.Drawing.Size(46, 25);
        label6.TabIndex = 121;
        label6.Text = "Text:";
        label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // labelProperty
        // 
        labelProperty.BackColor = System.Drawing.Color.WhiteSmoke;
        labelProperty.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        labelProperty.Dock = System.Windows.Forms.DockStyle.Fill;
        labelProperty.Location = new System.Drawing.Point(0, 25);
        labelProperty.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
        labelProperty.Name = "labelProperty";
        labelProperty.Size = new System.Drawing.Size(447, 52);
        labelProperty.TabIndex = 125;
        labelProperty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // panel1
        // 
        panel1.Controls.Add(buttonAdd);
        panel1.Controls.Add(buttonDelete);
        panel1.Dock = System.Windows.Forms.DockStyle.Right;
        panel1.Location = new System.Drawing.Point(447, 25);
        panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(253, 52);
        panel1.TabIndex = 126;
        // 
        // buttonAdd
        // 
        buttonAdd.Dock = System.Windows.Forms.DockStyle.Right;
        buttonAdd.Location = new System.Drawing.Point(1, 0);
        buttonAdd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
        buttonAdd.Name = "buttonAdd";
        buttonAdd.Size = new System.Drawing.Size(126, 52);
        buttonAdd.TabIndex = 1;
        buttonAdd.Text = "Add";
        buttonAdd.UseVisualStyleBackColor = true;
        buttonAdd.Click += buttonAdd_Click;
        // 
        // buttonDelete
        // 
        buttonDelete.Dock = System.Windows.Forms.DockStyle.Right;
        buttonDelete.Location = new System.Drawing.Point(127, 0);
        buttonDelete.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
        buttonDelete.Name = "buttonDelete";
        buttonDelete.Size = new System.Drawing.Size(126, 52);
        buttonDelete.TabIndex = 2;
        buttonDelete.Text = "Delete";
        buttonDelete.UseVisualStyleBackColor = true;
        buttonDelete.Click += buttonDelete_Click;
        // 
        // ValueReferenceSelector
        // 
        AllowDrop = true;
        AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(labelProperty);
        Controls.Add(panel1);
        Controls.Add(label6);
        Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
        Name = "ValueReferenceSelector";
        Size = new System.Drawing.Size(700, 77);
        DragDrop += PropertySelector_DragDrop;
        DragOver += PropertySelector_DragOver;
        panel1.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label labelProperty;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button buttonAdd;
    private System.Windows.Forms.Button buttonDelete;
}
