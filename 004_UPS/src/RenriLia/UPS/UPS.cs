/*
 * Exposes Windows power status as a node, with settings for Enabled and the poll interval and
 * read-only values for battery percent, seconds remaining, low battery and power fail. OnInit
 * builds the driver with the configured interval and subscribes to its events. OnStartAsync
 * connects on non-Linux systems, and Connect polls once and starts the timer only when Enabled.
 * The handlers copy driver reports into the value properties, raising property changes and host
 * messages only when a value changes. OnStopAsync unsubscribes the handlers and stops polling.
 */
namespace RenriLia.UPS
{
    [System.Serializable]
    [BOSCommon.Node.Attributes.NodeInfo(DisplayName = "UPS", Icon="UPS.svg", Info = "UPS/battery information from Windows operting system.", Parents = "DorroFen.Devices, DorroFen")]
    internal class UPS : BOSCommon.Node.Common.NodeBase
    {

        /// <summary>
        /// Created in OnInit; Connect, Disconnect and the handlers all use it, so they need OnInit
        /// to have run first.
        /// </summary>
        private RenriLia.UPS.Driver.WindowsPowerManagement mUPS;

        private bool mNoBattery;

        private bool _Enabled;

        private int _PowerStatusPollInterval;

        private int _BatteryPercent;

        private uint _BatterySecondsRemaining;

        private bool _LowBattery;

        private bool _PowerFail;

        public UPS()
        {
        }

        /// <summary>
        /// The body is empty, so state comes only from the base constructor.
        /// </summary>
        public UPS(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Default poll interval of 15 seconds, which OnInit reads when it builds the driver.
            PowerStatusPollInterval = 15;
        }

