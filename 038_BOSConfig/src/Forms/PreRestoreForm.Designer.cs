namespace BOSConfig.Forms {
    partial class PreRestoreForm {
        private System.ComponentModel.IContainer? components;

        private void InitializeComponent() {
            buttonCancel = new Button();
            panel2 = new Panel();
            buttonOk = new Button();
            panel3 = new Panel();
            panel1 = new Panel();
            textBoxInformation = new TextBox();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new Point(370, 15);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(94, 40);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            panel2.Controls.Add(buttonOk);
            panel2.Controls.Add(buttonCancel);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new Point(0, 324);
            panel2.Name = "panel2";
            panel2.Size = new Size(485, 70);
            panel2.TabIndex = 2;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Location = new Point(261, 15);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(94, 40);
            buttonOk.TabIndex = 0;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            panel3.Controls.Add(panel1);
            panel3.Dock = DockStyle.Fill;
            panel3.Location = new Point(0, 0);
            panel3.Name = "panel3";
            panel3.Padding = new Padding(8);
            panel3.Size = new Size(485, 324);
            panel3.TabIndex = 8;
            // 
            // panel1
            // 
            panel1.BackColor = SystemColors.ControlLightLight;
            panel1.Controls.Add(textBoxInformation);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(8, 8);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(8);
            panel1.Size = new Size(469, 316);
            panel1.TabIndex = 1;
            // 
            // textBoxInformation
            // 
            textBoxInformation.BackColor = SystemColors.ControlLightLight;
            textBoxInformation.BorderStyle = BorderStyle.None;
            textBoxInformation.Dock = DockStyle.Fill;
            textBoxInformation.Location = new Point(8, 8);
            textBoxInformation.Multiline = true;
            textBoxInformation.Name = "textBoxInformation";
            textBoxInformation.ReadOnly = true;
            textBoxInformation.ScrollBars = ScrollBars.Vertical;
            textBoxInformation.Size = new Size(453, 300);
            textBoxInformation.TabIndex = 6;
            // 
            // PreRestoreForm
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(485, 394);
            ControlBox = false;
            Controls.Add(panel3);
            Controls.Add(panel2);
            Name = "PreRestoreForm";
            ShowIcon = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Backup Information";
            panel2.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        private Button buttonCancel;
        private Panel panel2;
        private Button buttonOk;
        private Panel panel3;
        private Panel panel1;
        private TextBox textBoxInformation;
    }
}
