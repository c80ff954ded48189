/*
 * Defines the Modbus device node, which holds connection, timing and data-format settings, chooses
 * a driver in OnInit and passes data-point reads and writes to it, plus ImportObject, a plain
 * record for one data point with a computed FullPath. New nodes get their defaults in OnCreate,
 * and several setters clamp values into fixed ranges. mDriver is assigned only in OnInit, so
 * OnInit has to run before Read or Write. It creates a new ModbusDriver for TCP and serial, or
 * takes the serial driver of a Jigsaw node found under Host.GeneralHost. OnConvert moves legacy
 * data points, which carried their own slave address, under ModbusSlave nodes and rebuilds their
 * folder chain there.
 */
using System;
using System.IO.Ports;
using System.Linq;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Interfaces;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Modbus.Common;
using RenriLia.Modbus.DPT;
using RenriLia.Modbus.Driver;
using BOSCommon.Object;
using System.Collections.Generic;
using GenericObject = BOSCommon.Object.GenericObject;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Exceptions;

namespace RenriLia.Modbus
{
    /// <summary>
    /// Holds one data point's import description; ScaleFactor defaults to 1 and DataFormat to
    /// Undefined when a row leaves them unset, and the status address and table are nullable so
    /// they can be absent.
    /// </summary>
    public class ImportObject
    {
        /// <summary>
        /// Also forms the first segment of FullPath, as "Slave " followed by this number.
        /// </summary>
        public byte SlaveId { get; set; }
        /// <summary>
        /// Folder path
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Node name
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// BOSCommon.Node type
        /// </summary>
        public ModbusDataPointTypes BosNodeType { get; set; }
        /// <summary>
        /// Modbus address
        /// </summary>
        public int Address { get; set; }
        /// <summary>
        /// Modbus table
        /// </summary>
        public ModbusTableEnum ModbusTable { get; set; }
        /// <summary>
        /// Scale factor
        /// </summary>
        public float ScaleFactor { get; set; } = 1;
        /// <summary>
        /// Data format
        /// </summary>
        public ModbusDataFormatEnum DataFormat { get; set; } = ModbusDataFormatEnum.Undefined;
        /// <summary>
        /// Modbus status address
        /// </summary>
        public int? StatusAddress { get; set; }
        /// <summary>
        /// Modbus status table
        /// </summary>
        public ModbusTableEnum? StatusTable { get; set; }
        /// <summary>
        /// Devices.Common.Interfaces.IValueTemplate
        /// </summary>
        public string ValueTemplate { get; set; }
        /// <summary>
        /// Import to database.
        /// </summary>
        public bool Import { get; set; }
        /// <summary>
        /// Undefined device type.
        /// </summary>
        public bool UndefinedDeviceType { get; set; }
        /// <summary>
        /// Full path.
        /// </summary>
        public string FullPath
        {
            get
            {
                // Strips trailing backslashes from Path so there is exactly one separator. For
                // example, SlaveId 3, Path "Pumps\" and NodeName "Flow" give Slave 3\Pumps\Flow,
                // and an empty or null Path gives Slave 3\Flow.
                if (string.IsNullOrEmpty(Path))
                    return $"Slave {SlaveId}\\{NodeName}";
                else
                    return $"Slave {SlaveId}\\{Path.TrimEnd('\\')}\\{NodeName}";
            }
        }
    }

    /// <summary>
    /// A serializable device node whose settings are exposed through NodeSetting attributes;
    /// FilterPropertyName and FilterPropertyValue tie each connection setting's visibility to
    /// ConnectionType or to ConnctionTypeFilter.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Modbus", Icon = "Modbus.svg", Info = "Modbus driver for TCP and RTU modbus devices.", Parents = "DorroFen.Devices, DorroFen")]
    public class Modbus : NodeBaseDeviceDemo
    {
        #region Enums
        /// <summary>
        /// Backs the DataFormat setting; this class stores the choice but does not read it itself.
        /// </summary>
        public enum DataFormatType
        {
            LittleEndian,
            BigEndian
        }

        /// <summary>
        /// Backs the ErrorHandling setting, which this class stores but does not act on itself.
        /// </summary>
        public enum ErrorHandlingTypes
        {
            Reconnect,
            WriteToLog,
            Resume
        }
        #endregion

