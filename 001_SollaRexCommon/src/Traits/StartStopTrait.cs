/*
 * Exposes a device's start/stop state, with optional pause, as a smart-home trait backed by two
 * boolean references. The trait counts as set only while StartReference is not Empty; until then
 * GetAttributes and GetStates add nothing. OnStartAsync and OnStopAsync attach and detach
 * PropertyChanged on both references. GetStates reads their current values into the state object,
 * and FulfillCommand writes incoming start and pause commands back through them.
 */
using BOSCommon.Object.Attributes;
using SollaRex.Common.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class StartStopTrait : TraitBase
    {
        public StartStopTrait() : base()
        {
            StartReference = new GoogleValueBoolean();
            Pausable = false;
            PauseReference = new GoogleValueBoolean();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this creates no reference objects, so the
        /// properties hold whatever base(info, contex) leaves in them.
        /// </summary>
        public StartStopTrait(SerializationInfo info, StreamingContext contex)
           : base(info, contex)
        {

        }

        [SettingInfo(
            DisplayName = "Start/Stop",
            Description = "Starting and stopping a device serves a similar function to turning it on and off. Devices that inherit this trait function differently when turned on and when started. Certain washing machines, for instance, are able to be turned on and have their settings modified before actually starting operation.",
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib"
        )]
        public GoogleValueBoolean StartReference
        {
            get => field;
            // Raises OnPropertyChanged on every assignment, including when the same object is
            // assigned again.
            set
            {
                field = value;
                OnPropertyChanged(nameof(StartReference));
            }
        }


        [SettingInfo(
            DisplayName = "Pausable",
            Description = "Boolean indicating whether the device can be paused during operation."
        )]
        public bool Pausable
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(Pausable));
            }
        }


        /// <summary>
        /// The filter only links this setting to Pausable in the settings metadata. GetStates and
        /// FulfillCommand test whether PauseReference is Empty, not Pausable.
        /// </summary>
        [SettingInfo(
            DisplayName = "Pause/Unpause",
            Description = "Unlike devices that simply have an on and off state, some devices that can start and stop are also able to pause while performing an operation. Devices that can pause will cease operation, but upon resume will continue in the same state as when they were paused.",
            FilterPropertyName = nameof(Pausable),
            FilterPropertyValue = true,
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib"
        )]
        public GoogleValueBoolean PauseReference
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(PauseReference));
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // The handler is added after the base start completes, to the objects held now.
            // OnStopAsync removes it from the objects held then, so both hooks act on the same
            // objects only if the references are not reassigned in between.
            StartReference.PropertyChanged += PropertyChanged;
            PauseReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            StartReference.PropertyChanged -= PropertyChanged;
            PauseReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.StartStop");

            // pausable is added whenever the trait is set, including when it is false.
            device.Attributes.Add("pausable", Pausable);
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // isRunning is always reported once the trait is set. The value is unboxed directly,
            // so GetValue must return a boxed bool.
            AddState(jStates, "isRunning", (bool)StartReference.GetValue());

            // isPaused is added only when a pause reference is bound, whatever Pausable says.
            if (!PauseReference.Empty)
                AddState(jStates, "isPaused", (bool)PauseReference.GetValue());
        }

        public override bool IsSet() => !StartReference.Empty;

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.StartStop")
            {
                // A missing start parameter throws here. The result of SetReferenceValue is
                // ignored, so this branch always reports SUCCESS.
                var start = command.Params["start"].ToObject<bool>();

                StartReference.SetReferenceValue(start);
            }
            else if (command.Command == "action.devices.commands.PauseUnpause")
            {
                // The parameter is read before the Empty check, so a missing pause entry throws
                // even when no pause reference is bound.
                var pause = command.Params["pause"].ToObject<bool>();

                if (PauseReference.Empty)
                    return ExecuteStateEnum.ERROR;

                PauseReference.SetReferenceValue(pause);
            }

            // Both handled commands and any unmatched command name end here with SUCCESS.
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => [
            "action.devices.commands.StartStop",
            "action.devices.commands.PauseUnpause"
        ];
    }
}
