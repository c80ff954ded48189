/*
 * Polls a TEMPer USB thermometer through a serial port and publishes its reading, its connection
 * state and high and low alarms as node values. OnInit builds a one-shot read timer. OnStartAsync
 * rebuilds that timer if a stop disposed it and, when Enabled, opens the device and starts the
 * timer; OnStopAsync tears both down. Each tick reads the device, forces a Temperature update only
 * after a change of more than 0.5, re-evaluates the alarms only after a change of more than 1.0,
 * and then restarts the timer. The alarm setters keep a tripped flag so that raising an alarm, and
 * its later clearing, are pushed to the host.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.TEMPer.Driver;
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;

namespace RenriLia.TEMPer
{
    [NodeInfo(DisplayName = "TEMPer", Icon = "TEMPer.svg", Info = "TEMPer USB thermometer.",
        Parents = "DorroFen.Devices, DorroFen", InDevelopment = true)]
    [Serializable]
    public class TEMPer : NodeBase
    {
        /// <summary>
        /// Current alarm states; the tripped pair below records that an alarm was raised, so that
        /// its clearing can also be forced out to the host.
        /// </summary>
        private bool mHighAlarm, mLowAlarm;
        private bool mHighAlarmTripped, mLowAlarmTripped;

        // Private variables
        private Timer mReadTimer;
        /// <summary>
        /// Null until ConnectToTEMPerHardware succeeds, and null again after OnStopAsync; the timer
        /// handler reads the device through it.
        /// </summary>
        private TEMPerInterface mTemperDevice;

        public TEMPer()
        {
        }

        // Constructor used for serialization
        public TEMPer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Default port given to the node when it is created.
            COMPort = "COM1";
        }
        // Setting properties 

        [NodeSetting(DisplayName = "Enabled", Description = "Enables/disables the operation of the device.")]
        public bool Enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        [NodeSetting(DisplayName = "COM Port", Description = "COM port.", Validator = "Common.COMPortValidator",
            Editor = "General.TypeEditors.COMPortSelector")]
        public string COMPort
        {
            get => mComPort;
            set
            {
                mComPort = value;
                OnPropertyChanged("COMPort");
            }
        }
        // High temperature limit at which the warning triggers

        [NodeSetting(DisplayName = "High Temperature Limit", Category = "Settings",
            Description = "High temperature limit for HighAlarm property.")]
        [ReadOnly(false)]
        public double HighTemperatureLimit
        {
            get => mHighTemperatureLimit;
            set
            {
                mHighTemperatureLimit = value;
                OnPropertyChanged("HighTemperatureLimit");
            }
        }

        // Low temperature limit at which the warning triggers

        [NodeSetting(DisplayName = "Low Temperature Limit", Category = "Settings",
            Description = "Low temperature limit for LowAlarm property.")]
        [ReadOnly(false)]
        public double LowTemperatureLimit
        {
            get => mLowTemperatureLimit;
            set
            {
                mLowTemperatureLimit = value;
                OnPropertyChanged("LowTemperatureLimit");
            }
        }

        //Private variables
        private bool mEnabled;
        private string mComPort;
        private double mHighTemperatureLimit, mLowTemperatureLimit;
        private bool _connected;
        /// <summary>
        /// double.MinValue marks that no reading exists yet; OnStartAsync resets to it, and the
        /// alarm check in the timer handler is skipped while it holds.
        /// </summary>
        private double _temperature = double.MinValue;
        /// <summary>
        /// The last values that caused a forced Temperature update and an alarm evaluation; both
        /// start at 0, so a first reading of 22.0 passes both thresholds (22 &gt; 0.5 and 22 &gt;
        /// 1.0).
        /// </summary>
        private double mLastSentTemperature, mLastAlarmTemperature;

        //Getting values
        [NodeValue(DisplayName = "Connected", Description = "Connection status.", Template = "Label",
            ReadOnly = true, PersistToDatabase = false)]
        public bool Connected
        {
            get => _connected;
            set
            {
                _connected = value;
                OnPropertyChanged("Connected");
            }
        }

        [NodeValue(DisplayName = "Temperature", Description = "Measured temperature value.",
            Template = "Temperature [°C]", Unit = "°C", ReadOnly = true)]
        public double Temperature
        {
            get => _temperature;
            protected set
            {
                _temperature = value;
                OnPropertyChanged("Temperature");
            }
        }

        [NodeValue(DisplayName = "High Alarm", Description = "High temperature reached.",
            Template = "Alert", ReadOnly = true)]
        public bool HighAlarm
        {
            get => mHighAlarm;
            set
            {
                // With setter actions off, the value is only stored and announced, with no
                // tripped-flag bookkeeping and no forced host update.
                if (!PropertiesSetterActionEnabled)
                {
                    mHighAlarm = value;
                    OnPropertyChanged("HighAlarm");
                    return;
                }
                mHighAlarm = value;
                OnPropertyChanged("HighAlarm");
                bool bForcePropertyChanged = false;
                // Raising the alarm always forces an update; clearing it forces one only if it had
                // tripped and the low alarm is not active, so a repeated false write stays quiet.
                if (mHighAlarm)
                {
                    mHighAlarmTripped = true;
                    bForcePropertyChanged = true;
                }
                else if (!mLowAlarm && mHighAlarmTripped)
                {
                    mHighAlarmTripped = false;
                    bForcePropertyChanged = true;
                }
                if (bForcePropertyChanged)
                    Host.ForcePropertyChange("HighAlarm");
            }
        }

        [NodeValue(DisplayName = "Low Alarm", Description = "Low temperature reached.",
            Template = "Alert", ReadOnly = true)]
        public bool LowAlarm
        {
            get => mLowAlarm;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mLowAlarm = value;
                    OnPropertyChanged("LowAlarm");
                    return;
                }
                mLowAlarm = value;
                OnPropertyChanged("LowAlarm");
                bool bForcePropertyChanged = false;
                // Same pattern as HighAlarm, but the clear branch tests only this alarm's own
                // tripped flag, so clearing forces an update whether or not the high alarm is
                // active.
                if (mLowAlarm)
                {
                    mLowAlarmTripped = true;
                    bForcePropertyChanged = true;
                }
                else if (!mLowAlarm && mLowAlarmTripped)
                {
                    mLowAlarmTripped = false;
                    bForcePropertyChanged = true;
                }
                if (bForcePropertyChanged)
                    Host.ForcePropertyChange("LowAlarm");
            }
        }

        // Called when the node is loaded and initialized
        protected override void OnInit()
        {
            base.OnInit();
            // AutoReset is false, so each tick fires once and the handler restarts the timer after
            // each read, which keeps reads from overlapping even when one is slow.
            mReadTimer =new()
            {
                AutoReset = false,
                Interval = 10000 // 10secs
            };
            mReadTimer.Elapsed += OnReadTimerElapsed;
        }

        // Called when entire system is about to start
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Resets to the no-reading sentinel so that alarms are not judged on a value left from
            // the previous run.
            Temperature = double.MinValue;

            // A stop disposes the timer, so a start after it (the node staying loaded) makes it anew.
            if (mReadTimer == null)
            {
                mReadTimer = new() { AutoReset = false, Interval = 10000 };
                mReadTimer.Elapsed += OnReadTimerElapsed;
            }

            // When disabled, no device is opened and the timer never starts, so no values update.
            if (Enabled)
                ConnectToTEMPerHardware(COMPort);
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            if (mReadTimer != null)
            {
                // The handler is detached and the timer is disposed and nulled; the null is what
                // OnStartAsync checks in order to rebuild it.
                mReadTimer.Elapsed -= OnReadTimerElapsed;
                mReadTimer.Stop();
                mReadTimer.Dispose();
                mReadTimer = null;
            }

            mTemperDevice = null;

            Connected = false;
        }

        private void OnReadTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Read temperature; a failed read (e.g. the device unplugged) shows as not connected
            // and is tried again at the next tick.
            try
            {
                Temperature = mTemperDevice.ReadTEMP();
                Connected = true;
            }
            catch (Exception)
            {
                Connected = false;
                mReadTimer.Start();
                return;
            }

            // Send temperature when it changed enough
            if (Math.Abs(mLastSentTemperature - Temperature) > .5)
            {
                // For example, with 21.0 last sent, a reading of 21.4 (a change of 0.4) is
                // announced only through OnPropertyChanged, while 21.6 also forces a host update
                // and becomes the new reference.
                mLastSentTemperature = Temperature;
                Host.ForcePropertyChange("Temperature");
            }

            //Temperature limiter to trigger alarms on device

            if (Temperature > double.MinValue && Math.Abs(mLastAlarmTemperature - Temperature) > 1.0)
            {
                // Alarms are judged only when the reading has moved more than 1.0 since the last
                // judgement; with a high limit of 30 and 29.5 last judged, a reading of 30.3 (a
                // change of 0.8) leaves HighAlarm unchanged.
                mLastAlarmTemperature = Temperature;
                // The comparisons are strict, so a reading exactly equal to a limit neither sets
                // nor clears that alarm, and the alarm keeps its previous state.
                if (Temperature > HighTemperatureLimit)
                    HighAlarm = true;

                if (Temperature < HighTemperatureLimit)
                    HighAlarm = false;

                if (Temperature < LowTemperatureLimit)
                    LowAlarm = true;

                if (Temperature > LowTemperatureLimit)
                    LowAlarm = false;
            }

            // The timer is rescheduled only after the whole handler finishes, giving a 10-second
            // gap between the end of one read and the start of the next.
            mReadTimer.Start();
        }

        private void ConnectToTEMPerHardware(string comPort)
        {
            try
            {
                // If the TEMPerInterface constructor throws, the catch below reports it and the
                // timer stays stopped, so no reads are attempted until the next start.
                mTemperDevice = new TEMPerInterface(comPort);
                Connected = true;
                mReadTimer.Start();
            }
            catch (Exception)
            {
				Connected = false;
                // Reports the failure to the host with no exception object attached.
                Host.Exception("[ErrorConnecting]", null);
				mReadTimer.Stop();
            }
        }
    }
}
