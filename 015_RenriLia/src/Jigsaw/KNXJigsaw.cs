/*
 * Node for the KNX interface of Jigsaw hardware, which also lends its RS485 port to Modbus, BACnet
 * or Basic nodes. OnInit builds the TPUART driver and picks a mode. On Jigsaw hardware version 1
 * or lower the node only mirrors the knxd name and address kept in /etc/knxd.conf through
 * KNXdHelper; otherwise it prepares KNX Secure hashes. OnStartAsync connects the driver on
 * supported hardware and, if enabled, starts a KNX IP server whose tunneling requests are queued
 * into the driver; OnStopAsync tears this down. Bus traffic is relayed to one registered KNX node,
 * and the bus methods throw while Connected is false.
 */
using System;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.BACnet;
using RenriLia.Basic;
using RenriLia.EIB;
using RenriLia.EIB.Common;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.KNXServer;
using RenriLia.EIB.Driver.KNXServer.Secure;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.Jigsaw.Common;
using RenriLia.Jigsaw.Drivers;
using RenriLia.Jigsaw.Helpers;
using RenriLia.Modbus;
using RenriLia.Modbus.Driver;
using CAddressHelper = RenriLia.EIB.Driver.Common.AddressHelper;

namespace RenriLia.Jigsaw
{
    /// <summary>
    /// Implements IKNXJigsaw, through which a KNX node reaches the bus, and IRS485Jigsaw, through
    /// which serial nodes get the RS485 port.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "KNX", Icon = "KNXJigsaw.svg", Info = "Special KNX Interface for Jigsaw.", SystemNode = true)]
    public class KNXJigsaw : NodeBase, IKNXJigsaw, IRS485Jigsaw
    {
        #region Variables

        /// <summary>
        /// Defaults to 25, which gives a SendingDelay of 40 ms. The setter keeps the value within 1
        /// to 50, so the division in SendingDelay never divides by zero.
        /// </summary>
        private int mWriteTelegramsPerSecond = 25;

        /// <summary>
        /// The KNX node set by RegisterKNXDriver. Received data and cEMI frames go to it, and both
        /// are dropped while it is null.
        /// </summary>
        private KNX mKNX;
        /// <summary>
        /// Non-null only from an OnStartAsync with EnableKNXServer set until the next OnStopAsync.
        /// </summary>
        private KNXServer mKNXServer;
        /// <summary>
        /// Created in OnInit; all bus reads, writes, responses and polls go through it.
        /// </summary>
        private KNXTPUARTDriver mDriver;

        private string mKNXdPhysicalAddress;
        private string mKNXdPhysicalName;
        /// <summary>
        /// Driver for the RS485 node registered last; each registration replaces it.
        /// </summary>
        private IDriver mSerialDriver;
        private string mCOMPortTPUART;
        private bool mEnabled;
        private string mSourceAddress;
        private int mReadDelay;
        private bool mShowKNXdSettings;
        private bool mEnableKNXServer;
        private int mKNXServerPort;
        private KNXnetIPServiceTypeVersion mKNXServerIPServiceTypeVersion;
        private bool mEnableKNXSecure;
        private string mCommissioningPassword;
        private string mDeviceAuthenticationCode;
        /// <summary>
        /// Each hash object keeps the clear-text value next to its Base64 hash, so
        /// GenerateKNXSecurePasswordHashes can tell whether a password changed.
        /// </summary>
        private HashPassword mCommissioningPasswordHash;
        private HashPassword mDeviceAuthenticationCodeHash;
        private bool mShowRS485Settings;
        private int mBaudRate;
        private int mDataBits;
        private Parity mParity;
        private StopBits mStopBits;
        private Handshake mHandshake;
        private bool mConnected;

        #endregion

        #region Constructors

        public KNXJigsaw() { }

        /// <summary>
        /// Passes the serialized state to NodeBase and adds nothing of its own.
        /// </summary>
        public KNXJigsaw(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }

        #endregion

        #region NodeBase Methods

