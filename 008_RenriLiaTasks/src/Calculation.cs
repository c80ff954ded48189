/*
 * Builds one number from the configured MathOperation list with MathOperation.CalculateList, then
 * passes it through a function object chosen from Calculus (Constant, Integral or Derivative) to
 * set Value. OnCreate sets the default settings. OnInit creates the timer and the function object,
 * restores the saved Value and seeds the function with it. OnStartAsync calculates once, hooks
 * every operation's triggers so that property changes recalculate, and for Integral or Derivate
 * starts a one-shot timer that rearms itself after each timed calculation. OnStopAsync unhooks the
 * triggers and disposes the timer, and mCalculating keeps trigger, timer and manual calls from
 * running Calculate at the same time.
 */
using BOSCommon.Node.Common;
using BOSCommon.References.Common;
using BOSCommon.Node.Attributes;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using RenriLia.Tasks.MathCommands;
using System.Timers;

namespace RenriLia.Tasks
{
    /// <summary>
    /// Mathematical operations.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Calculation", Icon = "Calculation.svg",  Info = "Preforms mathematical operations.",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Tasks")]
    public class Calculation : NodeBase
    {
        private double mValue;
        private IMathFunction mCalculus;
        private System.Timers.Timer mUpdateTimer;
        /// <summary>
        /// Set while Calculate runs, so a call that arrives from a trigger, the timer or the node
        /// function during a calculation returns at once without computing.
        /// </summary>
        private volatile bool mCalculating;        

        /// <summary>
        /// Static, so it is shared by every Calculation; it is read in OnInit, so a change reaches
        /// only tasks initialized afterwards. 60000 ms gives one timed recalculation per minute.
        /// </summary>
        public static int TimerDelay = 60000;

        /// <summary>
        /// Basic constructor creates input and output.
        /// </summary>
        public Calculation()
            : base()
        {
        }
        /// <summary>
        /// Basic constructor for de-serialization.
        /// </summary>
        /// <param name="info">De-serialization properties.</param>
        /// <param name="ctxt">De-serialization context.</param>
        public Calculation(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }
        /// <summary>
        /// Called after the task is created. Do not call base function if you override it.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Enabled = true;
            Calculus = CalclusType.Constant;
            Operations = new List<MathOperation>();
            ConstantFactor = 1.0;
        }

        [NodeSetting(DisplayName = "Enabled", Description = "Enables/disables automatic operation of the task.")]
        public bool Enabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [NodeSetting(DisplayName = "Calculus", Description = "Calculus operations on the polynomial.")]
        public CalclusType Calculus
        {
            get { return Get<CalclusType>(); }
            set { Set(value); }
        }
        [NodeSetting(DisplayName = "Constant Factor", Description = "General constant factor.")]
        public double ConstantFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        [NodeSetting(DisplayName = "Operations", Description = "Polynom operations.", ConfigControl = "Tasks.Config.MathCommandEditors.MathOperationsListEditor")]
        public List<MathOperation> Operations
        {
            get { return Get<List<MathOperation>>(); }
            set { Set(value); }
        }

