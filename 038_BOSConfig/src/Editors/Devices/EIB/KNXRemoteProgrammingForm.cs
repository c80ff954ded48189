/*
 * Bridges a local KNXnet/IP tunneling server to a remote KNX driver over a WebRTC data channel, so
 * programming tools on this machine can reach the remote device. Init builds the WebRTC client
 * from the host-supplied offer. It hands the SDP answer and local ICE candidates back through
 * Host.CallFunction, and remote ICE candidates come in through PropertyChanged. Once the tunnel
 * reports connected, the Start button is enabled and the user can run the KNX server. Tunneling
 * frames from the server go out through SendRaw, and data-channel messages are fed back into the
 * server. Closing the form stops the server and ends the session.
 */
using BOSCommon.Interfaces;
using BOSCommon.Services.WebRTC;
using RenriLia.EIB.Config;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.KNXServer;
using RenriLia.EIB.Driver.Tunneling.Enums;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using BOSCommon.Drivers.Common;
using Newtonsoft.Json.Linq;

namespace BOSConfig.Editors.Devices.EIB
{
    public class KNXRemoteProgrammingForm : Form, IKNXForm, ISubnodeManager
    {
        /// <summary>
        /// Created only by Init when a license exists and the offer carries an SDP string;
        /// otherwise it stays null.
        /// </summary>
        private WebRTCNodeClient _webRTCClient;
        /// <summary>
        /// Non-null exactly while the user-started server is running, and buttonStart_Click uses
        /// that as its start/stop toggle.
        /// </summary>
        private KNXServer _knxServer;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Button buttonStatus;
        private Button buttonClear;
        private GroupBox groupBoxServerSettings;
        private RichTextBox richTextBoxStatus;
        private Button buttonStart;
        private Label labelConnectionStatus;
        private Panel panel6;
        private TextBox textBoxDevicePath;
        private Label labelDevicePath;
        private Panel panel2;
        private TextBox textBoxPort;
        private Label labelPort;
        private Panel panel3;
        private TextBox textBoxIndividualAddress;
        private Label labelIndividualAddress;

        /// <summary>
        /// Both delegate types let LogMessage and the status setters re-post themselves to the UI
        /// thread with BeginInvoke.
        /// </summary>
        public delegate void LogMessageDelegate(string message);
        public delegate void StatusDelegateDelegate();

        public NodeHost Host { get; }

        /// <summary>
        /// Registering as subnode manager is what routes later PropertyChanged calls, such as
        /// incoming ICE candidates, to this form.
        /// </summary>
        public KNXRemoteProgrammingForm(NodeHost host)
        {
            this.InitializeComponent();
            AppDataStorage.ApplyFormBounds(this);

            this.Host = host;
            this.Host.Config.RegisterSubnodeManager(this);

            // 3671 is the standard KNXnet/IP port and can be edited before starting.
            this.textBoxPort.Text = "3671";

            this.textBoxIndividualAddress.Text = this.Host.CallFunction("GetKNXServerIndividualAddress", null)!.ToString();
            
            this.textBoxDevicePath.Text = this.Host.Path;

            // The address box is read-only from the designer and becomes editable only when the
            // host returned a blank address, so the user can supply one.
            if (string.IsNullOrWhiteSpace(this.textBoxIndividualAddress.Text))
            {
                this.textBoxIndividualAddress.ReadOnly = false;
            }
        }

        /// <summary>
        /// Each early return leaves the Start button disabled and the client null, so no tunnel or
        /// server can be used afterwards. Init calls InitAsync without awaiting it, and the
        /// connection result arrives later through OnConnected or OnError.
        /// </summary>
        public void Init(IConfig config, WebRTCOffer offer, bool hasLicense)
        {
            this.Text = this.Host.Name + " Remote Programming";

            if (!hasLicense)
            {
                this.buttonStart.Enabled = false;
                this.LogMessage(" -> bOS Tunneling Service needs to be activated, please contact sales@vendor.example or request it via License Edit form.");
                return;
            }

            if (offer == null || string.IsNullOrWhiteSpace(offer.SDPOffer))
            {
                this.buttonStart.Enabled = false;
                this.LogMessage(" -> Remote tunnel could not be initialized.");
                this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Exception, "Remote programming WebRTC SDP offer is missing or invalid.");
                return;
            }

