/*
 * Holds the GSM modem serial settings and the SMTP email settings, and routes outgoing messages.
 * SMS and calls go to a GSMModemDriver, while email and push messages go to a MessageSender. The
 * driver calls back into the public callback methods, which update the read-only values
 * (Connected, SignalStrength, SignalLost, SIMPresent, LastIncomingMessage) and write to the host
 * log. The lifecycle order matters: OnCreate sets defaults, OnInit builds the driver and sender,
 * OnStartAsync rebuilds the driver from current settings and connects when GSM is enabled, and
 * OnStopAsync disconnects. Each SMS or call request checks EnableGSM first and then Connected, and
 * failures are reported per recipient through the error callbacks.
 */
using BOSCommon;
using BOSCommon.Common;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using DorroFen.Drivers;
using System.Collections.Generic;
using DorroFen.Helpers;


namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Messaging", Icon = "Messaging.svg", Info = "Messaging gateway for sending SMS and email messages.", SystemNode = true)]
    public class Messaging : NodeBase
    {
        /// <summary>
        /// Created in OnInit and replaced in OnStartAsync when GSM is enabled. OnStopAsync and
        /// GetMessageLog use it without checking EnableGSM, so they depend on OnInit having run.
        /// </summary>
        private GSMModemDriver mGSMModem;
        /// <summary>
        /// Created once in OnInit and reused for every email and push message.
        /// </summary>
        private MessageSender mMessageSender;
        /// <summary>
        /// Latch that lets only the first SIM report after each start through OnSIMPresent.
        /// OnStartAsync clears it.
        /// </summary>
        private bool mSimPresentUpdated = false;

        /// <summary>
        /// The backing field is excluded from serialization, so subscribers are not stored with the
        /// node.
        /// </summary>
        [field: NonSerialized]
        public event IncomingMessageDelegate IncomingMessageReceived;

        public Messaging()
        {
        }

        /// <summary>
        /// Deserialization constructor. It passes the stored data to NodeBase and sets nothing of
        /// its own.
        /// </summary>
        public Messaging(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Defaults for a new node: serial port COM1 at 9600 baud with 8 data bits, no parity, one
        /// stop bit and no handshake; SMTP on port 587 with TLS; and logging of sent messages
        /// turned on.
        /// </summary>
        protected override void OnCreate()
        {
            // Base defaults are applied first, so the values below override any that NodeBase
            // sets.
            base.OnCreate();

            COMPort = "COM1";
            BaudRate = 9600;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            Handshake = Handshake.None;
            DisplayName = "RenriLia bOS";
            SMTPServer = "smtp.gmail.com";
            SMTPPort = 587;
            UseTLS = true;
            LogSentMessages = true;
        }

        [NodeSetting(DisplayName = "Enable SMTP Email", Description = "Enables/disables the operation of the email interface.")]
        public bool EnableEmail { get { return mEnableEmail; } set { mEnableEmail = value; OnPropertyChanged("EnableEmail"); } }
        private bool mEnableEmail = false;

        /// <summary>
        /// Hidden setting that is only read in OnInit. There a true value is moved into EnableGSM
        /// and this flag is cleared.
        /// </summary>
        [NodeSetting(DisplayName = "Enable SMS", Hidden = true, Description = "Enables/disables the operation of the SMS device.")]
        public bool EnableSMS { get { return mEnableSMS; } set { mEnableSMS = value; OnPropertyChanged("EnableSMS"); } }
        private bool mEnableSMS = false;

        [NodeSetting(DisplayName = "Enable GSM", Description = "Enables/disables the operation of the GSM device.")]
        public bool EnableGSM { get { return mEnableGSM; } set { mEnableGSM = value; OnPropertyChanged("EnableGSM"); } }
        private bool mEnableGSM = false;

        [NodeSetting(DisplayName = "Enable Internal Mail", Description = "Enable internal mail system.")]
        public bool EnableInternalMail { get { return mEnableInternalMail; } set { mEnableInternalMail = value; OnPropertyChanged("EnableInternalMail"); } }
        private bool mEnableInternalMail = false;

        [NodeSetting(DisplayName = "Log Sent Messages", Description = "Enable logging of sent messages in system log.")]
        public bool LogSentMessages { get { return mLogSentMessages; } set { mLogSentMessages = value; OnPropertyChanged("LogSentMessages"); } }
        private bool mLogSentMessages = false;

        [NodeSetting(DisplayName = "COM Port", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "COM Port that the GSM modem device is connected to.", Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string COMPort { get { return mCOMPort; } set { mCOMPort = value; OnPropertyChanged("COMPort"); } }
        private string mCOMPort;

        [NodeSetting(DisplayName = "Baud Rate", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "COM port baud rate.")]
        public int BaudRate { get { return mBaudRate; } set { mBaudRate = value; OnPropertyChanged("BaudRate"); } }
        private int mBaudRate;

        [NodeSetting(DisplayName = "Data Bits", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "COM port baud data bits.")]
        public int DataBits { get { return mDataBits; } set { mDataBits = value; OnPropertyChanged("DataBits"); } }
        private int mDataBits;

        [NodeSetting(DisplayName = "Parity", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "COM port parity.")]
        public Parity Parity { get { return mParity; } set { mParity = value; OnPropertyChanged("Parity"); } }
        private Parity mParity;

        [NodeSetting(DisplayName = "Stop Bits", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "COM port stop bits.")]
        public StopBits StopBits { get { return mStopBits; } set { mStopBits = value; OnPropertyChanged("StopBits"); } }
        private StopBits mStopBits;

        [NodeSetting(DisplayName = "Handshake", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "COM port handshake.")]
        public Handshake Handshake { get { return mHandshake; } set { mHandshake = value; OnPropertyChanged("Handshake"); } }
        private Handshake mHandshake;

        [NodeSetting(DisplayName = "CNMI", Category = "GSM Settings", FilterPropertyName = "EnableGSM", FilterPropertyValue = true, Description = "Message receiving setting. Set AT+CNMI command parameters. The value depends on a modem and operator.")]
        public Helpers.CNMIEnum CNMI { get { return mCNMI; } set { mCNMI = value; OnPropertyChanged("CNMI"); } }
        private Helpers.CNMIEnum mCNMI;

        [NodeSetting(DisplayName = "Display Name", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Sender's display name.")]
        public string DisplayName { get { return mDisplayName; } set { mDisplayName = value; OnPropertyChanged("DisplayName"); } }
        private string mDisplayName;

        [NodeSetting(DisplayName = "Email Address", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Sender's email address.")]
        public string MailFrom { get { return mMailFrom; } set { mMailFrom = value; OnPropertyChanged("MailFrom"); } }
        private string mMailFrom;

        [NodeSetting(DisplayName = "SMTP Username", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Username for outgoing (SMTP) mail server.")]
        public string SMTPUsername { get { return mSMTPUsername; } set { mSMTPUsername = value; OnPropertyChanged("SMTPUsername"); } }
        private string mSMTPUsername;

        [NodeSetting(DisplayName = "SMTP Password", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Password for outgoing (SMTP) mail server.", PasswordField = true)]
        public string SMTPPassword { get { return mSMTPPassword; } set { mSMTPPassword = value; OnPropertyChanged("SMTPPassword"); } }
        private string mSMTPPassword;

        [NodeSetting(DisplayName = "SMTP Server", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Outgoing (SMTP) mail server's address.")]
        public string SMTPServer { get { return mSMTPServer; } set { mSMTPServer = value; OnPropertyChanged("SMTPServer"); } }
        private string mSMTPServer;

        [NodeSetting(DisplayName = "SMTP Port", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Outgoing (SMTP) mail server's port.")]
        public int SMTPPort { get { return mSMTPPort; } set { mSMTPPort = value; OnPropertyChanged("SMTPPort"); } }
        private int mSMTPPort;

        [NodeSetting(DisplayName = "Use TLS", Category = "Email Settings", FilterPropertyName = "EnableEmail", FilterPropertyValue = true, Description = "Use TLS connection security.")]
        public bool UseTLS { get { return mUseTLS; } set { mUseTLS = value; OnPropertyChanged("UseTLS"); } }
        private bool mUseTLS;

        [NodeSetting(DisplayName = "Last Messages", ConfigControl = "General.Config.MessagingPanel", FilterPropertyName = "EnableGSM", FilterPropertyValue = true)]
        public string LastMessages { get { return mLastMessages; } set { mLastMessages = value; OnPropertyChanged("LastMessages"); } }
        private string mLastMessages;

        /// <summary>
        /// Only ever set to true in this class, by OnMessageLogChanged. The property name keeps its
        /// spelling in the change notification.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool MeesageLogChanged { get { return mMessageLogChanged; } set { mMessageLogChanged = value; OnPropertyChanged("MeesageLogChanged"); } }
        private bool mMessageLogChanged = false;

        /// <summary>
        /// The setter is reached only through OnConnected, which the modem drives through
        /// ConnectionEstablished and ConnectionDropped.
        /// </summary>
        [NodeValue(DisplayName = "Connected", Description = "Connection state of the device.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
        public bool Connected { get { return mConnected; } protected set { mConnected = value; OnPropertyChanged("Connected"); } }
        private bool mConnected;

        /// <summary>
        /// Holds the last reported percentage. The reading 330 is never kept:
        /// OnSignalStrengthReceived replaces it with 0.
        /// </summary>
        [NodeValue(DisplayName = "Signal Strength", Description = "Current GSM signal strength (in percent).", Template = "Percent [%]", ReadOnly = true, PersistToDatabase = false)]
        public int SignalStrength { get { return mSignalStrength; } protected set { mSignalStrength = value; OnPropertyChanged("SignalStrength"); } }
        private int mSignalStrength;

        [NodeValue(DisplayName = "Signal Lost", Description = "Current status of signal presence.", Template = "Alert", ReadOnly = true, PersistToDatabase = false)]
        public bool SignalLost { get { return mSignalLost; } protected set { mSignalLost = value; OnPropertyChanged("SignalLost"); } }
        private bool mSignalLost;

        /// <summary>
        /// Reset to false in OnInit and set at most once per start by OnSIMPresent.
        /// </summary>
        [NodeValue(DisplayName = "SIM Present", Description = "SIM card presence.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
        public bool SIMPresent { get { return mIsSIMPresent; } private set { mIsSIMPresent = value; OnPropertyChanged("SIMPresent"); } }
        private bool mIsSIMPresent;

        /// <summary>
        /// Text of the latest incoming SMS, written last in OnIncomingSMS.
        /// </summary>
        [NodeValue(DisplayName = "Last Incoming Message", ReadOnly = true)]
        public string LastIncomingMessage { get { return mLastIncomingMessage; } set { mLastIncomingMessage = value; OnPropertyChanged("LastIncomingMessage"); } }
        private string mLastIncomingMessage;

        #region Implementation

        /// <summary>
        /// Builds the modem driver and message sender, passing this node so they can call the
        /// callbacks below.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Treats the SIM as absent until the modem reports otherwise.
            SIMPresent = false;
            mGSMModem = new GSMModemDriver(this);
            mMessageSender = new MessageSender(this);
            // A true EnableSMS becomes EnableGSM = true and is then cleared, so this branch runs
            // at most once per saved configuration.
            if (EnableSMS)
            {
                EnableGSM = true;
                EnableSMS = false;
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Clears the SIM latch so the first SIM report from the new connection is applied.
            mSimPresentUpdated = false;
            if (!EnableGSM)
            {
                // Disabled interfaces are only logged at debug level and do not stop the start.
                Host.Message(MessageType.Debug, "[GSMDisabled]");
            }
            if (!EnableEmail)
            {
                Host.Message(MessageType.Debug, "[EmailDisabled]");
            }

            if (EnableGSM)
            {
                mGSMModem = new GSMModemDriver(this); // port settings as they are now, not as at init
                // The connection state does not come from this await. Connected changes only when
                // the driver calls ConnectionEstablished or ConnectionDropped.
                await mGSMModem.ConnectAsync();
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            // Runs even when GSM is disabled, using the driver created in OnInit or OnStartAsync.
            await mGSMModem.DisconnectAsync();
        }

        [NodeFunction(Hidden = true, DisplayName = "Send Email", Description = "Send Email message.")]
        public void SendEmail(string mailto, string subject, string message)
        {
            // A null or empty subject becomes "bOS".
            if (string.IsNullOrEmpty(subject))
                subject = "bOS";

            // EnableEmail chooses SendSMTP. Otherwise MessageSender.SendEmail is used; this method
            // checks no other flag.
            if (EnableEmail)
            {
                mMessageSender.SendSMTP(mailto, subject, message);
            }
            else
            {
                mMessageSender.SendEmail(mailto, subject, message);
            }
        }

        [NodeFunction(Hidden = true, DisplayName = "Send SMS", Description = "Send SMS message.")]
        public void SendSMS(string smsnumber, string message)
        {
            // Silently ignored when GSM is off, unlike SendSMSMessage, which raises a host
            // exception in that case.
            if (!EnableGSM)
                return;

            // Wraps the single number in a one-element list and reuses the multi-recipient path.
            SendSMSMessage(new List<string> { smsnumber }, message);
        }

        [NodeFunction(Hidden = true, DisplayName = "Make Call", Description = "Call User")]
        public void MakeCall(string smsnumber)
        {
            if (!EnableGSM)
                return;

            // Calls the list overload of MakeCall with a one-element list.
            MakeCall(new List<string> { smsnumber });
        }

        [NodeFunction(Hidden = true, DisplayName = "Send Android Push", Description = "Send Android push message.")]
        public void SendAndroidPush(string user, string device, string token, string message, string type = null)
        {
            // Forwarded to the sender with no check of any enable setting. A null type is passed
            // through unchanged.
            mMessageSender.SendAndroid(user, device, token, message, type);
        }

        [NodeFunction(Hidden = true, DisplayName = "Send iOS Push", Description = "Send iOS push message.")]
        public void SendIOSPush(string user, string device, string token, string message, string type = null)
        {
            mMessageSender.SendiOS(user, device, token, message, type);
        }

        [NodeFunction(Hidden = true)]
        public List<Helpers.SMSMessageLog> GetMessageLog()
        {
            // The log comes from the current driver instance, which OnStartAsync may have
            // replaced.
            return mGSMModem.GetMessageLog();
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Sends the text of the given message back to the number stored in that same message.
        /// </summary>
        public void SendSMSReply(SMSMessage messageToSend)
        {
            SendSMSMessage(new List<string> { messageToSend.Number }, messageToSend.Text);
        }

        public void SendSMSMessage(List<string> recipients, string message)
        {
            // With GSM off the request is reported as a host exception that includes the message
            // text, and nothing is sent.
            if (!EnableGSM)
            {
                Host.Exception("[CannotSendSMS] '" + message + "'. [GSMDisabled]");
                return;
            }

            // Connected reflects the last connection callback from the driver, not a fresh check
            // of the port.
            if (Connected)
            {
                mGSMModem.SendSMS(recipients, message);
            }
            else
            {
                // While disconnected, nothing is queued. Each recipient is reported as a separate
                // send failure, so 3 recipients give 3 error log entries.
                foreach (var number in recipients)
                {
                    var messageToSend = new SMSMessage { Number = number, Text = message };
                    OnGSMModemErrorSendingSMS(messageToSend);
                }
            }
        }

        public void MakeCall(List<string> recipients)
        {
            if (!EnableGSM)
            {
                // With GSM off, the call request is reported as a host exception and no call is
                // made.
                Host.Exception("[CannotMakeCall][SMSDisabled]");
                return;
            }

            if (Connected)
            {
                mGSMModem.MakeCall(recipients);
            }
            else
            {
                // While disconnected, each number produces its own call-failure log entry through
                // OnGSMModemErrorMakingCall.
                foreach (var number in recipients)
                {
                    OnGSMModemErrorMakingCall(number);
                }
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Signature for IncomingMessageReceived. It receives the same SMSMessage object that
        /// OnIncomingSMS got from the modem.
        /// </summary>
        public delegate void IncomingMessageDelegate(SMSMessage incomingMessage);

        #endregion

        #region Callbacks

        /// <summary>
        /// Called from Modem.
        /// </summary>
        /// <param name="message"></param>
        public void OnSMSSent(SMSMessage message)
        {
            // Successful sends are logged only when LogSentMessages is true. Failures are always
            // logged by OnGSMModemErrorSendingSMS.
            if (LogSentMessages)
            {
                Host.Message(MessageType.Debug, "[SMSMessage] >" + message.Text + "< [SuccessfullySent] " + message.Number + ".");
            }
        }

        /// <summary>
        /// Called from Modem.
        /// </summary>
        /// <param name="e"></param>
        public void OnIncomingSMS(SMSMessage e)
        {
            // Steps run in order: debug log, then the Users node, then the event, then
            // LastIncomingMessage. The cast requires UsersHost.NodeObject to be a Users instance;
            // otherwise it throws before the later steps.
            Host.Message(MessageType.Debug, "[IncomingMessage] >" + e.Text + "< [ReceivedFrom] " + e.Number + ".");
            ((Users)Host.UsersHost.NodeObject).OnGSMModemIncomingSMS(e.Number, e.Text);

            // Fire internal event to notify e.g. Logic
            IncomingMessageReceived?.Invoke(e);

            // Put into Last incoming message node
            LastIncomingMessage = e.Text;
        }

        /// <summary>
        /// Incoming calls are only logged. No event is raised and no value is updated.
        /// </summary>
        public void OnIncomingCall(string number)
        {
            Host.Message(MessageType.Debug, "[IncomingCallReceivedFrom] " + number + ".");
        }

        /// <summary>
        /// Called from Modem.
        /// </summary>
        /// <param name="isSIMPresent"></param>
        public void OnSIMPresent(bool isSIMPresent)
        {
            // Later reports in the same run are ignored, so a SIM change after the first report is
            // not reflected until the next start.
            if (mSimPresentUpdated)
                return;

            mSimPresentUpdated = true;
            SIMPresent = isSIMPresent;
            if (!SIMPresent)
            {
                // A missing SIM is raised as a host exception once per start.
                Host.Exception("[SIMCard]");
            }
        }

        /// <summary>
        /// Called from Modem.
        /// </summary>
        /// <param name="message"></param>
        public void OnGSMModemErrorSendingSMS(SMSMessage message)
        {
            // A null message still produces an error entry, just without text or number.
            if (message == null)
            {
                Host.Message(MessageType.Error, "[CannotSendSMS].");
                return;
            }
            Host.Message(MessageType.Error, "[CannotSendSMS]>" + message.Text + "< [To] " + message.Number + ".");
        }

        public void OnGSMModemErrorMakingCall(string number)
        {
            // A null or empty number gives the generic call-failure entry.
            if (string.IsNullOrEmpty(number))
            {
                Host.Message(MessageType.Error, "[CannotMakeCall].");
                return;
            }
            Host.Message(MessageType.Error, "[CannotMakeCall][To] " + number + ".");
        }

        /// <summary>
        /// Called from Modem.
        /// </summary>
        /// <param name="percentValue"></param>
        public void OnSignalStrengthReceived(int percentValue)
        {
            // Only a changed reading is processed. Repeating the current value does nothing.
            if (SignalStrength != percentValue)
            {
                SignalStrength = percentValue;
                // 330 is the not-detected reading. Trace: 330 arrives, SignalStrength briefly
                // becomes 330, SignalLost turns true with one exception, and SignalStrength is
                // stored as 0. A later 330 differs from 0 and repeats this, but SignalLost is
                // already true, so no second exception is raised.
                if (SignalStrength == 330)
                {
                    // not detected
                    if (!SignalLost)
                    {
                        SignalLost = true;
                        Host.Exception("[GSMSignalLost]");
                    }
                    SignalStrength = 0;
                }
                else if (SignalStrength != 0 && SignalLost)
                {
                    SignalLost = false;
                    Host.Message(MessageType.Debug, "[GSMSignalOK]");
                }
            }
        }

        /// <summary>
        /// Called from modem.
        /// </summary>
        public void ConnectionEstablished() { OnConnected(true); }

        /// <summary>
        /// Called from modem.
        /// </summary>
        public void ConnectionDropped() { OnConnected(false); }
        /// <summary>
        /// Acts only on a real change of state. Connecting also calls LogDeviceExceptions(true) and
        /// logs, while dropping only sets Connected to false without a log entry.
        /// </summary>
        private void OnConnected(bool connected)
        {
            if (Connected != connected)
            {
                Connected = connected;

                if (Connected)
                {
                    LogDeviceExceptions(true);
                    Host.Message(MessageType.Debug, "[DeviceConnected]");
                }
            }
        }

        /// <summary>
        /// Called from modem.
        /// </summary>
        public void OnMessageLogChanged()
        {
            // Raises the hidden flag so that anything watching MeesageLogChanged sees a change
            // notification.
            MeesageLogChanged = true;
        }

        #endregion
    }
}