        #region Members
        /// <summary>
        /// Kept at 10 or more by its setter.
        /// </summary>
        private int mCommandDelay;
        /// <summary>
        /// Kept at 10 or more by its setter.
        /// </summary>
        private int mReadInterval;
        /// <summary>
        /// Kept at 1000 or more by its setter.
        /// </summary>
        private int mCommandTimeout;
        /// <summary>
        /// Kept between 1 and 240 by its setter.
        /// </summary>
        private int mReadQuantity;

        // Driver
        private ModbusDriver mDriver;
        #endregion

        #region Properties
        /// <summary>
        /// Returns null until OnInit assigns a driver. It stays null when the Jigsaw node's
        /// SerialDriver is not a ModbusDriver, and is left unassigned on the other Jigsaw paths
        /// that return early.
        /// </summary>
        public override IDriver Driver => mDriver;

        #endregion

        #region Public methods
        public Modbus() { }

        public Modbus(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Sets defaults through the public setters, so the clamps apply; each value here is
        /// already inside its allowed range, for example ReadQuantity 240 is exactly the upper
        /// limit.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // Defauls values
            CommandDelay = 100;
            ReadInterval = 250;
            CommandTimeout = 3000;

            // RS485
            SerialTransmissionMode = SerialTransmissionModes.RTU;

            // TCP
            Port = 502;

            // Serial
            SerialPort = "COM1";
            BaudRate = 9600;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            Handshake = Handshake.None;

            WriteType = ModbusWriteType.WriteSingle;
            ReadType = ModbusReadType.ReadMultiple;
            ReadQuantity = 240;
            AddressOffset = false; // Default should have been true but that breaks backwards compatibility.
        }

        [NodeSetting(DisplayName = "Command Delay", Description = "Minimum delay between commands (ms).")]
        public int CommandDelay
        {
            get => mCommandDelay;
            set
            {
                // Anything at or below 10 becomes 10: 5 stores 10, 10 stores 10 and 11 stores 11.
                mCommandDelay = value > 10 ? value : 10;
                OnPropertyChanged(nameof(CommandDelay));
            }
        }

        [NodeSetting(DisplayName = "Read Interval", Description = "Time between read commands (ms).")]
        public int ReadInterval
        {
            get => mReadInterval;
            set
            {
                // Same lower bound as CommandDelay: 0 or a negative value stores 10.
                mReadInterval = value > 10 ? value : 10;
                OnPropertyChanged(nameof(ReadInterval));
            }
        }

        [NodeSetting(DisplayName = "Timeout", Description = "Command response timout (ms).")]
        public int CommandTimeout
        {
            get => mCommandTimeout;
            set
            {
                // Timeouts below 1000 are raised to 1000: 500 stores 1000, 3000 stays 3000.
                mCommandTimeout = value > 1000 ? value : 1000;
                OnPropertyChanged(nameof(CommandTimeout));
            }
        }

        private bool mAddressOffset;
        [NodeSetting(DisplayName = "Address Offset", Description = "Before sending packets to Modbus device, all addresses are subtracted by 1.")]
        public bool AddressOffset
        {
            get => mAddressOffset;
            set
            {
                mAddressOffset = value;
                OnPropertyChanged(nameof(AddressOffset));
            }
        }

        private bool mLowWordFirst;
        [NodeSetting(DisplayName = "Low Word First", Category = "Data", Description = "Choose the word data ordering.")]
        public bool LowWordFirst
        {
            get => mLowWordFirst;
            set
            {
                mLowWordFirst = value;
                OnPropertyChanged(nameof(LowWordFirst));
            }
        }

        private bool mLowByteFirst;
        [NodeSetting(DisplayName = "Low Byte First", Category = "Data", Description = "Choose the byte data ordering.")]
        public bool LowByteFirst
        {
            get => mLowByteFirst;
            set
            {
                mLowByteFirst = value;
                OnPropertyChanged(nameof(LowByteFirst));
            }
        }

        private DataFormatType mDataFormat;
        [NodeSetting(DisplayName = "Data Format", Category = "Data", Description = "Choose the data format of the device.")]
        public DataFormatType DataFormat
        {
            get => mDataFormat;
            set
            {
                mDataFormat = value;
                OnPropertyChanged(nameof(DataFormat));
            }
        }

        private ModbusConnectionType mConnectionType;
        [NodeSetting(DisplayName = "Connection Type", Description = "Type of connection to Modbus.")]
        public ModbusConnectionType ConnectionType
        {
            get => mConnectionType;
            set
            {
                mConnectionType = value;
                // ConnctionTypeFilter is computed from ConnectionType, so its change is raised
                // here too; settings filtered on it, such as SerialTransmissionMode, can then
                // refresh their visibility.
                OnPropertyChanged(nameof(ConnctionTypeFilter));
                OnPropertyChanged(nameof(ConnectionType));
            }
        }

