/*
 * A device node that holds BACnet connection, timing and discovery settings and forwards reads,
 * writes and discovery calls to a BACnetDriver. OnCreate seeds the default settings. OnStartAsync
 * sets ShowCommonSettings from ConnectionType, and that flag decides whether the MS/TP-style
 * fields are shown. OnInit then picks the driver: for JigsawPro it borrows the serial driver of
 * the first child node implementing IRS485Jigsaw, and only on DatalogJigsaw hardware; for every
 * other type it creates its own. That single driver field is shared by all forwarding methods, and
 * the read, write, poll and WhoIs calls act only while Connected is true.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.BACnet.Common;
using RenriLia.BACnet.Driver;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Threading.Tasks;

namespace RenriLia.BACnet
{
    [Serializable]
    [NodeInfo(DisplayName = "BACnet", Icon = "BACnet.svg", Info = "BACnet driver for BACnet IP.", Catergory = "Devices", Parents = "DorroFen.Devices, DorroFen")]
    public class BACnet : NodeBaseDevice
    {
        /// <summary>
        /// Assigned only in OnInit. It stays null when OnInit returns early on the JigsawPro path,
        /// so the Driver property then returns null.
        /// </summary>
        private BACnetDriver _bacnetDriverr;

        /// <summary>
        /// Upper bound used by the SubscriptionTimeMinutes setter when it clamps input.
        /// </summary>
        public const int MaxSubscriptionTimeMinutes = 35000;
        /// <summary>
        /// Upper bound used by the DeviceOnlineCheckPeriodInMinutes setter when it clamps input.
        /// </summary>
        public const int MaxDeviceOnlineCheckPeriodInMinutes = 35000;

        #region Private members

        /// <summary>
        /// Starts at -1, which the DeviceId description defines as off. OnCreate does not set it,
        /// so new nodes keep -1.
        /// </summary>
        private int _deviceId = -1;
        private int _subscriptionTimeMinutes;
        private int _deviceOnlineCheckPeriodInMinutes;
        private bool showCommonSettings;
        private uint writePriority;
        private BACnetConnectionType connectionType;
        private int ipPort;
        private string serialPortMSTP;
        private int baudMSTP;
        private int sourceAddress;
        private int maxMaster;
        private int maxFrames;
        private string serialPortPTP;
        private int baudPTP;
        private string password;
        private int readDelay;
        private NameDisplayEnum generatedNodeNames;
        private bool enableSorting;

        #endregion

        public BACnet() { }

        /// <summary>
        /// Deserialization constructor; all restoring is left to the base class.
        /// </summary>
        public BACnet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Seeds the defaults for a newly created node. Each value goes through its property
        /// setter, so the clamping setters see it too, for example 480 for the subscription time
        /// lies within 1..35000 and is kept. ConnectionType is not set here and keeps the enum's
        /// default value.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            SubscriptionTimeMinutes = 480;
            ReadDelay = 250;
            IPPort = 47808;
            BaudMSTP = 38400;
            SourceAddress = 0;
            MaxMaster = 127;
            MaxFrames = 1;
            SerialPortMSTP = string.Empty;
            GeneratedNodeNames = NameDisplayEnum.Name;
            EnableSorting = true;
            // A priority of 0 means no priority information is sent with writes, per the setting's
            // description.
            WritePriority = 0;
            ShowCommonSettings = false;
            DeviceOnlineCheckPeriodInMinutes = 5;
        }

        /// <summary>
        /// Recomputes the hidden flag at every start. The ConnectionType setter never touches
        /// ShowCommonSettings, so a changed connection type affects field visibility only after the
        /// next start.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            if (ConnectionType == BACnetConnectionType.MSTP || ConnectionType == BACnetConnectionType.JigsawPro)
                ShowCommonSettings = true;
            else
                ShowCommonSettings = false;
        }

        /// <summary>
        /// Hidden from the editor. SourceAddress, MaxMaster and MaxFrames use it as their filter,
        /// so those fields appear only for MSTP or JigsawPro.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ShowCommonSettings
        {
            get { return showCommonSettings; }
            set
            {
                showCommonSettings = value;
                OnPropertyChanged("ShowCommonSettings");
            }
        }

        [NodeSetting(DisplayName = "Write Priority", Category = "Writing", Description = "Priority when sending write command. Number can be up to 16. When set to 0 as default, no priority information is sent with command.")]
        public uint WritePriority
        {
            get { return writePriority; }
            set
            {
                writePriority = value;
                OnPropertyChanged("WritePriority");
            }
        }

        #region Connection

        [NodeSetting(DisplayName = "Connection Type", Category = "Connection", Description = "Type of connection to BACnet device.")]
        public BACnetConnectionType ConnectionType
        {
            get { return connectionType; }
            set
            {
                connectionType = value;
                OnPropertyChanged("ConnectionType");
            }
        }

        [NodeSetting(DisplayName = "Device Id", Category = "Connection", Description = "BACnet device instance of this server (0 - 4194302), unique on the BACnet network. -1 turns it off.")]
        public int DeviceId
        {
            get { return _deviceId; }
            set
            {
                // Math.Clamp keeps the id in -1..4194302. For example, 5000000 becomes 4194302 and
                // -7 becomes -1.
                _deviceId = Math.Clamp(value, -1, 4194302);
                OnPropertyChanged("DeviceId");
            }
        }

        /// <summary>
        /// Shown in the editor only when ConnectionType is IPUDP. No range check is applied to the
        /// port number.
        /// </summary>
        [NodeSetting(DisplayName = "Port", Category = "Connection", Description = "UDP port that is used for BACnet communication.", FilterPropertyName = "ConnectionType", FilterPropertyValue = BACnetConnectionType.IPUDP)]
        public int IPPort
        {
            get { return ipPort; }
            set
            {
                ipPort = value;
                OnPropertyChanged("IPPort");
            }
        }

        /// <summary>
        /// Shown only for MSTP and checked by the named COM port validator. For PTP, SerialPortPTP
        /// is the separate field that applies.
        /// </summary>
        [NodeSetting(DisplayName = "Serial Port", Category = "Connection", FilterPropertyName = "ConnectionType", FilterPropertyValue = BACnetConnectionType.MSTP, Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string SerialPortMSTP
        {
            get { return serialPortMSTP; }
            set
            {
                serialPortMSTP = value;
                OnPropertyChanged("SerialPortMSTP");
            }
        }

        [NodeSetting(DisplayName = "Baud", Category = "Connection", FilterPropertyName = "ConnectionType", FilterPropertyValue = BACnetConnectionType.MSTP)]
        public int BaudMSTP
        {
            get { return baudMSTP; }
            set
            {
                baudMSTP = value;
                OnPropertyChanged("BaudMSTP");
            }
        }

        /// <summary>
        /// Filtered on ShowCommonSettings rather than on ConnectionType, so it appears for both
        /// MSTP and JigsawPro.
        /// </summary>
        [NodeSetting(DisplayName = "Source Address", Category = "Connection", FilterPropertyName = "ShowCommonSettings", FilterPropertyValue = true)]
        public int SourceAddress
        {
            get { return sourceAddress; }
            set
            {
                sourceAddress = value;
                OnPropertyChanged("SourceAddress");
            }
        }

        [NodeSetting(DisplayName = "Max Master", Category = "Connection", FilterPropertyName = "ShowCommonSettings", FilterPropertyValue = true)]
        public int MaxMaster
        {
            get { return maxMaster; }
            set
            {
                maxMaster = value;
                OnPropertyChanged("MaxMaster");
            }
        }

        [NodeSetting(DisplayName = "Max Frames", Category = "Connection", FilterPropertyName = "ShowCommonSettings", FilterPropertyValue = true)]
        public int MaxFrames
        {
            get { return maxFrames; }
            set
            {
                maxFrames = value;
                OnPropertyChanged("MaxFrames");
            }
        }

        [NodeSetting(DisplayName = "Serial Port", Category = "Connection", FilterPropertyName = "ConnectionType", FilterPropertyValue = BACnetConnectionType.PTP, Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string SerialPortPTP
        {
            get { return serialPortPTP; }
            set
            {
                serialPortPTP = value;
                OnPropertyChanged("SerialPortPTP");
            }
        }

        [NodeSetting(DisplayName = "Baud", Category = "Connection", FilterPropertyName = "ConnectionType", FilterPropertyValue = BACnetConnectionType.PTP)]
        public int BaudPTP
        {
            get { return baudPTP; }
            set
            {
                baudPTP = value;
                OnPropertyChanged("BaudPTP");
            }
        }

        /// <summary>
        /// Shown only for the PTP connection type. It is stored as plain text in the node.
        /// </summary>
        [NodeSetting(DisplayName = "Password", Category = "Connection", FilterPropertyName = "ConnectionType", FilterPropertyValue = BACnetConnectionType.PTP)]
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
        }

        #endregion

        #region Timing

        [NodeSetting(DisplayName = "Subscription Time", Category = "Timing", Description = "COV Subscription time in minutes (1 - 35000).")]
        public int SubscriptionTimeMinutes
        {
            get { return _subscriptionTimeMinutes; }
            set
            {
                // Clamps to 1..MaxSubscriptionTimeMinutes and notifies in every branch. For
                // example, 0 is stored as 1, 40000 as 35000 and 60 as 60.
                if (value < 1)
                {
                    _subscriptionTimeMinutes = 1;
                    OnPropertyChanged("SubscriptionTimeMinutes");
                }
                else if (value > MaxSubscriptionTimeMinutes)
                {
                    _subscriptionTimeMinutes = MaxSubscriptionTimeMinutes;
                    OnPropertyChanged("SubscriptionTimeMinutes");
                }
                else
                {
                    _subscriptionTimeMinutes = value;
                    OnPropertyChanged("SubscriptionTimeMinutes");
                }
            }
        }

        /// <summary>
        /// Stored as given, in milliseconds, with no range check. The default from OnCreate is 250.
        /// </summary>
        [NodeSetting(DisplayName = "Read Delay", Category = "Timing", Description = "Cyclical read delay (ms).")]
        public int ReadDelay
        {
            get { return readDelay; }
            set
            {
                readDelay = value;
                OnPropertyChanged("ReadDelay");
            }
        }

        [NodeSetting(DisplayName = "Device Online Check Period", Category = "Timing", Description = "A time period, in minutes, in which offline devices are checked if they are back online (1 - 35000).")]
        public int DeviceOnlineCheckPeriodInMinutes
        {
            get { return _deviceOnlineCheckPeriodInMinutes; }
            set
            {
                // Same clamp as the subscription time, to 1..MaxDeviceOnlineCheckPeriodInMinutes.
                // For example, -3 is stored as 1 and 99999 as 35000.
                if (value < 1)
                {
                    _deviceOnlineCheckPeriodInMinutes = 1;
                    OnPropertyChanged("DeviceOnlineCheckPeriodInMinutes");
                }
                else if (value > MaxDeviceOnlineCheckPeriodInMinutes)
                {
                    _deviceOnlineCheckPeriodInMinutes = MaxDeviceOnlineCheckPeriodInMinutes;
                    OnPropertyChanged("DeviceOnlineCheckPeriodInMinutes");
                }
                else
                {
                    _deviceOnlineCheckPeriodInMinutes = value;
                    OnPropertyChanged("DeviceOnlineCheckPeriodInMinutes");
                }
            }
        }

        #endregion

        #region Discovery

        [NodeSetting(DisplayName = "Generated Node Names", Category = "Discovery", Description = "Generated node names on discovery.")]
        public NameDisplayEnum GeneratedNodeNames
        {
            get { return generatedNodeNames; }
            set
            {
                generatedNodeNames = value;
                OnPropertyChanged("GeneratedNodeNames");
            }
        }

        [NodeSetting(DisplayName = "Enable Sorting", Category = "Discovery", Description = "Sort nodes on discovery.")]
        public bool EnableSorting
        {
            get { return enableSorting; }
            set
            {
                enableSorting = value;
                OnPropertyChanged("EnableSorting");
            }
        }

        #endregion

        /// <summary>
        /// Exposed as a node action. It does nothing while the node is not connected.
        /// </summary>
        [NodeFunction(DisplayName = "Send WhoIs")]
        public void SendWhoIs()
        {
            if (Connected)
            {
                _bacnetDriverr.SendWhoIs();
            }
        }

        /// <summary>
        /// Chooses the driver after base initialization. Each early return below leaves
        /// _bacnetDriverr null and logs the reason as a node-action debug message.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (ConnectionType == BACnetConnectionType.JigsawPro)
            {
                var rs485Nodes = new List<BOSCommon.Node.Common.NodeHost>();
                // Collects the children of the general host whose node object implements
                // IRS485Jigsaw.
                rs485Nodes.AddRange(Host.GeneralHost.GetChildren().Where(x => ((x.NodeObject) is BOSCommon.Interfaces.IRS485Jigsaw)));
                var rs485NodesList = rs485Nodes;
                if (rs485NodesList.Count > 0)
                {
                    // The shared RS485 driver is used only on DatalogJigsaw hardware. Other
                    // hardware logs and stops.
                    if (Host.Server.HardwareInfo.HardwareType == BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.DatalogJigsaw)
                    {
                        // Only the first matching node is used, even when several are found.
                        var jigsaw485Node = ((BOSCommon.Interfaces.IRS485Jigsaw)rs485NodesList[0].NodeObject);
                        // Registers this node with the RS485 node before its SerialDriver is read.
                        jigsaw485Node.RegisterRS485Node(this);
                        // A direct cast, so a SerialDriver of any other type throws
                        // InvalidCastException. A null driver passes the cast and is handled just
                        // below.
                        _bacnetDriverr = (BACnetDriver)jigsaw485Node.SerialDriver;
                        if (_bacnetDriverr == null)
                        {
                            WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.NodeAction, "Jigsaw BACnet RS485 connection is not enabled.");
                            return;
                        }
                    }
                    else
                    {
                        WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.NodeAction, "This Jigsaw model does not support internal BACnet RS485 connection.");
                        return;
                    }
                }
                else
                {
                    WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.NodeAction, "No Jigsaw RS485 node found.");
                    return;
                }
            }
            else
                _bacnetDriverr = new BACnetDriver(this, null);
        }

        /// <summary>
        /// Exposes the same instance the forwarding methods use, which may be null as noted on the
        /// field.
        /// </summary>
        public override BOSCommon.Drivers.Common.IDriver Driver
        {
            get { return _bacnetDriverr; }
        }

        /// <summary>
        /// Forwards the write for the given object and property. While not connected the call is
        /// dropped without any notice to the caller.
        /// </summary>
        public void WriteProperty(Common.BACnetObjectBase bacnetObject, BacnetPropertyIds propertyId, BacnetValue value)
        {
            if (Connected)
            {
                _bacnetDriverr.WriteProperty(bacnetObject, propertyId, value);
            }
        }

        public void ReadProperty(BACnetObjectBase bacnetObject)
        {
            if (Connected)
            {
                _bacnetDriverr.ReadProperty(bacnetObject);
            }
        }

        /// <summary>
        /// Forwards to the driver's poll call, which is separate from ReadProperty. Like it, it is
        /// skipped while not connected.
        /// </summary>
        public void PollProperty(BACnetObjectBase bacnetObject)
        {
            if (Connected)
            {
                _bacnetDriverr.PollProperty(bacnetObject);
            }
        }

        /// <summary>
        /// This and the following discovery helpers do not check Connected and call the driver
        /// field directly, returning whatever the driver returns.
        /// </summary>
        public int GetNumberOfObjects(Common.BACnetDevice device)
        {
            return _bacnetDriverr.GetNumberOfObjects(device);
        }

        public IList<BacnetValue> GetObjectBasicInfo(Common.BACnetDevice device, int objectIndex)
        {
            return _bacnetDriverr.GetObjectBasicInfo(device, objectIndex);
        }

        public IList<BacnetValue> GetObjectList(Common.BACnetDevice device)
        {
            return _bacnetDriverr.GetObjectList(device);
        }

        public List<BacnetPropertyValue> GetObjectProperties(BacnetAddress address, BacnetObjectTypes objectType, uint objectInstance)
        {
            return _bacnetDriverr.GetObjectProperties(address, objectType, objectInstance);
        }

        public List<BacnetPropertyValue> GetObjectPropertiesNoSegmentation(BacnetAddress address, BacnetObjectTypes objectType, uint objectInstance)
        {
            return _bacnetDriverr.GetObjectPropertiesNoSegmentation(address, objectType, objectInstance);
        }

        /// <summary>
        /// Guarded both by Connected and by a null-conditional call, so it does nothing when the
        /// driver field is null.
        /// </summary>
        public void GetBACnetDeviceInfoWithoutId(Common.BACnetDevice device)
        {
            if (Connected)
            {
                _bacnetDriverr?.GetDeviceInfoWithoutId(device);
            }
        }
    }
}
