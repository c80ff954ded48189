/*
 * Exposes a cooking appliance to Google Smart Home as the Cook trait, with a BOSEnum reference
 * listing the cooking modes and holding the current one, plus an optional boolean start/stop
 * reference. Only the modes reference decides whether the trait is set, and only it is subscribed
 * for change forwarding. GetAttributes advertises the enum's texts as supported modes, GetStates
 * reports the current mode, and a Cook command applies start/stop and mode.
 */
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.ValueTypes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
	[Serializable]
    public class CookTrait : TraitBase
    {
        public CookTrait() : base()
        {
            // Both references start unbound; the start/stop reference can stay unbound without
            // disabling the trait.
            CookingModesReference = new GoogleValueBOSEnum();
            StartStopReference = new GoogleValueBoolean();
        }

        public CookTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		private GoogleValueBOSEnum cookingModesReference;

		[SettingInfo(DisplayName = "Cooking Modes", Description = "Cooking modes supported by this device. Supported values: UNKNOWN_COOKING_MODE, BAKE, BEAT, BLEND, BOIL, BREW, BROIL, CONVECTION_BAKE, COOK, DEFROST, DEHYDRATE, FERMENT, FRY, GRILL, KNEAD, MICROWAVE, MIX, PRESSURE_COOK, PUREE, ROAST, SAUTE, SLOW_COOK, SOUS_VIDE, STEAM, STEW, STIR, WARM, WHIP", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
		public GoogleValueBOSEnum CookingModesReference
		{
			get
			{
				return cookingModesReference;
			}
			set
			{
				cookingModesReference = value;
                OnPropertyChanged(nameof(CookingModesReference));
			}
		}

		private GoogleValueBoolean startStopReference;

		[SettingInfo(DisplayName = "Start/stop", Description = "True for start.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public GoogleValueBoolean StartStopReference
		{
			get
			{
				return startStopReference;
			}
			set
			{
				startStopReference = value;
                OnPropertyChanged(nameof(StartStopReference));
			}
		}

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
            // The start/stop reference is not subscribed, so only mode changes are forwarded
            // through PropertyChanged.
            CookingModesReference.PropertyChanged += PropertyChanged;
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
            CookingModesReference.PropertyChanged -= PropertyChanged;
        }
        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet()) { return; }

            device.Traits.Add("action.devices.traits.Cook");

            if (CookingModesReference.Value is BOSEnum cookingModes)
            {
                // Each status value's Text is advertised as a mode name, so the texts must match
                // Google's mode names listed in the setting description.
                List<string> values = new List<string>();
                foreach (var item in cookingModes.StatusValues)
                {
                    values.Add(item.Text);
                }
                device.Attributes.Add("supportedCookingModes", JToken.FromObject(values));
            }
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet()) { return; }

            // The current mode is reported as the string form of the reference value.
            AddState(jStates, "currentCookingMode", this.CookingModesReference.GetValue().ToString());
        }

        public override bool IsSet()
        {
            if (CookingModesReference.Empty)
            {
                return false;
            }
            return true;
        }
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.Cook")
            {
                // start is applied only when a start/stop reference is bound, and through SetValue
                // rather than SetReferenceValue used for the mode.
                if (!StartStopReference.IsEmpty())
                {
                    StartStopReference.SetValue(Convert.ToBoolean(command.Params["start"]));
                }
                
                // cookingMode is optional; when present its name string is written into the modes
                // reference.
                if (command.Params.ContainsKey("cookingMode"))
                {
                    var key = command.Params["cookingMode"].ToObject<string>();
                    CookingModesReference.SetReferenceValue(key);
                }
            }
            // Any command yields SUCCESS; write results are not inspected.
            return ExecuteStateEnum.SUCCESS;
        }
        protected override List<string> SupportedCommands => new List<string>(1)
        {
            "action.devices.commands.Cook"
        };
    }
}