        [NodeValue(DisplayName = "Value", Description = "Output value, scaled according to parameters.", Template = "Label", ReadOnly = true)]
        public double Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                // IntValue is derived from mValue, so it is announced whenever Value changes.
                OnPropertyChanged("IntValue");
                OnPropertyChanged("Value");
            }
        }

        [NodeValue(DisplayName = "Int Value", Description = "Output value converted to integer type.", Template = "Label", ReadOnly = true)]
        public int IntValue
        {
            get { return CovertToInt(); }
        }

        /// <summary>
        /// Called after task's creation and after all connections have been established. Do not call base function if you override it.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // With AutoReset off the timer fires once, and UpdateTimerElapsed restarts it after
            // calculating, so ticks are spaced TimerDelay after each finished calculation.
            mUpdateTimer = new System.Timers.Timer
            {
                AutoReset = false,
                Interval = TimerDelay
            };
            mUpdateTimer.Elapsed += UpdateTimerElapsed;

            // Each CalclusType value gets its own function object. ConstantFactor is copied into
            // it only here, so a later change to the setting takes effect at the next init.
            if (Calculus == CalclusType.Constant)
            {
                mCalculus = new Constant();
            }
            if (Calculus == CalclusType.Integral)
            {
                mCalculus = new Integral();
            }
            if (Calculus == CalclusType.Derivate)
            {
                mCalculus = new Derivative();
            }
            mCalculus.ConstantFactor = ConstantFactor;
            // Restores Value from the host's saved state, passing the current mValue (0 on a new
            // task) as the second argument.
            mValue = Host.GetSavedValue(nameof(Value), mValue);
            if (Operations.Count > 0)
            {
                Operations[0].FirstCommand = true;
            }
            // Seeding the function with the restored Value lets an integral or derivative continue
            // from where it was saved instead of from zero.
            mCalculus.Init(Value);
        }
        /// <summary>
        /// Called after successful initialization of the task.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnStartAsync()
        {
            await base.OnStartAsync();
            // One calculation before the triggers are hooked makes Value current as soon as the
            // task starts.
            Calculate();
            foreach (MathOperation operation in Operations)
            {
                operation.StartTriggers(PropertiesChanged);
            }

            if (Enabled)
            {
                switch (Calculus)
                {
                    case CalclusType.Integral:
                    case CalclusType.Derivate:
                        // Constant needs no periodic update. If Enabled is false here, the timer
                        // is not started for this run.
                        mUpdateTimer.Start();
                        break;
                }
            }
        }
        /// <summary>
        /// Called after stopping the task.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnStopAsync()
        {
            await base.OnStopAsync();
            
            foreach (MathOperation operation in Operations)
            {
                operation.StopTriggers(PropertiesChanged);
            }
            // The timer is set to null after disposal, so a second stop skips this block.
            if (mUpdateTimer != null)
            {
                mUpdateTimer.Elapsed -= UpdateTimerElapsed;
                mUpdateTimer.Stop();
                mUpdateTimer.Dispose();
                mUpdateTimer = null;
            }
        }
        private void PropertiesChanged(string deviceName, string propertyName, object value)
        {
            if (!Enabled) return;
            Calculate();
        }
        private void UpdateTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // When disabled, returning before Start means the timer is not rearmed, and timed
                // updates stop for the rest of this run. Any exception is swallowed, which also
                // skips the rearm.
                if (!Enabled) return;
                Calculate();
                mUpdateTimer.Start();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Triggers the start of calculation.
        /// </summary>
        [NodeFunction(DisplayName = "Calculate", Description="Triggers the start of calculation.")]
        public void Calculate()
        {
            try
            {
                if (mCalculating)
                {
                    return;
                }
                mCalculating = true;
                // The operation list is folded starting from 0, and the result is the input to the
                // calculus function.
                double orginalValue = MathOperation.CalculateList(0, Operations);
                Value = mCalculus.Calculate(orginalValue);
                mCalculating = false;
            }
            catch (Exception)
            {
                // Clearing the flag on failure keeps later calls from being blocked forever.
                mCalculating = false;
                Host.Exception("Error calculating value.");
            }
        }
        /// <summary>
        /// Clears the results of calculation (output <see cref="Value"/> is set to 0).
        /// </summary>
        [NodeFunction(DisplayName = "Reset", Description = "Clears the results of calculation (output Value is set to 0).")]
        public void Reset()
        {
            Value = 0;
            mValue = 0;
            // Init(0) clears the function's accumulated state, so the next Calculate starts again
            // from zero.
            mCalculus.Init(0);
        }

        private int CovertToInt()
        {
            try
            {
                // Convert.ToInt32 rounds a double to the nearest integer, with ties to even, so
                // 2.5 gives 2 and 3.5 gives 4. Values outside the int range, and NaN, throw
                // OverflowException and return 0.
                return Convert.ToInt32(mValue);
            }
            catch (OverflowException)
            {                
                return 0;
            }
        }
    }
}
