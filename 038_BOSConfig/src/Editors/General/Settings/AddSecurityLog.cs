/*
 * A small fixed-size dialog asks for one IP address and returns it to the caller through
 * BlacklistIPAddress together with DialogResult.OK. The OK button and the Enter key run the same
 * parse-and-check path. Escape closes the dialog without a result. The caller should read
 * BlacklistIPAddress only after ShowDialog returns OK, because the property is assigned only on a
 * successful parse.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Drawing;

namespace BOSConfig.Editors.General.Settings
{
    public class AddSecurityLog : Form
    {
        private IContainer components;
        private Panel panel1;
        private Panel panel2;
        private TextBox textBoxIPAddress;
        private Button buttonOK;
        private Label labelIP;

        /// <summary>
        /// Hidden keeps the designer from writing this property into InitializeComponent; it is
        /// only ever set at runtime from buttonOK_Click.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPAddress BlacklistIPAddress { get; set; }

        public AddSecurityLog()
        {
            InitializeComponent();
            KeyPreview = true; // "Capture" all key presses, insted of it being captured by a control
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                bool parseValue = IPAddress.TryParse(textBoxIPAddress.Text, out IPAddress ip);

                // check if IP address is valid
                if (parseValue && (ip.AddressFamily == AddressFamily.InterNetwork || ip.AddressFamily == AddressFamily.InterNetworkV6))
                {
                    BlacklistIPAddress = ip; // save IP address in BlacklistIPAddress propery
                    // DialogResult must be set before Close so that ShowDialog reports OK to the
                    // caller.
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    MessageBox.Show($"IP Address is not in a correct format!", "Error", MessageBoxButtons.OK);
                }

            }
            catch
            {
                MessageBox.Show($"Error occured while adding IP address.", "Error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Enter calls buttonOK_Click directly, so it shows the same error box or the same OK
        /// result as a mouse click. Escape closes the form without setting OK.
        /// </summary>
        private void AddSecurityLog_KeyDown(object sender, KeyEventArgs e)
        {
            // OnKeyDown not working with enter on Mono, so KeyCode is used instead
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        buttonOK_Click(sender, e);
                        break;
                    case Keys.Escape:
                        this.Close();
                        break;
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error occured while closing form: " + ex.Message);
            }
        }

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
            this.panel1 = new Panel();
            this.labelIP = new Label();
            this.textBoxIPAddress = new TextBox();
            this.panel2 = new Panel();
            this.buttonOK = new Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelIP);
            this.panel1.Controls.Add(this.textBoxIPAddress);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(290, 50);
            this.panel1.TabIndex = 0;
            // 
            // labelIP
            // 
            this.labelIP.AutoSize = true;
            this.labelIP.Location = new Point(16, 19);
            this.labelIP.Name = "labelIP";
            this.labelIP.Size = new Size(20, 15);
            this.labelIP.TabIndex = 5;
            this.labelIP.Text = "IP:";
            // 
            // textBoxIPAddress
            // 
            this.textBoxIPAddress.Location = new Point(41, 16);
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            this.textBoxIPAddress.Size = new Size(231, 23);
            this.textBoxIPAddress.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonOK);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 39);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(290, 50);
            this.panel2.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(186, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(86, 31);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // AddSecurityLog
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.ClientSize = new Size(290, 89);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add IP";
            this.KeyDown += new KeyEventHandler(this.AddSecurityLog_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
