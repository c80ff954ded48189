/*
 * Exposes a device's light effects to Google smart-home requests. Attributes list the linked
 * enum's texts that pass a one-entry whitelist, states report the linked enum's current value, and
 * commands either write "colorLoop" to that enum or run the stop-effect function. Attributes and
 * states are produced only when both references are set. Starting the trait subscribes to the
 * effects reference's change notifications and stopping it unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class LightEffectsTrait : TraitBase
    {

        private const string ColorLoop = "colorLoop";
        /// <summary>
        /// Whitelist for supportedEffects; enum texts not listed here are never reported as
        /// supported.
        /// </summary>
        private readonly List<string> mValidEffects = new List<string> { ColorLoop };

        public LightEffectsTrait()
        {
            // Both references start empty, so IsSet returns false until both are configured.
            EffectsReference = new GoogleValueBOSEnum();
            StopEffectFunctionReference = new FunctionReference();
        }

        public LightEffectsTrait(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Effects", Description = "List of effects that device supports.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public GoogleValueBOSEnum EffectsReference { get; set; }

        [SettingInfo(DisplayName = "Stop Effect")]
        public FunctionReference StopEffectFunctionReference { get; set; }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // OnStopAsync removes this subscription, so start and stop must be paired or the
            // handler is attached more than once.
            EffectsReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            EffectsReference.PropertyChanged -= PropertyChanged;
        }
        /// <summary>
        /// Get attributes
        /// </summary>
        /// <param name="device"></param>
        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
            {
                return;
            }

            device.Traits.Add("action.devices.traits.LightEffects");

            // The cast assumes the linked value is a BOSEnum, which the settings filter on
            // EffectsReference restricts it to; any other value type throws here.
            var values = (BOSEnum) EffectsReference.Value;
            var validEffects = new List<string>();
            // Example: status texts "off", "colorLoop", "sleep" yield ["colorLoop"]. If no text
            // matches, an empty list is still added, and a repeated "colorLoop" text is added
            // twice.
            foreach (var v  in values.StatusValues)
            {
                if (mValidEffects.Contains(v.Text))
                {
                    validEffects.Add(v.Text);
                }
            }

            device.Attributes.Add("supportedEffects", JToken.FromObject(validEffects));
        }

        /// <summary>
        /// Get states
        /// </summary>
        /// <param name="jStates"></param>
        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
            {
                return;
            }

            // The reported state is whatever the current value's ToString gives.
            var effects = EffectsReference.GetValue();

            AddState(jStates, "activeLightEffect", effects.ToString());
        }

        /// <summary>
        /// Returns true if set, else false.
        /// </summary>
        /// <returns>True if both the effects and the stop effect references are set.
        /// </returns>
        public override bool IsSet()
        {
            if (EffectsReference.Empty || StopEffectFunctionReference.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fulfills command to execute for output
        /// </summary>
        /// <param name="command"></param>
        /// <param name="jStates"></param>
        /// <returns></returns>
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.ColorLoop")
            {
                // Writes the whitelisted effect text into the linked enum rather than calling a
                // function.
                EffectsReference.SetReferenceValue(ColorLoop);
            }
            else if (command.Command == "action.devices.commands.StopEffect")
            {
                // Runs the stop function on a new thread and does not wait for it before returning
                // SUCCESS.
                StopEffectFunctionReference.ExecuteFunctionNewThread();
            }

            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// Returns supported commands by this trait
        /// </summary>
        protected override List<string> SupportedCommands
        {
            get
            {
                // A new list is built on every read.
                return new List<string> { "action.devices.commands.ColorLoop", "action.devices.commands.StopEffect" };
            }
        }
    }
}