        private string mCSVImport = "Import data from CSV...";

        [NodeSetting(DisplayName = "CSV Import", Description = "Import data from CSV. Template is available on the RenriLia website.", Editor = "Devices.Modbus.CsvImport")]
        public string CSVImport
        {
            get => mCSVImport;
            set
            {
                mCSVImport = value;
                OnPropertyChanged(nameof(CSVImport));
            }
        }

        /// <summary>
        /// True for Serial and Jigsaw. The port, baud and framing settings are filtered on
        /// ConnectionType equal to Serial only, so a Jigsaw connection shows the transmission mode
        /// but not those settings.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ConnctionTypeFilter => ConnectionType == ModbusConnectionType.Serial || ConnectionType == ModbusConnectionType.Jigsaw;

        private SerialTransmissionModes mSerialTransmissionMode;
        [NodeSetting(DisplayName = "Serial Transmission Mode", Description = "Serial transmission mode could be RTU or ASCII.", FilterPropertyName = nameof(ConnctionTypeFilter), FilterPropertyValue = true)]
        public SerialTransmissionModes SerialTransmissionMode
        {
            get => mSerialTransmissionMode;
            set
            {
                mSerialTransmissionMode = value;
                OnPropertyChanged(nameof(SerialTransmissionMode));
            }
        }

        private string mIP;
        [NodeSetting(DisplayName = "IP", Category = "Connection", Validator = "Common.IPAddressValidator", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.TCP, Description = "IP address of the device.")]
        public string IP
        {
            get => mIP;
            set
            {
                mIP = value;
                OnPropertyChanged(nameof(IP));
            }
        }

        private int mPort;
        [NodeSetting(DisplayName = "Port", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.TCP, Description = "Port for the device.")]
        public int Port
        {
            get => mPort;
            set
            {
                mPort = value;
                OnPropertyChanged(nameof(Port));
            }
        }

