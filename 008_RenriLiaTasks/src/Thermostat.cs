/*
 * Implements a thermostat node that reads a room temperature from a bound input reference and
 * drives two outputs: a boolean output and a percentage output. It works either as an on/off
 * switch with a hysteresis band or as a PID controller whose percentage is also turned into a PWM
 * on/off pulse. Settings and the values Enabled, Mode and Setpoint are properties whose setters
 * raise change notifications, and the value setters re-run CheckConditions once the host is
 * started. OnInit restores saved values and builds a one-shot timer, and OnStartAsync subscribes
 * to the input and starts that timer. Each input change or timer tick then calls CheckConditions,
 * which writes outputs only through SetOutput, SetContinuousOutput and SetPwmOutput; OnStopAsync
 * unsubscribes and disposes the timer, and OnAbort forces the output off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using RenriLia.Tasks.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Obsolete;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

namespace RenriLia.Tasks
{

    /// <summary>
    /// Implements IConvertValues so that saved Mode values stored as plain integers are turned into
    /// BOSEnum values when loaded.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "Thermostat",
        Info = "2-point (ON/OFF) switching or PID thermostat with continous and PWM output.",
        Icon = "Thermostat.svg",
        Parents = "DorroFen.Tasks, DorroFen",
        Catergory = "Tasks",
        DefaultTemplate = "Thermostat")]
    public class Thermostat : NodeBase,  IConvertValues
    {


        /// <summary>
        /// Selects a preset of PID gains in the SystemType setter; Manual keeps whatever gains are
        /// already set and, together with PID, makes the gain settings visible through
        /// IsPIDAndManual.
        /// </summary>
        public enum SystemTypeEnum
        {
            Radiators = 0,
            UnderfloorHeating = 1,
            SplitUnit = 2,
            Manual = 3
        }

        /// <summary>
        /// Switching uses only the hysteresis band in CheckConditions; PID uses the gains, the
        /// cycle time and the change threshold.
        /// </summary>
        public enum ThermostatTypeEnum
        {
            Switching = 0,
            PID = 1
        }

        private bool mEnabled;

        private double mTemperature;
        private double mSetpoint;
        /// <summary>
        /// Mode number 0 means heating and 1 means cooling in CheckConditions and in the Setpoint
        /// clamp; other numbers match no case in the switches there.
        /// </summary>
        private BOSEnum mMode;

        private SystemTypeEnum mSystemType;

        private double mCoolingMin;
        private double mCoolingMax;

        private double mHeatingMin;
        private double mHeatingMax;

        private double mHysteresis;

        /// <summary>
        /// Internal gains are kept in per-second units derived from the user-facing values: mKp is
        /// 100 divided by the proportional band, mKi is the reciprocal of the integral time in
        /// seconds, and mKd is the derivative time in seconds.
        /// </summary>
        private double mKp;        // Proportional gain
        private double mKi;        // Integral gain
        private double mKd;        // Derivative gain

        /// <summary>
        /// mPreviousError and mITerm carry PID state between calls; a sign change of the error
        /// clears mITerm, and mPreviousError also feeds the derivative term.
        /// </summary>
        private double mPreviousError;
        private double mITerm;
        private int mOutMax;
        private int mOutMin;
        /// <summary>
        /// Stored in seconds; the CycleTime property reads and writes it in minutes.
        /// </summary>
        private double mCycleTime;
        private int mIntValue;


        /// <summary>
        /// Shared by all three output setters, so a write through any of them postpones the
        /// cyclical resend in the others.
        /// </summary>
        private DateTime mLastOutputChangeTime;
        /// <summary>
        /// mPreviousTime marks the start of the interval used by the integral and derivative terms;
        /// mPreviousPwmTime marks the start of the current PWM cycle and starts at
        /// DateTime.MinValue, so the first PID pass always opens a new cycle.
        /// </summary>
        private DateTime mPreviousTime;
        private DateTime mPreviousPwmTime;

        /// <summary>
        /// One-shot timer (AutoReset is false) restarted by its own Elapsed handler, so ticks never
        /// overlap; it is null between OnStopAsync and the next OnStartAsync.
        /// </summary>
        private System.Timers.Timer? mUpdateTimer;
        /// <summary>
        /// Interval in milliseconds, shared by every instance because the field is static.
        /// </summary>
        private static int mTimerDelay = 1000;

        private ThermostatTypeEnum mThermostatType;
        private ValueReference mInputValue;
        private ValueReference mOutputValue;
        private ValueReference mContinuousOutputValue;
        /// <summary>
        /// Percent step used to round the PID output and as the margin for snapping to the minimum
        /// or maximum.
        /// </summary>
        private int mOutputChangeThreshold;
        /// <summary>
        /// Seconds after which an unchanged output is written again.
        /// </summary>
        private int mOutputCyclicalDelay;
        private bool mValue;

        public Thermostat()
        {
            mEnabled = true;
            mSetpoint = 21;
            mMode = new BOSEnum(new List<string> {"Heating", "Cooling"});
        }

        /// <summary>
        /// Sets the same field defaults as the parameterless constructor, after the base
        /// serialization constructor has run.
        /// </summary>
        public Thermostat(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            mEnabled = true;
            mSetpoint = 21;
            mMode = new BOSEnum(new List<string> { "Heating", "Cooling" });
        }

        /// <summary>
        /// MaxOutput is set before MinOutput because each setter clamps against the other; with
        /// mOutMax still 0, a MinOutput above zero would be lowered to 0.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            InputValue = new ValueReference();
            mPreviousTime = DateTime.MinValue;
            mPreviousError = 0;
            mIntValue = 0;
            mLastOutputChangeTime = DateTime.MinValue;
            Enabled = true;
            HeatingMin = 7;
            HeatingMax = 30;
            CoolingMin = 16;
            CoolingMax = 30;
            Hysteresis = 0.5;
            CycleTime = 10;
            OutputChangeThreshold = 1;
            OutputCyclicalDelay = 300;
            MaxOutput = 100;
            MinOutput = 0;           
            // Through the converting setters these defaults become mKp = 100 / 4 = 25 per °C and
            // mKi = 1 / (120 * 60) = 1/7200 per °C-second.
            Kp = 4;
            Ki = 120;
            Kd = 0;
            OutputValue = new ValueReference();
            ContinuousOutputValue = new ValueReference();
        }

        #region Settings

        [NodeSetting(DisplayName = "Type", Description = "Thermostat type.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ThermostatTypeEnum ThermostatType
        {
            get => mThermostatType;
            set
            {
                mThermostatType = value;
                // IsPIDAndManual depends on this property, so its change is raised too, and the
                // filtered gain settings show or hide.
                OnPropertyChanged(nameof(IsPIDAndManual));
                OnPropertyChanged(nameof(ThermostatType));
            }
        }


        [NodeSetting(DisplayName = "System", Description = "Heating/Cooling system type.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib", FilterPropertyName = nameof(ThermostatType), FilterPropertyValue = ThermostatTypeEnum.PID)]
        public SystemTypeEnum SystemType
        {
            get => mSystemType;
            set
            {
                mSystemType = value;
                OnPropertyChanged(nameof(IsPIDAndManual));
                OnPropertyChanged(nameof(SystemType));

                // When PropertiesSetterActionEnabled is false the type is stored without loading a
                // preset, so the existing gains are kept.
                if (!PropertiesSetterActionEnabled)
                    return;

                // Each preset goes through the Kp, Ki and Kd setters, which convert to internal
                // units; Manual matches no case and leaves the gains untouched.
                switch (mSystemType)
                {
                    case SystemTypeEnum.Radiators:
                        Kp = 2;
                        Ki = 100;
                        Kd = 0;
                        break;
                    case SystemTypeEnum.UnderfloorHeating:
                        Kp = 4;
                        Ki = 200;
                        Kd = 0;
                        break;
                    case SystemTypeEnum.SplitUnit:
                        Kp = 2;
                        Ki = 50;
                        Kd = 0;
                        break;
                }
            }
        }

        [NodeSetting(DisplayName = "Input Value", Category = "\t\tInput", Description = "Room temperature input value.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib; System.UInt32, System.Private.CoreLib; System.Int64, System.Private.CoreLib; System.UInt64, System.Private.CoreLib; System.Single, System.Private.CoreLib; System.Byte, System.Private.CoreLib; System.SByte, System.Private.CoreLib; System.Int16, System.Private.CoreLib; System.UInt16, System.Private.CoreLib")]
        public ValueReference InputValue
        {
            get => mInputValue;
            set
            {
                mInputValue = value;
                OnPropertyChanged("InputValue");
            }
        }

        [Browsable(false)]
        [NodeSetting(DisplayName = "Heating Min", Category = "\t\tSetpoint", Description = "Minimum setpoint temperature in heating mode.")]
        public double HeatingMin
        {
            get => mHeatingMin;
            set
            {
                mHeatingMin = value;
                OnPropertyChanged("HeatingMin");
            }
        }

        [Browsable(false)]
        [NodeSetting(DisplayName = "Heating Max", Category ="\t\tSetpoint", Description = "Maximum setpoint temperature in heating mode.")]
        public double HeatingMax
        {
            get => mHeatingMax;
            set
            {
                mHeatingMax = value;
                OnPropertyChanged("HeatingMax");
            }
        }

        [Browsable(false)]
        [NodeSetting(DisplayName = "Cooling Min", Category = "\t\tSetpoint", Description = "Minimum setpoint temperature in cooling mode.")]
        public double CoolingMin
        {
            get => mCoolingMin;
            set
            {
                mCoolingMin = value;
                OnPropertyChanged("CoolingMin");
            }
        }

        [Browsable(false)]
        [NodeSetting(DisplayName = "Cooling Max", Category = "\t\tSetpoint", Description = "Maximum setpoint temperature in cooling mode.")]
        public double CoolingMax
        {
            get => mCoolingMax;
            set
            {
                mCoolingMax = value;
                OnPropertyChanged("CoolingMax");
            }
        }


        [NodeSetting(DisplayName = "Output Value", Category = "\t\tOutput", Description = "ON/OFF output that should be linked to heating actuator.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ValueReference OutputValue
        {
            get => mOutputValue;
            set
            {
                mOutputValue = value;
                OnPropertyChanged("OutputValue");
            }
        }

        [NodeSetting(DisplayName = "Continuous Output Value", Category = "\t\tOutput", Description = "Continuous output that should be linked to heating actuator.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib; System.UInt32, System.Private.CoreLib; System.Int64, System.Private.CoreLib; System.UInt64, System.Private.CoreLib; System.Single, System.Private.CoreLib; System.Byte, System.Private.CoreLib; System.SByte, System.Private.CoreLib; System.Int16, System.Private.CoreLib; System.UInt16, System.Private.CoreLib")]
        public ValueReference ContinuousOutputValue
        {
            get => mContinuousOutputValue;
            set
            {
                mContinuousOutputValue = value;
                OnPropertyChanged("ContinuousOutputValue");
            }
        }

        [NodeSetting(DisplayName = "Hysteresis", Category = "\t\tParameters", Description = "Hysteresis gap value.", FilterPropertyName = nameof(ThermostatType), FilterPropertyValue = ThermostatTypeEnum.Switching)]
        public double Hysteresis
        {
            get => mHysteresis;
            set
            {
                mHysteresis = value;
                OnPropertyChanged("Hysteresis");
            }
        }

        [NodeSetting(DisplayName = "PWM Cycle Time", Category = "\t\tParameters", Description = "PWM cycle time (in minutes) controls the length of the ON-pulse and the OFF-pulse.", FilterPropertyName = nameof(ThermostatType), FilterPropertyValue = ThermostatTypeEnum.PID)]
        public double CycleTime
        {
            // Example: setting CycleTime to 10 minutes stores mCycleTime = 600 seconds, and
            // reading it returns 600 / 60 = 10.
            get => mCycleTime / 60;
            set
            {
                mCycleTime = value * 60;
                OnPropertyChanged("CycleTime");
            }
        }

        [NodeSetting(DisplayName = "Output Change Threshold", Category = "\t\tParameters", Description = "Minimum change for output update (%).", FilterPropertyName = nameof(ThermostatType), FilterPropertyValue = ThermostatTypeEnum.PID)]
        public int OutputChangeThreshold
        {
            get => mOutputChangeThreshold;
            set
            {
                mOutputChangeThreshold = value;
                OnPropertyChanged("OutputChangeThreshold");
            }
        }

        [NodeSetting(DisplayName = "Output Cyclical Delay", Category = "\t\tParameters", Description = "Cyclical output sending delay (s).")]
        public int OutputCyclicalDelay
        {
            get => mOutputCyclicalDelay;
            set
            {
                mOutputCyclicalDelay = value;
                OnPropertyChanged("OutputCyclicalDelay");
            }
        }

        [NodeSetting(DisplayName = "Continuous Output Max", Category = "\t\tParameters", Description = "Maximum output max value (%).")]
        public int MaxOutput
        {
            get => mOutMax;
            set
            {
                // Keeps MaxOutput at or above MinOutput; with MinOutput 20, setting MaxOutput to
                // 10 stores 20.
                if (value < mOutMin)
                    value = mOutMin;
                mOutMax = value;
                OnPropertyChanged("MaxOutput");
            }
        }

        [NodeSetting(DisplayName = "Continuous Output Min", Category = "\t\tParameters", Description = "Maximum output min value (%).")]
        public int MinOutput
        {
            get => mOutMin;
            set
            {
                // Keeps MinOutput at or below MaxOutput; with MaxOutput 80, setting MinOutput to
                // 90 stores 80.
                if (value > mOutMax)
                    value = mOutMax;

                mOutMin = value;
                OnPropertyChanged("MinOutput");
            }
        }

        /// <summary>
        /// Hidden flag used as the filter for the gain settings, so Kp, Ki and Kd are shown only
        /// for a PID thermostat with a Manual system.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool IsPIDAndManual => ThermostatType == ThermostatTypeEnum.PID && SystemType == SystemTypeEnum.Manual;

        [NodeSetting(DisplayName = "Proportional gain", Category = "\t\tParameters", Description = "Proportional gain (in °C). Smaller proportional gain is used at fast systems (e.g. split units), larger proportional range is used at slow systems (e.g. underfloor heating).", FilterPropertyName = nameof(IsPIDAndManual), FilterPropertyValue = true)]
        public double Kp
        {
            // The user value is the proportional band in °C: Kp = 4 stores mKp = 25, so 1 °C of
            // error gives 25 % output, and reading returns 100 / 25 = 4. Zero or negative values
            // are ignored and the previous gain stays.
            get => 100d / mKp;
            set
            {
                if (value > 0)
                {
                    mKp = 100 / value;
                    OnPropertyChanged("Kp");
                }
            }
        }

        [NodeSetting(DisplayName = "Integral gain", Category = "\t\tParameters", Description = "Integral gain (in minutes). Small integral gain causes the output value approaches fast to the control value, a big gain causes a slow approach to this value .", FilterPropertyName = nameof(IsPIDAndManual), FilterPropertyValue = true)]
        public double Ki
        {
            // The user value is the integral time in minutes: 120 stores mKi = 1/7200, and the
            // getter inverts that back to 120. Zero or negative values are ignored.
            get => 1 / (mKi * 60);
            set
            {
                if (value > 0)
                {
                    mKi = 1 / (value * 60);
                    OnPropertyChanged("Ki");
                }
            }
        }

        [NodeSetting(DisplayName = "Derivative gain", Category = "\t\tParameters", Description = "Derivative gain (in minutes).", FilterPropertyName = nameof(IsPIDAndManual), FilterPropertyValue = true)]
        public double Kd
        {
            // Stored in seconds: a Kd of 2 minutes stores 120.
            get => mKd / 60;
            set
            {
                mKd = value * 60;
                OnPropertyChanged("Kd");
            }
        }


        #endregion

        #region Values


        [NodeValue(DisplayName = "Enabled", Description = "Enables/disables thermostat operation. When thermostat is disabled output value is set to false.", DefaultValue = true, Template = "Enabled")]
        public bool Enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                OnPropertyChanged("Enabled");
                // Outputs are touched only while the host is started; disabling asks SetOutput to
                // switch off, and enabling re-evaluates at once instead of waiting for the next
                // tick.
                if (Host is
                    {
                        State: NodeHost.NodeObjectState.Started
                    })
                {
                    if (mEnabled == false)
                        SetOutput(false);
                    else
                    {
                        CheckConditions();
                    }
                }
            }
        }

        [NodeValue(DisplayName = "Mode", Description = "Enables heating or cooling mode from tasks and themes (Heating=0, Cooling=1).", Template = "Setter")]
        public BOSEnum Mode
        {
            get => mMode;
            set
            {
                mMode = value;
                OnPropertyChanged("Mode");
                // Re-evaluates immediately so that a switch between heating and cooling takes
                // effect without waiting for the timer.
                if (Host is
                    {
                        State: NodeHost.NodeObjectState.Started
                    })
                {
                    CheckConditions();
                }
            }
        }

        [NodeValue(DisplayName = "Setpoint", Description = "Thermostat's setpoint temperature.", DefaultValue = 21d, Template = "Temperature Setpoint [°C]")]
        public double Setpoint
        {
            get => mSetpoint;
            set
            {
                mSetpoint = value;
                OnPropertyChanged("Setpoint");

                // The clamp and the re-evaluation run only when PropertiesSetterActionEnabled is
                // true; otherwise the raw value is kept as given.
                if (!PropertiesSetterActionEnabled)
                    return;

                // Clamps to the range of the current mode: 35 in heating with HeatingMax 30
                // becomes 30, and a second notification carries the corrected value.
                switch (mMode.Mode)
                {
                    case 0:
                        if (mSetpoint > mHeatingMax)
                        {
                            mSetpoint = mHeatingMax;
                            OnPropertyChanged("Setpoint");
                        }

                        else if (mSetpoint < mHeatingMin)
                        {
                            mSetpoint = mHeatingMin;
                            OnPropertyChanged("Setpoint");
                        }
                        break;
                    case 1:
                        if (mSetpoint > mCoolingMax)
                        {
                            mSetpoint = mCoolingMax;
                            OnPropertyChanged("Setpoint");
                        }

                        else if (mSetpoint < mCoolingMin)
                        {
                            mSetpoint = mCoolingMin;
                            OnPropertyChanged("Setpoint");
                        }
                        break;
                }
                CheckConditions();
            }
        }

        [NodeValue(DisplayName = "Temperature", Description = "Current temperature.", Template = "Temperature [°C]", ReadOnly = true)]
        public double Temperature => mTemperature;

        [NodeValue(DisplayName = "Value", Description = "Current output (i.e. heating actuator) value of type boolean.", Template = "Valve", ReadOnly = true)]
        public bool Value
        {
            get => mValue;
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        [NodeValue(DisplayName = "Continuous Value", Description = "Continous ouput.", Template = "Valve [%]", Unit = "%", ReadOnly = true)]
        public int IntValue
        {
            get => mIntValue;
            set
            {
                mIntValue = value;
                OnPropertyChanged("IntValue");
            }
        }
        #endregion

        /// <summary>
        /// Restores Enabled, Mode and Setpoint straight into the fields, so no clamping or
        /// CheckConditions runs during init; outputs and PID state start from zero, and the timer
        /// is created but not started.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            mEnabled = (bool)Host.GetSavedValue("Enabled", mEnabled);
            mMode = (BOSEnum)Host.GetSavedValue("Mode", mMode);
            mSetpoint = (double)Host.GetSavedValue("Setpoint", mSetpoint);
            Value = false;
            mIntValue = 0;
            mPreviousError = 0;
            mPreviousTime = DateTime.Now;
            mUpdateTimer = new System.Timers.Timer(mTimerDelay) { AutoReset = false };
            mUpdateTimer.Elapsed += UpdateTimerElapsed;
            // Raises the derived flag so the settings filter reflects the current ThermostatType
            // and SystemType.
            Host.ForcePropertyChange(nameof(IsPIDAndManual));
        }

        /// <summary>
        /// Rebuilds the timer when OnStopAsync has disposed it, so a stop followed by a start still
        /// has one.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            if (mUpdateTimer == null)
            {
                mUpdateTimer = new System.Timers.Timer(mTimerDelay) { AutoReset = false };
                mUpdateTimer.Elapsed += UpdateTimerElapsed;
            }

            // Check if valid InputValue is bound
            if (InputValue.ReferencedHost == null)
                return;

            // Bind InputPropertyChange action
            InputValue.PropertyChanged += InputPropertyChanged;

            // Check if InputValue is not null
            if (InputValue.Value != null)
            {
                // A value that cannot be converted leaves the previous temperature, but the
                // notification is still raised and the timer still started.
                if (InputValue.Value.CanConvertToDouble())
                {
                    mTemperature = Convert.ToDouble(InputValue.Value);
                }
                Host.ForcePropertyChange("Temperature");
                // Restarting the PID interval here keeps the first integral step from spanning the
                // time before the start.
                mPreviousTime = DateTime.Now;
                // The timer starts only when the input already holds a value; otherwise the first
                // InputPropertyChanged starts it.
                mUpdateTimer!.Start();
            }
        }

        /// <summary>
        /// SetOutput(false) writes only if the output is currently on or the cyclical delay has
        /// passed since the last write.
        /// </summary>
        protected override void OnAbort()
        {
            base.OnAbort();

            // Set output to false
            SetOutput(false);
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Unbind InputPropertyChange action
            InputValue.PropertyChanged -= InputPropertyChanged;

            if (mUpdateTimer != null)
            {
                mUpdateTimer.Elapsed -= UpdateTimerElapsed;
                mUpdateTimer.Stop();
                mUpdateTimer.Dispose();
                mUpdateTimer = null;
            }
        }

        private void InputPropertyChanged(string deviceName, string propertyName, object? value)
        {
            if (value == null) return;

            mTemperature = Convert.ToDouble(value);
            Host.ForcePropertyChange("Temperature");

            // Check for new conditions
            CheckConditions();

            // Start timer if it is not running yet
            mUpdateTimer?.Start();
        }

        /// <summary>
        /// Restarting only after CheckConditions returns spaces the evaluations about one second
        /// apart, measured from the end of the previous one.
        /// </summary>
        private void UpdateTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            // Check for new conditions
            CheckConditions();

            // Restart timer
            mUpdateTimer?.Start();
        }

        /// <summary>
        /// Runs on every input change, every timer tick and from the value setters; it does nothing
        /// while disabled, and otherwise follows either the hysteresis path or the PID path.
        /// </summary>
        private void CheckConditions()
        {
            // If thermostat disabled in advance quit with no action
            if (!Enabled)
                return;

            if (mThermostatType == ThermostatTypeEnum.Switching)
            {
                // Example with Setpoint 21 and Hysteresis 0.5: heating turns off at 21.5 or above
                // and on at 20.5 or below, and the output keeps its state in between; cooling does
                // the opposite. Math.Abs makes a negative hysteresis act like a positive one.
                if (mTemperature >= (Setpoint + Math.Abs(Hysteresis)))
                {
                    switch (mMode.Mode)
                    {
                        case 0:
                            SetOutput(false);
                            break;
                        case 1:
                            SetOutput(true);
                            break;
                    }
                }

                // With zero hysteresis and the temperature exactly at the setpoint, both blocks
                // run and this second one decides the result.
                if (mTemperature <= (Setpoint - Math.Abs(Hysteresis)))
                {
                    switch (mMode.Mode)
                    {
                        case 0:
                            SetOutput(true);
                            break;
                        case 1:
                            SetOutput(false);
                            break;
                    }
                }
            }

            else
            {
                // Check if values for cooling
                var mCoolingKp = mKp;
                var mCoolingKi = mKi;
                var mCoolingKd = mKd;

                // Cooling negates every gain: error = setpoint - temperature is negative when the
                // room is too warm, so the negated gains give a positive output.
                if (mMode.Mode == 1)
                {
                    mCoolingKp = -mKp;
                    mCoolingKi = -mKi;
                    mCoolingKd = -mKd;
                }

                var now = DateTime.Now;

                // Change times before
                if (mPreviousTime > now)
                    mPreviousTime = now;

                // If the clock moves backwards, both timestamps are pulled to now so that neither
                // interval is negative.
                if (mPreviousPwmTime > now)
                    mPreviousPwmTime = now;

                var timeChange = (now - mPreviousTime).TotalSeconds;
                var pwmTimeChange = (now - mPreviousPwmTime).TotalSeconds;

                // Starts a new PWM cycle once mCycleTime seconds have passed; pwmTimeChange then
                // counts the seconds into the current cycle.
                if (pwmTimeChange >= mCycleTime)
                {
                    mPreviousPwmTime = now;
                    pwmTimeChange = 0;
                }

                var error = mSetpoint - mTemperature;
                var pOut = mCoolingKp * error;

                // The integral is cleared when the error changes sign or either error is zero, so
                // action built up on the other side of the setpoint does not carry over; the first
                // pass after init also clears it because mPreviousError is 0.
                if (mPreviousError * error <= 0)
                    mITerm = 0;

                // Example: 1 °C of error over a 1 s tick with mKi = 1/7200 adds about 0.00014; the
                // sum is then clamped to the output range.
                mITerm += mCoolingKi * error * timeChange;

                if (mITerm > mOutMax)
                    mITerm = mOutMax;
                else if (mITerm < mOutMin)
                    mITerm = mOutMin;

                var dOut = 0.0;

                // The derivative is skipped when no time has passed, which avoids dividing by
                // zero.
                if (timeChange > 0)
                    dOut = mCoolingKd * (error - mPreviousError) / timeChange;

                var output = pOut + mITerm + dOut;


                // Rounds up to the next multiple of mOutputChangeThreshold. With threshold 1, an
                // output of 37.4 gives 1 - 0.4 + 37.4 = 38, and an exact 37 also gives 38; with
                // threshold 5, 37.4 gives 5 - 2.4 + 37.4 = 40.
                int tempOutput = (int) (mOutputChangeThreshold - (output % mOutputChangeThreshold) + output);

                // Snaps to the limits: with max 100 and threshold 1, anything above 99 becomes
                // 100. The low check uses the unrounded output, so outputs of 0.6 (rounded to 1)
                // or -5.3 (rounded to -4) both become the minimum 0.
                if (tempOutput > mOutMax - mOutputChangeThreshold)
                    tempOutput = mOutMax;
                else if (output < mOutMin + mOutputChangeThreshold)
                    tempOutput = mOutMin;

                SetContinuousOutput(tempOutput);

                // On-time per cycle in seconds: tempOutput 40 of MaxOutput 100 with a 600 s cycle
                // gives 240 s on, then 360 s off.
                var setDelay = mCycleTime * ((double)tempOutput / mOutMax);

                // The boolean output goes through SetPwmOutput, which writes only on a change, so
                // the PWM pulse is not resent cyclically.
                SetPwmOutput(pwmTimeChange < setDelay);

                // Saved after the outputs so the next integral and derivative step measures from
                // this pass.
                mPreviousTime = DateTime.Now;
                mPreviousError = error;


            }
        }

        /// <summary>
        /// Writes the boolean output when it changes or when OutputCyclicalDelay seconds have
        /// passed since the last write, which refreshes linked actuators periodically. The
        /// continuous output mirrors it as MaxOutput for on and MinOutput for off. Example: with
        /// the 300 s default, an unchanged value passed every second is rewritten once every five
        /// minutes.
        /// </summary>
        private void SetOutput(bool value)
        {

            if ((Value != value) || (mLastOutputChangeTime.AddSeconds(OutputCyclicalDelay) < DateTime.Now))
            {
                mLastOutputChangeTime = DateTime.Now;
                Value = value;
                OutputValue.Value = value;
                Host.ForcePropertyChange("Value");

                mIntValue = Value ? MaxOutput : MinOutput;
                ContinuousOutputValue.Value = mIntValue;
                Host.ForcePropertyChange("IntValue");
            }
        }

        /// <summary>
        /// Applies the same change-or-resend rule to the percentage alone; the PID path calls it
        /// every tick, which provides the periodic resend.
        /// </summary>
        private void SetContinuousOutput(int value)
        {

            if ((mIntValue != value) || (mLastOutputChangeTime.AddSeconds(OutputCyclicalDelay) < DateTime.Now))
            {
                mLastOutputChangeTime = DateTime.Now;
                mIntValue = value;
                ContinuousOutputValue.Value = mIntValue;
                Host.ForcePropertyChange("IntValue");
            }
        }

        /// <summary>
        /// Writes only on a real change, yet it updates the shared timestamp, which restarts the
        /// resend interval of SetContinuousOutput.
        /// </summary>
        private void SetPwmOutput(bool value)
        {
            if (Value != value)
            {
                Value = value;
                mLastOutputChangeTime = DateTime.Now;
                OutputValue.Value = value;
                Host.ForcePropertyChange("Value");
            }
        }

        #region IConvertValue
        /// <summary>
        /// Replaces int mode value with BOSEnum value for backwards compatability.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public List<NodeValueData> ConvertValues(List<NodeValueData> input)
        {
            foreach (var item in input)
            {
                // Only entries named Mode holding a boxed int are replaced; other entries and Mode
                // values already in another form pass through unchanged, and the same list
                // instance is returned.
                if (item.Name == "Mode" && item.Value is int intValue)
                {
                    BOSEnum newEnum = new BOSEnum() { Mode = intValue };
                    newEnum.CreateFromList(new List<string> { "Heating", "Cooling" });
                    item.Value = newEnum;
                }
            }
            return input;
        }
        #endregion
    }
}
