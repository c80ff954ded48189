/*
 * Exposes a dimmable device to Google Smart Home as the Brightness trait through one integer
 * reference. The trait is advertised and its brightness state reported only while that reference
 * is bound. A BrightnessAbsolute command writes the requested level into the reference, and the
 * write's own result is returned as the command result.
 */
using System.Runtime.Serialization;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using BOSCommon.Object.Attributes;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
	[Serializable]
    public class BrightnessTrait : TraitBase
    {
        public BrightnessTrait() : base()
        {
            // The reference starts unbound, so IsSet stays false until it is configured.
            BrightnessReference = new GoogleValueInteger();
        }
        public BrightnessTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		private GoogleValueInteger brightnessReference;

		[SettingInfo(DisplayName = "Brightness", Description = "Control the brightness level of a device.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
		public GoogleValueInteger BrightnessReference
		{
			get
			{
				return brightnessReference;
			}
			set
			{
				brightnessReference = value;
                OnPropertyChanged(nameof(BrightnessReference));
			}
		}

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
            // Changes of the bound value are forwarded through PropertyChanged between start and
            // stop.
            BrightnessReference.PropertyChanged += PropertyChanged;
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
            BrightnessReference.PropertyChanged -= PropertyChanged;
		}


        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet()) { return; }

            device.Traits.Add("action.devices.traits.Brightness");
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet()) { return; }

            // The reference value is unboxed directly to int for the "brightness" state.
            AddState(jStates, "brightness", (int)BrightnessReference.GetValue());
        }

        public override bool IsSet()
        {
            if (BrightnessReference.Empty)
            {
                return false;
            }
            return true;
        }
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.BrightnessAbsolute")
            {
                var brightness = command.Params["brightness"].ToObject<int>();
                // Unlike the other commands, this returns the write's own ExecuteStateEnum, so a
                // failed write is reported back.
                return BrightnessReference.SetReferenceValue(brightness);
            }
            // Unrecognised commands fall through to SUCCESS without touching the reference.
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => new List<string>(1)
        {
            "action.devices.commands.BrightnessAbsolute"
        };
    }
}