        private string mSerialPort;
        [NodeSetting(DisplayName = "Serial Port", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.Serial, Description = "Serial port.", Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string SerialPort
        {
            get => mSerialPort;
            set
            {
                mSerialPort = value;
                OnPropertyChanged(nameof(SerialPort));
            }
        }

        private int mBaudRate;
        [NodeSetting(DisplayName = "Baud Rate", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.Serial, Description = "Baud rate.")]
        public int BaudRate
        {
            get => mBaudRate;
            set
            {
                mBaudRate = value;
                OnPropertyChanged(nameof(BaudRate));
            }
        }

        private int mDataBits;
        [NodeSetting(DisplayName = "Data Bits", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.Serial, Description = "Data bits.")]
        public int DataBits
        {
            get => mDataBits;
            set
            {
                mDataBits = value;
                OnPropertyChanged(nameof(DataBits));
            }
        }

        private Parity mParity;
        [NodeSetting(DisplayName = "Parity", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.Serial, Description = "Parity.")]
        public Parity Parity
        {
            get => mParity;
            set
            {
                mParity = value;
                OnPropertyChanged(nameof(Parity));
            }
        }

        private StopBits mStopBits;
        [NodeSetting(DisplayName = "Stop Bits", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.Serial, Description = "Stop bits.")]
        public StopBits StopBits
        {
            get => mStopBits;
            set
            {
                mStopBits = value;
                OnPropertyChanged(nameof(StopBits));
            }
        }

        private Handshake mHandshake;
        [NodeSetting(DisplayName = "Handshake", Category = "Connection", FilterPropertyName = nameof(ConnectionType), FilterPropertyValue = ModbusConnectionType.Serial, Description = "Handshake.")]
        public Handshake Handshake
        {
            get => mHandshake;
            set
            {
                mHandshake = value;
                OnPropertyChanged(nameof(Handshake));
            }
        }

        private ModbusWriteType mWriteType;
        [NodeSetting(DisplayName = "Write Function Type", Category = "Functions", Description = "Write multiple uses function code 0x0F for coils and 0x10 for registers. Write single uses 0x05 for coil and 0x06 for register.")]
        public ModbusWriteType WriteType
        {
            get => mWriteType;
            set
            {
                mWriteType = value;
                OnPropertyChanged(nameof(WriteType));
            }
        }

        private ModbusReadType mReadType;
        [NodeSetting(DisplayName = "Read Function Type", Category = "Functions", Description = "Read multiple addresses at once, or each address separately.")]
        public ModbusReadType ReadType
        {
            get => mReadType;
            set
            {
                mReadType = value;
                OnPropertyChanged(nameof(ReadType));
            }
        }

        [NodeSetting(DisplayName = "Maximum Read Bytes", Category = "Functions", Description = "The maximum number of bytes that can be read at once, using multiple read command. One register equals 2 bytes, one input or coil equals 1 bit.", FilterPropertyName = nameof(ReadType), FilterPropertyValue = ModbusReadType.ReadMultiple)]
        public int ReadQuantity
        {
            get => mReadQuantity;
            set
            {
                // Three-way clamp into 1 to 240: 300 stores 240, 0 or -5 stores 1, and 120 stores
                // 120; every branch raises the change notification.
                if (value > 240)
                {
                    mReadQuantity = 240;
                    OnPropertyChanged(nameof(ReadQuantity));
                }
                else if (value < 1)
                {
                    mReadQuantity = 1;
                    OnPropertyChanged(nameof(ReadQuantity));
                }
                else
                {
                    mReadQuantity = value;
                    OnPropertyChanged(nameof(ReadQuantity));
                }
            }
        }

        private ErrorHandlingTypes mErrorHandling;
        [NodeSetting(DisplayName = "Error Handling", Category = "Error Handling")]
        public ErrorHandlingTypes ErrorHandling
        {
            get => mErrorHandling;
            set
            {
                mErrorHandling = value;
                OnPropertyChanged(nameof(ErrorHandling));
            }
        }

        [NodeFunction(DisplayName = "Manual Reconnect", Description = "Manually restart the connection")]
        public void ManualReconnect()
        {
            // Does nothing when the node is disabled; otherwise it blocks the calling thread until
            // the disconnect finishes, and only then starts and waits on the new connection, so
            // the two never overlap.
            if (Enabled)
            {
                DisconnectAsync().GetAwaiter().GetResult();
                ConnectAsync().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Calls the base initialization first and then picks the driver; any path below that
        /// returns early only logs a debug message and does not throw.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (ConnectionType == ModbusConnectionType.Jigsaw)
            {
                // Looks among the children of Host.GeneralHost for nodes implementing
                // IRS485Jigsaw; when several match, only the first is used.
                var jigsawNodes = Host.GeneralHost.GetChildren().Where(x => x.NodeObject is IRS485Jigsaw).ToList();

                if (jigsawNodes.Count > 0)
                {
                    // Only the UVR1611 hardware type is accepted for an internal Jigsaw Modbus
                    // connection.
                    if (Host.Server.HardwareInfo.HardwareType == HardwareInfo.HardwareTypeEnum.UVR1611)
                    {
                        IRS485Jigsaw jigsaw = (IRS485Jigsaw)jigsawNodes[0].NodeObject;

                        // Registers this node with the Jigsaw before taking its driver; the as
                        // cast yields null when SerialDriver is null or not a ModbusDriver, which
                        // the next check turns into a log message.
                        jigsaw.RegisterRS485Node(this);
                        mDriver = jigsaw.SerialDriver as ModbusDriver;

                        if (mDriver == null)
                        {
                            WriteDebug(DebugLogSourceType.Network, "Jigsaw Modbus connection is not enabled.");
                            return;
                        }
                    }
                    else
                    {
                        WriteDebug(DebugLogSourceType.Network, "This Jigsaw model does not support internal Modbus connetction.");
                        return;
                    }
                }
                else
                {
                    WriteDebug(DebugLogSourceType.Network, "No Jigsaw Modbus node found.");
                    return;
                }
            }
            else
            {
                // TCP and plain serial connections get their own driver, which receives this node
                // as its argument.
                mDriver = new ModbusDriver(this);
            }
        }

        /// <summary>
        /// After the base conversion, walks this node's subtree, starting at its own Host, to move
        /// legacy data points under slave nodes.
        /// </summary>
        public override void OnConvert()
        {
            base.OnConvert();

            ManageOldSlaveAddresses(Host);
        }

        public void Read(ModbusDataPoint dataPoint)
        {
            // A read on a disconnected device returns silently, with no error and no call to the
            // driver.
            if (!Connected) return;

            mDriver.Read(dataPoint);
        }

        public void Write(ModbusDataPoint dataPoint, object value)
        {
            // In demo mode writes are dropped before the connection check, so they neither throw
            // nor reach the driver.
            if (DemoMode)
                return;

            // Unlike Read, a write while disconnected throws NotConnectedException carrying this
            // node's path.
            if (!Connected) throw new NotConnectedException(Host.Path);

            mDriver.Write(dataPoint, value);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Recursive step of OnConvert. Only the four legacy DPT types and ModbusFolder are
        /// visited, matched by their exact type strings, so existing ModbusSlave nodes and their
        /// contents are left alone.
        /// </summary>
        private void ManageOldSlaveAddresses(NodeHost modbusFolder)
        {
            // ToList takes a snapshot of the matches, because the loop removes children from
            // modbusFolder while it iterates.
            foreach (var child in modbusFolder.GetChildren().Where(x => x.NodeObject.TypeString == "RenriLia.Modbus.DPT.DPTBoolean, RenriLia.Modbus" ||
                                                                        x.NodeObject.TypeString == "RenriLia.Modbus.DPT.DPTDouble, RenriLia.Modbus" ||
                                                                        x.NodeObject.TypeString == "RenriLia.Modbus.DPT.DPTInteger, RenriLia.Modbus" ||
                                                                        x.NodeObject.TypeString == "RenriLia.Modbus.DPT.DPTUInt, RenriLia.Modbus" ||
                                                                        x.NodeObject.TypeString == "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus")
                                                        .ToList())
            {
                if (child.NodeObject.TypeString == "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus")
                {
                    // The folder's contents are moved first, depth-first; the folder is deleted
                    // only if nothing is left in it, for example when it held only data points.
                    ManageOldSlaveAddresses(child);
                    if (!child.GetChildren().Any())
                        modbusFolder.RemoveChild(child);
                }
                else
                {
                    // Moves the data point into the slave matching its old address, creating the
                    // slave and folder chain if needed, before the old child entry is removed.
                    MoveNodeToSlave(child.NodeObject as ModbusDataPoint);

                    // Remove old node
                    modbusFolder.RemoveChild(child);
                }
            }
        }

        private void MoveNodeToSlave(ModbusDataPoint modbusDptNode)
        {
            // Looks for an existing slave among this node's children whose SlaveAddress equals the
            // point's legacy address. SingleOrDefault yields null when there is none, in which
            // case a new ModbusSlave is added, and it throws when two slaves share that address.
            var slaveAddressOld = modbusDptNode.SlaveAddressOld;

            // Find existing slave path
            var rootFolder = Host.GetChildren().Where(x => x.NodeObject.TypeString == "RenriLia.Modbus.ModbusSlave, RenriLia.Modbus")
                                               .SingleOrDefault(x => ((ModbusSlave)x.NodeObject).SlaveAddress == slaveAddressOld);

            // Add ModbusSlave.
            if (rootFolder == null)
                rootFolder = Host.AddSubnode("ModbusSlave", new ModbusSlave { SlaveAddress = slaveAddressOld });

            // Collect old path.
            List<NodeHost> oldParent = new List<NodeHost>();
            // Starting from the folder that GetParentNode returns, the loop climbs through
            // consecutive ModbusFolder ancestors and appends each one, so the list is built
            // bottom-up.
            var path = modbusDptNode.Host.GetParentNode(typeof(ModbusFolder)); // Find top parent.
            if (path != null)
            { 
                oldParent.Add(path);

                // Add parents from top to bottom.
                while (true)
                {
                    // Stops at the first parent that is missing or is not a ModbusFolder, such as
                    // the Modbus node itself.
                    if (path.Parent != null && path.Parent.NodeObject.TypeString == "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus")
                    {
                        oldParent.Add(path.Parent);
                        path = path.Parent;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Reversal puts the outermost folder first. For example, a point in folder B inside
            // folder A collects [B, A], becomes [A, B] and is rebuilt as slave\A\B.
            oldParent.Reverse();

            // Create node path.
            var parent = rootFolder;
            foreach (var folder in oldParent)
            {
                // Reuses a child of the same name at each level, so points from the same old
                // folder end up together in one new folder; two existing children with that name
                // would make SingleOrDefault throw.
                var folderNew = parent.GetChildren().SingleOrDefault(x => x.Name == folder.Name);
                if(folderNew == null)
                    parent = parent.AddSubnode(folder.Name, new ModbusFolder());
                else parent = folderNew;
            }

            // Move node.
            modbusDptNode.Host.Move(parent.Path);
        }
        #endregion
    }
}
