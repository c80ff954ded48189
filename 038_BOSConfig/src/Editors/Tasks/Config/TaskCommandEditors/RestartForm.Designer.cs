using System.Windows.Forms;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
  partial class RestartForm
  {
    private Button button1;
    private Panel panel1;
    private Panel panel2;
    private Button buttonCancel;
    private NumericUpDown numericUpDownConstant;
    private RadioButton radioButtonProperty;
    private RadioButton radioButtonConstant;
    private ComboBox comboBoxInterval;
    private Label label1;
    Common.ValueReferenceSelector propertySelectorInputProperty;

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestartForm));
            button1 = new Button();
            panel1 = new Panel();
            comboBoxInterval = new ComboBox();
            label1 = new Label();
            propertySelectorInputProperty = new Common.ValueReferenceSelector();
            radioButtonProperty = new RadioButton();
            numericUpDownConstant = new NumericUpDown();
            radioButtonConstant = new RadioButton();
            panel2 = new Panel();
            buttonCancel = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownConstant).BeginInit();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Anchor =  AnchorStyles.Bottom | AnchorStyles.Right;
            button1.DialogResult =  DialogResult.OK;
            button1.Location = new System.Drawing.Point(267, 12);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(96, 43);
            button1.TabIndex = 1;
            button1.Text = "OK";
            button1.Click +=  button1_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(comboBoxInterval);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(propertySelectorInputProperty);
            panel1.Controls.Add(radioButtonProperty);
            panel1.Controls.Add(numericUpDownConstant);
            panel1.Controls.Add(radioButtonConstant);
            panel1.Dock =  DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(10, 10);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(363, 183);
            panel1.TabIndex = 16;
            // 
            // comboBoxInterval
            // 
            comboBoxInterval.Dock =  DockStyle.Top;
            comboBoxInterval.DropDownStyle =  ComboBoxStyle.DropDownList;
            comboBoxInterval.FormattingEnabled = true;
            comboBoxInterval.Location = new System.Drawing.Point(0, 107);
            comboBoxInterval.Name = "comboBoxInterval";
            comboBoxInterval.Size = new System.Drawing.Size(363, 23);
            comboBoxInterval.TabIndex = 21;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock =  DockStyle.Top;
            label1.Location = new System.Drawing.Point(0, 92);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(73, 15);
            label1.TabIndex = 20;
            label1.Text = "Interval unit:";
            // 
            // propertySelectorInputProperty
            // 
            propertySelectorInputProperty.AllowDrop = true;
            propertySelectorInputProperty.CanClear = true;
            propertySelectorInputProperty.DataTypes = null;
            propertySelectorInputProperty.Dock =  DockStyle.Top;
            propertySelectorInputProperty.Filter =  BOSCommon.Helpers.ShowFilter.Normal;
            propertySelectorInputProperty.Location = new System.Drawing.Point(0, 61);
            propertySelectorInputProperty.Margin = new Padding(4, 3, 4, 3);
            propertySelectorInputProperty.Name = "propertySelectorInputProperty";
            propertySelectorInputProperty.ReferenceName = "";
            propertySelectorInputProperty.SelectedProperty = null;
            propertySelectorInputProperty.Size = new System.Drawing.Size(363, 31);
            propertySelectorInputProperty.TabIndex = 22;
            // 
            // radioButtonProperty
            // 
            radioButtonProperty.AutoSize = true;
            radioButtonProperty.Dock =  DockStyle.Top;
            radioButtonProperty.Location = new System.Drawing.Point(0, 42);
            radioButtonProperty.Name = "radioButtonProperty";
            radioButtonProperty.Size = new System.Drawing.Size(363, 19);
            radioButtonProperty.TabIndex = 17;
            radioButtonProperty.TabStop = true;
            radioButtonProperty.Text = "Use delay defined by property value";
            radioButtonProperty.UseVisualStyleBackColor = true;
            // 
            // numericUpDownConstant
            // 
            numericUpDownConstant.Dock =  DockStyle.Top;
            numericUpDownConstant.Location = new System.Drawing.Point(0, 19);
            numericUpDownConstant.Maximum = new decimal( new int[] { 84600000, 0, 0, 0 });
            numericUpDownConstant.Minimum = new decimal( new int[] { 1, 0, 0, 0 });
            numericUpDownConstant.Name = "numericUpDownConstant";
            numericUpDownConstant.Size = new System.Drawing.Size(363, 23);
            numericUpDownConstant.TabIndex = 18;
            numericUpDownConstant.Value = new decimal( new int[] { 1, 0, 0, 0 });
            // 
            // radioButtonConstant
            // 
            radioButtonConstant.AutoSize = true;
            radioButtonConstant.Dock =  DockStyle.Top;
            radioButtonConstant.Location = new System.Drawing.Point(0, 0);
            radioButtonConstant.Name = "radioButtonConstant";
            radioButtonConstant.Size = new System.Drawing.Size(363, 19);
            radioButtonConstant.TabIndex = 16;
            radioButtonConstant.TabStop = true;
            radioButtonConstant.Text = "Use constant delay";
            radioButtonConstant.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            panel2.Controls.Add(buttonCancel);
            panel2.Controls.Add(button1);
            panel2.Dock =  DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(10, 193);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(363, 55);
            panel2.TabIndex = 17;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor =  AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult =  DialogResult.OK;
            buttonCancel.Location = new System.Drawing.Point(163, 12);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(96, 43);
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click +=  buttonCancel_Click;
            // 
            // RestartForm
            // 
            AcceptButton =  button1;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode =  AutoScaleMode.Font;
            CancelButton =  buttonCancel;
            ClientSize = new System.Drawing.Size(383, 258);
            Controls.Add(panel1);
            Controls.Add(panel2);
            FormBorderStyle =  FormBorderStyle.SizableToolWindow;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RestartForm";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition =  FormStartPosition.CenterParent;
            Text = "Restart";
            FormClosing +=  RestartForm_FormClosing;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownConstant).EndInit();
            panel2.ResumeLayout(false);
            ResumeLayout(false);
    }

    #endregion
  }
}