        [BOSCommon.Node.Attributes.NodeSetting(DisplayName="Enabled", Description="Enables/disables UPS functionality.")]
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
                this.OnPropertyChanged("Enabled");
            }
        }

        [BOSCommon.Node.Attributes.NodeSetting(DisplayName=" Power Status Poll Interval", Description="Interval seconds to poll system's power status.")]
        public int PowerStatusPollInterval
        {
            get
            {
                return _PowerStatusPollInterval;
            }
            set
            {
                // Only the field changes here; the driver takes this value once, when OnInit
                // creates it.
                _PowerStatusPollInterval = value;
                this.OnPropertyChanged("PowerStatusPollInterval");
            }
        }

        [BOSCommon.Node.Attributes.NodeValue(DisplayName="Battery Percent", Description="Current percentage of battery.", Template="Battery [%]", ReadOnly=true, PersistToDatabase=false)]
        public int BatteryPercent
        {
            get
            {
                return _BatteryPercent;
            }
            protected set
            {
                _BatteryPercent = value;
                this.OnPropertyChanged("BatteryPercent");
            }
        }

        [BOSCommon.Node.Attributes.NodeValue(DisplayName="Battery Seconds Remaining", Description="Battery time remaining (in seconds).", Template="Second", ReadOnly=true, PersistToDatabase=false)]
        public uint BatterySecondsRemaining
        {
            get
            {
                return _BatterySecondsRemaining;
            }
            protected set
            {
                _BatterySecondsRemaining = value;
                this.OnPropertyChanged("BatterySecondsRemaining");
            }
        }

        [BOSCommon.Node.Attributes.NodeValue(DisplayName="Low Battery", Description="Low battery indication value.", Template="Low Battery", ReadOnly=true, PersistToDatabase=false)]
        public bool LowBattery
        {
            get
            {
                return _LowBattery;
            }
            protected set
            {
                _LowBattery = value;
                this.OnPropertyChanged("LowBattery");
            }
        }

        [BOSCommon.Node.Attributes.NodeValue(DisplayName="Power Fail", Description="Power fail indication value.", Template="Power Fail", ReadOnly=true, PersistToDatabase=false)]
        public bool PowerFail
        {
            get
            {
                return _PowerFail;
            }
            protected set
            {
                _PowerFail = value;
                this.OnPropertyChanged("PowerFail");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // The interval goes in before any handler is attached, and the driver's setter raises
            // values below 1 to 1 second.
            mUPS = new RenriLia.UPS.Driver.WindowsPowerManagement()
            {
                PollIntervalSeconds = PowerStatusPollInterval
            };
            mUPS.ACPowerLoss += new RenriLia.UPS.Driver.WindowsPowerManagement.ACPowerLossDelegate(mUPS_ACStatusChanged);
            mUPS.BatteryLife += new RenriLia.UPS.Driver.WindowsPowerManagement.BatteryLifeDelegate(mUPS_BatteryLife);
            mUPS.BatteryLow += new RenriLia.UPS.Driver.WindowsPowerManagement.BatteryCriticalDelegate(mUPS_BatteryStatusChanged);
            mUPS.NoBattery += new RenriLia.UPS.Driver.WindowsPowerManagement.NoBatteryDelegate(mUPS_NoBattery);
            mUPS.Error += new RenriLia.UPS.Driver.WindowsPowerManagement.ErrorDelegate(mUPS_Error);
        }

        protected override async System.Threading.Tasks.Task OnStartAsync()
        {
            await base.OnStartAsync();

            // On Linux the driver is never started, so the values keep their defaults.
            if (!BOSCommon.Helpers.Hardware.OS.Linux)
            {
                Connect();
            }
            else
            {
                base.Host.Message(BOSCommon.Log.Common.MessageType.Information, "UPS device is not supported in Linux OS.");
            }
        }

        protected override async System.Threading.Tasks.Task OnStopAsync()
        {
            await base.OnStopAsync();
            Disconnect();
        }

        private void Connect()
        {
            if (Enabled)
            {
                // Polling once before starting the timer fills the values right away instead of
                // after the first interval, which is 15 seconds by default.
                mUPS.PollPowerStatus();
                mUPS.StartPolling();
                return;
            }
            // A disabled node only logs [DeviceDisabled]; the timer is not started and the values
            // stay as they are.
            base.Host.Message(BOSCommon.Log.Common.MessageType.Information, "[DeviceDisabled]");
        }

        private void Disconnect()
        {
            // Each handler detaches with a new delegate for the same method, which removes the
            // matching subscription.
            mUPS.ACPowerLoss -= new RenriLia.UPS.Driver.WindowsPowerManagement.ACPowerLossDelegate(mUPS_ACStatusChanged);
            mUPS.BatteryLife -= new RenriLia.UPS.Driver.WindowsPowerManagement.BatteryLifeDelegate(mUPS_BatteryLife);
            mUPS.BatteryLow -= new RenriLia.UPS.Driver.WindowsPowerManagement.BatteryCriticalDelegate(mUPS_BatteryStatusChanged);
            mUPS.NoBattery -= new RenriLia.UPS.Driver.WindowsPowerManagement.NoBatteryDelegate(mUPS_NoBattery);
            mUPS.Error -= new RenriLia.UPS.Driver.WindowsPowerManagement.ErrorDelegate(mUPS_Error);
            mUPS.StopPolling();
        }

        private void mUPS_ACStatusChanged(bool AcPowerLoss)
        {
            // Compare-before-set limits messages to transitions. Reports of false, true, true log
            // [ACPowerLoss] once, and a first report of false logs nothing because PowerFail
            // starts false.
            if (PowerFail != AcPowerLoss)
            {
                PowerFail = AcPowerLoss;
                base.Host.Message(BOSCommon.Log.Common.MessageType.Information, PowerFail ? "[ACPowerLoss]" : "[ACPowerRestored]");
            }
        }

        private void mUPS_BatteryStatusChanged(bool LowBattery)
        {
            // The parameter shadows the property, so this.LowBattery is the stored value and
            // LowBattery is the reported one.
            if (this.LowBattery != LowBattery)
            {
                this.LowBattery = LowBattery;
                base.Host.Message(BOSCommon.Log.Common.MessageType.Information, this.LowBattery ? "[BatteryLow]" : "[BatteryOK]");
            }
        }

        private void mUPS_BatteryLife(int Percent, uint SecondsRemaining)
        {
            // Setting only on change avoids a property-change notification on every poll.
            if (BatteryPercent != Percent)
            {
                BatteryPercent = Percent;
            }
            if (BatterySecondsRemaining != SecondsRemaining)
            {
                BatterySecondsRemaining = SecondsRemaining;
            }
        }

        private void mUPS_NoBattery(bool NoBattery)
        {
            // mNoBattery holds the last report, so the exception is logged once each time the
            // report switches to true: true, true, false, true logs twice.
            if (NoBattery && !mNoBattery)
            {
                base.Host.Exception("No system battery installed.", null);
            }
            mNoBattery = NoBattery;
        }

        private void mUPS_Error(System.Exception Ex)
        {
            // Each driver error is passed to the host with its exception, and no node value
            // changes.
            base.Host.Exception("Windows power service error.", Ex);
        }
    }
}
