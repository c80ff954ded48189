using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Drivers.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Paradox.Common;
using RenriLia.Paradox.Driver;
using RenriLia.Paradox.Driver.Data;

namespace RenriLia.Paradox
{
    // For the main data logic and the script communication must be an object of the driver.
    // We also need to create instances of two more classes.
    [Serializable]
    [NodeInfo(DisplayName = "Paradox", Info = "", Icon = "Paradox.svg", Parents = "DorroFen.Devices, DorroFen")]
    public class Paradox : NodeBaseDeviceDemo
    {
        #region Private Properties

        private Driver.PRT3Driver mDriver;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Driver used for communication with the physical device.
        /// </summary>
        public override IDriver Driver => mDriver;

        #endregion Public Properties

        #region Constructors

        public Paradox()
        { }

        public Paradox(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Fired after object is instantiated.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // The baud rate and PIN defaults are applied only when the node is first created. A
            // deserialized node keeps its stored settings.
            BaudRate = 9600;
            PIN = "1234";
        }

        #endregion Events

        #region Node Objects

        /// <summary>
        /// List of all partition node objects.
        /// </summary>
        public IEnumerable<Partition> Partitions => Host.GetDescendantsNodeObjectsOfType<Partition>();

        /// <summary>
        /// List of all zone node objects.
        /// </summary>
        public IEnumerable<Zone> Zones => Host.GetDescendantsNodeObjectsOfType<Zone>();

        #endregion Node Objects

        #region Settings

        /// <summary>
        /// COM port to which device is connected to.
        /// </summary>
        [NodeSetting(DisplayName = "COM Port", Category = "Connection", Description = "COM port",
            Validator = "Common.COMPortValidator",
            Editor = "General.TypeEditors.COMPortSelector")]
        public string COMPort
        {
            get
            {
                return mCOMPort;
            }

            set
            {
                mCOMPort = value;
                OnPropertyChanged(nameof(COMPort));
            }
        }
        private string mCOMPort;

        /// <summary>
        /// Speed at which communication with device works.
        /// </summary>
        [NodeSetting(DisplayName = "Baud Rate", Category = "Connection",
            Editor = "Devices.Paradox.Editors.BaudRateSelector")]
        public int BaudRate
        {
            get
            {
                return mBaudRate;
            }

            set
            {
                mBaudRate = value;
                OnPropertyChanged(nameof(BaudRate));
            }
        }
        private int mBaudRate;

        /// <summary>
        /// PIN code used for arming and disarming.
        /// </summary>
        [NodeSetting(DisplayName = "PIN", Category = "Security", Description = "PIN code used for arming and disarming.", PasswordField = true)]
        public string PIN
        {
            get
            {
                return mPIN;
            }

            set
            {
                mPIN = value;
                OnPropertyChanged(nameof(PIN));
            }
        }
        private string mPIN;

        #endregion Settings

        #region Node Initialisation

        /// <summary>
        /// Driver object instantiated at runtime.
        /// Constructor of underlying driver is invoked.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            // Child folders must exist before the driver is built, because the driver is given
            // this device and can reach partitions and zones through it.
            InitNodes();
            mDriver = new PRT3Driver(this);
        }

        /// <summary>
        /// Adds subnodes of this device such as partitions and zones.
        /// </summary>
        private void InitNodes()
        {
            // Folders are added only to an empty node, so reloading a saved tree does not
            // duplicate them.
            if (Host.GetChildrenCount() == 0)
            {
                // add partitions
                Host.AddSubnode("Partitions", new Partitions());

                // add zones
                Host.AddSubnode("Zones", new Zones());
            }
        }

        #endregion Node Initialisation

        #region Public Functions

        /// <summary>
        /// Disarm partition with overriding a control of UDLs panel (if any is programmed).
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        /// <param name="code">Four-digit user code.</param>
        public void Disarm(int partitionId, string code)
        {
            // Every command checks the connection first. When disconnected, the host raises an
            // exception and nothing is sent.
            if (Connected)
            {
                mDriver.DisarmPartition(partitionId, code);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// Arm partition with overriding a control of UDLs panel (if any is programmed).
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        /// <param name="code">Four-digit user code.</param>
        /// <param name="armType">Arming mode.</param>
        public void Arm(int partitionId, string code, ArmType armType)
        {
            if (Connected)
            {
                // The driver takes the arm type before the code, the reverse of this method's
                // parameter order.
                mDriver.ArmPartition(partitionId, armType, code);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// Quickly arm partition.
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        /// <param name="armType">Arming mode.</param>
        /// <remarks>
        /// Partition must be configured to “Allow quick arm” in the panel programming for this feature to work.
        /// </remarks>
        public void QuickArm(int partitionId, ArmType armType)
        {
            if (Connected)
            {
                mDriver.QuickArmPartition(partitionId, armType);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// Fire panic alarm.
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        /// <remarks>
        /// Partition must be configured to “Will call when Fire key pressed” in the panel programming for this feature to work.
        /// </remarks>
        public void FirePanicAlarm(int partitionId)
        {
            if (Connected)
            {
                mDriver.FirePanic(partitionId);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// Police panic alarm.
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        /// <remarks>
        /// Partition must be configured to “Will call when (*) key pressed” in the panel programming for this feature to work.
        /// </remarks>
        public void EmergencyPanicAlarm(int partitionId)
        {
            if (Connected)
            {
                mDriver.EmergencyPanic(partitionId);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// Ambulance panic alarm.
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        /// <remarks>
        /// Partition must be configured to “Will call when ([#][*]) key pressed” in the panel programming for this feature to work.
        /// </remarks>
        public void MedicalPanicAlarm(int partitionId)
        {
            if (Connected)
            {
                mDriver.MedicalPanic(partitionId);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        /// <summary>
        /// Reset of smoke detectors.
        /// </summary>
        /// <param name="partitionId">Partition number.</param>
        public void SmokeReset(int partitionId)
        {
            if (Connected)
            {
                mDriver.SmokeReset(partitionId);
            }
            else
            {
                Host.Exception("[DeviceNotConnected]");
            }
        }

        #endregion Public Functions
    }
}