        /// <summary>
        /// Defaults for a new node; on older Jigsaw hardware OnInit overrides the enable flags
        /// afterwards.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            COMPortTPUART = "/dev/ttyAMA0";
            // 3671 is the standard KNXnet/IP port.
            KNXServerPort = 3671;
            SourceAddress = "15.15.255";
            Enabled = true;
            EnableKNXServer = true;
            KNXServerIPServiceTypeVersion = KNXnetIPServiceTypeVersion.KNXnetIPServiceV2;
            BaudRate = 9600;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            Handshake = Handshake.None;
        }

        #endregion

        #region Properties

        #region KNX

        public IDriver SerialDriver
        {
            get => mSerialDriver;
            set
            {
                mSerialDriver = value;
                OnPropertyChanged(nameof(SerialDriver));
            }
        }

        [NodeSetting(Category = "KNX Interface", ReadOnly = true, Hidden = true)]
        public string COMPortTPUART
        {
            get => mCOMPortTPUART;
            set
            {
                mCOMPortTPUART = value;
                OnPropertyChanged(nameof(COMPortTPUART));
            }
        }

        /// <summary>
        /// ConnectAsync only reports [DeviceDisabled] while this is false.
        /// </summary>
        [NodeSetting(DisplayName = "KNX Enabled",
            Category = "KNX Interface", Description = "Enables/disables the operation of the KNX device.",
            FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = false)]
        public bool Enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// Also converted with StringToGroup and passed to the KNX IP server in OnStartAsync.
        /// </summary>
        [NodeSetting(DisplayName = "Individual Source Address",
            Description = "Individual source address that is used in every KNX frame when sending them from this device.",
            Category = "KNX Interface", FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = false,
            Validator = "EIB.IndividualAddressValidator")]
        public string SourceAddress
        {
            get => mSourceAddress;
            set
            {
                mSourceAddress = value;
                OnPropertyChanged(nameof(SourceAddress));
            }
        }

        public IDriver Driver => mDriver;

        [NodeSetting(DisplayName = "Write Telegrams per Second",
            Category = "KNX Interface", Description =
                "Maximum number of sent telegrams per second. NOTE: The maximum speed of KNX TP line is 50 telegrams per second.",
            FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = false)]
        public int WriteTelegramsPerSecond
        {
            get => mWriteTelegramsPerSecond;
            set
            {
                // Values outside 1 to 50 are ignored without error, and the old rate stays.
                // SendingDelay is notified as well because it derives from this value.
                if (value > 0 && value <= 50)
                {
                    mWriteTelegramsPerSecond = value;
                    OnPropertyChanged(nameof(SendingDelay));
                    OnPropertyChanged(nameof(WriteTelegramsPerSecond));
                }
            }
        }

        /// <summary>
        /// Milliseconds between sent telegrams, computed by integer division: 25 gives 40, 50 gives
        /// 20, and 3 gives 333.
        /// </summary>
        public int SendingDelay => 1000 / mWriteTelegramsPerSecond;

        [NodeSetting(DisplayName = "Read Delay", Category = "KNX Interface",
            Description = "Delay between cyclical read commands [ms].",
            FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = false)]
        public int ReadDelay
        {
            get => mReadDelay;
            set
            {
                mReadDelay = value;
                OnPropertyChanged(nameof(ReadDelay));
            }
        }

        /// <summary>
        /// Set in OnInit from the hardware type. When true, the view shows the knxd name and
        /// address and hides the other KNX settings.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ShowKNXdSettings
        {
            get => mShowKNXdSettings;
            set
            {
                mShowKNXdSettings = value;
                OnPropertyChanged(nameof(ShowKNXdSettings));
            }
        }

        [NodeSetting(DisplayName = "Physical Name",
            Category = "KNX Interface",
            FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = true)]
        public string KNXdPhysicalName
        {
            get => mKNXdPhysicalName;
            set
            {
                mKNXdPhysicalName = value;
                OnPropertyChanged(nameof(KNXdPhysicalName));
                // Once both knxd values are non-blank, each assignment rewrites /etc/knxd.conf and
                // restarts knxd. Setting the name and then the address can therefore write the
                // file twice, and a value refused by KNXdHelper throws out of this setter.
                SetKNXPhysicalSettings();
            }
        }

