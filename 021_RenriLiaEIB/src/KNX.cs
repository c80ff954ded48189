/*
 * Represents a KNX installation as a configurable node. It holds connection settings for each
 * supported link type and, in OnInit, builds the one bus driver that matches ConnectionType.
 * Callers pass data points to WriteDataToBus, ReadDataFromBus, WriteResponseToBus and
 * PollDataFromBus, which forward to that driver only while Connected; telegrams the driver
 * receives come back through OnDataReceived to every descendant data point. A RemoteProgramming
 * object carries a WebRTC session: hidden node functions exchange the offer, answer and ICE
 * candidates, OnCEMI pushes frames out over it, and OnRTCDataChannelMessage queues incoming frames
 * into the current driver. The driver is built from the settings as they stand when OnInit runs,
 * so changed settings reach a driver only when OnInit runs again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Threading;
using BOSCommon;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Helpers.Instance;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Services.WebRTC;
using RenriLia.EIB.Common;
using RenriLia.EIB.Config;
using RenriLia.EIB.Driver;
using RenriLia.EIB.Driver.Discovery;
using RenriLia.EIB.Driver.Falcon.Settings;
using RenriLia.EIB.Driver.KNXServer.Secure;
using RenriLia.EIB.Settings;
using SIPSorcery.Net;


namespace RenriLia.EIB
{
    /// <summary>
    /// Serializable, with a SerializationInfo constructor that defers to the base node. NodeInfo
    /// lists the parent node types under which this node may be placed.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "KNX", Icon = "KNX.svg", Info = "KNX (worldwide standard for all applications in home and building control) installation driver.", Parents = "DorroFen.Devices, DorroFen")]
    public class KNX : NodeBaseDeviceDemo
    {
        /// <summary>
        /// The active bus driver, replaced in OnInit according to ConnectionType. It stays null
        /// until then, and is left unchanged when the IP type has no IPAddress1. Its concrete type
        /// decides how FixUSB, GetKNXServerIndividualAddress and OnRTCDataChannelMessage behave.
        /// </summary>
        protected Driver.Common.IKNXDriver _driver;
        /// <summary>
        /// Backing field for USBDevice; that setter also copies the device's addresses into the USB
        /// address settings.
        /// </summary>
        private USBDevice _usbDevice;
        /// <summary>
        /// Backing field for KNXServer; assigning through the property attaches the ICE and data
        /// channel callbacks.
        /// </summary>
        private RemoteProgramming _knxServer;

        public KNX()
        {
        }

        /// <summary>
        /// Deserialization constructor. Restoring state is left to the base class, and no driver is
        /// created here; OnInit does that.
        /// </summary>
        public KNX(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Get all DP ET objects
        /// </summary>
        public IEnumerable<EIBDataPoint> Datapoints => base.Host.GetDescendantsNodeObjectsOfType<EIBDataPoint>();

        /// <summary>
        /// Exposes the concrete driver through the IDriver contract; null until OnInit has picked
        /// one.
        /// </summary>
        public override IDriver Driver => _driver;


        [NodeSetting(DisplayName = "Write Telegrams per Second", Category = "Timing", FilterPropertyName = "DisplayTimingFalconSerial", FilterPropertyValue = true, Description = "Maximum number of sent telegrams per second. NOTE: The maximum speed of KNX TP line is 50 telegrams per second.")]
        public int WriteTelegramsPerSecond
        {
            get { return _writeTelegramsPerSecond; }
            set
            {
                // Out-of-range values (zero, negatives, anything above 50) are dropped silently
                // and the old rate stays. This also keeps SendingDelay from dividing by zero.
                if (value > 0 && value <= 50)
                {
                    _writeTelegramsPerSecond = value;
                    // SendingDelay is derived from this rate, so its change notice is raised as
                    // well.
                    OnPropertyChanged("SendingDelay");
                    OnPropertyChanged("WriteTelegramsPerSecond");
                }
            }
        }

        [NodeSetting(DisplayName = "Read Delay", Category = "Timing", FilterPropertyName = "DisplayTimingFalconSerial", FilterPropertyValue = true, Description = "Delay between cyclical read commands [ms].")]
        public int ReadDelay
        {
            get;
            // Unlike the other timing settings, any value is accepted, including zero or
            // negatives; OnCreate starts it at 250 ms.
            set
            {
                field = value;
                OnPropertyChanged("ReadDelay");
            }
        }

        [NodeSetting(DisplayName = "Read Timeout", Category = "Timing", FilterPropertyName = "DisplayTimingFalconTunneling", FilterPropertyValue = true, Description = "Timeout (ms) when waiting for response to read command.")]
        public int ReadTimeout
        {
            get { return _readTimeout; }
            set
            {
                // Zero or negative timeouts are ignored, so the previous value is kept (3000 ms by
                // default from _readTimeout).
                if (value > 0)
                {
                    _readTimeout = value;
                    OnPropertyChanged("ReadTimeout");
                }
            }
        }

        /// <summary>
        /// Milliseconds between writes, computed with integer division. The default of 25 telegrams
        /// per second gives 40 ms, 50 gives 20 ms, and 3 gives 333 ms after truncation.
        /// </summary>
        public int SendingDelay
        {
            get
            {
                return 1000 / _writeTelegramsPerSecond;
            }
        }

        /// <summary>
        /// Holds the latest local ICE candidate from the remote programming session.
        /// OnKNXServerSettingIceCandidate writes it, and the change notice lets property listeners
        /// receive each new candidate.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public IceCandidateData IceCandidate
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged("IceCandidate");
            }
        }

        /// <summary>
        /// Starts remote programming negotiation: the session builds an offer for hostPath using
        /// the server's certificate data. The peer's answer comes back through
        /// SetKNXServerSettingSDPAnswer, and its candidates through
        /// SendKNXServerSettingIceCandidate. KNXServer must be set before any of these calls.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public WebRTCOffer GetKNXServerSettingOffer(string hostPath)
        {
            return KNXServer.GetOffer(hostPath, BOSServerInstance.Server.ServerCertificateData);
        }

        [NodeFunction(Hidden = true)]
        public bool SetKNXServerSettingSDPAnswer(WebRTCOffer offer)
        {
            // Blocks the caller until the asynchronous answer handling finishes, because the node
            // function returns synchronously. An exception from the task is rethrown as is, not
            // wrapped in an AggregateException.
            KNXServer.SetAnswerAsync(offer).GetAwaiter().GetResult();
            return true;
        }

        [NodeFunction(Hidden = true)]
        public bool SendKNXServerSettingIceCandidate(IceCandidateData ice)
        {
            // Hands the remote side's candidate to the session; candidates produced locally travel
            // the other way, through OnKNXServerSettingIceCandidate.
            KNXServer.OnIceCandidate(ice);
            WriteDebug(DebugLogSourceType.Receive, $"Received ICE {ice.Candidate}.");
            return true;
        }

        [NodeFunction(Hidden = true)]
        public bool DriverKNXServerSettingCloseSession(WebRTCOffer offer)
        {
            // The result is always true, so a failure shows up only as an exception thrown from
            // CloseSession.
            KNXServer.CloseSession(offer);
            return true;
        }

        /// <summary>
        /// Clock for this node: the system clock unless a derived class overrides this property.
        /// </summary>
        internal protected virtual TimeProvider TimeProvider => TimeProvider.System;

        /// <summary>
        /// Returns an individual address as text. For Jigsaw it is the SourceAddress of the node
        /// found at General\Jigsaw. For IP it is formatted from the tunneling driver's
        /// IndividualAddress. For every other connection type, or when the Jigsaw node is missing,
        /// the result stays an empty string.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public string GetKNXServerIndividualAddress()
        {
            string address = string.Empty;
            
            if (ConnectionType == Common.ConnectionTypes.Jigsaw)
            {
                var jigsaw = base.Host.MainNode.GetNode(@"General\Jigsaw", true);
                if (jigsaw is not null)
                {
                    address = ((Common.IKNXJigsaw)jigsaw.NodeObject).SourceAddress;
                }
            }
            else if (ConnectionType == Common.ConnectionTypes.IP)
            {
                // Relies on OnInit having built a KNXTunnelingDriver for the IP connection type.
                address = EIB.Driver.Common.AddressHelper.IndividualToString((_driver as Driver.KNXTunnelingDriver).IndividualAddress);
            }

            return address;
        }

        /// <summary>
        /// Initialize all fields
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // A new node starts on IP tunneling. The tunneling, KNX IP and routing ports all
            // default to 3671.
            this.ConnectionType = Common.ConnectionTypes.IPTunneling;
            this.IPAddress1 = "";
            this.Port1 = 3671;
            this.IPAddress2 = "";
            this.Port2 = 3671;
            this.NAT = false;
            this.IPAddress3 = "224.0.23.12";
            this.Port3 = 3671;
            this.IPAddress4 = "";
            this.ConfigPort = 50000;
            this.ReadPort = 50001;
            this.WritePort = 50002;
            this.COMPort1 = 1;
            this.COMPort2 = "COM1";
            // The USBDevice setter runs here and may copy addresses from the new device. The next
            // two assignments reset both USB addresses to empty, so a new node starts with empty
            // USB addresses.
            this.USBDevice = new USBDevice();
            this.USBDomainAddress = string.Empty;
            this.USBIndividualAddress = string.Empty;
            this.ShowUSBRFProperties = false;
            this.ReadDelay = 250;
            // Empty hash holders give OnInit and the IP driver constructor non-null objects to
            // read PasswordHashBase64 from before any password is entered.
            this.CommissioningPasswordHash = new HashPassword();
            this.DeviceAuthenticationCodeHash = new HashPassword();
            this.ShowRemoteProgramming = false;
        }

        /// <summary>
        /// Function that will be called after project is converted
        /// </summary>
        public override void OnConvert()
        {
            base.OnConvert();

            HardwareInfo.HardwareTypeEnum hardwareType = Host.Server.HardwareInfo.HardwareType;
            // Only these two hardware types qualify. Together with HardwareVersion >= 2 below,
            // this is the same test OnInit uses to choose KNXJigsawDriver.
            bool isBosgate = hardwareType == HardwareInfo.HardwareTypeEnum.Bosgate_422 || hardwareType == HardwareInfo.HardwareTypeEnum.Bosgate_485;

            // Select "KNX IP" connection type, its fields will be auto filled with Jigsaw values at OnInit.
            // But if device is not placed on BOSGate (is simulated) and its IP address doesn't appear as a Jigsaw address, then the connection type remains unchanged.
            if (isBosgate && Host.Server.HardwareInfo.HardwareVersion >= 2 && ConnectionType == Common.ConnectionTypes.IP)
            {
                var primaryIP = NetworkAddressHelper.GetPrimaryLocalIP();
                if (IPAddress1.Contains("localhost") || IPAddress1.Equals(primaryIP.ToString()) || IPAddress1.Equals("127.0.0.1"))
                {
                    this.ConnectionType = Common.ConnectionTypes.Jigsaw;
                }
            }
        }

        #region Properties

        #region Settings

        /// <summary>
        /// Type of data transfer to KNX class
        /// </summary>
        [NodeSetting(DisplayName = "Connection Type", Description = "Type of connection to KNX.")]
        public Common.ConnectionTypes ConnectionType
        {
            get;
            set
            {
                // Storing a new value does not change the driver. OnInit reads it to pick the
                // driver and the visibility flags, and the setting groups are shown or hidden by
                // their FilterPropertyValue against it.
                field = value;
                OnPropertyChanged(nameof(ConnectionType));
            }
        }

        /// <summary>
        /// Visibility flag for KNXServer in the editor, recomputed by
        /// SetRemoteProgrammingDisplayFilter on each OnInit.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ShowRemoteProgramming
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ShowRemoteProgramming));
            }
        }

        [NodeSetting(DisplayName = "Remote Programming", FilterPropertyName = nameof(ShowRemoteProgramming), FilterPropertyValue = true)]
        public RemoteProgramming KNXServer
        {
            get { return _knxServer; }
            set
            {
                _knxServer = value;
                OnPropertyChanged(nameof(KNXServer));
                if (_knxServer != null)
                {
                    // Through these two delegates the session reports local ICE candidates and
                    // incoming data channel messages back to this node. A null assignment attaches
                    // nothing.
                    _knxServer.OnSendIceCandidate = OnKNXServerSettingIceCandidate;
                    _knxServer.OnRTCDataChannelMessage = OnRTCDataChannelMessage;
                }
            }
        }

        /// <summary>
        /// IPv4 Address - KNX IP
        /// </summary>
        [NodeSetting(DisplayName = "IP Address", Description = "IP address of the KNX gateway.", Category = "\tKNX IP", Validator = "Common.IPAddressValidator", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IP)]
        public string IPAddress1
        {
            get;
            set
            {
                // Read by OnConvert's local-address test. DiscoveryComplete overwrites it, and the
                // Jigsaw fallback in OnInit sets it to "localhost".
                field = value;
                OnPropertyChanged(nameof(IPAddress1));
            }
        }

        /// <summary>
        /// Port number - KNX IP
        /// </summary>
        [NodeSetting(DisplayName = "Port", Description = "KNX gateway port number.", Category = "\tKNX IP", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IP)]
        public int Port1
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(Port1));
            }
        }

        /// <summary>
        /// NAT - KNX IP
        /// </summary>
        [NodeSetting(DisplayName = "NAT", Description = "Use NAT.", Category = "\tKNX IP", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IP)]
        public bool NAT2
        {
            get;
            set
            {
                // Kept separately from NAT, which belongs to the tunneling group. The Jigsaw
                // fallback in OnInit resets this one to false.
                field = value;
                OnPropertyChanged(nameof(NAT2));
            }
        }

        [NodeSetting(DisplayName = "Commissioning Password", Description = "Commissioning Password for KNX/IP secure (optional).", Category = "\tKNX IP", PasswordField = true, FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IP)]
        public string CommissioningPasswordIP
        {
            get;
            set
            {
                // Plain text entered by the user. GenerateKNXSecurePasswordHashes turns it into
                // CommissioningPasswordHash, and DiscoveryComplete clears it.
                field = value;
                OnPropertyChanged(nameof(CommissioningPasswordIP));
            }
        }

        [NodeSetting(DisplayName = "Authentication Code", Description = "Authentication Code for KNX/IP secure (optional).", Category = "\tKNX IP", PasswordField = true, FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IP)]
        public string DeviceAuthenticationCodeIP
        {
            get;
            set
            {
                // Plain text counterpart of DeviceAuthenticationCodeHash, hashed with its own
                // generator in GenerateKNXSecurePasswordHashes.
                field = value;
                OnPropertyChanged(nameof(DeviceAuthenticationCodeIP));
            }
        }

        [NodeSetting(ReadOnly = true, Hidden = true)]
        public HashPassword CommissioningPasswordHash
        {
            // Derived from CommissioningPasswordIP on each OnInit. It is read-only and hidden in
            // the editor, and its Base64 text is decoded into bytes for the IP driver.
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(CommissioningPasswordHash));
            }
        }

        [NodeSetting(ReadOnly = true, Hidden = true)]
        public HashPassword DeviceAuthenticationCodeHash
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(DeviceAuthenticationCodeHash));
            }
        }

        /// <summary>
        /// IPv4 Address - Tunnelling
        /// </summary>
        [NodeSetting(DisplayName = "IP Address", Category = "\tKNXnet/IP (Falcon)", Validator = "Common.IPAddressValidator", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPTunneling)]
        public string IPAddress2
        {
            get;
            set
            {
                // Copied into IPTunneling.IPAddress in OnInit. DiscoveryComplete writes the
                // discovered address here as well as into IPAddress1.
                field = value;
                OnPropertyChanged(nameof(IPAddress2));
            }
        }

        /// <summary>
        /// Port numer - Tunnelling
        /// </summary>
        [NodeSetting(DisplayName = "Port", Description = "KNX gateway port number.", Category = "\tKNXnet/IP (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPTunneling)]
        public int Port2
        {
            get;
            set
            {
                // Becomes IPTunneling.Port; DiscoveryComplete overwrites it together with Port1.
                field = value;
                OnPropertyChanged(nameof(Port2));
            }
        }

        /// <summary>
        /// NAT - Tunnelling
        /// </summary>
        [NodeSetting(DisplayName = "NAT", Description = "Use NAT.", Category = "\tKNXnet/IP (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPTunneling)]
        public bool NAT
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(NAT));
            }
        }

        [NodeSetting(DisplayName = "Commissioning Password", Description = "Commissioning Password for KNX/IP secure (optional).", Category = "\tKNXnet/IP (Falcon)", PasswordField = true, FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPTunneling)]
        public string UserPass
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(UserPass));
            }
        }

        [NodeSetting(DisplayName = "Authentication Code", Description = "Authentication Code for KNX/IP secure (optional).", Category = "\tKNXnet/IP (Falcon)", PasswordField = true, FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPTunneling)]
        public string AuthenticationCode
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(AuthenticationCode));
            }
        }

        /// <summary>
        /// IPv4 Address - KNXnet/IP Routing
        /// </summary>
        [NodeSetting(DisplayName = "IP Address", Description = "IP address of the KNX router.", Category = "\tKNXnet/IP Routing (Falcon)", Validator = "Common.IPAddressValidator", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPRouting)]
        public string IPAddress3
        {
            get;
            set
            {
                // OnCreate gives this field a default address for routing, unlike the other
                // address fields, which start empty.
                field = value;
                OnPropertyChanged(nameof(IPAddress3));
            }
        }

        /// <summary>
        /// Port numer - KNXnet/IP Routing
        /// </summary>
        [NodeSetting(DisplayName = "Port", Description = "KNX router port number.", Category = "\tKNXnet/IP Routing (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPRouting)]
        public int Port3
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(Port3));
            }
        }

        /// <summary>
        /// Individual address - KNXnet/IP Routing
        /// </summary>
        [NodeSetting(DisplayName = "KNX Individual Address", Description = "Individual KNX address", Category = "\tKNXnet/IP Routing (Falcon)", Validator = "EIB.IndividualAddressValidator", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.IPRouting)]
        public string KNXIndividualAddress
        {
            get;
            set
            {
                // Checked by the named validator in the editor, then passed to the routing driver
                // as IPRouting.KNXAddress.
                field = value;
                OnPropertyChanged(nameof(KNXIndividualAddress));
            }
        }

        /// <summary>
        /// IPv4 Address - EIBLib/IP
        /// </summary>
        [NodeSetting(DisplayName = "IP Address", Description = "IP Address of the machine running EIBLib server.", Category = "\tEIBLib/IP (Falcon)", Validator = "Common.IPAddressValidator", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.EIBLib)]
        public string IPAddress4
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(IPAddress4));
            }
        }

        /// <summary>
        /// Config port - EIBLib/IP
        /// </summary>
        [NodeSetting(DisplayName = "Config Port", Description = "Config Port.", Category = "\tEIBLib/IP (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.EIBLib)]
        public int ConfigPort
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ConfigPort));
            }
        }

        /// <summary>
        /// Read port - EIBLib/IP
        /// </summary>
        [NodeSetting(DisplayName = "Read Port", Description = "Read Port.", Category = "\tEIBLib/IP (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.EIBLib)]
        public int ReadPort
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(ReadPort));
            }
        }

        /// <summary>
        /// Write port - EIBLib/IP
        /// </summary>
        [NodeSetting(DisplayName = "Write Port", Description = "Write Port.", Category = "\tEIBLib/IP (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.EIBLib)]
        public int WritePort
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WritePort));
            }
        }

        /// <summary>
        /// COM port - EIBLib/Serial
        /// </summary>
        [NodeSetting(DisplayName = "COM Port", Description = "Serial port name.", Category = "\tEIBLib/IP (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.EIBLib, Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public int COMPort1
        {
            get;
            set
            {
                // An integer port number for EIBLib, whereas COMPort2 for Serial FT1.2 is a name
                // string. OnCreate sets them to 1 and "COM1".
                field = value;
                OnPropertyChanged(nameof(COMPort1));
            }
        }

        /// <summary>
        /// COM port - Serial
        /// </summary>
        [NodeSetting(DisplayName = "COM Port", Description = "Serial port name.", Category = "\tSerial FT1.2", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.SerialFt12, Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string COMPort2
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(COMPort2));
            }
        }

        /// <summary>
        /// USB selector
        /// </summary>
        [NodeSetting(DisplayName = "Device", Description = "USB device", Category = "\tUSB (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.USB, Editor = "Devices.EIB.USBSelector")]
        public USBDevice USBDevice
        {
            get { return _usbDevice; }
            set
            {
                _usbDevice = value;
                OnPropertyChanged(nameof(USBDevice));
                // Only non-empty addresses are copied, so choosing a device that reports none
                // keeps the addresses already entered. The value must not be null, because its
                // address properties are read here.
                if (!String.IsNullOrEmpty(_usbDevice.IndividualAddress))
                {
                    USBIndividualAddress = _usbDevice.IndividualAddress;
                }
                if (!String.IsNullOrEmpty(_usbDevice.DomainAddress))
                {
                    USBDomainAddress = _usbDevice.DomainAddress;
                }
            }
        }

        [NodeSetting(Hidden = true)]
        public bool ShowUSBRFProperties
        {
            get;
            set
            {
                // Controls whether the USB individual and domain address fields are shown;
                // SetUSBKNXRFDisplayFilter sets it.
                field = value;
                OnPropertyChanged(nameof(ShowUSBRFProperties));
            }
        }

        [NodeSetting(DisplayName = "Individual Address", Description = "Individual address of USB device. This address is set to USB device at start.", Category = "\tUSB (Falcon)", FilterPropertyName = "ShowUSBRFProperties", FilterPropertyValue = true)]
        public string USBIndividualAddress
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(USBIndividualAddress));
            }
        }

        [NodeSetting(DisplayName = "Domain Address", Description = "Domain address of USB device. This address is set to USB device at start.", Category = "\tUSB (Falcon)", FilterPropertyName = "ShowUSBRFProperties", FilterPropertyValue = true)]
        public string USBDomainAddress
        {
            get;
            set
            {
                field = value;
                OnPropertyChanged(nameof(USBDomainAddress));
            }
        }

        [NodeSetting(DisplayName = "USB Fix", Description = "USB fix for Windows 8.1 and Windows 10.", Category = "\tUSB (Falcon)", FilterPropertyName = "ConnectionType", FilterPropertyValue = Common.ConnectionTypes.USB, Editor = "Devices.EIB.FixUsb")]
        public string UsbFix
        {
            get
            {
                // A constant caption for the FixUsb editor. The property has no setter and stores
                // nothing.
                return "Fix USB";
            }
        }

        [NodeSetting(DisplayName = "ETS Import", Description = "Import data from ETS.", Editor = "Devices.EIB.ETSImport")]
        public string ETSImport
        {
            // Starts with the caption held in _etsImport.
            get { return _etsImport; }
            set
            {
                _etsImport = value;
                OnPropertyChanged(nameof(ETSImport));
            }
        }

        [NodeSetting(Hidden = true)]
        public bool DisplayTimingFalconSerial
        {
            get;
            set
            {
                // Recomputed at the end of OnInit; when true, the editor shows
                // WriteTelegramsPerSecond and ReadDelay.
                field = value;
                OnPropertyChanged(nameof(DisplayTimingFalconSerial));
            }
        }

        [NodeSetting(Hidden = true)]
        public bool DisplayTimingFalconTunneling
        {
            get;
            set
            {
                // Recomputed at the end of OnInit; when true, the editor shows ReadTimeout.
                field = value;
                OnPropertyChanged(nameof(DisplayTimingFalconTunneling));
            }
        }

        #endregion

        #region Function variables

        /// <summary>
        /// At the default of 25, SendingDelay is 40 ms. The property setter keeps this value within
        /// 1 to 50.
        /// </summary>
        private int _writeTelegramsPerSecond = 25;
        /// <summary>
        /// Read timeout in milliseconds.
        /// </summary>
        private int _readTimeout = 3000;
        private string _etsImport = "Import data from ETS...";

        #endregion

        #endregion

        #region Function methods

        /// <summary>
        /// Initialize driver 
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Because these run first, the visibility flags are set even when the IP case below
            // returns early.
            SetRemoteProgrammingDisplayFilter();
            SetUSBKNXRFDisplayFilter();

            // Hashes must be current before the switch, because both KNXTunnelingDriver
            // constructions below read their Base64 text.
            GenerateKNXSecurePasswordHashes();

            switch (ConnectionType)
            {
                case Common.ConnectionTypes.IP:
                    // With no IPAddress1 the method returns here. _driver stays as it was, no
                    // discovery starts, and the two timing flags at the end are not updated.
                    if (IPAddress1 == null)
                        return;
                    // The secure credentials are passed as bytes decoded from the stored Base64
                    // hashes, not as the plain-text fields.
                    _driver = new Driver.KNXTunnelingDriver(this, PasswordHashHelper.StringToBytes(CommissioningPasswordHash.PasswordHashBase64), PasswordHashHelper.StringToBytes(DeviceAuthenticationCodeHash.PasswordHashBase64));
                    // Discovery starts only for IP and IPTunneling. Its results are handled by
                    // DiscoveryComplete, which expects KNXDiscoveryData.
                    InitDiscovery(new KNXIPDiscovery());
                    break;

                case Common.ConnectionTypes.IPTunneling:
                    IPTunneling settings = new IPTunneling
                    {
                        IPAddress = IPAddress2,
                        NAT = NAT,
                        Port = Port2,
                    };

                    _driver = new Driver.KNXFalconDriver(this, settings);
                    InitDiscovery(new KNXFalconDiscovery());
                    break;

                case Common.ConnectionTypes.USB:
                    // USB passes the selected device's connection string; no discovery starts for
                    // this type.
                    _driver = new Driver.KNXFalconDriver(this, USBDevice.ConnectionString);
                    break;

                case Common.ConnectionTypes.IPRouting:
                    IPRouting settingsRouting = new IPRouting
                    {
                        IPAddress = IPAddress3,
                        Port = Port3,
                        KNXAddress = KNXIndividualAddress,
                    };

                    _driver = new Driver.KNXFalconDriver(this, settingsRouting);
                    break;

                case Common.ConnectionTypes.EIBLib:
                    EIBLib settingsEIBLib = new EIBLib
                    {
                        COMPortNumber = COMPort1,
                        ConfigPort = ConfigPort,
                        IPAddress = IPAddress4,
                        ReadPort = ReadPort,
                        WritePort = WritePort
                    };

                    // Bundles the integer COM port with the config, read and write ports and the
                    // EIBLib host address.
                    _driver = new Driver.KNXFalconDriver(this, settingsEIBLib);
                    break;

                case Common.ConnectionTypes.SerialFt12:
                    // The serial driver receives only this node, with no separate settings object.
                    _driver = new Driver.KNXSerialDriver(this);
                    break;

                case Common.ConnectionTypes.Jigsaw:
                    HardwareInfo.HardwareTypeEnum hardwareType = Host.Server.HardwareInfo.HardwareType;
                    bool isBosgate = hardwareType == HardwareInfo.HardwareTypeEnum.Bosgate_422 || hardwareType == HardwareInfo.HardwareTypeEnum.Bosgate_485;

                    // Same hardware test as OnConvert. On matching hardware Jigsaw gets its own
                    // driver; elsewhere it falls back to tunneling to localhost on port 3671, and
                    // these assignments overwrite the stored KNX IP settings.
                    if (isBosgate && Host.Server.HardwareInfo.HardwareVersion >= 2)
                    {
                        _driver = new Driver.KNXJigsawDriver(this);
                    }
                    else
                    {
                        IPAddress1 = "localhost";
                        Port1 = 3671;
                        NAT2 = false;
                        _driver = new Driver.KNXTunnelingDriver(this, PasswordHashHelper.StringToBytes(CommissioningPasswordHash.PasswordHashBase64), PasswordHashHelper.StringToBytes(DeviceAuthenticationCodeHash.PasswordHashBase64));
                    }

                    break;
            }
            // Groups the four types served by KNXFalconDriver. For example, SerialFt12 sets only
            // the serial flag, so write rate and read delay show; IP sets only the tunneling flag,
            // so ReadTimeout shows; Jigsaw sets neither.
            bool falconTimingSettings = ConnectionType == Common.ConnectionTypes.IPTunneling || ConnectionType == Common.ConnectionTypes.USB || ConnectionType == Common.ConnectionTypes.IPRouting || ConnectionType == Common.ConnectionTypes.EIBLib;
            DisplayTimingFalconSerial = falconTimingSettings || ConnectionType == Common.ConnectionTypes.SerialFt12;
            DisplayTimingFalconTunneling = falconTimingSettings || ConnectionType == Common.ConnectionTypes.IP;
        }

        public override void DiscoveryComplete(DiscoveryData data)
        {
            // The cast throws for any other DiscoveryData type. The address and port go into both
            // the KNX IP and tunneling groups whatever type is active, all four secure credential
            // fields are cleared, and the node is enabled before Host.BeginRestart is called.
            KNXDiscoveryData knxData = (KNXDiscoveryData)data;

            IPAddress1 = knxData.Address;
            IPAddress2 = knxData.Address;
            Port1 = knxData.Port;
            Port2 = knxData.Port;
            CommissioningPasswordIP = "";
            DeviceAuthenticationCodeIP = "";
            UserPass = "";
            AuthenticationCode = "";
            Enabled = true;
            Host.BeginRestart();
        }

        /// <summary>
        /// Fix USB on Windows 8.* and Windows 10
        /// </summary>
        [NodeFunction(Hidden = true)]
        public string FixUSB()
        {
            // Works only while _driver is a KNXFalconDriver, which OnInit creates for IPTunneling,
            // USB, IPRouting and EIBLib. With any other driver, or none, the call fails with an
            // exception.
            return ((Driver.KNXFalconDriver)_driver).FixUSB();
        }

        /// <summary>
        /// Get all connected USB devices
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<USBDevice> GetUSBDevices()
        {
            // A static discovery on the KNXFalconDriver class, independent of the current
            // connection type, blocked synchronously for the node function.
            return EIB.Driver.KNXFalconDriver.DiscoverUSBDevicesAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Write value of data point to bus device.
        /// </summary>
        /// <param name="dataPoint">Data point</param>
        /// <param name="value">Value</param>
        public void WriteDataToBus(EIBDataPoint dataPoint, object value)
        {
            // While disconnected, a write is refused with a NotConnectedException that carries the
            // node path; nothing is queued.
            if (Connected)
            {
                _driver.Write(dataPoint, value);
                return;
            }
            throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
        }

        /// <summary>
        /// Read value of data point from bus device.
        /// </summary>
        /// <param name="eibDataPoint">EIB Data point</param>
        /// <param name="address">Address</param>
        public void ReadDataFromBus(EIBDataPoint eibDataPoint, string address)
        {
            if (Connected)
            {
                // Same connection guard as WriteDataToBus. The address is handed to the driver
                // together with the data point.
                _driver.Read(eibDataPoint, address);
                return;
            }
            throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
        }

        /// <summary>
        /// Send response of data point to bus device.
        /// </summary>
        /// <param name="dataPoint">Data point</param>
        /// <param name="value">Value</param>
        public void WriteResponseToBus(EIBDataPoint dataPoint, object value)
        {
            if (Connected)
            {
                // Sends a response telegram through the driver instead of a write; the connection
                // guard is the same.
                _driver.Response(dataPoint, value);
                return;
            }
            throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
        }

        /// <summary>
        /// Read data point from bus device.
        /// </summary>
        /// <param name="eibDataPoint">EIB Data point</param>
        /// <param name="address">Address</param>
        public void PollDataFromBus(EIBDataPoint eibDataPoint, string address)
        {
            if (Connected)
            {
                // Makes the same driver Read call, under the same guard, as ReadDataFromBus.
                _driver.Read(eibDataPoint, address);
                return;
            }
            throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
        }

        /// <summary>
        /// Distribute data telegrams to all data points.
        /// </summary>
        /// <param name="recdata">Received data</param>
        public void OnDataReceived(Driver.Common.KNXReturnData recdata)
        {
            // Every received telegram goes to every descendant data point. Datapoints queries the
            // node tree again on each call, so data points added later are reached without
            // registration.
            foreach (var dataPoint in Datapoints)
            {
                dataPoint.OnDataReceived(recdata);
            }
        }

        public void OnKNXServerSettingIceCandidate(IceCandidateData ice)
        {
            // Stores the local candidate so the change notice publishes it, then writes a debug
            // line recording it as sent.
            IceCandidate = ice;
            WriteDebug(DebugLogSourceType.Send, $"Sent ICE {ice.Candidate}.");
        }

        /// <summary>
        /// Outgoing side of remote programming: frames passed in are sent raw over the session, and
        /// without a KNXServer they are dropped.
        /// </summary>
        public void OnCEMI(byte[] datagramCemi)
        {
            // Send CEMI frame to server.
            KNXServer?.SendRaw(datagramCemi);
        }

        public void OnRTCDataChannelMessage(RTCDataChannel dc, DataChannelPayloadProtocols protocol, byte[] data)
        {
            // Incoming frames go to the active driver. Tunneling and serial drivers queue the raw
            // bytes, and the Jigsaw driver gets them parsed into a CEMIMessage first. For any
            // other driver, or none, nothing happens.
            switch (Driver)
            {
                case Driver.KNXTunnelingDriver driverIP:
                    // Add message to read queue.
                    driverIP.EnqueueCemi(data);
                    break;

                case Driver.KNXJigsawDriver driverJigsaw:

                    var cemiMessage = new Driver.Common.CEMIMessage(data);

                    driverJigsaw.EnqueueCemi(cemiMessage);
                    break;

                case Driver.KNXSerialDriver driverSerial:

                    driverSerial.EnqueueCemi(data);
                    break;
            }
        }

        /// <summary>
        /// Keeps each hash in step with its plain-text field. A blank or whitespace entry resets
        /// the hash to an empty HashPassword; an entry that still matches the stored hash leaves it
        /// untouched; only a changed entry is hashed again.
        /// </summary>
        private void GenerateKNXSecurePasswordHashes()
        {
            if (string.IsNullOrWhiteSpace(CommissioningPasswordIP))
            {
                CommissioningPasswordHash = new HashPassword();
            }
            else if (!PasswordHashHelper.CheckPasswordHash(CommissioningPasswordIP, CommissioningPasswordHash))
            {
                // Generate password hash, if real password string has changed (different from formerly generated hash).
                CommissioningPasswordHash = PasswordHashHelper.GeneratePasswordHash(CommissioningPasswordIP);
            }

            if (string.IsNullOrWhiteSpace(DeviceAuthenticationCodeIP))
            {
                DeviceAuthenticationCodeHash = new HashPassword();
            }
            else if (!PasswordHashHelper.CheckPasswordHash(DeviceAuthenticationCodeIP, DeviceAuthenticationCodeHash))
            {
                // The authentication code has its own generator, although it is checked with the
                // same CheckPasswordHash as the password.
                DeviceAuthenticationCodeHash = PasswordHashHelper.GenerateDeviceAuthenticationCodeHash(DeviceAuthenticationCodeIP);
            }
        }

        private void SetRemoteProgrammingDisplayFilter()
        {
            // IP and Jigsaw show the remote programming settings, and every other connection type
            // hides them.
            if (ConnectionType == Common.ConnectionTypes.IP || ConnectionType == Common.ConnectionTypes.Jigsaw)
            {
                ShowRemoteProgramming = true;
            }
            else
            {
                ShowRemoteProgramming = false;
            }
        }

        private void SetUSBKNXRFDisplayFilter()
        {
            // The USB address fields appear only for a USB connection whose selected device
            // reports the KNX RF medium. USBDevice must not be null here.
            if (ConnectionType == Common.ConnectionTypes.USB && USBDevice.KNXMedium == Knx.Falcon.KnxMediumType.KnxRf)
            {
                ShowUSBRFProperties = true;
            }
            else
            {
                ShowUSBRFProperties = false;
            }
        }
        
        #endregion
    }
}
