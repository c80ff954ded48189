/*
 * Exposes one boolean reference as the Dock smart-home trait. When the reference is filled, the
 * trait advertises itself and reports the reference value as isDocked. A Dock command writes true
 * to that same reference. OnStartAsync and OnStopAsync attach and detach change forwarding from
 * the reference, and IsSet gates both the attribute and the state output.
 */
using BOSCommon;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class DockTrait : TraitBase
    {
        public DockTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        public DockTrait()
        {
            // Starts with an empty reference, so IsSet is false until one is configured.
            DockReference = new GoogleValueBoolean();
        }

        private GoogleValueBoolean dockReference;
        [SettingInfo(DisplayName = "Dock", Description = "This trait is designed for self-mobile devices that can be commanded to return for charging. By and large, these are currently robotic vacuum cleaners, but this would also apply to some drones, delivery robots, and other future devices.",
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean DockReference
        {
            get => dockReference;
            set
            {
                dockReference = value;
                OnPropertyChanged();
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // The base start is awaited before the trait's PropertyChanged member is attached to
            // the reference's event; OnStopAsync must detach the same member.
            DockReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            DockReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.Dock");
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // The cast expects the referenced value to be a boxed bool, matching the
            // System.Boolean type filter on the setting.
            AddState(jStates, "isDocked", (bool)DockReference.GetValue());
        }

        public override bool IsSet()
        {
            if (DockReference.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.Dock")
            {
                // The reference that reports isDocked is the one written, and its result becomes
                // the command's outcome.
                return DockReference.SetReferenceValue(true);
            }
            // Any other command is answered with success without touching the reference.
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.Dock",
        };
    }
}
