/*
 * Exposes a security device to Google Smart Home as the ArmDisarm trait, backed by a boolean
 * reference for the armed flag and an optional BOSEnum reference for arm levels. GetAttributes
 * advertises the trait and, when a level enum is bound, its levels. GetStates reports isArmed and,
 * when levels are bound, the current level and exit allowance. FulfillCommand writes an incoming
 * ArmDisarm command back into both references. Every output and command path depends on IsSet,
 * which only checks that the armed-flag reference is bound.
 */
using System.Runtime.Serialization;
using BOSCommon.Helpers;
using SollaRex.Common.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using SollaRex.Common.States;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BOSCommon.Object.Attributes;

namespace SollaRex.Common.Traits
{
	[Serializable]
    public class ArmDisarmTrait : TraitBase
    {
        public ArmDisarmTrait() : base()
        {
            // Both references start unbound, so IsSet is false until the armed flag is configured;
            // a zero exit allowance keeps exitAllowance out of the reported state.
            ArmDisarmReference = new GoogleValueBoolean();
            CurrentArmLevelReference = new GoogleValueBOSEnum();
            SynonymsLanguageEnum = LanguageEnum.English;
            ArmLevelsOrdered = false;
            ExitAllowance = 0;
        }
		public ArmDisarmTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		private GoogleValueBoolean armDisarmReference;

		[SettingInfo(DisplayName = "Arm/Disarm", Description = "True if device is currently armed.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public GoogleValueBoolean ArmDisarmReference
		{
			get
			{
				return armDisarmReference;
			}
			set
			{
				armDisarmReference = value;
                OnPropertyChanged(nameof(ArmDisarmReference));
			}
		}
		
		private GoogleValueBOSEnum currentArmLevelReference;

        [SettingInfo(DisplayName = "Arm Levels", Category = "Arm Levels", Description = "[Optional] Supported security levels of the device. If not set, the device only supports one level.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public GoogleValueBOSEnum CurrentArmLevelReference
        {
            get
            {
                return currentArmLevelReference;
            }
            set
            {
                currentArmLevelReference = value;
                OnPropertyChanged(nameof(CurrentArmLevelReference));
            }
        }

        private LanguageEnum synonymsLanguageEnum;

        [SettingInfo(DisplayName = "Arm Levels Language", Category = "Arm Levels", Description = "[Optional] Language in which synonyms for arm levels are.")]
        public LanguageEnum SynonymsLanguageEnum
        {
            get
            {
                return synonymsLanguageEnum;
            }
            set
            {
                synonymsLanguageEnum = value;
                OnPropertyChanged(nameof(SynonymsLanguageEnum));
            }
        }

        private bool armLevelsOrdered;

        [SettingInfo(DisplayName = "Ordered", Category = "Arm Levels", Description = "[Optional] If set to true, additional grammar for increase/decrease logic applies, in the order of the levels array. For example: Hey Google, increase my security level by 1.")]
        public bool ArmLevelsOrdered
        {
            get
            {
                return armLevelsOrdered;
            }
            set
            {
                armLevelsOrdered = value;
                OnPropertyChanged(nameof(ArmLevelsOrdered));
            }
        }

        /// <summary>
        /// Seconds before the level takes effect; only values above zero are reported, so zero or a
        /// negative number suppresses the state entry.
        /// </summary>
        private int exitAllowance;

        [SettingInfo(DisplayName = "Exit Allowance", Category = "Arm Levels", Description = "[Optional] Indicates the time, in seconds, the user has to leave before current arm level takes effect.")]
        public int ExitAllowance
        {
            get
            {
                return exitAllowance;
            }
            set
            {
                exitAllowance = value;
                OnPropertyChanged(nameof(ExitAllowance));
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Only the armed-flag reference is subscribed here, so level changes alone are not
            // forwarded through PropertyChanged.
            ArmDisarmReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            // Detaches the same handler attached in OnStartAsync, so a stopped trait no longer
            // reacts to the armed-flag reference.
            ArmDisarmReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            // With no armed-flag reference bound, the trait adds nothing, not even its trait name.
            if (!IsSet()) { return; }

            device.Traits.Add("action.devices.traits.ArmDisarm");

            //availableArmLevels
            if (CurrentArmLevelReference.Value is BOSCommon.ValueTypes.BOSEnum norsavanEnum)
            {
                // Each enum status value becomes one level whose name and sole synonym are its
                // Text; for example, values "Home" and "Away" give two levels, each with a single
                // synonym list holding its own name.
                AvailableLevels availableLevels = new AvailableLevels
                {
                    Ordered = ArmLevelsOrdered
                };
				// All synonyms share the one language code taken from the enum member's
				// description, so mixed-language synonyms cannot be expressed.
				string languageCode = EnumHelper.GetEnumDescription(SynonymsLanguageEnum);
                foreach (var item in norsavanEnum.StatusValues)
                {
                    AvailableLevel level = new AvailableLevel
                    {
                        LevelName = item.Text
                    };
                    AvailableLevelValue values = new AvailableLevelValue
                    {
                        Language = languageCode
                    };
                    values.LevelSynonym.Add(item.Text);
                    level.LevelValues.Add(values);
                    availableLevels.Levels.Add(level);
                }
                device.Attributes.Add("availableArmLevels", JToken.FromObject(availableLevels));
            }
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet()) { return; }

            // The referenced value is unboxed directly to bool.
            AddState(jStates, "isArmed", (bool)this.ArmDisarmReference.GetValue());

            // exitAllowance is nested under the level check, so it is omitted whenever no level
            // reference is bound, even if ExitAllowance is positive.
            if (CurrentArmLevelReference.Empty == false)
            {
                AddState(jStates, "currentArmLevel", this.CurrentArmLevelReference.GetValue().ToString());
                if (ExitAllowance > 0)
                {
                    AddState(jStates, "exitAllowance", ExitAllowance);
                }
            }
        }

        public override bool IsSet()
        {
            if (ArmDisarmReference.Empty)
            {
                return false;
            }
            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.ArmDisarm")
            {
                // "arm" is read without a presence check, while "cancel" is optional and defaults
                // to false.
                bool arm = command.Params["arm"].ToObject<bool>();

                bool cancel = false;
                if (command.Params.ContainsKey("cancel"))
                {
                    cancel = command.Params["cancel"].ToObject<bool>();
                }

                // A cancel overrides the requested arm value: arm=true with cancel=true ends up
                // writing false.
                if (cancel)
                {
                    arm = false;
                }

                // set value in Google interface
                this.ArmDisarmReference.SetReferenceValue(arm);
                // The level is applied after the armed flag and is passed to the enum reference as
                // its name string.
                if (command.Params.ContainsKey("armLevel"))
                {
                    string armLevel = command.Params["armLevel"].ToObject<string>();
                    this.CurrentArmLevelReference.SetReferenceValue(armLevel);
                }
            }
            // Any command yields SUCCESS; the results of the SetReferenceValue calls are not
            // inspected.
            return ExecuteStateEnum.SUCCESS;
        }
        
        /// <summary>
        /// A new list is built on each access; it holds the one command name FulfillCommand acts
        /// on.
        /// </summary>
        protected override List<string> SupportedCommands => new List<string>(1)
        {
            "action.devices.commands.ArmDisarm"
        };
    }
}
