/*
 * Builds the FanSpeed smart-home trait from two optional references, a named-speed enum and a
 * percentage; IsSet holds when at least one of them is filled. GetAttributes turns the enum's
 * items into the list of available speeds and adds flags for percentage support, reversibility and
 * command-only use. GetStates reports the current value of each filled reference. FulfillCommand
 * writes a named speed or a percentage back to the matching reference, and runs a configured
 * function for Reverse. OnStartAsync and OnStopAsync attach and detach change forwarding for the
 * two speed references only.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using SollaRex.Common.Attributes;
using BOSCommon.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.ValueTypes;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class FanSpeedTrait : TraitBase
    {
        public FanSpeedTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        /// <summary>
        /// Both speed references start empty, so a new trait is not set. The reverse function also
        /// starts as an empty reference, which Reverse commands answer with an error.
        /// </summary>
        public FanSpeedTrait()
        {
            FanSpeedReference = new GoogleValueBOSEnum();
            FanSpeedPercentageReference = new GoogleValueInteger();
            // Its description text labels the synonym language of every generated fan speed.
            FanSpeedLanguageEnum = LanguageEnum.English;
            Reversible = false;
            CommandOnlyFanSpeed = false;
            ReverseFanReference = new FunctionReference();
        }
        private GoogleValueInteger fanSpeedPercentageReference;
        [SettingInfo(DisplayName = "Fan Speed Percentage", Description = "Set fan speed from 0 to 100. This or 'Fan Speed' (or both) reference must be set.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger FanSpeedPercentageReference
        {
            get => fanSpeedPercentageReference;
            set
            {
                fanSpeedPercentageReference = value;
                OnPropertyChanged();
            }
        }

        private GoogleValueBOSEnum fanSpeedReference;
        [SettingInfo(DisplayName = "Fan Speed", Description = "Set fan speed modes. This or 'Fan Speed Percentage' (or both) reference must be set.",
            ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public GoogleValueBOSEnum FanSpeedReference
        {
            get => fanSpeedReference;
            set
            {
                fanSpeedReference = value;
                OnPropertyChanged();
            }
        }

        private LanguageEnum fanSpeedLanguageEnum;
        [SettingInfo(DisplayName = "Language", Description = "Language in which synonyms are.")]
        public LanguageEnum FanSpeedLanguageEnum
        {
            get => fanSpeedLanguageEnum;
            set
            {
                fanSpeedLanguageEnum = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Copied into the Ordered flag of the availableFanSpeeds attribute. It does not reorder
        /// anything: the speeds keep the order of the enum's items.
        /// </summary>
        private bool fanSpeedsOrdered;
        [SettingInfo(DisplayName = "Ordered", Description = "If set to true, additional grammar for increase or decrease logic will apply, in the order (increasing) of the speeds array.")]
        public bool FanSpeedsOrdered
        {
            get => fanSpeedsOrdered;
            set
            {
                fanSpeedsOrdered = value;
                OnPropertyChanged();
            }
        }

        private bool commandOnlyFanSpeed;
        [SettingInfo(DisplayName = "Command Only Fan Speed", Description = "Indicates if the device supports using one-way (true) or two-way (false) communication.")]
        public bool CommandOnlyFanSpeed
        {
            get => commandOnlyFanSpeed;
            set
            {
                commandOnlyFanSpeed = value;
                OnPropertyChanged();
            }
        }


        private bool reversible;
        [SettingInfo(DisplayName = "Reversible", Category = "Reversible",
            Description = "If set to true, this device supports blowing the fan in both directions and can accept the command to reverse fan direction.")]
        public bool Reversible
        {
            get => reversible;
            set
            {
                reversible = value;
                OnPropertyChanged();
            }
        }

        private FunctionReference reverseFanReference;
        /// <summary>
        /// FilterPropertyName and FilterPropertyValue tie this setting to Reversible being true.
        /// </summary>
        [SettingInfo(DisplayName = "Reverse Fan Reference", Category = "Reversible",
            Description = "Reference to a function which reverses a fan.",
            FilterPropertyName = nameof(Reversible),
            FilterPropertyValue = true)]
        public FunctionReference ReverseFanReference
        {
            get => reverseFanReference;
            set
            {
                reverseFanReference = value;
                OnPropertyChanged();
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // The base start is awaited first, and only the two speed references forward changes,
            // not the reverse function.
            FanSpeedReference.PropertyChanged += PropertyChanged;
            FanSpeedPercentageReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            FanSpeedReference.PropertyChanged -= PropertyChanged;
            FanSpeedPercentageReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.FanSpeed");

            // Available speeds can be listed only when the named-speed enum is configured, so a
            // percentage-only trait sends no availableFanSpeeds.
            if(!FanSpeedReference.Empty)
            {
                BOSEnum readingsEnum = (BOSEnum)FanSpeedReference.Value;

                FanSpeeds fanSpeeds = new()
                {
                    Ordered = FanSpeedsOrdered
                };

                string language = EnumHelper.GetEnumDescription(FanSpeedLanguageEnum);

                // Each enum item yields one speed whose name and single synonym are both the
                // item's text. For example, items Low and High with English selected produce two
                // speeds: Low with synonym Low, and High with synonym High, each tagged with
                // English's description as its language.
                foreach (EnumItem item in readingsEnum.StatusValues)
                {
                    FanSpeed speed = new()
                    {
                        SpeedName = item.Text
                    };

                    FanSpeedValue fsv = new();
                    fsv.SpeedSynonym.Add(item.Text);
                    fsv.Language = language;
                    speed.SpeedValues.Add(fsv);

                    fanSpeeds.Speeds.Add(speed);
                }

                device.Attributes.Add("availableFanSpeeds", JToken.FromObject(fanSpeeds));
            }

            if (!FanSpeedPercentageReference.Empty)
            {
                // Added only when the percentage reference is filled; otherwise the attribute is
                // absent, not false.
                device.Attributes.Add("supportsFanSpeedPercent", true);
            }

            // Both flags are sent for every set trait, including when they are false.
            device.Attributes.Add("reversible", Reversible);
            device.Attributes.Add("commandOnlyFanSpeed", CommandOnlyFanSpeed);
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            if (!FanSpeedReference.Empty)
            {     
                AddState(jStates, "currentFanSpeedSetting", FanSpeedReference.GetValue().ToString());
            }

            if (!FanSpeedPercentageReference.Empty)
            {
                // Each current setting is reported on its own, so a trait with both references
                // filled sends both values.
                AddState(jStates, "currentFanSpeedPercent", (int)FanSpeedPercentageReference.GetValue());
            }
        }

        /// <summary>
        /// Either reference alone is enough. When both are empty, the trait is skipped in both
        /// attributes and states.
        /// </summary>
        public override bool IsSet()
        {
            if (FanSpeedReference.Empty &&
                FanSpeedPercentageReference.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.SetFanSpeed")
            {
                // A named speed takes precedence: when fanSpeed is present, any fanSpeedPercent in
                // the same command is ignored. When neither parameter is present, nothing is
                // written.
                if (command.Params.ContainsKey("fanSpeed"))
                {
                    string speedName = command.Params["fanSpeed"].ToObject<string>();
                    FanSpeedReference.SetReferenceValue(speedName);
                }
                else if (command.Params.ContainsKey("fanSpeedPercent"))
                {
                    int percentage = command.Params["fanSpeedPercent"].ToObject<int>();
                    FanSpeedPercentageReference.SetReferenceValue(percentage);
                }
            }
            else if (command.Command == "action.devices.commands.Reverse")
            {
                // Without a configured function, the Reverse command returns ERROR.
                if(ReverseFanReference.Empty)
                    return ExecuteStateEnum.ERROR;

                // The function is started through ExecuteFunctionNewThread, and the method then
                // returns SUCCESS.
                ReverseFanReference.ExecuteFunctionNewThread();
            }

            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// Both commands are advertised regardless of the Reversible setting.
        /// </summary>
        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.SetFanSpeed",
            "action.devices.commands.Reverse",
        };
    }
}