        [NodeSetting(DisplayName = "Physical Address",
            Category = "KNX Interface",
            FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = true)]
        public string KNXdPhysicalAddress
        {
            get => mKNXdPhysicalAddress;
            set
            {
                mKNXdPhysicalAddress = value;
                OnPropertyChanged(nameof(KNXdPhysicalAddress));
                SetKNXPhysicalSettings();
            }
        }


        /// <summary>
        /// Forced off on Jigsaw version 1 or lower in OnInit. It is read only in OnStartAsync, so a
        /// change takes effect on the next start.
        /// </summary>
        [NodeSetting(DisplayName = "Enabled",
            Description = "Enables KNX IP Server, which you can connect to with ETS.",
            FilterPropertyName = nameof(ShowKNXdSettings), FilterPropertyValue = false,
            Category = "KNX IP Server")]
        public bool EnableKNXServer
        {
            get => mEnableKNXServer;
            set
            {
                mEnableKNXServer = value;
                OnPropertyChanged(nameof(EnableKNXServer));
            }
        }

        [NodeSetting(DisplayName = "Port", Description = "KNX IP Server port.",
            FilterPropertyName = nameof(EnableKNXServer), FilterPropertyValue = true, Category = "KNX IP Server")]
        public int KNXServerPort
        {
            get => mKNXServerPort;
            set
            {
                mKNXServerPort = value;
                OnPropertyChanged(nameof(KNXServerPort));
            }
        }

        [NodeSetting(DisplayName = "IP Service Type Version",
            Description =
                "Indicates a version of KNX net IP service types. Version 1 uses UDP, while version 2 is using TCP."
                + " Default, recommended and required for KNX Secure is version is 2.",
                FilterPropertyName = nameof(EnableKNXServer),
                FilterPropertyValue = true, Category = "KNX IP Server")]
        public KNXnetIPServiceTypeVersion KNXServerIPServiceTypeVersion
        {
            get => mKNXServerIPServiceTypeVersion;
            set
            {
                mKNXServerIPServiceTypeVersion = value;
                OnPropertyChanged(nameof(KNXServerIPServiceTypeVersion));
            }
        }

        /// <summary>
        /// Passed to the KNX server together with the two hashes; the clear-text passwords
        /// themselves are not passed.
        /// </summary>
        [NodeSetting(DisplayName = "Enable KNX Secure",
            FilterPropertyName = nameof(EnableKNXServer), FilterPropertyValue = true, Category = "KNX IP Server")]
        public bool EnableKNXSecure
        {
            get => mEnableKNXSecure;
            set
            {
                mEnableKNXSecure = value;
                OnPropertyChanged(nameof(EnableKNXSecure));
            }
        }

        /// <summary>
        /// Hashed only in OnInit by GenerateKNXSecurePasswordHashes. A new value therefore reaches
        /// the server only after the node is initialised and started again.
        /// </summary>
        [NodeSetting(DisplayName = "Commissioning Password",
            Description = "This is also known as user password.", Category = "KNX IP Server",
            FilterPropertyName = nameof(EnableKNXSecure), FilterPropertyValue = true)]
        public string CommissioningPassword
        {
            get => mCommissioningPassword;
            set
            {
                mCommissioningPassword = value;
                OnPropertyChanged(nameof(CommissioningPassword));
            }
        }

        [NodeSetting(DisplayName = "Device Authentication Code",
            Description =
                "This is also known as device authentication password. It is optionally used by the client to authenticate the server.",
            Category = "KNX IP Server",
            FilterPropertyName = nameof(EnableKNXSecure), FilterPropertyValue = true)]
        public string DeviceAuthenticationCode
        {
            get => mDeviceAuthenticationCode;
            set
            {
                mDeviceAuthenticationCode = value;
                OnPropertyChanged(nameof(DeviceAuthenticationCode));
            }
        }

        /// <summary>
        /// Hidden store for the generated hash; OnStartAsync decodes its PasswordHashBase64 into
        /// bytes for the server.
        /// </summary>
        [NodeSetting(Category = "KNX IP Server", ReadOnly = true, Hidden = true)]
        public HashPassword CommissioningPasswordHash
        {
            get => mCommissioningPasswordHash;
            set
            {
                mCommissioningPasswordHash = value;
                OnPropertyChanged(nameof(CommissioningPasswordHash));
            }
        }

