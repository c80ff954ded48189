/*
 * Maps Google's Timer trait onto one integer value reference for the remaining seconds and four
 * function references for start, pause, resume and cancel. GetAttributes and GetStates write
 * nothing until IsSet sees all five references filled. Once set, the trait advertises
 * maxTimerLimitSec and reports timerRemainingSec from the integer value. FulfillCommand writes
 * remaining time to the value reference and runs the matching function on a new thread.
 * OnStartAsync subscribes to the value's change events and OnStopAsync removes that subscription,
 * so the two run in pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using SollaRex.Common.Enums;
using SollaRex.Common.Data;
using SollaRex.Common.References;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class TimerTrait : TraitBase
    {
        /// <summary>
        /// Holds the remaining seconds. Its GetValue gives 0 while nothing is stored, so state
        /// reports and TimerAdjust then start from 0.
        /// </summary>
        private GoogleValueInteger _TimerValueReference;
        private int _MaxTimerLimitSec;
        private FunctionReference _StartTimerFunctionReference;
        private FunctionReference _PauseTimerFunctionReference;
        private FunctionReference _ResumeTimerFunctionReference;
        private FunctionReference _CancelTimerFunctionReference;

        public TimerTrait() : base()
        {
            this.TimerValueReference = new GoogleValueInteger();
            // Default limit of 7200 seconds, which GetAttributes sends unchanged as
            // maxTimerLimitSec.
            this.MaxTimerLimitSec = 7200;
            this.StartTimerFunctionReference = new FunctionReference();
            this.PauseTimerFunctionReference = new FunctionReference();
            this.ResumeTimerFunctionReference = new FunctionReference();
            this.CancelTimerFunctionReference = new FunctionReference();
        }

        public TimerTrait(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Timer Value in Seconds", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public GoogleValueInteger TimerValueReference { get => this._TimerValueReference; set { this._TimerValueReference = value; OnPropertyChanged("TimerValueReference"); } }

        [SettingInfo(DisplayName = "Max Timer Limit in Seconds", Description = "Indicates the longest timer setting in seconds available on the device.")]
        public int MaxTimerLimitSec { get => this._MaxTimerLimitSec; set { this._MaxTimerLimitSec = value; OnPropertyChanged("MaxTimerLimitSec"); } }

        [SettingInfo(DisplayName = "Start Timer", Category = "Functions")]
        public FunctionReference StartTimerFunctionReference { get => this._StartTimerFunctionReference; set { this._StartTimerFunctionReference = value; OnPropertyChanged("StartTimerFunctionReference"); } }

        [SettingInfo(DisplayName = "Pause Timer", Category = "Functions")]
        public FunctionReference PauseTimerFunctionReference { get => this._PauseTimerFunctionReference; set { this._PauseTimerFunctionReference = value; OnPropertyChanged("PauseTimerFunctionReference"); } }

        [SettingInfo(DisplayName = "Resume Timer", Category = "Functions")]
        public FunctionReference ResumeTimerFunctionReference { get => this._ResumeTimerFunctionReference; set { this._ResumeTimerFunctionReference = value; OnPropertyChanged("ResumeTimerFunctionReference"); } }

        [SettingInfo(DisplayName = "Cancel Timer", Category = "Functions")]
        public FunctionReference CancelTimerFunctionReference { get => this._CancelTimerFunctionReference; set { this._CancelTimerFunctionReference = value; OnPropertyChanged("CancelTimerFunctionReference"); } }

        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Routes change events of the referenced value to this trait's PropertyChanged
            // handler. OnStopAsync detaches the same handler, and starting twice without a stop
            // would attach it twice.
            this.TimerValueReference.PropertyChanged += PropertyChanged;
        }

        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            this.TimerValueReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.Timer");
            device.Attributes.Add("maxTimerLimitSec", this.MaxTimerLimitSec);
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // The integer reference's GetValue returns a boxed int in both of its branches, so
            // this unboxing cast to int holds.
            this.AddState(jStates, "timerRemainingSec", (int)this.TimerValueReference.GetValue());
        }

        public override bool IsSet()
        {
            // All five references are required. If any one is empty, the trait adds no attributes
            // or states.
            if (this.TimerValueReference.Empty || this.StartTimerFunctionReference.Empty || this.PauseTimerFunctionReference.Empty ||
                this.ResumeTimerFunctionReference.Empty || this.CancelTimerFunctionReference.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.TimerStart")
            {
                // The requested duration is stored in the value reference before the start
                // function is launched on its own thread.
                var time = command.Params["timerTimeSec"].ToObject<int>();
                this.TimerValueReference.SetReferenceValue(time);
                this.StartTimerFunctionReference.ExecuteFunctionNewThread();
            }
            else if (command.Command == "action.devices.commands.TimerAdjust")
            {
                var time = command.Params["timerTimeSec"].ToObject<int>();
                // Adds the signed adjustment to the current value and floors the result at 0;
                // MaxTimerLimitSec sets no upper bound here. For example, 30 remaining with -45
                // gives 0, and 30 with 60 gives 90.
                int currentTime = (int)this.TimerValueReference.GetValue();
                currentTime += time;
                if (currentTime < 0)
                    currentTime = 0;
                this.TimerValueReference.SetReferenceValue(currentTime);
            }
            else if (command.Command == "action.devices.commands.TimerPause")
            {
                this.PauseTimerFunctionReference.ExecuteFunctionNewThread();
                // Pause is the only command that adds a state to the response, timerPaused set to
                // true.
                this.AddState(jStates, "timerPaused", true);
            }
            else if (command.Command == "action.devices.commands.TimerResume")
            {
                this.ResumeTimerFunctionReference.ExecuteFunctionNewThread();
            }
            else if (command.Command == "action.devices.commands.TimerCancel")
            {
                // Cancel sets the remaining time to 0 before running the cancel function.
                this.TimerValueReference.SetReferenceValue(0);
                this.CancelTimerFunctionReference.ExecuteFunctionNewThread();
            }

            // Commands outside these five branches also return SUCCESS without any action.
            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// Each get builds a new list of the five command names handled in FulfillCommand.
        /// </summary>
        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.TimerStart",
            "action.devices.commands.TimerAdjust",
            "action.devices.commands.TimerPause",
            "action.devices.commands.TimerResume",
            "action.devices.commands.TimerCancel"
        };
    }
}