            this._webRTCClient = new WebRTCNodeClient(offer, config.ConfigCertificateData);
            this._webRTCClient.OnConnected += this.OnConnected;
            this._webRTCClient.OnDisconnected += this.OnDisconnected;
            this._webRTCClient.OnError += this.OnError;
            this._webRTCClient.OnSendIceCandidate += this.SendIceCandidate;
            this._webRTCClient.OnSetSDPAnswer += this.SetSDPAnswer;
            this._webRTCClient.OnRequestChannelMessage += this.OnMessage;
            this._webRTCClient.InitAsync();
        }

        /// <summary>
        /// Only "IceCandidate" is handled, and other property names are ignored. The value may
        /// arrive as raw JSON, which is deserialized first, or as an already typed
        /// IceCandidateData.
        /// </summary>
        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            if (propertyName == "IceCandidate")
            {
                if (value is JObject jsonObject)
                {
                    var iceCandidateData = jsonObject.ToObject<IceCandidateData>();
                    if (iceCandidateData != null)
                    {
                        this._webRTCClient.OnIceCandidate(iceCandidateData);
                    }
                }
                else if (value is IceCandidateData typedIceCandidateData)
                {
                    this._webRTCClient.OnIceCandidate(typedIceCandidateData);
                }
            }
        }

        private void OnConnected(WebRTCNodeClient client)
        {
            this.LogMessage("Tunnel connection open.");
            this.SetConnectedStatus();
            this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Info, "Remote programming tunnel connection open.");
        }

        private void OnDisconnected(WebRTCNodeClient client)
        {
            this.LogMessage("Tunnel connection closed.");
            this.SetDisconnectedStatus();
            this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Info, "Remote programming tunnel connection closed.");
        }

        private void OnError(WebRTCNodeClient client, string error)
        {
            this.LogMessage("Tunnel connection error.");
            this.SetErrorStatus();
            this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Exception, "Remote programming tunnel error: " + error);
        }

        /// <summary>
        /// Passes the client's SDP answer to the host so the remote side can complete the WebRTC
        /// handshake.
        /// </summary>
        private void SetSDPAnswer(WebRTCOfferBase offer)
        {
            this.Host.CallFunction("SetKNXServerSettingSDPAnswer", offer);
        }

        private void SendIceCandidate(IceCandidateData data)
        {
            this.Host.CallFunction("SendKNXServerSettingIceCandidate", data);
        }

        /// <summary>
        /// Bytes from the remote KNX driver are passed straight to the local server as a tunneling
        /// request. With no server running, they are only logged.
        /// </summary>
        private void OnMessage(SIPSorcery.Net.RTCDataChannel dc, SIPSorcery.Net.DataChannelPayloadProtocols protocol, byte[] dataBytes)
        {
            if (dataBytes != null)
            {
                this.LogMessage($"Data received from KNX driver ({dataBytes.Length} bytes).");
            }
            (this.Host.NodeObject as NodeBaseDevice)?.WriteDebug(DebugLogSourceType.Receive, "Remote programming from KNX driver", dataBytes);
            this._knxServer?.SendTunnelingRequest(dataBytes);
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            this.richTextBoxStatus.Clear();
            this.richTextBoxStatus.Refresh();
        }

        /// <summary>
        /// Acts as a toggle. If a server exists, it is stopped and cleared. Otherwise the inputs
        /// are validated in order (address present, address valid, port present, port numeric), and
        /// the first failure is logged and aborts.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (this._knxServer != null)
            {
                this.LogMessage("Server stopped.");
                this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Info, "Remote programming KNX server stopped.");
                this._knxServer.StopServer();
                this.buttonStart.Text = "Start Server";
                this._knxServer = null;
                return;
            }

            if (string.IsNullOrWhiteSpace(this.textBoxIndividualAddress.Text))
            {
                this.LogMessage("Physical address must be specified.");
                return;
            }

            if (!IsIndividualAddressValid(this.textBoxIndividualAddress.Text))
            {
                this.LogMessage("Individual address is not valid.");
                return;
            }

            if (string.IsNullOrWhiteSpace(this.textBoxPort.Text))
            {
                this.LogMessage("Port must be specified.");
                return;
            }

            if (!int.TryParse(this.textBoxPort.Text, out var port))
            {
                this.LogMessage("Port must be number.");
                return;
            }

            // Runs only after IsIndividualAddressValid has accepted the text, and converts it to
            // the 16-bit value the server takes.
            ushort address = RenriLia.EIB.Driver.Common.AddressHelper.StringToGroup(this.textBoxIndividualAddress.Text);

            byte[] deviceSN = Array.Empty<byte>();
            byte[] deviceSNLowPart = Array.Empty<byte>();
            // Takes the physical address of the first network interface that is up. When none is
            // found, the fixed value below is used so the server always receives a MAC string.
            var macAddress = NetworkInterface.GetAllNetworkInterfaces()
                                       .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                                       .Select(nic => nic.GetPhysicalAddress().ToString())
                                       .FirstOrDefault();
            if (string.IsNullOrEmpty(macAddress))
            {
                macAddress = "BFBFBFBFBFBF";
            }

            try
            {
                // This form is passed into the server, which is one reason the form implements
                // IKNXForm.
                this._knxServer = new KNXServer(port, address, "BOS KNX IP Server", this.Host.NodeObject, KNXnetIPServiceTypeVersion.ThirdEdition, deviceSNLowPart, deviceSN, false, 55, this, macAddress, null);
                this._knxServer.TunnelingRequest += this.KNXServer_TunnelingRequest;
                this._knxServer.StartServer();
                this.LogMessage("Server started.");
                this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Info, $"Remote programming KNX server started on port {port}, address {textBoxIndividualAddress.Text}.");
                this.buttonStart.Text = "Stop Server";
            }
            catch (Exception ex)
            {
                this.LogMessage("Failed to start server.");
                this.Host.NodeObject?.WriteDebug(DebugLogSourceType.Exception, $"Remote programming failed to start KNX server: {ex}");
            }
        }

        /// <summary>
        /// The server is stopped before the session is closed, so it no longer forwards frames to a
        /// client that is being disconnected.
        /// </summary>
        private void KNXServerSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            AppDataStorage.SaveFormBounds(this);
            // Make sure the knx server is released!!!
            this._knxServer?.StopServer();
            this._knxServer = null;

            if (this._webRTCClient != null)
            {
                // Tells the host to close the session identified by this client's offer, and then
                // drops the local connection.
                this.Host.CallFunction("DriverKNXServerSettingCloseSession", this._webRTCClient.Offer);
                this._webRTCClient.Disconnect();
            }
        }

        /// <summary>
        /// Forwards each cEMI frame from the local server to the remote driver. The client is
        /// non-null here because Start is enabled only after OnConnected.
        /// </summary>
        private void KNXServer_TunnelingRequest(CEMIMessage cemimessage)
        {
            var bytes = cemimessage.GetBytes();
            if (bytes != null)
            {
                this._webRTCClient.SendRaw(bytes);
                this.LogMessage($"Data sent to KNX driver ({bytes.Length} bytes).");
                (this.Host.NodeObject as NodeBaseDevice)?.WriteDebug(DebugLogSourceType.Send, "Remote programming to KNX driver", bytes);
            }
        }

        /// <summary>
        /// Accepts exactly three dot-separated parts, each parsed as a byte. The first two must
        /// also be at most 15. For example, "1.1.255" passes, "16.0.1" fails the range check, "1.1"
        /// fails the part count and "1.1.256" fails the byte parse.
        /// </summary>
        private bool IsIndividualAddressValid(string individualAddress)
        {
            if (!individualAddress.Contains("."))
            {
                return false;
            }

            var individualAddressParts = individualAddress.Split('.');
            if (individualAddressParts.Length != 3)
            {
                return false;
            }

            if (!byte.TryParse(individualAddressParts[0], out var subnet))
            {
                return false;
            }

            if (!byte.TryParse(individualAddressParts[1], out var line))
            {
                return false;
            }

            if (!byte.TryParse(individualAddressParts[2], out var device))
            {
                return false;
            }

            if (subnet > 0xF ||
                line > 0xF)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// May be called from WebRTC or server event threads. Off the UI thread it re-posts itself
        /// with BeginInvoke and returns at once. On the UI thread it appends a timestamped line and
        /// scrolls to the end. Any exception while appending is swallowed, so logging does not
        /// propagate errors to callers.
        /// </summary>
        private void LogMessage(string message)
        {
            if (InvokeRequired)
            {
                LogMessageDelegate logMessageDelegate = LogMessage;
                BeginInvoke(logMessageDelegate, new object[] { message });
            }
            else
            {
                try
                {
                    this.richTextBoxStatus.AppendText(DateTime.Now.ToString() + " | " + message + "\r\n");
                    this.richTextBoxStatus.SelectionStart = this.richTextBoxStatus.Text.Length;
                    this.richTextBoxStatus.ScrollToCaret();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Besides the status indicator, this is where the Start button gets enabled, so the server
        /// can be started only after the tunnel is open.
        /// </summary>
        private void SetConnectedStatus()
        {
            if (this.InvokeRequired)
            {
                StatusDelegateDelegate statusDelegate = SetConnectedStatus;
                BeginInvoke(statusDelegate);
                return;
            }
            this.buttonStatus.BackColor = Color.DarkGreen;
            this.labelConnectionStatus.Text = "Connected";
            this.buttonStart.Enabled = true; // Enabling the button once the tunnel is open
        }

        /// <summary>
        /// The Start button is left as it is, so a server that is already running can still be
        /// stopped after the tunnel closes.
        /// </summary>
        private void SetDisconnectedStatus()
        {
            if (this.InvokeRequired)
            {
                StatusDelegateDelegate statusDelegate = SetDisconnectedStatus;
                BeginInvoke(statusDelegate);
                return;
            }
            this.buttonStatus.BackColor = Color.DarkRed;
            this.labelConnectionStatus.Text = "Disconnected";
        }

        private void SetErrorStatus()
        {
            if (this.InvokeRequired)
            {
                StatusDelegateDelegate statusDelegate = SetErrorStatus;
                this.BeginInvoke(statusDelegate);
                return;
            }
            this.buttonStatus.BackColor = Color.DarkRed;
            this.labelConnectionStatus.Text = "Connection Error";
        }

        public void WriteDebug(DebugLogSourceType type, string msg)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel1 with the status indicator and Clear button sits at the top, then the read-only
        /// log, then the settings group, with the Start button docked at the bottom. The Start
        /// button begins disabled, and the FormClosing handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.labelConnectionStatus = new Label();
            this.buttonStatus = new Button();
            this.buttonClear = new Button();
            this.groupBoxServerSettings = new GroupBox();
            this.panel6 = new Panel();
            this.textBoxDevicePath = new TextBox();
            this.labelDevicePath = new Label();
            this.panel3 = new Panel();
            this.textBoxIndividualAddress = new TextBox();
            this.labelIndividualAddress = new Label();
            this.panel2 = new Panel();
            this.textBoxPort = new TextBox();
            this.labelPort = new Label();
            this.richTextBoxStatus = new RichTextBox();
            this.buttonStart = new Button();
            this.panel1.SuspendLayout();
            this.groupBoxServerSettings.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelConnectionStatus);
            this.panel1.Controls.Add(this.buttonStatus);
            this.panel1.Controls.Add(this.buttonClear);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(6, 6);
            this.panel1.Margin = new Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(538, 42);
            this.panel1.TabIndex = 0;
            // 
            // labelConnectionStatus
            // 
            this.labelConnectionStatus.AutoSize = true;
            this.labelConnectionStatus.Location = new Point(24, 13);
            this.labelConnectionStatus.Margin = new Padding(4, 0, 4, 0);
            this.labelConnectionStatus.Name = "labelConnectionStatus";
            this.labelConnectionStatus.Size = new Size(79, 15);
            this.labelConnectionStatus.TabIndex = 5;
            this.labelConnectionStatus.Text = "Disconnected";
            // 
            // buttonStatus
            // 
            this.buttonStatus.BackColor = Color.DarkRed;
            this.buttonStatus.FlatAppearance.BorderSize = 0;
            this.buttonStatus.FlatStyle = FlatStyle.Flat;
            this.buttonStatus.Location = new Point(0, 12);
            this.buttonStatus.Margin = new Padding(4, 3, 4, 3);
            this.buttonStatus.Name = "buttonStatus";
            this.buttonStatus.Size = new Size(18, 17);
            this.buttonStatus.TabIndex = 1;
            this.buttonStatus.UseVisualStyleBackColor = false;
            // 
            // buttonClear
            // 
            this.buttonClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonClear.Location = new Point(450, 7);
            this.buttonClear.Margin = new Padding(4, 3, 4, 3);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new Size(88, 27);
            this.buttonClear.TabIndex = 0;
            this.buttonClear.Text = "Clear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new EventHandler(this.buttonClear_Click);
            // 
            // groupBoxServerSettings
            // 
            this.groupBoxServerSettings.Controls.Add(this.panel6);
            this.groupBoxServerSettings.Controls.Add(this.panel3);
            this.groupBoxServerSettings.Controls.Add(this.panel2);
            this.groupBoxServerSettings.Dock = DockStyle.Top;
            this.groupBoxServerSettings.Location = new Point(6, 286);
            this.groupBoxServerSettings.Margin = new Padding(4, 3, 4, 3);
            this.groupBoxServerSettings.Name = "groupBoxServerSettings";
            this.groupBoxServerSettings.Padding = new Padding(4, 3, 4, 3);
            this.groupBoxServerSettings.Size = new Size(538, 143);
            this.groupBoxServerSettings.TabIndex = 2;
            this.groupBoxServerSettings.TabStop = false;
            this.groupBoxServerSettings.Text = "Server Settings";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.textBoxDevicePath);
            this.panel6.Controls.Add(this.labelDevicePath);
            this.panel6.Dock = DockStyle.Top;
            this.panel6.Location = new Point(4, 89);
            this.panel6.Margin = new Padding(4, 3, 4, 3);
            this.panel6.Name = "panel6";
            this.panel6.Padding = new Padding(6, 6, 6, 0);
            this.panel6.Size = new Size(530, 35);
            this.panel6.TabIndex = 4;
            // 
            // textBoxDevicePath
            // 
            this.textBoxDevicePath.Dock = DockStyle.Right;
            this.textBoxDevicePath.Location = new Point(161, 6);
            this.textBoxDevicePath.Margin = new Padding(4, 3, 4, 3);
            this.textBoxDevicePath.Name = "textBoxDevicePath";
            this.textBoxDevicePath.ReadOnly = true;
            this.textBoxDevicePath.Size = new Size(363, 23);
            this.textBoxDevicePath.TabIndex = 1;
            // 
            // labelDevicePath
            // 
            this.labelDevicePath.AutoSize = true;
            this.labelDevicePath.Location = new Point(0, 9);
            this.labelDevicePath.Margin = new Padding(4, 0, 4, 0);
            this.labelDevicePath.Name = "labelDevicePath";
            this.labelDevicePath.Size = new Size(72, 15);
            this.labelDevicePath.TabIndex = 0;
            this.labelDevicePath.Text = "Device Path:";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBoxIndividualAddress);
            this.panel3.Controls.Add(this.labelIndividualAddress);
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(4, 54);
            this.panel3.Margin = new Padding(4, 3, 4, 3);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new Padding(6, 6, 6, 0);
            this.panel3.Size = new Size(530, 35);
            this.panel3.TabIndex = 5;
            // 
            // textBoxIndividualAddress
            // 
            this.textBoxIndividualAddress.Dock = DockStyle.Right;
            this.textBoxIndividualAddress.Location = new Point(161, 6);
            this.textBoxIndividualAddress.Margin = new Padding(4, 3, 4, 3);
            this.textBoxIndividualAddress.Name = "textBoxIndividualAddress";
            this.textBoxIndividualAddress.ReadOnly = true;
            this.textBoxIndividualAddress.Size = new Size(363, 23);
            this.textBoxIndividualAddress.TabIndex = 1;
            // 
            // labelIndividualAddress
            // 
            this.labelIndividualAddress.AutoSize = true;
            this.labelIndividualAddress.Location = new Point(0, 9);
            this.labelIndividualAddress.Margin = new Padding(4, 0, 4, 0);
            this.labelIndividualAddress.Name = "labelIndividualAddress";
            this.labelIndividualAddress.Size = new Size(104, 15);
            this.labelIndividualAddress.TabIndex = 0;
            this.labelIndividualAddress.Text = "IndividualAddress:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textBoxPort);
            this.panel2.Controls.Add(this.labelPort);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(4, 19);
            this.panel2.Margin = new Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(6, 6, 6, 0);
            this.panel2.Size = new Size(530, 35);
            this.panel2.TabIndex = 0;
            // 
            // textBoxPort
            // 
            this.textBoxPort.Dock = DockStyle.Right;
            this.textBoxPort.Location = new Point(161, 6);
            this.textBoxPort.Margin = new Padding(4, 3, 4, 3);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new Size(363, 23);
            this.textBoxPort.TabIndex = 1;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new Point(0, 9);
            this.labelPort.Margin = new Padding(4, 0, 4, 0);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new Size(32, 15);
            this.labelPort.TabIndex = 0;
            this.labelPort.Text = "Port:";
            // 
            // richTextBoxStatus
            // 
            this.richTextBoxStatus.Dock = DockStyle.Top;
            this.richTextBoxStatus.Location = new Point(6, 48);
            this.richTextBoxStatus.Margin = new Padding(4, 3, 4, 3);
            this.richTextBoxStatus.Name = "richTextBoxStatus";
            this.richTextBoxStatus.ReadOnly = true;
            this.richTextBoxStatus.Size = new Size(538, 238);
            this.richTextBoxStatus.TabIndex = 3;
            this.richTextBoxStatus.Text = "";
            // 
            // buttonStart
            // 
            this.buttonStart.Dock = DockStyle.Bottom;
            this.buttonStart.Enabled = false;
            this.buttonStart.Location = new Point(6, 436);
            this.buttonStart.Margin = new Padding(4, 3, 4, 3);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new Size(538, 51);
            this.buttonStart.TabIndex = 4;
            this.buttonStart.Text = "Start Server";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new EventHandler(this.buttonStart_Click);
            // 
            // KNXRemoteProgrammingForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(550, 493);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.groupBoxServerSettings);
            this.Controls.Add(this.richTextBoxStatus);
            this.Controls.Add(this.panel1);
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "KNXServerSettingForm";
            this.Padding = new Padding(6);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "KNX Server Setting";
            this.FormClosing += new FormClosingEventHandler(this.KNXServerSettingForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxServerSettings.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
