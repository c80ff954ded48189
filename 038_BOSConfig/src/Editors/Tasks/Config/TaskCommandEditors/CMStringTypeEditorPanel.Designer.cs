using BOSConfig.Editors.Common.Config.Interfaces;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    partial class CMStringTypeEditorPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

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
            labelProperties = new Label();
            textBox1 = new TextBox();
            propertyReferenceListEditorReportedProperties = new ValueReferenceListEditor();
            splitContainer1 = new SplitContainer();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // labelProperties
            // 
            labelProperties.AutoSize = true;
            labelProperties.Dock = DockStyle.Top;
            labelProperties.Location = new System.Drawing.Point(0, 0);
            labelProperties.Margin = new Padding(4, 0, 4, 0);
            labelProperties.Name = "labelProperties";
            labelProperties.Padding = new Padding(0, 10, 0, 0);
            labelProperties.Size = new System.Drawing.Size(319, 25);
            labelProperties.TabIndex = 19;
            labelProperties.Text = "Values (use '%0',...,'%x' formatters to insert values into text):";
            // 
            // textBox1
            // 
            textBox1.AcceptsReturn = true;
            textBox1.Dock = DockStyle.Fill;
            textBox1.Location = new System.Drawing.Point(0, 0);
            textBox1.Margin = new Padding(4, 3, 4, 3);
            textBox1.MaxLength = 2147483646;
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new System.Drawing.Size(600, 233);
            textBox1.TabIndex = 20;
            textBox1.TextChanged += textBox1_TextChanged;
            textBox1.KeyDown += textBox1_KeyDown;
            textBox1.Leave += textBox1_Leave;
            // 
            // propertyReferenceListEditorReportedProperties
            // 
            propertyReferenceListEditorReportedProperties.AllowDrop = true;
            propertyReferenceListEditorReportedProperties.ClipboardIdentifier = "PropertyReference";
            propertyReferenceListEditorReportedProperties.BackColor = System.Drawing.Color.Transparent;
            propertyReferenceListEditorReportedProperties.Dock = DockStyle.Top;
            propertyReferenceListEditorReportedProperties.Location = new System.Drawing.Point(0, 25);
            propertyReferenceListEditorReportedProperties.Margin = new Padding(7, 6, 7, 0);
            propertyReferenceListEditorReportedProperties.MaximumSize = new System.Drawing.Size(0, 150);
            propertyReferenceListEditorReportedProperties.MinimumSize = new System.Drawing.Size(350, 150);
            propertyReferenceListEditorReportedProperties.Name = "propertyReferenceListEditorReportedProperties";
            propertyReferenceListEditorReportedProperties.Size = new System.Drawing.Size(600, 150);
            propertyReferenceListEditorReportedProperties.TabIndex = 17;
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = System.Drawing.Color.Transparent;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Margin = new Padding(4, 3, 4, 3);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.BackColor = System.Drawing.Color.Transparent;
            splitContainer1.Panel1.Controls.Add(textBox1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.BackColor = System.Drawing.Color.Transparent;
            splitContainer1.Panel2.Controls.Add(propertyReferenceListEditorReportedProperties);
            splitContainer1.Panel2.Controls.Add(labelProperties);
            splitContainer1.Size = new System.Drawing.Size(600, 420);
            splitContainer1.SplitterDistance = 233;
            splitContainer1.SplitterWidth = 5;
            splitContainer1.TabIndex = 21;
            // 
            // CMStringTypeEditorPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Name = "CMStringTypeEditorPanel";
            Margin = new Padding(4, 3, 4, 3);
            Size = new System.Drawing.Size(600, 420);
            Leave += textBox1_Leave;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel1.PerformLayout();
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ValueReferenceListEditor propertyReferenceListEditorReportedProperties;
        private Label labelProperties;
        private TextBox textBox1;
        private SplitContainer splitContainer1;
    }
}
