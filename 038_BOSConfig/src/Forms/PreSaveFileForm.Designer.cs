namespace BOSConfig.Forms {
    partial class PreSaveFileForm {
        private System.ComponentModel.IContainer? components;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            buttonSaveFile = new Button();
            textBoxComment = new TextBox();
            labelTitle = new Label();
            checkBoxIncludeValues = new CheckBox();
            labelNotice = new Label();
            SuspendLayout();
            // 
            // buttonSaveFile
            // 
            buttonSaveFile.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonSaveFile.Location = new Point(322, 156);
            buttonSaveFile.Name = "buttonSaveFile";
            buttonSaveFile.Size = new Size(93, 23);
            buttonSaveFile.TabIndex = 3;
            buttonSaveFile.Text = "Save as";
            buttonSaveFile.UseVisualStyleBackColor = true;
            buttonSaveFile.Click += button1_Click;
            // 
            // textBoxComment
            // 
            textBoxComment.Location = new Point(12, 33);
            textBoxComment.Multiline = true;
            textBoxComment.Name = "textBoxComment";
            textBoxComment.ScrollBars = ScrollBars.Vertical;
            textBoxComment.Size = new Size(403, 117);
            textBoxComment.TabIndex = 1;
            // 
            // labelTitle
            // 
            labelTitle.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelTitle.Location = new Point(12, 7);
            labelTitle.Name = "labelTitle";
            labelTitle.Size = new Size(403, 23);
            labelTitle.TabIndex = 0;
            labelTitle.Text = "Comment";
            labelTitle.TextAlign = ContentAlignment.TopCenter;
            // 
            // checkBoxIncludeValues
            // 
            checkBoxIncludeValues.AutoSize = true;
            checkBoxIncludeValues.Checked = true;
            checkBoxIncludeValues.CheckState = CheckState.Checked;
            checkBoxIncludeValues.Location = new Point(217, 159);
            checkBoxIncludeValues.Name = "checkBoxIncludeValues";
            checkBoxIncludeValues.Size = new Size(105, 19);
            checkBoxIncludeValues.TabIndex = 2;
            checkBoxIncludeValues.Text = "Include values";
            checkBoxIncludeValues.UseVisualStyleBackColor = true;
            // 
            // labelNotice
            // 
            labelNotice.Location = new Point(12, 156);
            labelNotice.Name = "labelNotice";
            labelNotice.Size = new Size(403, 30);
            labelNotice.TabIndex = 4;
            labelNotice.Visible = false;
            // 
            // PreSaveFileForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            ClientSize = new Size(427, 185);
            Controls.Add(labelNotice);
            Controls.Add(checkBoxIncludeValues);
            Controls.Add(labelTitle);
            Controls.Add(textBoxComment);
            Controls.Add(buttonSaveFile);
            Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Location = new Point(15, 15);
            Name = "PreSaveFileForm";
            ShowIcon = false;
            Text = "PreSaveFileForm";
            KeyDown += PreSaveFileForm_KeyDown;
            ResumeLayout(false);
            PerformLayout();
        }

        private Label labelTitle;
        private TextBox textBoxComment;
        private Button buttonSaveFile;
        private CheckBox checkBoxIncludeValues;
        private Label labelNotice;
    }
}
