/*
 * A device node that exchanges bytes with equipment over serial, TCP client, UDP, TCP server,
 * websocket or a Jigsaw Pro RS485 link, chosen by ConnectionType. OnCreate fills in defaults.
 * OnInit builds the matching driver from the settings as they are at that moment. OnStartAsync
 * decides whether the End of Line setting is shown. Outgoing commands are wrapped in a
 * BasicQueueItem and handed to the driver's queue. Each driver passes received bytes back through
 * OnMessageReceived, which stores them as hex and as decoded text before raising the receive
 * event. Every setter raises a property change, and OnPropertyChanged watches for Connected
 * becoming true.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Data.Converters;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.References;
using RenriLia.Basic.Common;
using RenriLia.Basic.Commands;
using RenriLia.Basic.Driver;
using RenriLia.Basic.Driver.Common;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Interfaces;
using BOSCommon.Node.Object;

namespace RenriLia.Basic
{
    [BOSCommon.Node.Attributes.NodeInfoAttribute(Icon = "BasicDevice.svg", DisplayName = "Basic", Info = "Universal driver for Serial, TCP and UDP devices.", Parents = "DorroFen.Devices, DorroFen")]
    [Serializable]
    public class BasicDevice : AbstractBasic, IParserNode, IParserNodeTag
    {
        /// <summary>
        /// Set only in OnInit. It stays null on the Jigsaw Pro path when no Jigsaw node is found,
        /// the hardware is not a BaOSServer, or the Jigsaw's serial driver is not an IBasicDriver.
        /// </summary>
        private IBasicDriver mDriver;
        private NodeReference mOnConnected;
        private IpComConnectionType mConnectionType;
        private bool mShowEndLine;
        private string mIPAddress;
        private int mPort;
        private string mRemoteIP;
        private int mRemotePort;
        private int mLocalPort;
        private string mSerialPort;
        private int mBaudRate;
        private int mDataBits;
        private Parity mParity;
        private StopBits mStopBits;
        private Handshake mHandshake;
        private string mEndLine;
        private int mTCPServerPort;
        private string mWebsocketAddress;
        private TextEncodingEnum mEncoding;
        private ParserTypeEnum mParserType;
        /// <summary>
        /// Replaces mParserType; OnInit moves any non-Text legacy value into this field.
        /// </summary>
        private BOSCommon.Helpers.ParserTypeEnum mParserType2;
        private string mReceivedData;
        private string mReceivedString;

        /// <summary>
        /// The converter presents members through their Description text where one is given, as for
        /// TcpServer and JigsawPro.
        /// </summary>
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public enum IpComConnectionType
        {
            Serial = 0,
            Tcp = 1,
            Udp = 2,
            [Description("TCP Server")]
            TcpServer = 3,
            Websocket = 4,
            [Description("Jigsaw Pro")]
            JigsawPro = 5
        }

        /// <summary>
        /// Defaults are applied in OnCreate, not here.
        /// </summary>
        public BasicDevice()
        {
        }

        /// <summary>
        /// Restores a saved node; all state comes from the base restore.
        /// </summary>
        public BasicDevice(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
        : base(info, ctxt)
        {
            
        }
        /// <summary>
        /// ConnectionType is not set here, so a new node starts as Serial (value 0). IPAddress,
        /// RemoteIP and WebsocketAddress stay null until the user fills them.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Default remote port for the TCP client connection.
            Port = 23;
            TCPServerPort = 16900;
            // UDP uses the same number, 16500, for both the remote and the local port by default.
            RemotePort = 16500;
            LocalPort = 16500;
            SerialPort = "COM1";
            BaudRate = 9600;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            Handshake = Handshake.None;
            EndLine = "";
            Encoding = TextEncodingEnum.ASCII;
            ShowEndLine = false;
            ReceivedData = "";
            ReceivedString = "";
        }

        /// <summary>
        /// ShowEndLine is the filter property for EndLine, so the setting's visibility is only
        /// refreshed when the node starts. A change to ConnectionType in the editor does not update
        /// it until then.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            //Show End line only for devices that use transfer model where data are interpreted after end line
            //End line is not applicable to UDP or TCP Server transfer model
            if (ConnectionType == IpComConnectionType.Tcp ||
                ConnectionType == IpComConnectionType.Serial ||
                ConnectionType == IpComConnectionType.JigsawPro)
            {
                ShowEndLine = true;
            }
            else
            {
                // Udp, TcpServer and Websocket fall here, which hides End of Line.
                ShowEndLine = false;
            }

        }

        /// <summary>
        /// Exposes the chosen driver through the common driver interface; it is null before OnInit
        /// and whenever the Jigsaw path fails.
        /// </summary>
        public override IDriver Driver => mDriver;

        /// <summary>
        /// The type filter limits the reference to Command nodes, which SendOnConnected casts the
        /// referenced object to.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "On Connected", Description = "Assign a command that will be sent when device is connected.", Category = "\tEvents", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic")]
        public NodeReference OnConnected
        {
            get => mOnConnected;
            set
            {
                mOnConnected = value;
                OnPropertyChanged(nameof(OnConnected));
            }
        }

        /// <summary>
        /// Read only in OnInit and OnStartAsync, so a new value takes effect when the node is
        /// initialised again.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Connection Type", Description = "Type of connection.")]
        public IpComConnectionType ConnectionType
        {
            get { return mConnectionType; }
            set
            {
                mConnectionType = value;
                OnPropertyChanged(nameof(ConnectionType));
            }
        }

        /// <summary>
        /// Hidden from the user; it exists only to drive the visibility filter of EndLine.
        /// </summary>
        [NodeSettingAttribute(Hidden = true)]
        public bool ShowEndLine
        {
            get { return mShowEndLine; }
            set
            {
                mShowEndLine = value;
                OnPropertyChanged(nameof(ShowEndLine));
            }
        }


        //TCP Client & UDP Client Settings
        [NodeSettingAttribute(DisplayName = "Remote IP Address", Description = "Remote IP address.", Category = @"				Connection", Validator = "Common.IPAddressValidator", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Tcp)]
        public string IPAddress
        {
            get { return mIPAddress; }
            set
            {
                mIPAddress = value;
                OnPropertyChanged(nameof(IPAddress));
            }
        }
        /// <summary>
        /// IPAddress and Port are shown only for Tcp and are copied into BasicTCPDriver when it is
        /// built in OnInit.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Remote Port", Description = "Remote port number.", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Tcp)]
        public int Port
        {
            get { return mPort; }
            set
            {
                mPort = value;
                OnPropertyChanged(nameof(Port));
            }
        }

        /// <summary>
        /// RemoteIP, RemotePort and LocalPort are shown only for Udp.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Remote IP Address", Description = "Remote IP address.", Category = @"				Connection", Validator = "Common.IPAddressValidator", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Udp)]
        public string RemoteIP
        {
            get { return mRemoteIP; }
            set
            {
                mRemoteIP = value;
                OnPropertyChanged(nameof(RemoteIP));
            }
        }
        [NodeSettingAttribute(DisplayName = "Remote Port", Description = "Remote port number.", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Udp)]
        public int RemotePort
        {
            get { return mRemotePort; }
            set
            {
                mRemotePort = value;
                OnPropertyChanged(nameof(RemotePort));
            }
        }
        [NodeSettingAttribute(DisplayName = "Local Port", Description = "Local port number.", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Udp)]
        public int LocalPort
        {
            get { return mLocalPort; }
            set
            {
                mLocalPort = value;
                OnPropertyChanged(nameof(LocalPort));
            }
        }
        /// <summary>
        /// Serial settings are passed to the BasicSerialDriver constructor once, so changes made
        /// after OnInit do not reach a running driver.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Serial Port", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Serial, Description = "Serial port.", Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string SerialPort
        {
            get { return mSerialPort; }
            set
            {
                mSerialPort = value;
                OnPropertyChanged(nameof(SerialPort));
            }
        }
        [NodeSettingAttribute(DisplayName = "Baud Rate", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Serial, Description = "Baud rate.")]
        public int BaudRate
        {
            get { return mBaudRate; }
            set
            {
                mBaudRate = value;
                OnPropertyChanged(nameof(BaudRate));
            }
        }
        [NodeSettingAttribute(DisplayName = "Data Bits", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Serial, Description = "Data bits.")]
        public int DataBits
        {
            get { return mDataBits; }
            set
            {
                mDataBits = value;
                OnPropertyChanged(nameof(DataBits));
            }
        }

        [NodeSettingAttribute(DisplayName = "Parity", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Serial, Description = "Parity.")]
        public Parity Parity
        {
            get { return mParity; }
            set
            {
                mParity = value;
                OnPropertyChanged(nameof(Parity));
            }
        }

        [NodeSettingAttribute(DisplayName = "Stop Bits", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Serial, Description = "Stop bits.")]
        public StopBits StopBits
        {
            get { return mStopBits; }
            set
            {
                mStopBits = value;
                OnPropertyChanged(nameof(StopBits));
            }
        }

        [NodeSettingAttribute(DisplayName = "Handshake", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Serial, Description = "Handshake.")]
        public Handshake Handshake
        {
            get { return mHandshake; }
            set
            {
                mHandshake = value;
                OnPropertyChanged(nameof(Handshake));
            }
        }

        /// <summary>
        /// Converted from hex to bytes by each line-based driver's StartAsync. The TCP driver skips
        /// the line parser when this is blank; the serial driver always builds one.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "End of Line", Category = @"				Connection", FilterPropertyName = nameof(ShowEndLine), FilterPropertyValue = true, Description = "Value that marks end of received line. It must be in hex format.")]
        public string EndLine
        {
            get { return mEndLine; }
            set
            {
                mEndLine = value;
                OnPropertyChanged(nameof(EndLine));
            }
        }

        /// <summary>
        /// Port that BasicTCPServerDriver listens on.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "TCP Server Port", Description = "TCP server port number.", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.TcpServer)]
        public int TCPServerPort
        {
            get { return mTCPServerPort; }
            set
            {
                mTCPServerPort = value;
                OnPropertyChanged(nameof(TCPServerPort));
            }
        }


        [NodeSettingAttribute(DisplayName = "Websocket Address", Description = "Websocket Server Address.", Category = @"				Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = IpComConnectionType.Websocket)]
        public string WebsocketAddress
        {
            get { return mWebsocketAddress; }
            set
            {
                mWebsocketAddress = value;
                OnPropertyChanged(nameof(WebsocketAddress));
            }
        }

        /// <summary>
        /// Read for each received message in OnMessageReceived, so a change applies to the next
        /// message.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Encoding", Category = @"			Parsing", Description = "Response content encoding.")]
        public TextEncodingEnum Encoding
        {
            get { return mEncoding; }
            set
            {
                mEncoding = value;
                OnPropertyChanged(nameof(Encoding));
            }
        }

        /// <summary>
        /// Legacy setting kept for loading older nodes; OnInit resets it to Text after migrating
        /// it.
        /// </summary>
        [NodeSettingAttribute(Hidden = true)]
        public ParserTypeEnum ParserType
        {
            get { return mParserType; }
            set
            {
                mParserType = value;
                OnPropertyChanged(nameof(ParserType));
            }
        }

        /// <summary>
        /// OnInit fills this by integer cast from ParserType, so the two enums' numeric values must
        /// correspond.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Parser Type", Category = @"			Parsing", Description = "Type of data.")]
        public BOSCommon.Helpers.ParserTypeEnum ParserType2
        {
            get { return mParserType2; }
            set
            {
                mParserType2 = value;
                OnPropertyChanged(nameof(ParserType2));
            }
        }

        /// <summary>
        /// Holds the received bytes as dash-separated hex; for example, bytes 0x48 0x69 become
        /// "48-69".
        /// </summary>
        [NodeValueAttribute(DisplayName = "Raw Data", Description = "Received data.", ReadOnly = true)]
        public string ReceivedData
        {
            get { return mReceivedData; }
            protected set
            {
                mReceivedData = value;
                OnPropertyChanged(nameof(ReceivedData));
            }
        }


        /// <summary>
        /// Holds the received bytes decoded with Encoding; under Hexadecimal it matches
        /// ReceivedData.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Encoded Data", Description = "Received data converted to string.", ReadOnly = true)]
        public string ReceivedString
        {
            get { return mReceivedString; }
            protected set
            {
                mReceivedString = value;
                OnPropertyChanged(nameof(ReceivedString));
            }
        }

        /// <summary>
        /// The driver is chosen once here from ConnectionType. An unrecognised value leaves mDriver
        /// unchanged.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (ConnectionType == IpComConnectionType.Udp)
            {
                mDriver = new BasicUDPDriver(this);
            }
            else if (ConnectionType == IpComConnectionType.Tcp)
            {
                mDriver = new BasicTCPDriver(this);
            }
            else if (ConnectionType == IpComConnectionType.Serial)
            {
                mDriver = new BasicSerialDriver(this);
            }
            else if (ConnectionType == IpComConnectionType.TcpServer)
            {
                mDriver = new BasicTCPServerDriver(this);
            }
            else if (ConnectionType == IpComConnectionType.Websocket)
            {
                mDriver = new BasicWebsocketDriver(this);
            }
            else if (ConnectionType == IpComConnectionType.JigsawPro)
            {
                //Check if Jigsaw Pro node exists
                var jigsawPro = Host.GeneralHost?.GetChildren().FirstOrDefault(x => x.NodeObject is IRS485Jigsaw);
                // The search covers only the children of GeneralHost; if GeneralHost is null,
                // jigsawPro is null and the "not found" message is logged.
                if (jigsawPro != null)
                {
                    // The internal RS485 link is used only on BaOSServer hardware.
                    if (Host.Server.HardwareInfo.HardwareType == HardwareInfo.HardwareTypeEnum.BaOSServer)
                    {
                        var jigsawObj = (IRS485Jigsaw)jigsawPro.NodeObject;
                        // The node registers with the Jigsaw first, then takes the Jigsaw's serial
                        // driver as its own. The "as" cast gives null when that driver is not an
                        // IBasicDriver.
                        jigsawObj.RegisterRS485Node(this);

                        mDriver = jigsawObj.SerialDriver as IBasicDriver;

                        //Check if driver RS485 connection is enabled
                        if (mDriver == null)
                            WriteDebug(DebugLogSourceType.ProjectLoad, "Jigsaw Basic RS485 connection is not enabled.");

                    }
                    else
                        WriteDebug(DebugLogSourceType.ProjectLoad, "This Jigsaw model does not support internal Basic RS485 connection.");
                }
                //Error, Jigsaw not found
                else
                    WriteDebug(DebugLogSourceType.ProjectLoad, "No Jigsaw RS485 node found.");

            }


            //for release 4.11 support removal of ParserType node (replaced with ParserType2)
            if (ParserType != ParserTypeEnum.Text)
            {
                // Copies the legacy value by its number, then sets ParserType back to Text so the
                // migration runs only once.
                ParserType2 = (BOSCommon.Helpers.ParserTypeEnum)(int)ParserType;

                ParserType = ParserTypeEnum.Text;
            }

            
        }

        /// <summary>
        /// The message must be a Command, or the cast throws InvalidCastException. When not
        /// connected, NotConnectedException is thrown with the node path and nothing is queued.
        /// </summary>
        public override void SendCommand(object message, IStateNode stateNode, object stateValue)
        {
            if (Connected)
            {
                var cmd = (Command)message;

                // The bytes are taken from the command at send time. The queue item also carries
                // the state node and value so they stay with the command through the driver queue.
                var msg = new BasicQueueItem(cmd.Host.Name, cmd.GetByteArray())
                {
                    Command = (Command)message,
                    StateObject = stateNode,
                    StateValue = stateValue
                };

                //Send the message to the driver queue
                mDriver.SendCommand(msg);
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// The On Connected command goes out each time the driver reports the device connected.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            // Only a change of Connected to true sends the command; Connected becoming false, or
            // any other property, only notifies.
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Connected) && Connected)
                SendOnConnected();
        }

        /// <summary>
        /// Does nothing when no command is assigned or the reference does not resolve to a node.
        /// </summary>
        public void SendOnConnected()
        {
            var cmd = (RenriLia.Basic.Commands.Command)OnConnected?.ReferencedHost?.NodeObject;
            cmd?.Send();
        }

        /// <summary>
        /// Every driver in this document calls this from its receive path. Both stored values are
        /// set before the event is raised, so handlers can read either one. Any exception is logged
        /// instead of being passed back to the driver.
        /// </summary>
        public void OnMessageReceived(byte[] bytes)
        {
            try
            {
                ReceivedData = BitConverter.ToString(bytes);
                ReceivedString = BytesToString(bytes, Encoding);
                // Logs the receive with an empty message under the Receive source.
                WriteDebug(DebugLogSourceType.Receive, "");

                RaiseOnReceiveEvent(ReceivedString);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.ProjectLoad, "Error parsing received data.", ex.ToString());
            }
            
        }

        /// <summary>
        /// Returns "" for an encoding value with no case and for any decoding failure. For example,
        /// under Hexadecimal, bytes 0x0D 0x0A give "0D-0A".
        /// </summary>
        public string BytesToString(byte[] bytes, TextEncodingEnum encoding)
        {
            try
            {
                switch (encoding)
                {
                    case TextEncodingEnum.ASCII:
                        return System.Text.Encoding.ASCII.GetString(bytes);
                    case TextEncodingEnum.UTF8:
                        return System.Text.Encoding.UTF8.GetString(bytes);
                    case TextEncodingEnum.UTF7:
                        return System.Text.Encoding.UTF7.GetString(bytes);
                    case TextEncodingEnum.UTF32:
                        return System.Text.Encoding.UTF32.GetString(bytes);
                    case TextEncodingEnum.Unicode:
                        return System.Text.Encoding.Unicode.GetString(bytes);
                    case TextEncodingEnum.BigEndianUnicode:
                        return System.Text.Encoding.BigEndianUnicode.GetString(bytes);
                    case TextEncodingEnum.Iso88591:
                        return System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
                    case TextEncodingEnum.Hexadecimal:
                        return BitConverter.ToString(bytes);
                }
            }
            catch (Exception)
            {
                return "";
            }

            // Reached only by enum values that no case handles.
            return "";
        }
    }
}
