/*
 * Maps configured references and plain settings onto the EnergyStorage smart-home trait. Plain
 * settings become attributes, and referenced values become states. The descriptive capacity is
 * always reported, while the numeric capacities and the charging and plugged-in flags are reported
 * only when their references are filled. A Charge command reads its boolean parameter and writes
 * it to ChargeReference. The descriptive capacity reference alone decides IsSet, which gates both
 * attributes and states. OnStartAsync and OnStopAsync attach and detach change forwarding for the
 * five references reported as state.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using SollaRex.Common.Attributes;
using BOSCommon.Helpers;
using BOSCommon.Object.Attributes;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class EnergyStorageTrait : TraitBase
    {
        public EnergyStorageTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        /// <summary>
        /// Every reference is created empty, so no getter returns null on a new trait. Because
        /// DescriptiveCapacityRemaining is empty, IsSet stays false until it is configured.
        /// </summary>
        public EnergyStorageTrait()
        {
            // The defaults describe a rechargeable device that accepts Charge commands and has no
            // distance unit.
            QueryOnlyEnergyStorage = false;
            EnergyStorageDistanceUnitForUX = DistanceEnum.None;
            IsRechargeable = true;
            DescriptiveCapacityRemaining = new GoogleValueBOSEnum();
            CapacityRemainingReference = new GoogleValueInteger();
            CapacityUntilFullReference = new GoogleValueInteger();
            IsChargingReference = new GoogleValueBoolean();
            IsPluggedInReference = new GoogleValueBoolean();
            ChargeReference = new GoogleValueBoolean();
        }

        private bool queryOnlyEnergyStorage;
        [SettingInfo(DisplayName = "Query Only Energy Storage", Description = "True if this device only supports queries about the stored energy levels and does not support starting and stopping charging.")]
        public bool QueryOnlyEnergyStorage
        {
            get => queryOnlyEnergyStorage;
            set
            {
                // Raises the notification on every assignment, even when the value is unchanged,
                // since nothing is compared first; the other setters behave the same way.
                queryOnlyEnergyStorage = value;
                OnPropertyChanged();
            }
        }

        private DistanceEnum energyStorageDistanceUnitForUX;
        [SettingInfo(DisplayName = "Energy Storage Distance Unit")]
        public DistanceEnum EnergyStorageDistanceUnitForUX
        {
            get => energyStorageDistanceUnitForUX;
            set
            {
                energyStorageDistanceUnitForUX = value;
                OnPropertyChanged();
            }
        }

        private bool isRechargeable;
        [SettingInfo(DisplayName = "Rechargeable", Description = "Set to true if this device is rechargeable.")]
        public bool IsRechargeable
        {
            get => isRechargeable;
            set
            {
                isRechargeable = value;
                OnPropertyChanged();
            }
        }

        private GoogleValueBoolean chargeReference;
        [SettingInfo(DisplayName = "Charge", Description = "True to start charging, false to stop charging. This is necessary if Rechargeable is set to True.",
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean ChargeReference
        {
            get => chargeReference;
            set
            {
                chargeReference = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is the one reference the trait requires: IsSet returns false while it is empty,
        /// whatever the numeric references hold.
        /// </summary>
        private GoogleValueBOSEnum descriptiveCapacityRemaining;
        [SettingInfo(DisplayName = "Descriptive Capacity Remaining",
            Description = "A qualitative description of the energy capacity level. Note this is for when there's no numeric capacity data. If numeric capacity data is also available, it will be preferred over descriptive when possible. Supported values: CRITICALLY_LOW, LOW, MEDIUM, HIGH, FULL",
            ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public GoogleValueBOSEnum DescriptiveCapacityRemaining
        {
            get => descriptiveCapacityRemaining;
            set
            {
                descriptiveCapacityRemaining = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// GetStates casts this value to int and pairs it with the description of CapacityUnits.
        /// </summary>
        private GoogleValueInteger capacityRemainingReference;
        [SettingInfo(DisplayName = "Capacity Remaining", Category = "Optional", Description = "[Optional] Information on the energy capacity the device currently holds.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger CapacityRemainingReference
        {
            get => capacityRemainingReference;
            set
            {
                capacityRemainingReference = value;
                OnPropertyChanged();
            }
        }

        private GoogleValueInteger capacityUntilFullReference;
        [SettingInfo(DisplayName = "Capacity Until Full", Category = "Optional", Description = "[Optional] Information on the capacity until the device is fully charged.",
            ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger CapacityUntilFullReference
        {
            get => capacityUntilFullReference;
            set
            {
                capacityUntilFullReference = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The unit for both numeric capacities; its enum description, not its name, is written
        /// into each reported EnergyCapacity.
        /// </summary>
        private EnergyCapacityUnits capacityUnits;
        [SettingInfo(DisplayName = "Capacity Units", Category = "Optional")]
        public EnergyCapacityUnits CapacityUnits
        {
            get => capacityUnits;
            set
            {
                capacityUnits = value;
                OnPropertyChanged();
            }
        }

        private GoogleValueBoolean isChargingReference;
        [SettingInfo(DisplayName = "Charging", Category = "Optional", Description = "[Optional] Whether the device is currently charging.",
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean IsChargingReference
        {
            get => isChargingReference;
            set
            {
                isChargingReference = value;
                OnPropertyChanged();
            }
        }

        private GoogleValueBoolean isPluggedInReference;
        [SettingInfo(DisplayName = "Plugged In", Category = "Optional", Description = "[Optional] Whether the device is currently plugged in. The device can be plugged in, but not actively charging.",
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean IsPluggedInReference
        {
            get => isPluggedInReference;
            set
            {
                isPluggedInReference = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only the five references reported as state are hooked, and the base start is awaited
        /// before any of them is attached.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            DescriptiveCapacityRemaining.PropertyChanged += PropertyChanged;
            CapacityRemainingReference.PropertyChanged += PropertyChanged;
            CapacityUntilFullReference.PropertyChanged += PropertyChanged;
            IsChargingReference.PropertyChanged += PropertyChanged;
            IsPluggedInReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            // Detaches the same handlers attached in OnStartAsync, after the base has stopped.
            await base.OnStopAsync();
            DescriptiveCapacityRemaining.PropertyChanged -= PropertyChanged;
            CapacityRemainingReference.PropertyChanged -= PropertyChanged;
            CapacityUntilFullReference.PropertyChanged -= PropertyChanged;
            IsChargingReference.PropertyChanged -= PropertyChanged;
            IsPluggedInReference.PropertyChanged -= PropertyChanged;
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.EnergyStorage");

            // Always emitted once the trait is set, unlike the distance unit below.
            device.AddAttribute("queryOnlyEnergyStorage", JToken.FromObject(QueryOnlyEnergyStorage));

            // DistanceEnum.None means no unit was chosen, so the attribute is left out entirely.
            // Otherwise the enum's description text is sent.
            if (EnergyStorageDistanceUnitForUX != DistanceEnum.None)
                device.AddAttribute("energyStorageDistanceUnitForUX", JToken.FromObject(EnumHelper.GetEnumDescription(EnergyStorageDistanceUnitForUX)));

            device.AddAttribute("isRechargeable", JToken.FromObject(IsRechargeable));
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // No empty check is needed here, because IsSet has already required this reference to
            // be filled; the value is sent in its string form.
            AddState(jStates, "descriptiveCapacityRemaining", DescriptiveCapacityRemaining.GetValue().ToString());

            if (!CapacityRemainingReference.Empty)
            {
                // For example, a remaining-capacity value of 80 becomes an EnergyCapacity with
                // RawValue 80 and Unit set to the description of CapacityUnits. It is serialized
                // as one JSON object under capacityRemaining, and capacityUntilFull below is built
                // the same way.
                EnergyCapacity capacityRemaining = new()
                {
                    RawValue = (int)CapacityRemainingReference.GetValue(),
                    Unit = EnumHelper.GetEnumDescription(CapacityUnits),
                };
                AddState(jStates, "capacityRemaining", JToken.FromObject(capacityRemaining));
            }

            if (!CapacityUntilFullReference.Empty)
            {
                EnergyCapacity capacityUntilFull = new()
                {
                    RawValue = (int)CapacityUntilFullReference.GetValue(),
                    Unit = EnumHelper.GetEnumDescription(CapacityUnits),
                };
                AddState(jStates, "capacityUntilFull", JToken.FromObject(capacityUntilFull));
            }

            // The optional flags are added only when their references are filled, so an empty one
            // is omitted rather than reported as false.
            if (!IsChargingReference.Empty)
                AddState(jStates, "isCharging", (bool)IsChargingReference.GetValue());

            if (!IsPluggedInReference.Empty)
                AddState(jStates, "isPluggedIn", (bool)IsPluggedInReference.GetValue());
        }

        /// <summary>
        /// Only the descriptive capacity counts here: a trait with a numeric capacity but no
        /// descriptive reference adds no trait, attributes or states.
        /// </summary>
        public override bool IsSet()
        {
            if (DescriptiveCapacityRemaining.Empty)
                return false;

            return true;
        }

        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.Charge")
            {
                // The charge parameter is converted to bool, where true asks for charging to start
                // and false for it to stop. The result of writing it to the reference becomes the
                // command's outcome.
                bool charge = command.Params["charge"]!.ToObject<bool>();
                return ChargeReference.SetReferenceValue(charge);
            }
            // Any other command is acknowledged with success without writing anything.
            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// Charge is the only command this trait advertises.
        /// </summary>
        protected override List<string> SupportedCommands => new()
        {
            "action.devices.commands.Charge",
        };
    }
}
