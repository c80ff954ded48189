/*
 * A WinForms dialog that captures IR codes from a learning device and saves them as command nodes
 * under a device node. The constructor finds the device and the enclosing GC100 host from the
 * selected node, and Load fills the connection controls from that host's stored learner settings.
 * Connect hands the settings to the host and starts a one-second timer that polls the host for
 * connection state and the latest learned code, which is shown in the code box. Learn adds or
 * overwrites a named command, or, when opened on a single command, writes that command's code and
 * closes. Closing the form disconnects the learner.
 */
using BOSCommon.Node.Common;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace BOSConfig.Editors.Devices.GC100.Forms
{
    public class LearnForm : Form
    {
        /// <summary>
        /// Created here only as a placeholder; Load replaces it with the host's "LearnerSettings"
        /// object, which Connect then sends and the Connect button fills from the controls.
        /// </summary>
        private RenriLia.GC100.Common.IRLDriverSettings mSettings;
        private bool mConnected;
        private NodeHost mDeviceHost;
        private NodeHost mMainHost;
        private System.Windows.Forms.Timer mRefreshTimer;
        /// <summary>
        /// Set when the form was opened on a command node; Learn then updates mSingleCommand
        /// instead of adding commands by name.
        /// </summary>
        private bool mSingleComLearn;
        /// <summary>
        /// Last value pushed by the setter, so a timer tick rewrites the code box only when the
        /// host reports a different code, and manual edits survive until then.
        /// </summary>
        private string mLearnedCommand;
        private NodeHost mSingleCommand;

        private IContainer components;
        private Button buttonLearn;
        private Button buttonClose;
        private Label label1;
        private TextBox textBoxName;
        private TextBox textBoxDescrete;
        private Label label2;
        private ComboBox comboBoxDelay;
        private Label label3;
        private Panel panelCommand;
        private Panel panel2;
        private Panel panelFlex;
        private TextBox textBoxIPFlex;
        private Label label5;
        private Panel panelIP;
        private NumericUpDown numericUpDown1;
        private Label label4;
        private TextBox textBoxIP;
        private Label label6;
        private Panel panelCOM;
        private TextBox textBoxCOM;
        private Label label7;
        private ComboBox comboBoxConnection;
        private Label label8;
        private Panel panel1;
        private Button buttonConnect;
        private Label labelStatus;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LearnedCommand
        {
            // Reads the text box, not mLearnedCommand, so user edits are what gets saved.
            get
            {
                return textBoxDescrete.Text;
            }
            set
            {
                if (mLearnedCommand != value)
                {
                    mLearnedCommand = value;
                    this.textBoxDescrete.Text = mLearnedCommand;
                }
            }
        }
        /// <summary>
        /// A command node resolves its device through Parent; a device node is used directly.
        /// </summary>
        public LearnForm(NodeHost selectedObject)
        {
            if (selectedObject.NodeObject.TypeString == "RenriLia.GC100.Devices.IRDevice, RenriLia.GC100")
            {
                mDeviceHost = selectedObject;
            }
            else if (selectedObject.NodeObject.TypeString == "RenriLia.GC100.Commands.IRDeviceCommand, RenriLia.GC100")
            {
                mSingleCommand = selectedObject;
                mDeviceHost = selectedObject.Parent;
                mSingleComLearn = true;
            }
            // The GC100 ancestor owns the learner functions and the config properties polled
            // below.
            mMainHost = mDeviceHost.GetParentNode(typeof(RenriLia.GC100.GC100));

            mSettings = new RenriLia.GC100.Common.IRLDriverSettings();

            // A WinForms timer ticks on the UI thread, so the tick handler can set controls
            // directly; it only starts in Connect.
            mRefreshTimer = new Timer();
            mRefreshTimer.Interval = 1000;
            mRefreshTimer.Tick += mRefreshTimer_Tick;

            InitializeComponent();
        }

        private void LearnForm_Load(object sender, EventArgs e)
        {
            mSettings = (RenriLia.GC100.Common.IRLDriverSettings)mMainHost.Config.GetProperty(mMainHost.Path, "LearnerSettings");

            // The cast assumes item order in comboBoxConnection matches the enum values; setting
            // SelectedIndex also fires SelectedIndexChanged, which updates panel visibility.
            this.comboBoxConnection.SelectedIndex = (int)mSettings.Connection;
            this.textBoxCOM.Text = mSettings.COMPort;
            this.textBoxIP.Text = mSettings.IPAddress;
            this.numericUpDown1.Value = mSettings.Port;
            this.textBoxIPFlex.Text = mSettings.IPAddressFlex;

            if (mSingleComLearn)
            {
                textBoxName.Enabled = false;
            }
            // Blocks the UI thread for one second during Load.
            System.Threading.Thread.Sleep(1000);
        }

        private void Connect()
        {
            labelStatus.Text = "Connecting";
            mMainHost.CallFunction("ConnectLearner", new object[] { mSettings });
            mRefreshTimer.Start();
        }
        private void Disconnect()
        {
            // The timer stops before the host disconnects so no tick polls a learner that is being
            // torn down.
            mRefreshTimer.Stop();
            mMainHost.CallFunction("DisconnectLearner", new object[0]);
            labelStatus.Text = "Offline";
        }

        private void mRefreshTimer_Tick(object sender, EventArgs e)
        {
            mConnected = (bool)mMainHost.Config.GetProperty(mMainHost.Path, "LearnerConnected");
            if (mConnected)
            {
                labelStatus.Text = "Connected";
                // Goes through the property setter, so an unchanged code leaves the text box
                // alone.
                LearnedCommand = (string)mMainHost.Config.GetProperty(mMainHost.Path, "LearnedCommand");
            }
            else
            {
                labelStatus.Text = "Offline";
            }
        }
        /// <summary>
        /// Shows one settings panel for the chosen connection type; an index of -1 or an unknown
        /// value leaves visibility unchanged.
        /// </summary>
        private void SetPanelVisibility()
        {
            if (comboBoxConnection.SelectedIndex != -1)
            {
                switch ((RenriLia.GC100.Common.IRDriverConnectionType)this.comboBoxConnection.SelectedIndex)
                {
                    case RenriLia.GC100.Common.IRDriverConnectionType.SerialOnServer:
                        panelCOM.Visible = true;
                        panelIP.Visible = false;
                        panelFlex.Visible = false;
                        break;
                    case RenriLia.GC100.Common.IRDriverConnectionType.SerialOnDevice:
                        panelCOM.Visible = false;
                        panelIP.Visible = true;
                        panelFlex.Visible = false;
                        break;
                    case RenriLia.GC100.Common.IRDriverConnectionType.ITachFlex:
                        panelCOM.Visible = false;
                        panelIP.Visible = false;
                        panelFlex.Visible = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the list index, not the milliseconds: choosing "50" sends 2.
        /// </summary>
        private void ComboBoxDelaySelectedIndexChanged(object sender, EventArgs e)
        {
            mMainHost.CallFunction("SetLearningTimeout", new object[] { this.comboBoxDelay.SelectedIndex });
            mSettings.Delay = this.comboBoxDelay.SelectedIndex;
        }

        /// <summary>
        /// Learn button: without single-command mode it requires a name, handles name clashes among
        /// command children, then clears the fields for the next command.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!mSingleComLearn)
            {
                if (this.textBoxName.Text == "")
                {
                    MessageBox.Show(this, "Command name can not be empty.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Marks that an existing command matched, so no new node is created.
                bool lOvrWrite = false;
                foreach (NodeHost lHost in mDeviceHost.GetChildren())
                {
                    if (lHost.NodeObject.TypeString == "RenriLia.GC100.Commands.IRDeviceCommand, RenriLia.GC100" && lHost.Name == this.textBoxName.Text)
                    {
                        lOvrWrite = true;
                        if (MessageBox.Show(this, "This command allready exists. Do you want to overwrite the command?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            lHost.SetSetting("Code", this.textBoxDescrete.Text);
                        }
                        else
                        {
                            // Declining the overwrite returns before the fields are cleared.
                            return;
                        }
                    }
                }
                if (!lOvrWrite)
                {
                    // The new node is given the device's parent as its parent argument and then
                    // added beneath the device through AddSubnodeCopy.
                    NodeHost lNewCommand = new NodeHost(this.textBoxName.Text, mDeviceHost.Parent, new RenriLia.GC100.Commands.IRDeviceCommand() { Code = this.textBoxDescrete.Text });
                    mDeviceHost.AddSubnodeCopy(lNewCommand);
                    mDeviceHost.Config.RefreshTreeNode(mDeviceHost);
                }
                this.textBoxName.Text = "";
                this.textBoxDescrete.Text = "";
                this.textBoxName.Focus();
            }
            else
            {
                // Single-command mode skips the name check and writes the code straight to the
                // command.
                mSingleCommand.SetSetting("Code", this.textBoxDescrete.Text);
                this.Close();
            }
        }

        private void LearnForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including after a single-command save and the Close button.
            Disconnect();
        }

        private void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetPanelVisibility();
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // Disconnecting first means the host receives the updated settings on reconnect; every
            // field is copied whatever connection type is chosen.
            Disconnect();
            mSettings.Connection = (RenriLia.GC100.Common.IRDriverConnectionType)this.comboBoxConnection.SelectedIndex;
            mSettings.COMPort = this.textBoxCOM.Text;
            mSettings.IPAddress = this.textBoxIP.Text;
            // numericUpDown1 is limited to 0–65535, so the cast to int cannot overflow.
            mSettings.Port = (int)this.numericUpDown1.Value;
            mSettings.IPAddressFlex = this.textBoxIPFlex.Text;

            Connect();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Matches buttonClose.DialogResult and the form's CancelButton, so Escape behaves the
            // same.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; comboBoxConnection item order is cast to the connection enum elsewhere,
        /// and AcceptButton makes Enter trigger Learn.
        /// </summary>
        private void InitializeComponent()
        {
            buttonLearn = new Button();
            buttonClose = new Button();
            label1 = new Label();
            textBoxName = new TextBox();
            textBoxDescrete = new TextBox();
            label2 = new Label();
            comboBoxDelay = new ComboBox();
            label3 = new Label();
            panelCommand = new Panel();
            panel2 = new Panel();
            panelFlex = new Panel();
            textBoxIPFlex = new TextBox();
            label5 = new Label();
            panelIP = new Panel();
            numericUpDown1 = new NumericUpDown();
            label4 = new Label();
            textBoxIP = new TextBox();
            label6 = new Label();
            panelCOM = new Panel();
            textBoxCOM = new TextBox();
            label7 = new Label();
            comboBoxConnection = new ComboBox();
            label8 = new Label();
            panel1 = new Panel();
            buttonConnect = new Button();
            labelStatus = new Label();
            panelCommand.SuspendLayout();
            panel2.SuspendLayout();
            panelFlex.SuspendLayout();
            panelIP.SuspendLayout();
            ((ISupportInitialize)numericUpDown1).BeginInit();
            panelCOM.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonLearn
            // 
            buttonLearn.Anchor = AnchorStyles.Right;
            buttonLearn.Location = new System.Drawing.Point(317, 11);
            buttonLearn.Name = "buttonLearn";
            buttonLearn.Size = new System.Drawing.Size(80, 30);
            buttonLearn.TabIndex = 1;
            buttonLearn.Text = "Learn";
            buttonLearn.UseVisualStyleBackColor = true;
            buttonLearn.Click += button1_Click;
            // 
            // buttonClose
            // 
            buttonClose.Anchor = AnchorStyles.Right;
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new System.Drawing.Point(231, 11);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(80, 30);
            buttonClose.TabIndex = 2;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += buttonClose_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Top;
            label1.Location = new System.Drawing.Point(0, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(86, 13);
            label1.TabIndex = 2;
            label1.Text = "Command name:";
            // 
            // textBoxName
            // 
            textBoxName.Dock = DockStyle.Top;
            textBoxName.Location = new System.Drawing.Point(0, 13);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new System.Drawing.Size(397, 20);
            textBoxName.TabIndex = 0;
            // 
            // textBoxDescrete
            // 
            textBoxDescrete.Dock = DockStyle.Fill;
            textBoxDescrete.Location = new System.Drawing.Point(0, 80);
            textBoxDescrete.Multiline = true;
            textBoxDescrete.Name = "textBoxDescrete";
            textBoxDescrete.Size = new System.Drawing.Size(397, 69);
            textBoxDescrete.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Top;
            label2.Location = new System.Drawing.Point(0, 67);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(48, 13);
            label2.TabIndex = 4;
            label2.Text = "IR code:";
            // 
            // comboBoxDelay
            // 
            comboBoxDelay.Dock = DockStyle.Top;
            comboBoxDelay.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDelay.FormattingEnabled = true;
            comboBoxDelay.Items.AddRange(new object[] { "20", "35", "50", "100" });
            comboBoxDelay.Location = new System.Drawing.Point(0, 46);
            comboBoxDelay.Name = "comboBoxDelay";
            comboBoxDelay.Size = new System.Drawing.Size(397, 21);
            comboBoxDelay.TabIndex = 6;
            comboBoxDelay.SelectedIndexChanged += ComboBoxDelaySelectedIndexChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Dock = DockStyle.Top;
            label3.Location = new System.Drawing.Point(0, 33);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(92, 13);
            label3.TabIndex = 7;
            label3.Text = "IR end delay (ms):";
            // 
            // panelCommand
            // 
            panelCommand.Controls.Add(textBoxDescrete);
            panelCommand.Controls.Add(label2);
            panelCommand.Controls.Add(comboBoxDelay);
            panelCommand.Controls.Add(label3);
            panelCommand.Controls.Add(textBoxName);
            panelCommand.Controls.Add(label1);
            panelCommand.Dock = DockStyle.Fill;
            panelCommand.Location = new System.Drawing.Point(10, 271);
            panelCommand.Name = "panelCommand";
            panelCommand.Size = new System.Drawing.Size(397, 149);
            panelCommand.TabIndex = 8;
            // 
            // panel2
            // 
            panel2.Controls.Add(buttonLearn);
            panel2.Controls.Add(buttonClose);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(10, 420);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(397, 41);
            panel2.TabIndex = 9;
            // 
            // panelFlex
            // 
            panelFlex.Controls.Add(textBoxIPFlex);
            panelFlex.Controls.Add(label5);
            panelFlex.Dock = DockStyle.Top;
            panelFlex.Location = new System.Drawing.Point(10, 188);
            panelFlex.Name = "panelFlex";
            panelFlex.Padding = new Padding(0, 5, 0, 0);
            panelFlex.Size = new System.Drawing.Size(397, 45);
            panelFlex.TabIndex = 15;
            // 
            // textBoxIPFlex
            // 
            textBoxIPFlex.Dock = DockStyle.Top;
            textBoxIPFlex.Location = new System.Drawing.Point(0, 18);
            textBoxIPFlex.Name = "textBoxIPFlex";
            textBoxIPFlex.Size = new System.Drawing.Size(397, 20);
            textBoxIPFlex.TabIndex = 1;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Dock = DockStyle.Top;
            label5.Location = new System.Drawing.Point(0, 5);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(61, 13);
            label5.TabIndex = 0;
            label5.Text = "IP Address:";
            // 
            // panelIP
            // 
            panelIP.Controls.Add(numericUpDown1);
            panelIP.Controls.Add(label4);
            panelIP.Controls.Add(textBoxIP);
            panelIP.Controls.Add(label6);
            panelIP.Dock = DockStyle.Top;
            panelIP.Location = new System.Drawing.Point(10, 111);
            panelIP.Name = "panelIP";
            panelIP.Padding = new Padding(0, 5, 0, 0);
            panelIP.Size = new System.Drawing.Size(397, 77);
            panelIP.TabIndex = 14;
            // 
            // numericUpDown1
            // 
            numericUpDown1.Dock = DockStyle.Top;
            numericUpDown1.Location = new System.Drawing.Point(0, 51);
            numericUpDown1.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new System.Drawing.Size(397, 20);
            numericUpDown1.TabIndex = 3;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Dock = DockStyle.Top;
            label4.Location = new System.Drawing.Point(0, 38);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(29, 13);
            label4.TabIndex = 2;
            label4.Text = "Port:";
            // 
            // textBoxIP
            // 
            textBoxIP.Dock = DockStyle.Top;
            textBoxIP.Location = new System.Drawing.Point(0, 18);
            textBoxIP.Name = "textBoxIP";
            textBoxIP.Size = new System.Drawing.Size(397, 20);
            textBoxIP.TabIndex = 1;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Dock = DockStyle.Top;
            label6.Location = new System.Drawing.Point(0, 5);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(61, 13);
            label6.TabIndex = 0;
            label6.Text = "IP Address:";
            // 
            // panelCOM
            // 
            panelCOM.Controls.Add(textBoxCOM);
            panelCOM.Controls.Add(label7);
            panelCOM.Dock = DockStyle.Top;
            panelCOM.Location = new System.Drawing.Point(10, 67);
            panelCOM.Name = "panelCOM";
            panelCOM.Padding = new Padding(0, 5, 0, 0);
            panelCOM.Size = new System.Drawing.Size(397, 44);
            panelCOM.TabIndex = 13;
            // 
            // textBoxCOM
            // 
            textBoxCOM.Dock = DockStyle.Top;
            textBoxCOM.Location = new System.Drawing.Point(0, 18);
            textBoxCOM.Name = "textBoxCOM";
            textBoxCOM.Size = new System.Drawing.Size(397, 20);
            textBoxCOM.TabIndex = 1;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Dock = DockStyle.Top;
            label7.Location = new System.Drawing.Point(0, 5);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(56, 13);
            label7.TabIndex = 0;
            label7.Text = "COM Port:";
            // 
            // comboBoxConnection
            // 
            comboBoxConnection.Dock = DockStyle.Top;
            comboBoxConnection.FormattingEnabled = true;
            comboBoxConnection.Items.AddRange(new object[] { "GC-IRL Serial On Server", "GC-IRL Serial On Device", "iTach Flex Integrated Learner" });
            comboBoxConnection.Location = new System.Drawing.Point(10, 46);
            comboBoxConnection.Name = "comboBoxConnection";
            comboBoxConnection.Size = new System.Drawing.Size(397, 21);
            comboBoxConnection.TabIndex = 11;
            comboBoxConnection.SelectedIndexChanged += comboBoxConnection_SelectedIndexChanged;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Dock = DockStyle.Top;
            label8.Location = new System.Drawing.Point(10, 33);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(102, 13);
            label8.TabIndex = 12;
            label8.Text = "IR Learning Device:";
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonConnect);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new System.Drawing.Point(10, 233);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(397, 38);
            panel1.TabIndex = 16;
            // 
            // buttonConnect
            // 
            buttonConnect.Anchor = AnchorStyles.Right;
            buttonConnect.Location = new System.Drawing.Point(317, 8);
            buttonConnect.Name = "buttonConnect";
            buttonConnect.Size = new System.Drawing.Size(80, 30);
            buttonConnect.TabIndex = 1;
            buttonConnect.Text = "Connect";
            buttonConnect.UseVisualStyleBackColor = true;
            buttonConnect.Click += buttonConnect_Click;
            // 
            // labelStatus
            // 
            labelStatus.Dock = DockStyle.Top;
            labelStatus.Location = new System.Drawing.Point(10, 10);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new System.Drawing.Size(397, 23);
            labelStatus.TabIndex = 2;
            labelStatus.Text = "Offline";
            labelStatus.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // LearnForm
            // 
            AcceptButton = buttonLearn;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonClose;
            ClientSize = new System.Drawing.Size(417, 471);
            Controls.Add(panelCommand);
            Controls.Add(panel1);
            Controls.Add(panelFlex);
            Controls.Add(panelIP);
            Controls.Add(panelCOM);
            Controls.Add(comboBoxConnection);
            Controls.Add(label8);
            Controls.Add(panel2);
            Controls.Add(labelStatus);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "LearnForm";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Learn";
            FormClosing += LearnForm_FormClosing;
            Load += LearnForm_Load;
            panelCommand.ResumeLayout(false);
            panelCommand.PerformLayout();
            panel2.ResumeLayout(false);
            panelFlex.ResumeLayout(false);
            panelFlex.PerformLayout();
            panelIP.ResumeLayout(false);
            panelIP.PerformLayout();
            ((ISupportInitialize)numericUpDown1).EndInit();
            panelCOM.ResumeLayout(false);
            panelCOM.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
