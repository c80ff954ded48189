/*
 * Maps Google's Toggles trait onto a single boolean value reference and uses the referenced host's
 * name as the toggle's name. That name is read from the host each time it is needed: for the
 * availableToggles attribute, for the currentToggleSettings state, and as the key looked up in
 * SetToggles. The trait is set as soon as the boolean reference is filled, and change handlers are
 * attached on start and removed on stop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using BOSCommon.Object.Attributes;
using SollaRex.Common.Enums;
using SollaRex.Common.Data;
using SollaRex.Common.References;
using SollaRex.Common.Attributes;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class TogglesTrait : TraitBase
    {
        private GoogleValueBoolean _ToggleReference;
        private LanguageEnum _Language;

        public TogglesTrait() : base()
        {
            this.ToggleReference = new GoogleValueBoolean();
            // English is the default, and the chosen language is passed to AvailableToggle when
            // attributes are built.
            this.Language = LanguageEnum.English;
        }

        public TogglesTrait(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Toggle", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean ToggleReference { get => this._ToggleReference; set { this._ToggleReference = value; OnPropertyChanged("ToggleReference"); } }

        [SettingInfo(DisplayName = "Language", Description = "Language in which toggle name is.")]
        public LanguageEnum Language { get => this._Language; set { this._Language = value; OnPropertyChanged("Language"); } }

        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Routes change events of the toggle value to this trait's handler. OnStopAsync
            // removes the same handler, so start and stop run in pairs.
            this.ToggleReference.PropertyChanged += PropertyChanged;
        }

        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            this.ToggleReference.PropertyChanged -= PropertyChanged;
        }


        public override void GetAttributes(GoogleDevice device)
        {
            if (!this.IsSet())
                return;
            device.Traits.Add("action.devices.traits.Toggles");
            // Produces one availableToggles entry whose name and only synonym are both the host
            // name.
            var availableToggle = new AvailableToggle(this.ToggleReference.ReferencedHost.Name, this.Language);
            device.Attributes.Add("availableToggles", JToken.FromObject(new List<AvailableToggle>() { availableToggle }));
        }

        public override void GetStates(JObject jStates)
        {
            if (!this.IsSet())
                return;

            var toggleStates = new Dictionary<string, bool>();
            // Reports a one-entry map from host name to the bool. For example, a host named
            // Sterilization holding true gives currentToggleSettings {"Sterilization": true}.
            toggleStates.Add(this.ToggleReference.ReferencedHost.Name, (bool)this.ToggleReference.GetValue());
            this.AddState(jStates, "currentToggleSettings", JToken.FromObject(toggleStates));
        }

        public override bool IsSet()
        {
            if (this.ToggleReference.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.SetToggles")
            {
                // The request may carry several toggles, but only the entry whose key exactly
                // equals the host name, case included, is applied; other keys are ignored. A
                // request without that key returns ERROR and leaves the value unchanged.
                var updateSettings = command.Params["updateToggleSettings"].ToObject<Dictionary<string, bool>>();
                if (updateSettings.ContainsKey(this.ToggleReference.ReferencedHost.Name))
                {
                    this.ToggleReference.SetReferenceValue(updateSettings[this.ToggleReference.ReferencedHost.Name]);
                }
                else
                {
                    return ExecuteStateEnum.ERROR;
                }
            }

            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.SetToggles"
        };
    }
}
