/*
 * Maps Google's TransportControl trait onto five optional function references for pause, resume,
 * stop, next and previous. The trait counts as set when at least one reference is filled, and its
 * attributes then list only the filled ones as supported commands. It reports no state.
 * FulfillCommand runs the function that matches a media command on a new thread, and answers ERROR
 * when that command's reference is empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using SollaRex.Common.Enums;
using SollaRex.Common.Data;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class TransportControlTrait : TraitBase
    {
        /// <summary>
        /// Each reference is optional. An empty one drops its command from
        /// transportControlSupportedCommands and makes that command return ERROR.
        /// </summary>
        private FunctionReference _PauseReference;
        private FunctionReference _ResumeReference;
        private FunctionReference _StopReference;
        private FunctionReference _NextReference;
        private FunctionReference _PreviousReference;

        public TransportControlTrait() : base()
        {
            
            this.PauseReference = new FunctionReference();
            this.ResumeReference = new FunctionReference();
            this.StopReference = new FunctionReference();
            this.NextReference = new FunctionReference();
            this.PreviousReference = new FunctionReference();
        }

        public TransportControlTrait(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Pause", Description = "[Optional]")]
        public FunctionReference PauseReference { get => this._PauseReference; set { this._PauseReference = value; OnPropertyChanged("PauseReference"); } }

        [SettingInfo(DisplayName = "Resume", Description = "[Optional]")]
        public FunctionReference ResumeReference { get => this._ResumeReference; set { this._ResumeReference = value; OnPropertyChanged("ResumeReference"); } }

        [SettingInfo(DisplayName = "Stop", Description = "[Optional]")]
        public FunctionReference StopReference { get => this._StopReference; set { this._StopReference = value; OnPropertyChanged("StopReference"); } }

        [SettingInfo(DisplayName = "Next", Description = "[Optional]")]
        public FunctionReference NextReference { get => this._NextReference; set { this._NextReference = value; OnPropertyChanged("NextReference"); } }

        [SettingInfo(DisplayName = "Previous", Description = "[Optional]")]
        public FunctionReference PreviousReference { get => this._PreviousReference; set { this._PreviousReference = value; OnPropertyChanged("PreviousReference"); } }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.TransportControl");
            // Names are added in the fixed order PAUSE, RESUME, STOP, NEXT, PREVIOUS, skipping
            // empty references. For example, with only stop and next filled, the attribute is
            // ["STOP", "NEXT"].
            var supportedCommands = new List<string>();
            if (!this.PauseReference.Empty)
                supportedCommands.Add("PAUSE");
            if (!this.ResumeReference.Empty)
                supportedCommands.Add("RESUME");
            if (!this.StopReference.Empty)
                supportedCommands.Add("STOP");
            if (!this.NextReference.Empty)
                supportedCommands.Add("NEXT");
            if (!this.PreviousReference.Empty)
                supportedCommands.Add("PREVIOUS");
            device.AddAttribute("transportControlSupportedCommands", JToken.FromObject(supportedCommands.ToArray()));
        }

        /// <summary>
        /// Leaves jStates untouched, since this trait holds no value reference and adds no state.
        /// </summary>
        public override void GetStates(JObject jStates)
        {
        }

        public override bool IsSet()
        {
            // Here "set" means any one reference is filled. All five empty keeps the trait out of
            // the attributes.
            if (this.PauseReference.Empty && this.ResumeReference.Empty && this.StopReference.Empty && this.NextReference.Empty && this.PreviousReference.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            // Each branch checks its own reference, because IsSet only proves that one of the five
            // is filled. A stop request with no stop function returns ERROR and runs nothing.
            if (command.Command == "action.devices.commands.mediaStop")
            {
                if (this.StopReference.Empty)
                    return ExecuteStateEnum.ERROR;
                this.StopReference.ExecuteFunctionNewThread();
            }
            else if (command.Command == "action.devices.commands.mediaNext")
            {
                if (this.NextReference.Empty)
                    return ExecuteStateEnum.ERROR;
                this.NextReference.ExecuteFunctionNewThread();
            }
            else if (command.Command == "action.devices.commands.mediaPrevious")
            {
                if (this.PreviousReference.Empty)
                    return ExecuteStateEnum.ERROR;
                this.PreviousReference.ExecuteFunctionNewThread();
            }
            else if (command.Command == "action.devices.commands.mediaPause")
            {
                if (this.PauseReference.Empty)
                    return ExecuteStateEnum.ERROR;
                this.PauseReference.ExecuteFunctionNewThread();
            }
            else if (command.Command == "action.devices.commands.mediaResume")
            {
                if (this.ResumeReference.Empty)
                    return ExecuteStateEnum.ERROR;
                this.ResumeReference.ExecuteFunctionNewThread();
            }

            // Commands not matched above return SUCCESS without running anything.
            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// Lists the five media command names handled above, built anew on each get.
        /// </summary>
        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.mediaStop",
            "action.devices.commands.mediaNext",
            "action.devices.commands.mediaPrevious",
            "action.devices.commands.mediaPause",
            "action.devices.commands.mediaResume"
        };

    }
}
