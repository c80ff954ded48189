using System.ComponentModel;
using System.Windows.Forms;

namespace BOSConfig.Editors.General.Settings {
    partial class MultiAdminManagerForm {
        
        private IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            label1 = new Label();
            labelStatus = new Label();
            label3 = new Label();
            label4 = new Label();
            qrPictureBox = new PictureBox();
            StartButton = new Button();
            manualCodeLabel = new Label();
            qrCodeLabel = new Label();
            ((ISupportInitialize)qrPictureBox).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 20);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(173, 15);
            label1.TabIndex = 0;
            label1.Text = "Commissioning window status:";
            // 
            // labelStatus
            // 
            labelStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            labelStatus.AutoSize = true;
            labelStatus.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            labelStatus.Location = new System.Drawing.Point(185, 20);
            labelStatus.Name = "labelStatus";
            labelStatus.Padding = new Padding(1);
            labelStatus.Size = new System.Drawing.Size(45, 17);
            labelStatus.TabIndex = 1;
            labelStatus.Text = "Closed";
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 71);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(57, 15);
            label3.TabIndex = 2;
            label3.Text = "QR Code:";
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(12, 46);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(79, 15);
            label4.TabIndex = 3;
            label4.Text = "Manual code:";
            // 
            // qrPictureBox
            // 
            qrPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            qrPictureBox.Location = new System.Drawing.Point(58, 107);
            qrPictureBox.Name = "qrPictureBox";
            qrPictureBox.Size = new System.Drawing.Size(180, 180);
            qrPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            qrPictureBox.TabIndex = 4;
            qrPictureBox.TabStop = false;
            // 
            // StartButton
            // 
            StartButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            StartButton.Location = new System.Drawing.Point(234, 16);
            StartButton.Name = "StartButton";
            StartButton.Size = new System.Drawing.Size(50, 29);
            StartButton.TabIndex = 5;
            StartButton.Text = "Open";
            StartButton.UseVisualStyleBackColor = true;
            StartButton.Click +=this.button1_Click;
            // 
            // manualCodeLabel
            // 
            manualCodeLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            manualCodeLabel.AutoSize = true;
            manualCodeLabel.Location = new System.Drawing.Point(97, 46);
            manualCodeLabel.Name = "manualCodeLabel";
            manualCodeLabel.Size = new System.Drawing.Size(0, 15);
            manualCodeLabel.TabIndex = 6;
            // 
            // qrCodeLabel
            // 
            qrCodeLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            qrCodeLabel.AutoSize = true;
            qrCodeLabel.Location = new System.Drawing.Point(97, 71);
            qrCodeLabel.Name = "qrCodeLabel";
            qrCodeLabel.Size = new System.Drawing.Size(0, 15);
            qrCodeLabel.TabIndex = 7;
            // 
            // MultiAdminManagerForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(295, 301);
            Controls.Add(qrCodeLabel);
            Controls.Add(manualCodeLabel);
            Controls.Add(StartButton);
            Controls.Add(qrPictureBox);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(labelStatus);
            Controls.Add(label1);
            MinimumSize = new System.Drawing.Size(311, 340);
            Name = "MultiAdminManagerForm";
            Text = "MultiAdminManagerForm";
            ((ISupportInitialize)qrPictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private Label label1;
        private Label labelStatus;
        private Label label3;
        private Label label4;
        private PictureBox qrPictureBox;
        private Button StartButton;
        private Label manualCodeLabel;
        private Label qrCodeLabel;
    }
}
