/*
 * Connects a local KNX IP server to a WebRTC data channel and shows the traffic in a log. After a
 * licensed Init, the WebRTC client is created, and signalling runs through Host.CallFunction for
 * outgoing SDP answers and ICE candidates and through PropertyChanged for incoming candidates. The
 * Start button is enabled once the tunnel connects. Bytes from the channel are passed into the
 * running KNXServer, and the server's tunneling requests go back over the channel. Log and status
 * updates from other threads are posted to the UI thread with BeginInvoke, and closing the form
 * stops the server and ends the session.
 */
using BOSCommon.Config.Helpers;
using BOSCommon.Extensions;
using BOSCommon.Interfaces;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using BOSCommon.Services.WebRTC;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.KNXServer;
using RenriLia.EIB.Driver.Tunneling.Enums;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace RenriLia.EIB.Config
{
    public partial class KNXServerSettingForm : Form, ISubnodeManager, IKNXForm
    {
        /// <summary>
        /// Created only by Init when hasLicense is true; PropertyChanged and
        /// KNXServer_TunnelingRequest use it without a null check, so both expect Init to have
        /// created it.
        /// </summary>
        private WebRTCNodeClient mWebRTCClient;
        /// <summary>
        /// Non-null exactly while a server is running: buttonStart_Click uses it as the start/stop
        /// toggle, and OnMessage drops incoming bytes while it is null.
        /// </summary>
        private KNXServer mKnxServer;
        public NodeHost Host { get; }
        public IConfig Config;

        public KNXServerSettingForm(NodeHost host)
        {
            InitializeComponent();
            this.ApplyFormBounds();
            Host = host;
            // Registering as subnode manager lets the host deliver PropertyChanged calls, which
            // carry the remote ICE candidates.
            Host.Config.RegisterSubnodeManager(this);
            textBoxPort.Text = "3671";
            textBoxIndividualAddress.Text = Host.CallFunction("GetKNXServerIndividualAddress", null).ToString();
            textBoxDevicePath.Text = Host.Path;

            // The designer makes this box read-only; it is unlocked only when the host returns a
            // blank address, so the user can type one before starting.
            if (string.IsNullOrWhiteSpace(textBoxIndividualAddress.Text))
                textBoxIndividualAddress.ReadOnly = false;
        }

        public void Init(IConfig config, WebRTCOfferBOS4 offer, bool hasLicense)
        {
            Text = Host.Name + " Debug Log";
            Config = config;

            // Without a license the method returns before any WebRTC client exists, so the tunnel
            // never connects and Start stays disabled.
            if (!hasLicense)
            {
                this.buttonStart.Enabled = false;
                this.LogMessage($" -> bOS Tunneling Service needs to be activated, " +
                    $"please contact sales@vendor.example or request it via License Edit form.");
                return;
            }

            // All handlers are attached before Init so that events raised while the connection is
            // being set up reach this form.
            mWebRTCClient = new WebRTCNodeClient(offer, config);
            mWebRTCClient.OnConnected += OnConnected;
            mWebRTCClient.OnDisconnected += OnDisconnected;
            mWebRTCClient.OnError += OnError;
            mWebRTCClient.OnSendIceCandidate += SendIceCandidate;
            mWebRTCClient.OnSetSDPAnswer += SetSDPAnswer;
            mWebRTCClient.OnRequestChannelMessage += OnMessage;
            mWebRTCClient.Init();
        }

        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            // A candidate may arrive as a JObject, which is converted first, or already as
            // IceCandidateData; every other property name is ignored.
            if (propertyName == "IceCandidate")
            {
                if (value is JObject jsonValue)
                {
                    if (jsonValue.ToObject<IceCandidateData>() is IceCandidateData data)
                        mWebRTCClient.OnIceCandidate(data);
                }
                else if (value is IceCandidateData data)
                {
                    mWebRTCClient.OnIceCandidate(data);
                }
            }
        }
        private delegate void ConnectedDelegate(WebRTCNodeClient client);
        /// <summary>
        /// Re-posts itself to the UI thread when needed; enabling Start only here means the server
        /// can be started only after the tunnel is open.
        /// </summary>
        private void OnConnected(WebRTCNodeClient client)
        {
            if (InvokeRequired)
            {
                ConnectedDelegate d = new ConnectedDelegate(OnConnected);
                BeginInvoke(d, new object[] { client });
                return;
            }

            LogMessage("Tunnel connection open.");
            SetConnectedStatus();
            buttonStart.Enabled = true;
        }

        /// <summary>
        /// Needs no thread check of its own, because LogMessage and SetDisconnectedStatus each
        /// marshal to the UI thread themselves.
        /// </summary>
        private void OnDisconnected(WebRTCNodeClient client)
        {
            LogMessage("Tunnel connection closed.");
            SetDisconnectedStatus();
        }

        private void OnError(WebRTCNodeClient client, string error)
        {
            LogMessage("Tunnel connection error. " + error);
            SetErrorStatus();
        }

        private void SetSDPAnswer(WebRTCOfferBase offer)
        {
            Host.CallFunction("SetKNXServerSettingSDPAnswer", offer);
        }

        private void SendIceCandidate(IceCandidateData data)
        {
            Host.CallFunction("SendKNXServerSettingIceCandidate", data);
        }

        private void OnMessage(SIPSorcery.Net.RTCDataChannel dc, SIPSorcery.Net.DataChannelPayloadProtocols protocol, byte[] dataBytes)
        {
            // Logged as hex pairs, so the bytes 0x11, 0x00 appear as "11 00".
            LogMessage("From KNX driver: " + BitConverter.ToString(dataBytes).Replace("-", " "));

            mKnxServer?.SendTunnelingRequest(dataBytes);
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            richTextBoxStatus.Clear();
            richTextBoxStatus.Refresh();
        }

        /// <summary>
        /// Works as a toggle: a running server is stopped and cleared; otherwise the inputs are
        /// checked in order, and the first failure logs a message and returns with no server
        /// created.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (mKnxServer != null)
            {
                LogMessage("Server stopped.");
                mKnxServer.StopServer();
                buttonStart.Text = "Start Server";
                mKnxServer = null;                
                return;
            }

            if (string.IsNullOrWhiteSpace(textBoxIndividualAddress.Text))
            {
                LogMessage("Physical address must be specified.");
                return;
            }

            if (!IsIndividualAddressValid(textBoxIndividualAddress.Text))
            {
                LogMessage("Individual address is not valid.");
                return;
            }

            if (string.IsNullOrWhiteSpace(textBoxPort.Text))
            {
                LogMessage("Port must be specified.");
                return;
            }

            if (!int.TryParse(textBoxPort.Text, out int port))
            {
                LogMessage("Port must be number.");
                return;
            }

            // Runs only after IsIndividualAddressValid has accepted the text.
            ushort individualAddress = AddressHelper.StringToGroup(textBoxIndividualAddress.Text);
            byte[] medium = { };
            byte[] dib = { };

            // Takes the physical address of the first interface that is up; the constant below is
            // used when no such interface exists.
            var mac = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .FirstOrDefault();

            if (string.IsNullOrEmpty(mac))
                mac = "BFBFBFBFBFBF";

            mKnxServer = new KNXServer(port, individualAddress, "BOS KNX IP Server", Host.NodeObject, KNXnetIPServiceTypeVersion.v2, dib, medium, secure: false, deviceStatus: 55, this, mac);
            // The handler is attached before StartServer so that requests arriving right after
            // start are forwarded.
            mKnxServer.TunnelingRequest += KNXServer_TunnelingRequest;
            mKnxServer.StartServer();

            buttonStart.Text = "Stop Server";
        }

        private void KNXServerSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Bounds are saved first, then the server is stopped; the host is told to close the
            // session for this client's offer before the client disconnects.
            this.SaveFormBounds();
            mKnxServer?.StopServer();
            mKnxServer = null;

            if (mWebRTCClient != null)
            {
                Host.CallFunction("DriverKNXServerSettingCloseSession", mWebRTCClient.Offer);
                mWebRTCClient.Disconnect();
            }
        }

        private void KNXServer_TunnelingRequest(CEMIMessage cemimessage)
        {
            // Unlike incoming traffic, outgoing bytes are logged in decimal, so 0x11, 0x00 appears
            // as "17 0".
            var data = cemimessage.GetBytes();            
            mWebRTCClient.SendRaw(data);
            LogMessage("To KNX driver: " + string.Join(" ", data));
        }

        /// <summary>
        /// Accepts exactly three dot-separated parts that each parse as a byte, with the first two
        /// at most 15. For example "1.1.20" passes, "16.1.1" fails the range check, "1.1.256" fails
        /// parsing and "1.1" fails the part count.
        /// </summary>
        private bool IsIndividualAddressValid(string individualAddress)
        {
            if (!individualAddress.Contains("."))
                return false;

            string[] split = individualAddress.Split('.');

            if (split.Length != 3)
                return false;

            if (!byte.TryParse(split[0], out byte first))
                return false;

            if (!byte.TryParse(split[1], out byte second))
                return false;

            if (!byte.TryParse(split[2], out byte third))
                return false;

            if (first > 15)
                return false;

            if (second > 15)
                return false;

            return true;
        }

        public delegate void LogMessageDelegate(string message);
        /// <summary>
        /// Marshals to the UI thread, prefixes the current time, then moves the caret to the end so
        /// the newest line is visible; any exception from the text box is swallowed so logging
        /// never throws to the caller.
        /// </summary>
        private void LogMessage(string message)
        {
            if (InvokeRequired)
            {
                LogMessageDelegate d = new LogMessageDelegate(LogMessage);
                BeginInvoke(d, new object[] { message });
                return;
            }

            try
            {
                richTextBoxStatus.AppendText(DateTime.Now.ToString() + " | " + message + Environment.NewLine);
                richTextBoxStatus.SelectionStart = richTextBoxStatus.Text.Length;
                richTextBoxStatus.ScrollToCaret();
            }
            catch (Exception)
            {
            }
        }

        public delegate void StatusDelegateDelegate();
        /// <summary>
        /// This setter and the two below marshal to the UI thread the same way; the indicator
        /// button's color and the label together show the state.
        /// </summary>
        private void SetConnectedStatus()
        {
            if (InvokeRequired)
            {
                StatusDelegateDelegate d = new StatusDelegateDelegate(SetConnectedStatus);
                BeginInvoke(d);
                return;
            }

            buttonStatus.BackColor = Color.DarkGreen;
            labelConnectionStatus.Text = "Connected";
        }

        private void SetDisconnectedStatus()
        {
            if (InvokeRequired)
            {
                StatusDelegateDelegate d = new StatusDelegateDelegate(SetDisconnectedStatus);
                BeginInvoke(d);
                return;
            }

            buttonStatus.BackColor = Color.DarkRed;
            labelConnectionStatus.Text = "Disconnected";
        }

        private void SetErrorStatus()
        {
            if (InvokeRequired)
            {
                StatusDelegateDelegate d = new StatusDelegateDelegate(SetErrorStatus);
                BeginInvoke(d);
                return;
            }

            buttonStatus.BackColor = Color.DarkRed;
            labelConnectionStatus.Text = "Connection Error";
        }

        /// <summary>
        /// Sends debug output into the same log; the source type is not used.
        /// </summary>
        public void WriteDebug(DebugLogSourceType type, string msg)
        {
            LogMessage(msg);
        }
    }
}
