/*
 * Turns a numeric input into a delayed boolean output by comparing it against either one threshold
 * with a hysteresis band or a pair of low and high limits. Each new input value is converted to
 * double and stored, then CheckConditions decides whether the output should go true, go false or
 * stay as it is. An optional one-shot timer per direction holds back the switch until the input
 * has stayed past the limit for the configured number of seconds. OnInit must run before
 * OnStartAsync, because OnInit creates the timers and restores the saved setpoints, and
 * OnStopAsync unsubscribes and disposes both timers.
 */
using BOSCommon.References;
using System;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Helpers;

namespace RenriLia.Tasks
{
    /// <summary>
    /// Node whose Value follows InputValue against its setpoints. The timers can call SetOutput
    /// from another thread while input changes are still being checked.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Analog Threshold", Icon = "AnalogThreshold.svg",
		Info = "Converts double values (i.e. sensor readings) into boolean values with threshold and delay.",
		Parents="DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", 
		Catergory="Tasks")]
    public class AnalogThreshold : NodeBase
    {
        #region Member Variables

        /// <summary>
        /// Source reference whose Value supplies the reading. OnStartAsync subscribes to its change
        /// notification and OnStopAsync unsubscribes.
        /// </summary>
        private ValueReference mInputValue;
        /// <summary>
        /// Holds the output after inversion, so with InvertOutput set it holds the opposite of the
        /// raw comparison result.
        /// </summary>
        private bool mValue;
        /// <summary>
        /// Latest input converted to double. Every branch of CheckConditions compares this value,
        /// and only OnStartAsync and InputPropertyChanged update it.
        /// </summary>
        private double mInputThresholdValue;
        private double mThresholdValue;
        private AnalogThresholdMode mMode;
        private double mLowerLimit;
        private double mHigherLimit;
        /// <summary>
        /// Delays are in whole seconds. A value of zero or less means OnInit creates no timer, so
        /// the output switches in the same call.
        /// </summary>
        private int mFalseDelay;
        private int mTrueDelay;
        private bool mInvertOutput;
        private double mHysteresis;

        /// <summary>
        /// Stay null unless the matching delay is greater than zero when OnInit runs. Every use
        /// goes through a null check or the ?. operator, so a missing timer means "switch at once".
        /// </summary>
        private System.Timers.Timer mTrueTimer = null;
        private System.Timers.Timer mFalseTimer = null;

        #endregion Member Variables

        #region Initialization

        public AnalogThreshold() : base() { }

        public AnalogThreshold(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Creates an empty reference so OnStartAsync can subscribe to it even when no source
            // has been linked.
            InputValue = new BOSCommon.References.ValueReference();
        }

        /// <summary>
        /// Input value of type double.
        /// </summary>
        [NodeSetting(DisplayName = "Input Value", Category = "\tGeneral", Description ="Input value of type double.", Editor = "Tasks.TypeEditors.PropertySelectorTypeEditor",
            ObjectReferenceTypeFilter="System.Double, System.Private.CoreLib;System.Int32, System.Private.CoreLib;System.UInt32, System.Private.CoreLib;System.Int64, System.Private.CoreLib;System.UInt64, System.Private.CoreLib;System.Single, System.Private.CoreLib;System.Byte, System.Private.CoreLib;System.SByte, System.Private.CoreLib;System.Int16, System.Private.CoreLib;System.UInt16, System.Private.CoreLib", ObjectListShowFilter = ShowFilter.Values)]
        public ValueReference InputValue
        {
            get { return mInputValue; }
            set
            {
                mInputValue = value;
                OnPropertyChanged("InputValue");
            }
        }

        /// <summary>
        /// Select single threshold or high/low limit mode.
        /// </summary>
        [NodeSetting(DisplayName = "Mode", Category = "\tGeneral", Description ="Select single threshold or high/low limit mode.")]
        public AnalogThresholdMode Mode
        {
            get { return mMode; }
            set
            {
                mMode = value;
                OnPropertyChanged("Mode");
            }
        }

        /// <summary>
        /// 'InputValue below low limit' time delay (in seconds) before setting output value to False.
        /// </summary>
        [NodeSetting(DisplayName = "False Delay", Category = "\tGeneral", Description = "'InputValue below low limit' time delay (in seconds) before setting output value to False.")]
        public int FalseDelay
        {
            get { return mFalseDelay; }
            set
            {
                mFalseDelay = value;
                OnPropertyChanged("FalseDelay");
            }
        }

        /// <summary>
        /// 'InputValue above high limit' time delay (in seconds) before setting output value to True.
        /// </summary>
        [NodeSetting(DisplayName = "True Delay", Category = "\tGeneral", Description = "'InputValue above high limit' time delay (in seconds) before setting output value to True.")]
        public int TrueDelay
        {
            get { return mTrueDelay; }
            set
            {
                mTrueDelay = value;
                OnPropertyChanged("TrueDelay");
            }
        }

        /// <summary>
        /// Invert output value.
        /// </summary>
        [NodeSetting(DisplayName = "Invert Output", Category = "\tGeneral", Description = "Invert output value.")]
        public bool InvertOutput
        {
            get { return mInvertOutput; }
            set
            {
                mInvertOutput = value;
                OnPropertyChanged("InvertOutput");
            }
        }

        /// <summary>
        /// Threshold value.
        /// </summary>
        [NodeValue(DisplayName = "Threshold Value", Description = "Threshold value.", Template = "Setpoint")]
        public double ThresholdValue
        {
            get { return mThresholdValue; }
            set
            {
                mThresholdValue = value;

                OnPropertyChanged("ThresholdValue");

                // While setter actions are disabled the value is only stored. When they are
                // enabled, the output is re-evaluated against the current input at once.
                if (!PropertiesSetterActionEnabled)
                    return;

                mThresholdValue = value;
                OnPropertyChanged("ThresholdValue");

                CheckConditions();
            }
        }

        /// <summary>
        /// Single threshold hysteresis +-.
        /// </summary>
        [NodeSetting(DisplayName = "Hysteresis", Category = "SingleThreshold", Description = "Single threshold hysteresis +-.", FilterPropertyName = "Mode", FilterPropertyValue = AnalogThresholdMode.SingleThreshold)]
        public double Hysteresis
        {
            get { return mHysteresis; }
            set
            {
                mHysteresis = value;
                OnPropertyChanged("Hysteresis");
            }
        }

        /// <summary>
        /// Higher limit value.
        /// </summary>
        [NodeValue(DisplayName = "Higher Limit", Description = "Higher limit value.", Template = "Setpoint")]
        public double HigherLimit
        {
            get { return mHigherLimit; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mHigherLimit = value;
                    OnPropertyChanged("HigherLimit");
                    return;
                }

                // Keeps HigherLimit at or above LowerLimit. For example, with LowerLimit 10,
                // setting HigherLimit to 5 stores 10. The raw path above skips this clamp.
                if (value < mLowerLimit)
                    value = mLowerLimit;

                mHigherLimit = value;
                OnPropertyChanged("HigherLimit");

                CheckConditions();
            }
        }

        /// <summary>
        /// Lower limit value.
        /// </summary>
        [NodeValue(DisplayName = "Lower Limit", Description = "Lower limit value.", Template = "Setpoint")]
        public double LowerLimit
        {
            get { return mLowerLimit; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mLowerLimit = value;
                    OnPropertyChanged("LowerLimit");
                    return;
                }

                // Mirror of the HigherLimit clamp. With HigherLimit 80, setting LowerLimit to 90
                // stores 80.
                if (value > mHigherLimit)
                    value = mHigherLimit;

                mLowerLimit = value;
                OnPropertyChanged("LowerLimit");

                CheckConditions();
            }
        }

        /// <summary>
        /// Boolean output value (True if Input Value exceeds high limit, False if Input Value exceeds high limit; or reversed if Invert Output = True).
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Boolean output value (True if Input Value exceeds high limit, False if Input Value exceeds high limit; or reversed if Invert Output = True).", Template = "Label", ReadOnly = true)]
        public bool Value
        {
            get 
			{ 
				return mValue; 
			}
			set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                    return;
                }

                // Only a real change is stored and pushed to the host, so timer ticks and repeated
                // checks that give the same result raise no notification.
                if (mValue != value)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                    Host.ForcePropertyChange("Value");
                }
            }
        }

        #endregion Initialization

        protected override void OnInit()
        {
            base.OnInit();

            // The interval is in milliseconds, so a FalseDelay of 3 gives 3000 ms. AutoReset false
            // makes the timer fire once per Start.
            if (this.FalseDelay > 0)
            {
                this.mFalseTimer = new System.Timers.Timer()
                {
                    Interval = 1000 * this.FalseDelay,
                    AutoReset = false,
                };
                this.mFalseTimer.Elapsed += this.mFalseTimer_Elapsed;
            }

            if (this.TrueDelay > 0)
            {
                this.mTrueTimer = new System.Timers.Timer()
                {
                    Interval = 1000 * this.TrueDelay,
                    AutoReset = false,
                };
                this.mTrueTimer.Elapsed += this.mTrueTimer_Elapsed;
            }

            // Values saved by the host replace the configured setpoints. The current field value
            // is passed as the fallback, and the result is cast to double.
            this.mThresholdValue = (double)this.Host.GetSavedValue("ThresholdValue", this.mThresholdValue);
            this.mHigherLimit = (double)this.Host.GetSavedValue("HigherLimit", this.mHigherLimit);
            this.mLowerLimit = (double)this.Host.GetSavedValue("LowerLimit", this.mLowerLimit);
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Subscribes first, then evaluates the current input. This way the output is correct
            // at start without waiting for the first change.
            InputValue.PropertyChanged += InputPropertyChanged;

            if (InputValue.Value != null)
            {
                this.mInputThresholdValue = Convert.ToDouble(InputValue.Value);
                this.CheckConditions();
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Unsubscribes from the input, then detaches, stops and disposes each timer. Each
            // timer is set to null, so ThresholdTriggered falls back to switching at once until
            // OnInit creates timers again.
            this.InputValue.PropertyChanged -= InputPropertyChanged;

            if (this.mFalseTimer != null)
            {
                this.mFalseTimer.Elapsed -= this.mFalseTimer_Elapsed;
                this.mFalseTimer.Stop();
                this.mFalseTimer.Dispose();
                this.mFalseTimer = null;
            }

            if (this.mTrueTimer != null)
            {
                this.mTrueTimer.Elapsed -= this.mTrueTimer_Elapsed;
                this.mTrueTimer.Stop();
                this.mTrueTimer.Dispose();
                this.mTrueTimer = null;
            }
        }

        private void InputPropertyChanged(string deviceName, string propertyName, object value)
        {
            // A null value is ignored. Conversion errors are swallowed, so the last good input and
            // the current output stay in place.
            if (value == null)
                return;

            try
            {
                this.mInputThresholdValue = Convert.ToDouble(value);
                this.CheckConditions();
            }
            catch (Exception)
            {
            }
        }

        private void CheckConditions()
        {
            // SingleThreshold uses a band of ThresholdValue ± Hysteresis. With a threshold of 50
            // and hysteresis of 2, an input of 52 or more goes true, below 48 goes false, and
            // anything from 48 up to just under 52 leaves the output unchanged.
            switch (this.Mode)
            {
                case AnalogThresholdMode.SingleThreshold:
                    if (this.mInputThresholdValue >= this.ThresholdValue + this.Hysteresis)
                    {
                        this.ThresholdTriggered(true);
                    }
                    else if (this.mInputThresholdValue < this.ThresholdValue - this.Hysteresis)
                    {
                        this.ThresholdTriggered(false);
                    }
                    else
                    {
                        // Inside the band, any pending delay is cancelled. The input must
                        // therefore stay beyond a limit for the full delay before the output
                        // switches.
                        this.ResetTimerTimers();
                    }
                    break;

                // Any mode other than SingleThreshold uses the separate limits. An input at or
                // above HigherLimit goes true, below LowerLimit goes false, and between them the
                // output holds.
                default:
                    if (this.mInputThresholdValue >= this.HigherLimit)
                    {
                        this.ThresholdTriggered(true);
                    }
                    else if (this.mInputThresholdValue < this.LowerLimit)
                    {
                        this.ThresholdTriggered(false);
                    }
                    else
                    {
                        this.ResetTimerTimers();
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels both pending switches without changing Value.
        /// </summary>
        private void ResetTimerTimers()
        {
            this.mFalseTimer?.Stop();
            this.mTrueTimer?.Stop();
        }

        private void ThresholdTriggered(bool value)
        {
            if (value)
            {
                // Stops the opposite timer first, so at most one direction is ever pending.
                this.mFalseTimer?.Stop();

                if (this.mTrueTimer != null)
                {
                    // With a delay configured, the output changes only later, from
                    // mTrueTimer_Elapsed.
                    this.mTrueTimer.Start();
                    return;
                }

                this.SetOutput(true);
            }
            else
            {
                // Same pattern for the false direction. A pending true switch is cancelled, then
                // either the false timer starts or the output changes now.
                this.mTrueTimer?.Stop();

                if (this.mFalseTimer != null)
                {
                    this.mFalseTimer.Start();
                    return;
                }
                
                this.SetOutput(false);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, because no synchronizing object is set on the timer.
        /// </summary>
        private void mFalseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.SetOutput(false);
        }

        private void mTrueTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.SetOutput(true);
        }

        /// <summary>
        /// Inversion is applied here, at the single point where both immediate and delayed switches
        /// meet. With InvertOutput on, an input above the high limit makes Value false.
        /// </summary>
        private void SetOutput(bool value)
        {
            if (this.InvertOutput)
            {
                this.Value = !value;
                return;
            }

            this.Value = value;
        }
    }
}
