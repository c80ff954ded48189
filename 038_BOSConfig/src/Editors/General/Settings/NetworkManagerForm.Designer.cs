using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.General.Settings;

partial class NetworkManagerForm
{
    private System.ComponentModel.IContainer components;
    private Panel panel1;
    private Panel panel2;
    private Panel ipv4ContentPanel;
    private Panel ipv6ContentPanel;
    private RadioButton ipv4radioButtonUseIpAddress;
    private RadioButton ipv4radioButtonObtainIpAutomatically;
    private RadioButton ipv6radioButtonUseIpAddress;
    private RadioButton ipv6radioButtonObtainIpAutomatically;
    private ComboBox comboBoxInterfaces;
    private Button buttonClose;
    private Label ipv4label4;
    private TextBox ipv4textBoxAlternateDNS;
    private Label ipv6label4;
    private TextBox ipv6textBoxAlternateDNS;
    private Label ipv4label5;
    private TextBox ipv4textBoxPreferredDNS;
    private Label ipv6label5;
    private TextBox ipv6textBoxPreferredDNS;
    private Label ipv4label3;
    private TextBox ipv4textBoxGateway;
    private Label ipv6label3;
    private TextBox ipv6textBoxGateway;
    private Label ipv4label2;
    private TextBox ipv4textBoxSubnetMask;
    private Label ipv6label2;
    private TextBox ipv6textBoxPrefixLength;
    private Label ipv4label1;
    private TextBox ipv4textBoxIpAddress;
    private Label ipv6label1;
    private TextBox ipv6textBoxIpAddress;
    private Label ipv6labelDisabledWarning;
    private Panel ipv4dataFieldsPanel;
    private Panel ipv6dataFieldsPanel;
    private Button buttonDisable;
    private Button buttonEnable;
    private CheckBox checkBoxAutomaticSpeedTest;
    private Panel panel6;
    private Panel ipv4ApplyButtonPanel;
    private Button ipv4buttonApply;
    private Panel ipv6ApplyButtonPanel;
    private Button ipv6buttonApply;
    private Panel accordion;
    private Panel ipv4Content;
    private Button ipv4Button;
    private Panel ipv6Content;
    private Button ipv6Button;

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
        panel1 = new Panel();
        buttonClose = new Button();
        panel2 = new Panel();
        accordion = new Panel();
        ipv4Content = new Panel();
        ipv4Button = new Button();
        ipv6Content = new Panel();
        ipv6Button = new Button();
        ipv4ContentPanel = new Panel();
        ipv6ContentPanel = new Panel();
        ipv4ApplyButtonPanel = new Panel();
        ipv4buttonApply = new Button();
        ipv6ApplyButtonPanel = new Panel();
        ipv6buttonApply = new Button();
        ipv4dataFieldsPanel = new Panel();
        ipv6dataFieldsPanel = new Panel();
        ipv4textBoxAlternateDNS = new TextBox();
        ipv4label4 = new Label();
        ipv4textBoxPreferredDNS = new TextBox();
        ipv4label5 = new Label();
        ipv4textBoxGateway = new TextBox();
        ipv4label3 = new Label();
        ipv4textBoxSubnetMask = new TextBox();
        ipv4label2 = new Label();
        ipv4textBoxIpAddress = new TextBox();
        ipv4label1 = new Label();
        ipv6textBoxAlternateDNS = new TextBox();
        ipv6label4 = new Label();
        ipv6textBoxPreferredDNS = new TextBox();
        ipv6label5 = new Label();
        ipv6textBoxGateway = new TextBox();
        ipv6label3 = new Label();
        ipv6textBoxPrefixLength = new TextBox();
        ipv6label2 = new Label();
        ipv6textBoxIpAddress = new TextBox();
        ipv6label1 = new Label();
        ipv4radioButtonUseIpAddress = new RadioButton();
        ipv4radioButtonObtainIpAutomatically = new RadioButton();
        ipv6radioButtonUseIpAddress = new RadioButton();
        ipv6radioButtonObtainIpAutomatically = new RadioButton();
        ipv6labelDisabledWarning = new Label();
        panel6 = new Panel();
        buttonDisable = new Button();
        buttonEnable = new Button();
        checkBoxAutomaticSpeedTest = new CheckBox();
        comboBoxInterfaces = new ComboBox();
        panel1.SuspendLayout();
        panel2.SuspendLayout();
        ipv4ContentPanel.SuspendLayout();
        ipv4ApplyButtonPanel.SuspendLayout();
        ipv6ContentPanel.SuspendLayout();
        ipv6ApplyButtonPanel.SuspendLayout();
        ipv4dataFieldsPanel.SuspendLayout();
        ipv6dataFieldsPanel.SuspendLayout();
        panel6.SuspendLayout();
        SuspendLayout();
        // 
        // panel1
        // 
        panel1.Controls.Add(buttonClose);
        panel1.Dock = DockStyle.Bottom;
        panel1.Location = new Point(12, 445);
        panel1.Margin = new Padding(4, 3, 4, 3);
        panel1.Name = "panel1";
        panel1.Size = new Size(478, 52);
        panel1.TabIndex = 0;
        // 
        // buttonClose
        // 
        buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonClose.DialogResult = DialogResult.Cancel;
        buttonClose.Location = new Point(385, 12);
        buttonClose.Margin = new Padding(4, 3, 4, 3);
        buttonClose.Name = "buttonClose";
        buttonClose.Size = new Size(93, 40);
        buttonClose.TabIndex = 1;
        buttonClose.Text = "Close";
        buttonClose.UseVisualStyleBackColor = true;
        // 
        // panel2
        // 
        panel2.Controls.Add(accordion);
        panel2.Controls.Add(panel6);
        panel2.Controls.Add(comboBoxInterfaces);
        panel2.AutoScroll = true;
        panel2.Dock = DockStyle.Fill;
        panel2.Location = new Point(12, 12);
        panel2.Margin = new Padding(4, 3, 4, 3);
        panel2.Name = "panel2";
        panel2.Size = new Size(478, 433);
        panel2.TabIndex = 1;
        // 
        // ipv4ContentPanel
        // 
        ipv4ContentPanel.Controls.Add(ipv4ApplyButtonPanel);
        ipv4ContentPanel.Controls.Add(ipv4dataFieldsPanel);
        ipv4ContentPanel.Controls.Add(ipv4radioButtonUseIpAddress);
        ipv4ContentPanel.Controls.Add(ipv4radioButtonObtainIpAutomatically);
        ipv4ContentPanel.Dock = DockStyle.Top;
        ipv4ContentPanel.Location = Point.Empty;
        ipv4ContentPanel.Margin = new Padding(4, 3, 4, 3);
        ipv4ContentPanel.Name = "ipv4ContentPanel";
        ipv4ContentPanel.Padding = new Padding(6, 12, 6, 0);
        ipv4ContentPanel.AutoSize = false;
        ipv4ContentPanel.Size = new Size(478, 333);
        ipv4ContentPanel.Visible = true;
        ipv4ContentPanel.TabIndex = 3;
        // 
        // ipv4ApplyButtonPanel
        // 
        ipv4ApplyButtonPanel.Controls.Add(ipv4buttonApply);
        ipv4ApplyButtonPanel.Dock = DockStyle.Top;
        ipv4ApplyButtonPanel.Location = new Point(0, 271);
        ipv4ApplyButtonPanel.Margin = new Padding(4, 3, 4, 3);
        ipv4ApplyButtonPanel.Name = "ipv4ApplyButtonPanel";
        ipv4ApplyButtonPanel.Size = new Size(478, 35);
        ipv4ApplyButtonPanel.TabIndex = 10;
        // 
        // ipv4buttonApply
        // 
        ipv4buttonApply.Location = new Point(372, 8);
        ipv4buttonApply.Margin = new Padding(4, 3, 4, 3);
        ipv4buttonApply.Name = "ipv4buttonApply";
        ipv4buttonApply.Size = new Size(93, 27);
        ipv4buttonApply.TabIndex = 0;
        ipv4buttonApply.Text = "Apply";
        ipv4buttonApply.UseVisualStyleBackColor = true;
        ipv4buttonApply.Click += ipv4buttonApply_Click;
        // 
        // ipv6ApplyButtonPanel
        // 
        ipv6ApplyButtonPanel.Controls.Add(ipv6buttonApply);
        ipv6ApplyButtonPanel.Dock = DockStyle.Top;
        ipv6ApplyButtonPanel.Location = new Point(0, 273);
        ipv6ApplyButtonPanel.Margin = new Padding(4, 3, 4, 3);
        ipv6ApplyButtonPanel.Name = "ipv46pplyButtonPanel";
        ipv6ApplyButtonPanel.Size = new Size(478, 35);
        ipv6ApplyButtonPanel.TabIndex = 10;
        // 
        // ipv6buttonApply
        // 
        ipv6buttonApply.Location = new Point(372, 8);
        ipv6buttonApply.Margin = new Padding(4, 3, 4, 3);
        ipv6buttonApply.Name = "ipv6buttonApply";
        ipv6buttonApply.Size = new Size(93, 27);
        ipv6buttonApply.TabIndex = 0;
        ipv6buttonApply.Text = "Apply";
        ipv6buttonApply.UseVisualStyleBackColor = true;
        ipv6buttonApply.Click += ipv6buttonApply_Click;
        // 
        // ipv4dataFieldsPanel
        // 
        ipv4dataFieldsPanel.Controls.Add(ipv4textBoxAlternateDNS);
        ipv4dataFieldsPanel.Controls.Add(ipv4label4);
        ipv4dataFieldsPanel.Controls.Add(ipv4textBoxPreferredDNS);
        ipv4dataFieldsPanel.Controls.Add(ipv4label5);
        ipv4dataFieldsPanel.Controls.Add(ipv4textBoxGateway);
        ipv4dataFieldsPanel.Controls.Add(ipv4label3);
        ipv4dataFieldsPanel.Controls.Add(ipv4textBoxSubnetMask);
        ipv4dataFieldsPanel.Controls.Add(ipv4label2);
        ipv4dataFieldsPanel.Controls.Add(ipv4textBoxIpAddress);
        ipv4dataFieldsPanel.Controls.Add(ipv4label1);
        ipv4dataFieldsPanel.Dock = DockStyle.Top;
        ipv4dataFieldsPanel.Enabled = false;
        ipv4dataFieldsPanel.Location = new Point(0, 50);
        ipv4dataFieldsPanel.Margin = new Padding(4, 3, 4, 3);
        ipv4dataFieldsPanel.Name = "ipv4dataFieldsPanel";
        ipv4dataFieldsPanel.Padding = new Padding(0, 6, 0, 0);
        ipv4dataFieldsPanel.Size = new Size(478, 226);
        ipv4dataFieldsPanel.TabIndex = 9;
        // 
        // ipv6dataFieldsPanel
        // 
        ipv6dataFieldsPanel.Controls.Add(ipv6textBoxAlternateDNS);
        ipv6dataFieldsPanel.Controls.Add(ipv6label4);
        ipv6dataFieldsPanel.Controls.Add(ipv6textBoxPreferredDNS);
        ipv6dataFieldsPanel.Controls.Add(ipv6label5);
        ipv6dataFieldsPanel.Controls.Add(ipv6textBoxGateway);
        ipv6dataFieldsPanel.Controls.Add(ipv6label3);
        ipv6dataFieldsPanel.Controls.Add(ipv6textBoxPrefixLength);
        ipv6dataFieldsPanel.Controls.Add(ipv6label2);
        ipv6dataFieldsPanel.Controls.Add(ipv6textBoxIpAddress);
        ipv6dataFieldsPanel.Controls.Add(ipv6label1);
        ipv6dataFieldsPanel.Dock = DockStyle.Top;
        ipv6dataFieldsPanel.Enabled = false;
        ipv6dataFieldsPanel.Location = new Point(0, 50);
        ipv6dataFieldsPanel.Margin = new Padding(4, 3, 4, 3);
        ipv6dataFieldsPanel.Name = "ipv6dataFieldsPanel";
        ipv6dataFieldsPanel.Padding = new Padding(0, 6, 0, 0);
        ipv6dataFieldsPanel.Size = new Size(478, 226);
        ipv6dataFieldsPanel.TabIndex = 9;
        // 
        // accordion
        // 
        accordion.Dock = DockStyle.Top;
        accordion.Controls.Add(ipv6Content);
        accordion.Controls.Add(ipv6Button);
        accordion.Controls.Add(ipv4Content);
        accordion.Controls.Add(ipv4Button);
        // 
        // ipv4Content
        // 
        ipv4Content.Dock = DockStyle.Top;
        ipv4Content.AutoSize = false;
        ipv4Content.MinimumSize = new Size(0, 0);
        ipv4Content.Controls.Add(ipv4ContentPanel);
        ipv4Content.Padding = new Padding(1, 0, 1, 1);
        ipv4Content.Visible = true;
        // 
        // ipv4Button
        // 
        ipv4Button.Dock = DockStyle.Top;
        ipv4Button.Text = "IPv4";
        ipv4Button.TextAlign = ContentAlignment.MiddleLeft;
        ipv4Button.Height = 30;
        ipv4Button.BackColor = Color.White;
        ipv4Button.FlatStyle = FlatStyle.Flat;
        ipv4Button.FlatAppearance.BorderSize = 1;
        ipv4Button.FlatAppearance.BorderColor = Color.LightGray;
        ipv4Button.Click += SectionButton_Click;
        ipv4Button.Paint += AccordionButton_Paint;
        // 
        // ipv6labelDisabledWarning
        // 
        ipv6labelDisabledWarning.AutoSize = false;
        ipv6labelDisabledWarning.Dock = DockStyle.Top;
        ipv6labelDisabledWarning.Height = 40;
        ipv6labelDisabledWarning.Margin = new Padding(4, 3, 4, 3);
        ipv6labelDisabledWarning.Name = "ipv6labelDisabledWarning";
        ipv6labelDisabledWarning.TabIndex = 0;
        ipv6labelDisabledWarning.Text = "IPv6 is disabled for this interface in the kernel (net.ipv6.conf.disable_ipv6=1).";
        ipv6labelDisabledWarning.TextAlign = ContentAlignment.MiddleLeft;
        ipv6labelDisabledWarning.ForeColor = Color.Firebrick;
        ipv6labelDisabledWarning.Visible = false;
        // 
        // ipv6ContentPanel
        // 
        ipv6ContentPanel.Controls.Add(ipv6ApplyButtonPanel);
        ipv6ContentPanel.Controls.Add(ipv6dataFieldsPanel);
        ipv6ContentPanel.Controls.Add(ipv6radioButtonUseIpAddress);
        ipv6ContentPanel.Controls.Add(ipv6radioButtonObtainIpAutomatically);
        ipv6ContentPanel.Controls.Add(ipv6labelDisabledWarning);
        ipv6ContentPanel.Dock = DockStyle.Top;
        ipv6ContentPanel.Location = Point.Empty;
        ipv6ContentPanel.Margin = new Padding(4, 3, 4, 3);
        ipv6ContentPanel.Name = "ipv6ContentPanel";
        ipv6ContentPanel.Padding = new Padding(6, 12, 6, 0);
        ipv6ContentPanel.AutoSize = false;
        ipv6ContentPanel.Size = new Size(478, 333);
        ipv6ContentPanel.Visible = true;
        // 
        // ipv6Content
        // 
        ipv6Content.Dock = DockStyle.Top;
        ipv6Content.AutoSize = false;
        ipv6Content.Height = 0;
        ipv6Content.Controls.Add(ipv6ContentPanel);
        // 
        // ipv6Button
        // 
        ipv6Button.Dock = DockStyle.Top;
        ipv6Button.Text = "IPv6";
        ipv6Button.TextAlign = ContentAlignment.MiddleLeft;
        ipv6Button.Height = 30;
        ipv6Button.BackColor = Color.White;
        ipv6Button.FlatAppearance.BorderColor = Color.LightGray;
        ipv6Button.FlatStyle = FlatStyle.Flat;
        ipv6Button.FlatAppearance.BorderSize = 1;
        ipv6Button.Click += SectionButton_Click;
        ipv6Button.Paint += AccordionButton_Paint;
        // 
        // ipv4textBoxAlternateDNS
        // 
        ipv4textBoxAlternateDNS.Dock = DockStyle.Fill;
        ipv4textBoxAlternateDNS.Location = new Point(0, 173);
        ipv4textBoxAlternateDNS.Margin = new Padding(4, 3, 4, 3);
        ipv4textBoxAlternateDNS.Name = "ipv4textBoxAlternateDNS";
        ipv4textBoxAlternateDNS.Size = new Size(478, 23);
        ipv4textBoxAlternateDNS.TabIndex = 11;
        // 
        // ipv6textBoxAlternateDNS
        // 
        ipv6textBoxAlternateDNS.Dock = DockStyle.Fill;
        ipv6textBoxAlternateDNS.Location = new Point(0, 173);
        ipv6textBoxAlternateDNS.Margin = new Padding(4, 3, 4, 3);
        ipv6textBoxAlternateDNS.Name = "ipv6textBoxAlternateDNS";
        ipv6textBoxAlternateDNS.Size = new Size(478, 23);
        ipv6textBoxAlternateDNS.TabIndex = 11;
        // 
        // ipv4label4
        // 
        ipv4label4.AutoSize = true;
        ipv4label4.Dock = DockStyle.Top;
        ipv4label4.Location = new Point(0, 158);
        ipv4label4.Margin = new Padding(4, 0, 4, 0);
        ipv4label4.Name = "ipv4label4";
        ipv4label4.Size = new Size(118, 15);
        ipv4label4.TabIndex = 12;
        ipv4label4.Text = "Alternate DNS server:";
        // 
        // ipv6label4
        // 
        ipv6label4.AutoSize = true;
        ipv6label4.Dock = DockStyle.Top;
        ipv6label4.Location = new Point(0, 158);
        ipv6label4.Margin = new Padding(4, 0, 4, 0);
        ipv6label4.Name = "ipv6label4";
        ipv6label4.Size = new Size(118, 15);
        ipv6label4.TabIndex = 12;
        ipv6label4.Text = "Alternate DNS server:";
        // 
        // ipv4textBoxPreferredDNS
        // 
        ipv4textBoxPreferredDNS.Dock = DockStyle.Top;
        ipv4textBoxPreferredDNS.Location = new Point(0, 135);
        ipv4textBoxPreferredDNS.Margin = new Padding(4, 3, 4, 3);
        ipv4textBoxPreferredDNS.Name = "ipv4textBoxPreferredDNS";
        ipv4textBoxPreferredDNS.Size = new Size(478, 23);
        ipv4textBoxPreferredDNS.TabIndex = 9;
        // 
        // ipv6textBoxPreferredDNS
        // 
        ipv6textBoxPreferredDNS.Dock = DockStyle.Top;
        ipv6textBoxPreferredDNS.Location = new Point(0, 135);
        ipv6textBoxPreferredDNS.Margin = new Padding(4, 3, 4, 3);
        ipv6textBoxPreferredDNS.Name = "ipv6textBoxPreferredDNS";
        ipv6textBoxPreferredDNS.Size = new Size(478, 23);
        ipv6textBoxPreferredDNS.TabIndex = 9;
        // 
        // ipv4label5
        // 
        ipv4label5.AutoSize = true;
        ipv4label5.Dock = DockStyle.Top;
        ipv4label5.Location = new Point(0, 120);
        ipv4label5.Margin = new Padding(4, 0, 4, 0);
        ipv4label5.Name = "ipv4label5";
        ipv4label5.Size = new Size(118, 15);
        ipv4label5.TabIndex = 10;
        ipv4label5.Text = "Preferred DNS server:";
        // 
        // ipv6label5
        // 
        ipv6label5.AutoSize = true;
        ipv6label5.Dock = DockStyle.Top;
        ipv6label5.Location = new Point(0, 120);
        ipv6label5.Margin = new Padding(4, 0, 4, 0);
        ipv6label5.Name = "ipv6label5";
        ipv6label5.Size = new Size(118, 15);
        ipv6label5.TabIndex = 10;
        ipv6label5.Text = "Preferred DNS server:";
        // 
        // ipv4textBoxGateway
        // 
        ipv4textBoxGateway.Dock = DockStyle.Top;
        ipv4textBoxGateway.Location = new Point(0, 97);
        ipv4textBoxGateway.Margin = new Padding(4, 3, 4, 3);
        ipv4textBoxGateway.Name = "ipv4textBoxGateway";
        ipv4textBoxGateway.Size = new Size(478, 23);
        ipv4textBoxGateway.TabIndex = 7;
        // 
        // ipv6textBoxGateway
        // 
        ipv6textBoxGateway.Dock = DockStyle.Top;
        ipv6textBoxGateway.Location = new Point(0, 97);
        ipv6textBoxGateway.Margin = new Padding(4, 3, 4, 3);
        ipv6textBoxGateway.Name = "ipv6textBoxGateway";
        ipv6textBoxGateway.Size = new Size(478, 23);
        ipv6textBoxGateway.TabIndex = 7;
        // 
        // ipv4label3
        // 
        ipv4label3.AutoSize = true;
        ipv4label3.Dock = DockStyle.Top;
        ipv4label3.Location = new Point(0, 82);
        ipv4label3.Margin = new Padding(4, 0, 4, 0);
        ipv4label3.Name = "ipv4label3";
        ipv4label3.Size = new Size(96, 15);
        ipv4label3.TabIndex = 8;
        ipv4label3.Text = "Default Gateway:";
        // 
        // ipv6label3
        // 
        ipv6label3.AutoSize = true;
        ipv6label3.Dock = DockStyle.Top;
        ipv6label3.Location = new Point(0, 82);
        ipv6label3.Margin = new Padding(4, 0, 4, 0);
        ipv6label3.Name = "ipv6label3";
        ipv6label3.Size = new Size(96, 15);
        ipv6label3.TabIndex = 8;
        ipv6label3.Text = "Default Gateway:";
        // 
        // ipv4textBoxSubnetMask
        // 
        ipv4textBoxSubnetMask.Dock = DockStyle.Top;
        ipv4textBoxSubnetMask.Location = new Point(0, 59);
        ipv4textBoxSubnetMask.Margin = new Padding(4, 3, 4, 3);
        ipv4textBoxSubnetMask.Name = "ipv4textBoxSubnetMask";
        ipv4textBoxSubnetMask.Size = new Size(478, 23);
        ipv4textBoxSubnetMask.TabIndex = 5;
        // 
        // ipv6textBoxPrefixLength
        // 
        ipv6textBoxPrefixLength.Dock = DockStyle.Top;
        ipv6textBoxPrefixLength.Location = new Point(0, 59);
        ipv6textBoxPrefixLength.Margin = new Padding(4, 3, 4, 3);
        ipv6textBoxPrefixLength.Name = "ipv6textBoxPrefixLength";
        ipv6textBoxPrefixLength.Size = new Size(478, 23);
        ipv6textBoxPrefixLength.TabIndex = 5;
        // 
        // ipv4label2
        // 
        ipv4label2.AutoSize = true;
        ipv4label2.Dock = DockStyle.Top;
        ipv4label2.Location = new Point(0, 44);
        ipv4label2.Margin = new Padding(4, 0, 4, 0);
        ipv4label2.Name = "ipv4label2";
        ipv4label2.Size = new Size(78, 15);
        ipv4label2.TabIndex = 6;
        ipv4label2.Text = "Subnet mask:";
        // 
        // ipv6label2
        // 
        ipv6label2.AutoSize = true;
        ipv6label2.Dock = DockStyle.Top;
        ipv6label2.Location = new Point(0, 44);
        ipv6label2.Margin = new Padding(4, 0, 4, 0);
        ipv6label2.Name = "ipv6label2";
        ipv6label2.Size = new Size(78, 15);
        ipv6label2.TabIndex = 6;
        ipv6label2.Text = "Prefix length:";
        // 
        // ipv4textBoxIpAddress
        // 
        ipv4textBoxIpAddress.Dock = DockStyle.Top;
        ipv4textBoxIpAddress.Location = new Point(0, 21);
        ipv4textBoxIpAddress.Margin = new Padding(4, 3, 4, 3);
        ipv4textBoxIpAddress.Name = "ipv4textBoxIpAddress";
        ipv4textBoxIpAddress.Size = new Size(478, 23);
        ipv4textBoxIpAddress.TabIndex = 3;
        // 
        // ipv6textBoxIpAddress
        // 
        ipv6textBoxIpAddress.Dock = DockStyle.Top;
        ipv6textBoxIpAddress.Location = new Point(0, 21);
        ipv6textBoxIpAddress.Margin = new Padding(4, 3, 4, 3);
        ipv6textBoxIpAddress.Name = "ipv6textBoxIpAddress";
        ipv6textBoxIpAddress.Size = new Size(478, 23);
        ipv6textBoxIpAddress.TabIndex = 3;
        // 
        // ipv4label1
        // 
        ipv4label1.AutoSize = true;
        ipv4label1.Dock = DockStyle.Top;
        ipv4label1.Location = new Point(0, 6);
        ipv4label1.Margin = new Padding(4, 0, 4, 0);
        ipv4label1.Name = "ipv4label1";
        ipv4label1.Size = new Size(63, 15);
        ipv4label1.TabIndex = 4;
        ipv4label1.Text = "IP address:";
        // 
        // ipv6label1
        // 
        ipv6label1.AutoSize = true;
        ipv6label1.Dock = DockStyle.Top;
        ipv6label1.Location = new Point(0, 6);
        ipv6label1.Margin = new Padding(4, 0, 4, 0);
        ipv6label1.Name = "ipv6label1";
        ipv6label1.Size = new Size(63, 15);
        ipv6label1.TabIndex = 4;
        ipv6label1.Text = "IP address:";
        // 
        // ipv4radioButtonUseIpAddress
        // 
        ipv4radioButtonUseIpAddress.AutoSize = true;
        ipv4radioButtonUseIpAddress.Dock = DockStyle.Top;
        ipv4radioButtonUseIpAddress.Location = new Point(0, 31);
        ipv4radioButtonUseIpAddress.Margin = new Padding(4, 3, 4, 3);
        ipv4radioButtonUseIpAddress.Name = "ipv4radioButtonUseIpAddress";
        ipv4radioButtonUseIpAddress.Size = new Size(478, 19);
        ipv4radioButtonUseIpAddress.TabIndex = 2;
        ipv4radioButtonUseIpAddress.TabStop = true;
        ipv4radioButtonUseIpAddress.Text = "Use the following IP address";
        ipv4radioButtonUseIpAddress.UseVisualStyleBackColor = true;
        ipv4radioButtonUseIpAddress.CheckedChanged += radioButtonUseIpAddress_CheckedChanged;
        // 
        // ipv4radioButtonObtainIpAutomatically
        // 
        ipv4radioButtonObtainIpAutomatically.AutoSize = true;
        ipv4radioButtonObtainIpAutomatically.Checked = true;
        ipv4radioButtonObtainIpAutomatically.Dock = DockStyle.Top;
        ipv4radioButtonObtainIpAutomatically.Location = new Point(0, 12);
        ipv4radioButtonObtainIpAutomatically.Margin = new Padding(4, 3, 4, 3);
        ipv4radioButtonObtainIpAutomatically.Name = "ipv4radioButtonObtainIpAutomatically";
        ipv4radioButtonObtainIpAutomatically.Size = new Size(478, 19);
        ipv4radioButtonObtainIpAutomatically.TabIndex = 1;
        ipv4radioButtonObtainIpAutomatically.TabStop = true;
        ipv4radioButtonObtainIpAutomatically.Text = "Obtain an IP address automatically";
        ipv4radioButtonObtainIpAutomatically.UseVisualStyleBackColor = true;
        ipv4radioButtonObtainIpAutomatically.CheckedChanged += radioButtonObtainIpAutomatically_CheckedChanged;
        // 
        // ipv6radioButtonUseIpAddress
        // 
        ipv6radioButtonUseIpAddress.AutoSize = true;
        ipv6radioButtonUseIpAddress.Dock = DockStyle.Top;
        ipv6radioButtonUseIpAddress.Location = new Point(0, 31);
        ipv6radioButtonUseIpAddress.Margin = new Padding(4, 3, 4, 3);
        ipv6radioButtonUseIpAddress.Name = "ipv6radioButtonUseIpAddress";
        ipv6radioButtonUseIpAddress.Size = new Size(478, 19);
        ipv6radioButtonUseIpAddress.TabIndex = 2;
        ipv6radioButtonUseIpAddress.TabStop = true;
        ipv6radioButtonUseIpAddress.Text = "Use the following IP address";
        ipv6radioButtonUseIpAddress.UseVisualStyleBackColor = true;
        ipv6radioButtonUseIpAddress.CheckedChanged += radioButtonUseIpAddress_CheckedChanged;
        // 
        // ipv6radioButtonObtainIpAutomatically
        // 
        ipv6radioButtonObtainIpAutomatically.AutoSize = true;
        ipv6radioButtonObtainIpAutomatically.Checked = true;
        ipv6radioButtonObtainIpAutomatically.Dock = DockStyle.Top;
        ipv6radioButtonObtainIpAutomatically.Location = new Point(0, 12);
        ipv6radioButtonObtainIpAutomatically.Margin = new Padding(4, 3, 4, 3);
        ipv6radioButtonObtainIpAutomatically.Name = "ipv6radioButtonObtainIpAutomatically";
        ipv6radioButtonObtainIpAutomatically.Size = new Size(478, 19);
        ipv6radioButtonObtainIpAutomatically.TabIndex = 1;
        ipv6radioButtonObtainIpAutomatically.TabStop = true;
        ipv6radioButtonObtainIpAutomatically.Text = "Obtain an IP address automatically";
        ipv6radioButtonObtainIpAutomatically.UseVisualStyleBackColor = true;
        ipv6radioButtonObtainIpAutomatically.CheckedChanged += radioButtonObtainIpAutomatically_CheckedChanged;
        // 
        // panel6
        // 
        panel6.Controls.Add(checkBoxAutomaticSpeedTest);
        panel6.Controls.Add(buttonDisable);
        panel6.Controls.Add(buttonEnable);
        panel6.Dock = DockStyle.Top;
        panel6.Location = new Point(0, 23);
        panel6.Margin = new Padding(4, 3, 4, 3);
        panel6.Name = "panel6";
        panel6.Size = new Size(478, 47);
        panel6.TabIndex = 7;
        // 
        // buttonDisable
        // 
        buttonDisable.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonDisable.BackColor = SystemColors.ControlLight;
        buttonDisable.FlatStyle = FlatStyle.Flat;
        buttonDisable.Location = new Point(389, 8);
        buttonDisable.Margin = new Padding(4, 3, 4, 3);
        buttonDisable.Name = "buttonDisable";
        buttonDisable.Size = new Size(88, 27);
        buttonDisable.TabIndex = 5;
        buttonDisable.Text = "Disable";
        buttonDisable.UseVisualStyleBackColor = false;
        buttonDisable.Click += buttonDisable_Click;
        // 
        // buttonEnable
        // 
        buttonEnable.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonEnable.BackColor = SystemColors.ControlLight;
        buttonEnable.FlatStyle = FlatStyle.Flat;
        buttonEnable.Location = new Point(294, 8);
        buttonEnable.Margin = new Padding(4, 3, 4, 3);
        buttonEnable.Name = "buttonEnable";
        buttonEnable.Size = new Size(88, 27);
        buttonEnable.TabIndex = 4;
        buttonEnable.Text = "Enable";
        buttonEnable.UseVisualStyleBackColor = false;
        buttonEnable.Click += buttonEnable_Click;
        // 
        // checkBoxAutomaticSpeedTest
        // 
        checkBoxAutomaticSpeedTest.AutoSize = true;
        checkBoxAutomaticSpeedTest.Location = new Point(0, 12);
        checkBoxAutomaticSpeedTest.Name = "checkBoxEnableSpeedtest";
        checkBoxAutomaticSpeedTest.Text = "Automatic Speedtest (every 12h)";
        checkBoxAutomaticSpeedTest.CheckedChanged += checkBoxAutomaticSpeedTest_CheckedChanged;
        // 
        // comboBoxInterfaces
        // 
        comboBoxInterfaces.Dock = DockStyle.Top;
        comboBoxInterfaces.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxInterfaces.FormattingEnabled = true;
        comboBoxInterfaces.Location = new Point(0, 0);
        comboBoxInterfaces.Margin = new Padding(4, 3, 4, 3);
        comboBoxInterfaces.Name = "comboBoxInterfaces";
        comboBoxInterfaces.Size = new Size(478, 23);
        comboBoxInterfaces.TabIndex = 0;
        comboBoxInterfaces.SelectedIndexChanged += comboBoxInterfaces_SelectedIndexChanged;
        // 
        // NetworkManagerForm
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(502, 539);
        Controls.Add(panel2);
        Controls.Add(panel1);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Margin = new Padding(4, 3, 4, 3);
        Name = "NetworkManagerForm";
        Padding = new Padding(12);
        StartPosition = FormStartPosition.CenterParent;
        Text = "Network Manager";
        panel1.ResumeLayout(false);
        panel2.ResumeLayout(false);
        ipv4ContentPanel.ResumeLayout(false);
        ipv4ContentPanel.PerformLayout();
        ipv6ContentPanel.ResumeLayout(false);
        ipv6ContentPanel.PerformLayout();
        ipv4ApplyButtonPanel.ResumeLayout(false);
        ipv4dataFieldsPanel.ResumeLayout(false);
        ipv4dataFieldsPanel.PerformLayout();
        ipv6ApplyButtonPanel.ResumeLayout(false);
        ipv6dataFieldsPanel.ResumeLayout(false);
        ipv6dataFieldsPanel.PerformLayout();
        panel6.ResumeLayout(false);
        ResumeLayout(false);

        ipv4Content.Height = ipv4ContentPanel.Height;
        ipv6Content.Height = 0;
        accordion.Height = ipv4Button.Height + ipv4Content.Height + ipv6Button.Height + ipv6Content.Height;
    }
}
