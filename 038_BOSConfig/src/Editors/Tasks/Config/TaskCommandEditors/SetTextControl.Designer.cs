using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
  partial class SetTextControl
  {
    private System.ComponentModel.IContainer components = null;
    private ValueReferenceListEditor propertyReferenceListEditorReportedProperties;
    private Label labelProperties;
    private Label labelStaticText;
    private TextBox textBox1;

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
            labelProperties = new Label();
            labelStaticText = new Label();
            textBox1 = new TextBox();
            propertyReferenceListEditorReportedProperties = new ValueReferenceListEditor();
            SuspendLayout();
            // 
            // labelProperties
            // 
            labelProperties.AutoSize = true;
            labelProperties.Dock =  DockStyle.Top;
            labelProperties.Location = new System.Drawing.Point(0, 58);
            labelProperties.Name = "labelProperties";
            labelProperties.Size = new System.Drawing.Size(57, 13);
            labelProperties.TabIndex = 19;
            labelProperties.Text = "Properties:";
            // 
            // labelStaticText
            // 
            labelStaticText.AutoSize = true;
            labelStaticText.Dock =  DockStyle.Top;
            labelStaticText.Location = new System.Drawing.Point(0, 0);
            labelStaticText.Name = "labelStaticText";
            labelStaticText.Size = new System.Drawing.Size(277, 13);
            labelStaticText.TabIndex = 18;
            labelStaticText.Text = "Text: (use '%0',...,'%x' formatters to insert property values) ";
            // 
            // textBox1
            // 
            textBox1.AcceptsReturn = true;
            textBox1.Dock =  DockStyle.Top;
            textBox1.Location = new System.Drawing.Point(0, 13);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ScrollBars =  ScrollBars.Vertical;
            textBox1.Size = new System.Drawing.Size(442, 45);
            textBox1.TabIndex = 20;
            textBox1.TextChanged +=  textBox1_TextChanged;
            textBox1.KeyDown +=  textBox1_KeyDown;
            // 
            // propertyReferenceListEditorReportedProperties
            // 
            propertyReferenceListEditorReportedProperties.AllowDrop = true;
            propertyReferenceListEditorReportedProperties.ClipboardIdentifier = "PropertyReference";
            propertyReferenceListEditorReportedProperties.Dock =  DockStyle.Fill;
            propertyReferenceListEditorReportedProperties.Location = new System.Drawing.Point(0, 71);
            propertyReferenceListEditorReportedProperties.Name = "propertyReferenceListEditorReportedProperties";
            propertyReferenceListEditorReportedProperties.Size = new System.Drawing.Size(442, 149);
            propertyReferenceListEditorReportedProperties.Sorted = false;
            propertyReferenceListEditorReportedProperties.TabIndex = 17;
            // 
            // SetTextControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode =  AutoScaleMode.Font;
            Controls.Add(propertyReferenceListEditorReportedProperties);
            Controls.Add(labelProperties);
            Controls.Add(textBox1);
            Controls.Add(labelStaticText);
            Name = "SetTextControl";
            Size = new System.Drawing.Size(442, 220);
            ResumeLayout(false);
            PerformLayout();
    }

    #endregion
  }
}