        [NodeSetting(Category = "KNX IP Server", ReadOnly = true, Hidden = true)]
        public HashPassword DeviceAuthenticationCodeHash
        {
            get => mDeviceAuthenticationCodeHash;
            set
            {
                mDeviceAuthenticationCodeHash = value;
                OnPropertyChanged(nameof(DeviceAuthenticationCodeHash));
            }
        }

        #endregion

        #region RS485

        /// <summary>
        /// Set in OnInit and true only on Jigsaw MINI; the RS485 settings below are shown only
        /// then.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ShowRS485Settings
        {
            get => mShowRS485Settings;
            set
            {
                mShowRS485Settings = value;
                OnPropertyChanged(nameof(ShowRS485Settings));
            }
        }

        /// <summary>
        /// These serial settings are copied onto an RS485 node when it registers. Later changes are
        /// not pushed to nodes that are already registered.
        /// </summary>
        [NodeSetting(DisplayName = "Baud Rate",
            Category = "RS485 Interface",
            FilterPropertyName = nameof(ShowRS485Settings),
            FilterPropertyValue = true,
            Description = "Baud rate.",
            Editor = "Common.Config.Editors.BaudRateSelector")]
        public int BaudRate
        {
            get => mBaudRate;
            set
            {
                mBaudRate = value;
                OnPropertyChanged(nameof(BaudRate));
            }
        }

        [NodeSetting(DisplayName = "Data Bits",
            Category = "RS485 Interface",
            FilterPropertyName = nameof(ShowRS485Settings),
            FilterPropertyValue = true,
            Description = "Data bits.")]
        public int DataBits
        {
            get => mDataBits;
            set
            {
                mDataBits = value;
                OnPropertyChanged(nameof(DataBits));
            }
        }

        [NodeSetting(DisplayName = "Parity",
            Category = "RS485 Interface",
            FilterPropertyName = nameof(ShowRS485Settings),
            FilterPropertyValue = true,
            Description = "Parity.")]
        public Parity Parity
        {
            get => mParity;
            set
            {
                mParity = value;
                OnPropertyChanged(nameof(Parity));
            }
        }

        [NodeSetting(DisplayName = "Stop Bits",
            Category = "RS485 Interface",
            FilterPropertyName = nameof(ShowRS485Settings),
            FilterPropertyValue = true,
            Description = "Stop bits.")]
        public StopBits StopBits
        {
            get => mStopBits;
            set
            {
                mStopBits = value;
                OnPropertyChanged(nameof(StopBits));
            }
        }

        [NodeSetting(DisplayName = "Handshake",
            Category = "RS485 Interface",
            FilterPropertyName = nameof(ShowRS485Settings),
            FilterPropertyValue = true,
            Description = "Handshake.")]
        public Handshake Handshake
        {
            get => mHandshake;
            set
            {
                mHandshake = value;
                OnPropertyChanged(nameof(Handshake));
            }
        }
        #endregion

        /// <summary>
        /// Runtime state that is not persisted to the database. It is reset to false in OnInit and
        /// changed only through ConnectionEstablished and ConnectionDropped.
        /// </summary>
        [NodeValue(DisplayName = "KNX Connected",
            Description = "Connection state of the KNX device.",
            Template = "Label", ReadOnly = true, PersistToDatabase = false)]
        public bool Connected
        {
            get => mConnected;
            protected set
            {
                mConnected = value;
                OnPropertyChanged(nameof(Connected));
            }
        }

        #endregion

        #region Overrides of NodeBase

