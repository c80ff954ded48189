/*
 * Lets a property grid edit a bridge's network settings through a modal dialog.
 * NetworkSettingsEditor.EditValue finds the NodeHost from the grid context, and LoadForm builds
 * the form, calls Edit and shows it modally. Edit requests GetConfig and registers the form so
 * that the reply comes back through PropertyChanged and fills the controls. OK copies the controls
 * into the settings object and sends it with SetConfig, so the change reaches the device without
 * going through the grid value.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using RenriLia.HUE.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.HUE
{
    /// <summary>
    /// Dialog for the bridge's network settings. Edit asks the device for its settings, the reply
    /// arrives through PropertyChanged, and OK sends the edited values back with SetConfig.
    /// </summary>
    public class NetworkSettingsEditorForm : Form, ISubnodeManager
    {
        /// <summary>
        /// Object that OK fills and sends: Edit sets a fresh one, and a GetConfig reply replaces
        /// it.
        /// </summary>
        public NetworkSettings NetworkSettings;
        /// <summary>
        /// Set only by Edit; PropertyChanged and OK both dereference it, so Edit must run before
        /// the form is shown.
        /// </summary>
        public NodeHost Host { get; set; }

        private IContainer components;
        private ErrorProvider AddDeviceFormValidator;
        private CheckBox checkBoxDHCP;
        private Label label3;
        private Label label4;
        private TextBox textBoxIPaddress;
        private TextBox textBoxGateway;
        private Label label5;
        private TextBox textBoxNetmask;
        private Label label8;
        private Panel panel1;
        private Button buttonCancel;
        private Button buttonOK;

        public NetworkSettingsEditorForm()
        {
            InitializeComponent();
        }

        public void Edit(NodeHost host)
        {
            Host = host;
            Host.CallFunction("GetConfig", null);
            Host.Config.RegisterSubnodeManager(this);
            // Placeholder so that OK has an object to fill if no reply has arrived yet; a reply
            // replaces it.
            NetworkSettings = new NetworkSettings();
        }

        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            // Only the NetworkSettings property of this bridge's own path is handled; all other
            // notifications are ignored.
            if (objectName == Host.Path && propertyName == "NetworkSettings")
            {
                ShowNetworkSettings((NetworkSettings)value);
            }
        }

        private void ShowNetworkSettings(NetworkSettings json)
        {
            // Keep the received object so that OK edits and returns it rather than a fresh one.
            NetworkSettings = json;

            // This raises CheckedChanged only when the state differs, which then enables or
            // disables the address boxes.
            checkBoxDHCP.Checked = json.DHCP;
            textBoxIPaddress.Text = json.IPAddress;
            textBoxNetmask.Text = json.Netmask;
            textBoxGateway.Text = json.Gateway;
        }

        /// <summary>
        /// The address boxes start disabled because the designer starts DHCP checked; a reply with
        /// DHCP false unchecks it, this handler runs, and the three boxes become enabled.
        /// </summary>
        private void checkBoxDHCP_CheckedChanged(object sender, EventArgs e)
        {
            bool useDhcp = checkBoxDHCP.Checked;

            textBoxIPaddress.Enabled = !useDhcp;
            textBoxNetmask.Enabled = !useDhcp;
            textBoxGateway.Enabled = !useDhcp;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Nothing is validated here: the text goes out as typed, even from disabled boxes
            // while DHCP is on.
            NetworkSettings.DHCP = checkBoxDHCP.Checked;
            NetworkSettings.IPAddress = textBoxIPaddress.Text;
            NetworkSettings.Gateway = textBoxGateway.Text;
            NetworkSettings.Netmask = textBoxNetmask.Text;

            Host.CallFunction("SetConfig", NetworkSettings);

            // Setting DialogResult makes ShowDialog return OK; Cancel gets its result from the
            // button's DialogResult set in InitializeComponent.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// components owns the ErrorProvider, so disposing it releases that provider with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Top-docked controls stack by reverse add order: label3, added last, sits highest, then
        /// the DHCP box, and panel1 docks to the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AddDeviceFormValidator = new ErrorProvider(components);
            textBoxGateway = new TextBox();
            label5 = new Label();
            textBoxNetmask = new TextBox();
            label8 = new Label();
            textBoxIPaddress = new TextBox();
            label4 = new Label();
            checkBoxDHCP = new CheckBox();
            label3 = new Label();
            panel1 = new Panel();
            buttonCancel = new Button();
            buttonOK = new Button();
            ((ISupportInitialize)AddDeviceFormValidator).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            //
            // AddDeviceFormValidator
            //
            AddDeviceFormValidator.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            AddDeviceFormValidator.ContainerControl = this;
            //
            // textBoxGateway
            //
            textBoxGateway.Dock = DockStyle.Top;
            textBoxGateway.Enabled = false;
            textBoxGateway.Location = new Point(10, 156);
            textBoxGateway.Name = "textBoxGateway";
            textBoxGateway.Size = new Size(318, 20);
            textBoxGateway.TabIndex = 59;
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Dock = DockStyle.Top;
            label5.Location = new Point(10, 138);
            label5.Name = "label5";
            label5.Padding = new Padding(0, 5, 0, 0);
            label5.Size = new Size(49, 18);
            label5.TabIndex = 58;
            label5.Text = "Gateway";
            //
            // textBoxNetmask
            //
            textBoxNetmask.Dock = DockStyle.Top;
            textBoxNetmask.Enabled = false;
            textBoxNetmask.Location = new Point(10, 118);
            textBoxNetmask.Name = "textBoxNetmask";
            textBoxNetmask.Size = new Size(318, 20);
            textBoxNetmask.TabIndex = 57;
            //
            // label8
            //
            label8.AutoSize = true;
            label8.Dock = DockStyle.Top;
            label8.Location = new Point(10, 100);
            label8.Margin = new Padding(3, 5, 3, 0);
            label8.Name = "label8";
            label8.Padding = new Padding(0, 5, 0, 0);
            label8.Size = new Size(49, 18);
            label8.TabIndex = 56;
            label8.Text = "Netmask";
            //
            // textBoxIPaddress
            //
            textBoxIPaddress.Dock = DockStyle.Top;
            textBoxIPaddress.Enabled = false;
            textBoxIPaddress.Location = new Point(10, 80);
            textBoxIPaddress.Name = "textBoxIPaddress";
            textBoxIPaddress.Size = new Size(318, 20);
            textBoxIPaddress.TabIndex = 55;
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Dock = DockStyle.Top;
            label4.Location = new Point(10, 67);
            label4.Name = "label4";
            label4.Size = new Size(58, 13);
            label4.TabIndex = 51;
            label4.Text = "IP Address";
            //
            // checkBoxDHCP
            //
            checkBoxDHCP.AutoSize = true;
            checkBoxDHCP.Checked = true;
            checkBoxDHCP.CheckState = CheckState.Checked;
            checkBoxDHCP.Dock = DockStyle.Top;
            checkBoxDHCP.Location = new Point(10, 40);
            checkBoxDHCP.Name = "checkBoxDHCP";
            checkBoxDHCP.Padding = new Padding(10, 0, 0, 10);
            checkBoxDHCP.Size = new Size(318, 27);
            checkBoxDHCP.TabIndex = 46;
            checkBoxDHCP.Text = "Use DHCP";
            checkBoxDHCP.UseVisualStyleBackColor = true;
            checkBoxDHCP.CheckedChanged += new EventHandler(checkBoxDHCP_CheckedChanged);
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Dock = DockStyle.Top;
            label3.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.Location = new Point(10, 10);
            label3.Name = "label3";
            label3.Padding = new Padding(0, 0, 0, 10);
            label3.Size = new Size(130, 30);
            label3.TabIndex = 50;
            label3.Text = "Network Settings";
            //
            // panel1
            //
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonOK);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(10, 286);
            panel1.Name = "panel1";
            panel1.Size = new Size(318, 40);
            panel1.TabIndex = 60;
            //
            // buttonCancel
            //
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(152, 5);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(80, 35);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            //
            // buttonOK
            //
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(238, 5);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(80, 35);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            //
            // NetworkSettingsEditorForm
            //
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(338, 336);
            Controls.Add(panel1);
            Controls.Add(textBoxGateway);
            Controls.Add(label5);
            Controls.Add(textBoxNetmask);
            Controls.Add(label8);
            Controls.Add(textBoxIPaddress);
            Controls.Add(label4);
            Controls.Add(checkBoxDHCP);
            Controls.Add(label3);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NetworkSettingsEditorForm";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Device";
            ((ISupportInitialize)AddDeviceFormValidator).EndInit();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }

    public class NetworkSettingsEditor : UITypeEditor
    {
        public NodeHost Host;

        /// <summary>
        /// Modal makes the grid show a button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(
            ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(
          ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // Without a context the host cannot be found, so the value goes back untouched.
            if (context == null)
            {
                return value;
            }

            // The host is kept on the editor and replaced on each edit.
            Host = BOSConfig.Editors.Common.Config.SettingsAdapters.SettingsInfoGridAdapterHelpers.GetHostFromContext(context);

            LoadForm(value);

            // The grid value is returned unchanged; edits reach the device through SetConfig, not
            // through the property value.
            return value;
        }

        public void LoadForm(object obj)
        {
            NetworkSettingsEditorForm settings = new NetworkSettingsEditorForm();
            settings.Edit(Host);
            // The dialog result is not read here because OK has already sent SetConfig itself.
            settings.ShowDialog();
        }
    }
}
