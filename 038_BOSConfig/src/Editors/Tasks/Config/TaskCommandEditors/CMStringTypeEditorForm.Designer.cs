namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    partial class CMStringTypeEditorForm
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
            labelProperties = new Label();
            labelStaticText = new Label();
            textBox1 = new TextBox();
            panel1 = new Panel();
            buttonOK = new Button();
            label1 = new Label();
            propertyReferenceListEditorReportedProperties = new ValueReferenceListEditor();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // labelProperties
            // 
            labelProperties.AutoSize = true;
            labelProperties.Dock = DockStyle.Top;
            labelProperties.Location = new System.Drawing.Point(12, 214);
            labelProperties.Margin = new Padding(4, 0, 4, 0);
            labelProperties.Name = "labelProperties";
            labelProperties.Padding = new Padding(0, 6, 0, 0);
            labelProperties.Size = new System.Drawing.Size(60, 21);
            labelProperties.TabIndex = 19;
            labelProperties.Text = "Properties";
            // 
            // labelStaticText
            // 
            labelStaticText.AutoSize = true;
            labelStaticText.Dock = DockStyle.Top;
            labelStaticText.Location = new System.Drawing.Point(12, 12);
            labelStaticText.Margin = new Padding(4, 0, 4, 0);
            labelStaticText.Name = "labelStaticText";
            labelStaticText.Size = new System.Drawing.Size(28, 15);
            labelStaticText.TabIndex = 18;
            labelStaticText.Text = "Text";
            // 
            // textBox1
            // 
            textBox1.AcceptsReturn = true;
            textBox1.Dock = DockStyle.Top;
            textBox1.Location = new System.Drawing.Point(12, 92);
            textBox1.Margin = new Padding(4, 3, 4, 3);
            textBox1.MaxLength = 2147483646;
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new System.Drawing.Size(499, 122);
            textBox1.TabIndex = 0;
            textBox1.TextChanged += textBox1_TextChanged;
            textBox1.KeyDown += textBox1_KeyDown;
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonOK);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(12, 541);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(499, 52);
            panel1.TabIndex = 21;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new System.Drawing.Point(406, 12);
            buttonOK.Margin = new Padding(4, 3, 4, 3);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(93, 40);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += buttonOK_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Top;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            label1.Location = new System.Drawing.Point(12, 27);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(401, 65);
            label1.TabIndex = 22;
            label1.Text = "- Use '%0',...,'%x' formatters to insert property values.\r\n\r\n- It is possible to add true and false text for boolean values: '%0[[trueText,falseText]]'\r\n\r\n- If % charcter is needed, use /%/ instead.";
            // 
            // propertyReferenceListEditorReportedProperties
            // 
            propertyReferenceListEditorReportedProperties.AllowDrop = true;
            propertyReferenceListEditorReportedProperties.ClipboardIdentifier = "PropertyReference";
            propertyReferenceListEditorReportedProperties.Dock = DockStyle.Fill;
            propertyReferenceListEditorReportedProperties.Location = new System.Drawing.Point(12, 235);
            propertyReferenceListEditorReportedProperties.Margin = new Padding(5, 3, 5, 3);
            propertyReferenceListEditorReportedProperties.Name = "propertyReferenceListEditorReportedProperties";
            propertyReferenceListEditorReportedProperties.Size = new System.Drawing.Size(499, 306);
            propertyReferenceListEditorReportedProperties.Sorted = false;
            propertyReferenceListEditorReportedProperties.TabIndex = 1;
            // 
            // CMStringTypeEditorForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(523, 605);
            Controls.Add(propertyReferenceListEditorReportedProperties);
            Controls.Add(panel1);
            Controls.Add(labelProperties);
            Controls.Add(textBox1);
            Controls.Add(label1);
            Controls.Add(labelStaticText);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Margin = new Padding(4, 3, 4, 3);
            Name = "CMStringTypeEditorForm";
            Padding = new Padding(12);
            StartPosition = FormStartPosition.CenterParent;
            Text = "String Editor";
            FormClosing += CMStringTypeEditorForm_FormClosing;
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private ValueReferenceListEditor propertyReferenceListEditorReportedProperties;
        private Label labelProperties;
        private Label labelStaticText;
        private TextBox textBox1;
        private Panel panel1;
        private Button buttonOK;
        private Label label1;
    }
}