        protected override void OnInit()
        {
            base.OnInit();

            // Created on every init, before the hardware checks, so the driver exists even on
            // hardware where it is never connected.
            mDriver = new KNXTPUARTDriver(this);

            ShowRS485Settings = Host.Server.HardwareInfo.HardwareType == HardwareInfo.HardwareTypeEnum.JigsawMini;

            // In this mode the knxd name and address are loaded through their property setters, so
            // loading them can write knxd.conf back and restart knxd.
            if (Host.Server.HardwareInfo.HardwareType == HardwareInfo.HardwareTypeEnum.Jigsaw && Host.Server.HardwareInfo.HardwareVersion <= 1)
            {
                ShowKNXdSettings = true;
                GetKNXdSettings();
                // disable parts of the node properties which are not needed on Jigsaw Classic
                Enabled = false;
                EnableKNXServer = false;
                EnableKNXSecure = false;
            }
            else
            {
                ShowKNXdSettings = false;
                // The hashes are refreshed only here, and only for passwords that changed.
                GenerateKNXSecurePasswordHashes();
            }

            Connected = false;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Support only for Jigsaw and Jigsaw MINI.
            if (Host.Server.HardwareInfo.HardwareType is HardwareInfo.HardwareTypeEnum.Jigsaw or HardwareInfo.HardwareTypeEnum.JigsawMini && Host.Server.HardwareInfo.HardwareVersion >= 2)
            {
                // "or" binds tighter than "&&", so the condition reads (Jigsaw or Jigsaw MINI) and
                // hardware version 2 or higher; older hardware never connects the driver here.
                await ConnectAsync();
            }

            // The server starts whether or not the driver connected; on older Jigsaw, OnInit has
            // already cleared EnableKNXServer.
            if (EnableKNXServer)
            {
                mKNXServer = new KNXServer(KNXServerPort, CAddressHelper.StringToGroup(SourceAddress), "bOS KNX Server",
                    this,
                    KNXServerIPServiceTypeVersion, PasswordHashHelper.StringToBytes(DeviceAuthenticationCodeHash?.PasswordHashBase64),
                    PasswordHashHelper.StringToBytes(CommissioningPasswordHash?.PasswordHashBase64), EnableKNXSecure);
                mKNXServer.StartServer();
                // Frames from IP clients reach OnKNXServerTunnelingRequest and are queued onto the
                // TPUART driver.
                mKNXServer.TunnelingRequest += OnKNXServerTunnelingRequest;
            }
        }

        protected override async Task OnStopAsync()
        {
            // The server is stopped and unsubscribed before the base shutdown and the driver
            // disconnect. The field is cleared so SendTunnelingRequestToKNXServer becomes a no-op.
            if (mKNXServer != null)
            {
                mKNXServer.StopServer();
                mKNXServer.TunnelingRequest -= OnKNXServerTunnelingRequest;
                mKNXServer = null;
            }
            await base.OnStopAsync();

            if (mDriver != null)
            {
                await mDriver.DisconnectAsync();
            }
        }

        public void ConnectionEstablished()
        {
            OnConnected(true);
        }

        public void ConnectionDropped()
        {
            OnConnected(false);
        }

        /// <summary>
        /// Connected and the [DeviceConnected] message change only on a real transition.
        /// LogDeviceExceptions, however, runs on every report of a connection, even a repeated one.
        /// </summary>
        private void OnConnected(bool connected)
        {
            if (Connected != connected)
            {
                Connected = connected;

                if (Connected)
                {
                    Host.Message(MessageType.Info, "[DeviceConnected]");
                }
            }
            if (connected)
            {
                LogDeviceExceptions();
            }
        }

        /// <summary>
        /// Only reports a message when Enabled is false. mDriver is null only if OnInit has not
        /// run.
        /// </summary>
        public async Task ConnectAsync()
        {
            if (Enabled)
            {
                if (mDriver != null)
                {
                    await mDriver.ConnectAsync();
                }
                else
                {
                    WriteDebug(DebugLogSourceType.StartStop, "KNX Driver is null.");
                }
            }
            else
            {
                Host.Message(MessageType.Info, "[DeviceDisabled]");
            }
        }

        #endregion

        #region IKNXJigsaw Methods

        /// <summary>
        /// Only one KNX node is served; a second registration replaces the first, with just a debug
        /// warning.
        /// </summary>
        public void RegisterKNXDriver(KNX knx)
        {
            if (mKNX != null)
            {
                WriteDebug(DebugLogSourceType.Configuration,
                    "Warning. KNX Interface is already registered. Overwriting with new one.");
            }

            mKNX = knx;
        }

        public void RemoveKNXDriver()
        {
            mKNX = null;
        }

        /// <summary>
        /// Data is dropped silently while no KNX node is registered.
        /// </summary>
        public void OnDataReceived(KNXReturnData knxReturnData)
        {
            mKNX?.OnDataReceived(knxReturnData);
        }

        /// <summary>
        /// All four bus methods share one rule. They pass straight to the driver while Connected is
        /// true, and otherwise they throw NotConnectedException with the host path.
        /// </summary>
        public void WriteDataToBus(EIBDataPoint dataPoint, object value)
        {
            if (Connected)
            {
                mDriver.Write(dataPoint, value);
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

            }
        }

        public void ReadDataFromBus(EIBDataPoint eibDataPoint, string address)
        {
            if (Connected)
            {
                mDriver.Read(eibDataPoint, address);
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }

        public void WriteResponseToBus(EIBDataPoint dataPoint, object value)
        {
            if (Connected)
            {
                mDriver.Response(dataPoint, value);
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }

        public void PollDataFromBus(EIBDataPoint eibDataPoint, string address)
        {
            if (Connected)
            {
                mDriver.Poll(eibDataPoint, address);
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }

        #endregion

        #region KNX methods

        /// <summary>
        /// Hands a raw cEMI frame to the KNX IP server; does nothing while the server is not
        /// running.
        /// </summary>
        public void SendTunnelingRequestToKNXServer(byte[] cemiFrameBytes)
        {
            mKNXServer?.SendTunnelingRequest(cemiFrameBytes);
        }

        /// <summary>
        /// Frames from IP clients go straight into the driver queue and do not pass the Connected
        /// check used by the bus methods.
        /// </summary>
        private void OnKNXServerTunnelingRequest(CEMIMessage cemiMessage)
        {
            mDriver?.EnqueueCemi(cemiMessage);
        }

        /// <summary>
        /// Skipped until both name and address are non-blank, so a half-filled pair never reaches
        /// knxd.conf. KNXdHelper still checks the characters and may throw.
        /// </summary>
        private void SetKNXPhysicalSettings()
        {
            if (!string.IsNullOrWhiteSpace(KNXdPhysicalName) && !string.IsNullOrWhiteSpace(KNXdPhysicalAddress))
            {
                KNXdHelper.SetJigsawKNXSettings(new JigsawKNXSettings
                {
                    PhysicalAddress = KNXdPhysicalAddress,
                    PhysicalName = KNXdPhysicalName
                });
            }
        }

        /// <summary>
        /// Address is assigned before name. If the name was still empty, only the second assignment
        /// finds both values set and writes the file.
        /// </summary>
        private void GetKNXdSettings()
        {
            var settings = KNXdHelper.GetJigsawKNXSettings();
            KNXdPhysicalAddress = settings.PhysicalAddress;
            KNXdPhysicalName = settings.PhysicalName;
        }

        #region KNX Secure

        /// <summary>
        /// A hash is regenerated only for a non-blank clear-text value that differs from the one
        /// saved in the existing HashPassword. The new object keeps the clear text for the next
        /// comparison, and a blank value leaves the old hash in place.
        /// </summary>
        private void GenerateKNXSecurePasswordHashes()
        {
            if (!string.IsNullOrWhiteSpace(CommissioningPassword) &&
                !CheckPasswordHash(CommissioningPassword, CommissioningPasswordHash))
            {
                var passwordHash = new HashPassword();
                passwordHash.Password = CommissioningPassword;
                var passwordHashBytes = PasswordHashHelper.GetUserPasswordHash(CommissioningPassword);
                passwordHash.PasswordHashBase64 = PasswordHashHelper.BytesToString(passwordHashBytes);
                CommissioningPasswordHash = passwordHash;
            }

            if (!string.IsNullOrWhiteSpace(DeviceAuthenticationCode) &&
                !CheckPasswordHash(DeviceAuthenticationCode, DeviceAuthenticationCodeHash))
            {
                var passwordHash = new HashPassword();
                passwordHash.Password = DeviceAuthenticationCode;
                var passwordHashBytes = PasswordHashHelper.GetDeviceAuthenticationCodeHash(DeviceAuthenticationCode);
                passwordHash.PasswordHashBase64 = PasswordHashHelper.BytesToString(passwordHashBytes);
                DeviceAuthenticationCodeHash = passwordHash;
            }
        }


        /// <summary>
        /// Method which checks if clear text password is matching with HashPassword class object.
        /// </summary>
        /// <param name="clearTextPassword">Clear text password, even null as well.</param>
        /// <param name="existingHashPassword">Original hash password object.</param>
        /// <returns>Returns true if the clear text password matches the password stored in the hash password object, false otherwise.</returns>
        private bool CheckPasswordHash(string clearTextPassword, HashPassword existingHashPassword)
        {
            // just cheking if the clear text password is not a match with the hash password
            if (existingHashPassword == null ||
                string.IsNullOrWhiteSpace(existingHashPassword.Password) ||
                !string.Equals(clearTextPassword, existingHashPassword.Password))
            {
                // Example: a stored Password "abc" and clear text "abc" give true, so no new hash
                // is made. Clear text "Abc" gives false because the comparison is ordinal and
                // case-sensitive. A null object or a blank stored password also gives false.
                return false;
            }

            return true;
        }

        #endregion

        #endregion

        #region RS485 methods

        /// <summary>
        /// Only Modbus, BACnet and BasicDevice nodes are handled, the first matching type wins, and
        /// any other node type is ignored.
        /// </summary>
        public void RegisterRS485Node(NodeBase node)
        {
            if (node is Modbus.Modbus modbusNode)
            {
                RegisterModbusNode(modbusNode);
                return;
            }

            if (node is BACnet.BACnet bacnetNode)
            {
                RegisterBACnetNode(bacnetNode);
                return;
            }

            if (node is BasicDevice basicNode)
            {
                RegisterBasicNode(basicNode);
                return;
            }
        }

        /// <summary>
        /// Copies this node's serial settings onto the Modbus node, then replaces SerialDriver with
        /// a driver built for it.
        /// </summary>
        public void RegisterModbusNode(Modbus.Modbus modbusNode)
        {
            modbusNode.SerialPort = GetSerialPort();
            modbusNode.BaudRate = BaudRate;
            modbusNode.DataBits = DataBits;
            modbusNode.Parity = Parity;
            modbusNode.StopBits = StopBits;
            modbusNode.Handshake = Handshake;

            SerialDriver = new ModbusDriver(modbusNode);
        }

        /// <summary>
        /// BACnet MS/TP receives only the port and baud rate; data bits, parity, stop bits and
        /// handshake are not passed.
        /// </summary>
        public void RegisterBACnetNode(BACnet.BACnet bacnetNode)
        {
            bacnetNode.SerialPortMSTP = GetSerialPort();
            bacnetNode.BaudMSTP = BaudRate;

            SerialDriver = new BACnet.Driver.BACnetDriver(bacnetNode);
        }

        public void RegisterBasicNode(BasicDevice basicNode)
        {
            basicNode.SerialPort = GetSerialPort();
            basicNode.BaudRate = BaudRate;
            basicNode.DataBits = DataBits;
            basicNode.Parity = Parity;
            basicNode.StopBits = StopBits;
            basicNode.Handshake = Handshake;

            SerialDriver = new Basic.Driver.BasicSerialDriver(basicNode);
        }

        /// <summary>
        /// RenriLiaOS version 12 or newer uses ttyAMA5; any other distro or an older version uses
        /// ttyAMA1.
        /// </summary>
        private string GetSerialPort()
        {
            if (Host.Server.HardwareInfo.LinuxDistro == HardwareInfo.LinuxDistroEnum.RenriLiaOS && Host.Server.HardwareInfo.LinuxVersion >= 12)
            {
                return "/dev/ttyAMA5";
            }
            return "/dev/ttyAMA1";
        }

        #endregion

        #region CEMI capable physical KNX interface implementation

        /// <summary>
        /// cEMI frames are dropped while no KNX node is registered.
        /// </summary>
        public void OnCEMI(byte[] knxFrameToCemi)
        {
            mKNX?.OnCEMI(knxFrameToCemi);
        }

        /// <summary>
        /// Queues the frame on the TPUART driver, which OnInit must already have created.
        /// </summary>
        public void EnqueueCemi(CEMIMessage cemiMessage)
        {
            mDriver.EnqueueCemi(cemiMessage);
        }

        #endregion
    }
}
