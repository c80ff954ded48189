/*
 * Keeps the state of one Matter Power Source cluster on a device node. Attribute reports arrive
 * through SetAttributeCore, which switches on the attribute ID, converts the raw value and assigns
 * it to a property whose setter raises change notifications. Several measurements are held as
 * private raw integers and exposed as scaled doubles, so each raw setter notifies both the raw
 * name and the scaled name. The feature bits from FeatureMap, together with HasAttribute, produce
 * the Supports and Reports flags that the display attributes name as filters. HandleEvent converts
 * the payload of the three known event IDs to the matching event model and throws on any other ID.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.PowerSource;
using RenriLia.Matter.Models.Events.PowerSource;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    /// <summary>
    /// Marked serializable, so the backing values of the properties, including the raw integers and
    /// the fault lists, are part of an instance's serialized state.
    /// </summary>
    [Serializable]
    public class PowerSourceCluster : ClusterBase
    {
        #region Init

        /// <summary>
        /// Passes the Power Source cluster ID, the display name and the initial attribute list to
        /// ClusterBase; how that list is applied is decided by the base constructor.
        /// </summary>
        public PowerSourceCluster(List<Models.MatterMessageModels.AttributeValueObject> attributeValueObjects) : base(ClusterId.PowerSource, "Power Source",
            attributeValueObjects) { }

        /// <summary>
        /// Leaves every property at its declared initializer: the three BOSEnum values wrap fresh
        /// instances, strings are empty, lists are empty and numbers are zero.
        /// </summary>
        public PowerSourceCluster() { }
        #endregion

        #region Matter cluster configuration and support

        /// <summary>
        /// Bit flags matching the FeatureMap bits; several can be set at once, e.g. 0x0A means BAT
        /// and REPLC together.
        /// </summary>
        [Flags]
        private enum Features : uint
        {
            [Description("Wired")]
            WIRED = 0x01,
            [Description("Battery")]

            BAT = 0x02,
            [Description("Rechargeable")]

            RECHG = 0x04,
            [Description("Replaceable")]

            REPLC = 0x08
        }

        /// <summary>
        /// Reinterprets the FeatureMap value from the base class as these flags with no masking, so
        /// bits above 0x08 survive the cast but no Supports property tests them.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// A constant here; nothing in this class changes it in response to received attributes.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        /// <summary>
        /// Joins the Description texts of the set flags through the helper; for FeatureMap 0x05 the
        /// set flags are WIRED and RECHG.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => Helpers.EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// Each Supports flag tests one feature bit; for FeatureMap 0x06, SupportsWired is false
        /// while SupportsBattery and SupportsRechargeable are both true.
        /// </summary>
        [NodeSetting(Hidden = true)]

        public bool SupportsWired => SupportedFeatures.HasFlag(Features.WIRED);

        [NodeSetting(Hidden = true)]
        public bool SupportsBattery => SupportedFeatures.HasFlag(Features.BAT);

        [NodeSetting(Hidden = true)]
        public bool SupportsRechargeable => SupportedFeatures.HasFlag(Features.RECHG);

        [NodeSetting(Hidden = true)]
        public bool SupportsReplaceable => SupportedFeatures.HasFlag(Features.REPLC);
        /// <summary>
        /// True when either the REPLC or the RECHG bit is set; only the BatCapacity Reports flag
        /// uses this combined condition.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsReplaceableOrRechargeable => SupportsReplaceable || SupportsRechargeable;

        /// <summary>
        /// Each Reports flag needs both the feature bit and the attribute being present according
        /// to HasAttribute on the base class; the display attributes below name these flags as
        /// filters, so a wired device that lacks this attribute does not show the value.
        /// </summary>
        [NodeSetting(Hidden = true)]

        public bool ReportsWiredAssessedInputVoltage => SupportsWired && HasAttribute((uint)AttributeId.WiredAssessedInputVoltage);

        [NodeSetting(Hidden = true)]
        public bool ReportsWiredAssessedInputFrequency => SupportsWired && HasAttribute((uint)AttributeId.WiredAssessedInputFrequency);

        [NodeSetting(Hidden = true)]
        public bool ReportsWiredAssessedCurrent => SupportsWired && HasAttribute((uint)AttributeId.WiredAssessedCurrent);

        [NodeSetting(Hidden = true)]
        public bool ReportsWiredNominalVoltage => SupportsWired && HasAttribute((uint)AttributeId.WiredNominalVoltage);

        [NodeSetting(Hidden = true)]
        public bool ReportsWiredMaximumCurrent => SupportsWired && HasAttribute((uint)AttributeId.WiredMaximumCurrent);

        [NodeSetting(Hidden = true)]
        public bool ReportsWiredPresent => SupportsWired && HasAttribute((uint)AttributeId.WiredPresent);

        [NodeSetting(Hidden = true)]
        public bool ReportsActiveWiredFaults => SupportsWired && HasAttribute((uint)AttributeId.ActiveWiredFaults);

        /// <summary>
        /// Battery Reports flags require the BAT bit; a device with only WIRED set gets false here
        /// even if it lists the attribute.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsBatVoltage => SupportsBattery && HasAttribute((uint)AttributeId.BatVoltage);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatPercentRemaining => SupportsBattery && HasAttribute((uint)AttributeId.BatPercentRemaining);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatTimeRemaining => SupportsBattery && HasAttribute((uint)AttributeId.BatTimeRemaining);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatPresent => SupportsBattery && HasAttribute((uint)AttributeId.BatPresent);

        [NodeSetting(Hidden = true)]
        public bool ReportsActiveBatFaults => SupportsBattery && HasAttribute((uint)AttributeId.ActiveBatFaults);

        /// <summary>
        /// Designation and chemistry flags are gated on REPLC rather than BAT, so they follow the
        /// replaceable feature bit alone.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsBatCommonDesignation => SupportsReplaceable && HasAttribute((uint)AttributeId.BatCommonDesignation);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatANSIDesignation => SupportsReplaceable && HasAttribute((uint)AttributeId.BatANSIDesignation);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatIECDesignation => SupportsReplaceable && HasAttribute((uint)AttributeId.BatIECDesignation);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatApprovedChemistry => SupportsReplaceable && HasAttribute((uint)AttributeId.BatApprovedChemistry);

        /// <summary>
        /// Capacity is shown when the device is replaceable or rechargeable and also has the
        /// attribute.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsBatCapacity => SupportsReplaceableOrRechargeable && HasAttribute((uint)AttributeId.BatCapacity);

        /// <summary>
        /// Charging-related Reports flags are gated on the RECHG bit.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsBatTimeToFullCharge => SupportsRechargeable && HasAttribute((uint)AttributeId.BatTimeToFullCharge);

        [NodeSetting(Hidden = true)]
        public bool ReportsBatChargingCurrent => SupportsRechargeable && HasAttribute((uint)AttributeId.BatChargingCurrent);

        [NodeSetting(Hidden = true)]
        public bool ReportsActiveBatChargeFaults => SupportsRechargeable && HasAttribute((uint)AttributeId.ActiveBatChargeFaults);
        #endregion

        #region BOS Cluster Base

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        #endregion

        #region Matter cluster Attributes

        /// <summary>
        /// Attribute IDs in numeric order. SetAttributeCore casts the incoming uint to this enum,
        /// so an ID outside the list reaches the default branch there and throws.
        /// </summary>
        private enum AttributeId : uint
        {
            Status = 0x0000,
            Order = 0x0001,
            Description = 0x0002,
            WiredAssessedInputVoltage = 0x0003,
            WiredAssessedInputFrequency = 0x0004,
            WiredCurrentType = 0x0005,
            WiredAssessedCurrent = 0x0006,
            WiredNominalVoltage = 0x0007,
            WiredMaximumCurrent = 0x0008,
            WiredPresent = 0x0009,
            ActiveWiredFaults = 0x000A,
            BatVoltage = 0x000B,
            BatPercentRemaining = 0x000C,
            BatTimeRemaining = 0x000D,
            BatChargeLevel = 0x000E,
            BatReplacementNeeded = 0x000F,
            BatReplaceability = 0x0010,
            BatPresent = 0x0011,
            ActiveBatFaults = 0x0012,
            BatReplacementDescription = 0x0013,
            BatCommonDesignation = 0x0014,
            BatANSIDesignation = 0x0015,
            BatIECDesignation = 0x0016,
            BatApprovedChemistry = 0x0017,
            BatCapacity = 0x0018,
            BatQuantity = 0x0019,
            BatChargeState = 0x001A,
            BatTimeToFullCharge = 0x001B,
            BatFunctionalWhileCharging = 0x001C,
            BatChargingCurrent = 0x001D,
            ActiveBatChargeFaults = 0x001E,
            EndpointList = 0x001F
        }

        /// <summary>
        /// Status wraps PowerSourceStatusEnum in a BOSEnum. SetAttributeCore changes its Mode in
        /// place instead of assigning a new object, so this setter does not run on updates and the
        /// change is raised there instead.
        /// </summary>
        [NodeValue(DisplayName = "Status", ReadOnly = true, Description = "Indicates the current status of the power source.")]
        public BOSEnum Status
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(Status));
            }
        } = new BOSEnum(typeof(PowerSourceStatusEnum));

        [NodeSetting(DisplayName = "Order", ReadOnly = true, Hidden = true, Description = "Relative order of this power source among other power sources on the device.")]
        public byte Order
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(Order));
            }
        }
        /// <summary>
        /// A null report is stored as an empty string by SetAttributeCore, so this property holds
        /// no null from attribute updates.
        /// </summary>
        [NodeSetting(DisplayName = "Description", ReadOnly = true, Description = "User-friendly description of this power source.")]
        public string Description
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(Description));
            }
        } = string.Empty;
        /// <summary>
        /// Raw value in thousandths of the displayed unit, which the public property divides by
        /// 1000. Null means the device reported no value and carries through to the display as
        /// null.
        /// </summary>
        private uint? WiredAssessedInputVoltageRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredAssessedInputVoltage));
                OnPropertyChanged(nameof(WiredAssessedInputVoltageRaw));
            }
        }

        /// <summary>
        /// Example: raw 230000 gives 230.0 V; a null raw value gives null rather than zero.
        /// </summary>
        [NodeValue(DisplayName = "Wired Input Voltage", ReadOnly = true, Description = "Measured input voltage from wired power source in Volts (V).", FilterPropertyName = nameof(ReportsWiredAssessedInputVoltage), FilterPropertyValue = true, Template = "Voltage [V]")]
        public double? WiredAssessedInputVoltage => WiredAssessedInputVoltageRaw == null ? null : WiredAssessedInputVoltageRaw.Value / 1000.0;

        /// <summary>
        /// Frequency is kept as a 16-bit integer and is not scaled.
        /// </summary>
        private ushort? WiredAssessedInputFrequencyRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredAssessedInputFrequency));
                OnPropertyChanged(nameof(WiredAssessedInputFrequencyRaw));
            }
        }

        /// <summary>
        /// Raw 50 gives 50.0; only the type widens to double.
        /// </summary>
        [NodeValue(DisplayName = "Wired Input Frequency", ReadOnly = true, Description = "Measured input frequency from wired power source in Hertz (Hz).", FilterPropertyName = nameof(ReportsWiredAssessedInputFrequency), FilterPropertyValue = true, Template = "Frequency [Hz]")]
        public double? WiredAssessedInputFrequency => WiredAssessedInputFrequencyRaw == null ? null : (double)WiredAssessedInputFrequencyRaw.Value;

        /// <summary>
        /// Filtered on SupportsWired alone, because this attribute has no Reports flag and
        /// therefore no presence check.
        /// </summary>
        [NodeSetting(DisplayName = "Wired Current Type", ReadOnly = true, Description = "Type of current supplied by the wired power source (AC or DC).", FilterPropertyName = nameof(SupportsWired), FilterPropertyValue = true)]
        public WiredCurrentTypeEnum WiredCurrentType
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredCurrentType));
            }
        }

        /// <summary>
        /// Raw current in thousandths, scaled by the public property.
        /// </summary>
        private uint? WiredAssessedCurrentRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredAssessedCurrent));
                OnPropertyChanged(nameof(WiredAssessedCurrentRaw));
            }
        }

        /// <summary>
        /// Raw 1500 gives 1.5 A; null stays null.
        /// </summary>
        [NodeValue(DisplayName = "Wired Input Current", ReadOnly = true, Description = "Measured input current from wired power source in Amperes (A).", FilterPropertyName = nameof(ReportsWiredAssessedCurrent), FilterPropertyValue = true, Template = "Current [A]")]
        public double? WiredAssessedCurrent => WiredAssessedCurrentRaw == null ? null : WiredAssessedCurrentRaw.Value / 1000.0;

        /// <summary>
        /// Non-nullable: SetAttributeCore converts a null report to 0 through Convert.ToUInt32, so
        /// the displayed value becomes 0.0 rather than absent.
        /// </summary>
        private uint WiredNominalVoltageRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredNominalVoltage));
                OnPropertyChanged(nameof(WiredNominalVoltageRaw));
            }
        }

        /// <summary>
        /// Raw 12000 gives 12.0 V.
        /// </summary>
        [NodeSetting(DisplayName = "Wired Nominal Voltage", ReadOnly = true, Description = "Nominal voltage of the wired power source in Volts (V).", FilterPropertyName = nameof(ReportsWiredNominalVoltage), FilterPropertyValue = true)]
        public double WiredNominalVoltage => WiredNominalVoltageRaw / 1000.0;

        /// <summary>
        /// Non-nullable like the nominal voltage, so a null report also ends up as 0.
        /// </summary>
        private uint WiredMaximumCurrentRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredMaximumCurrent));
                OnPropertyChanged(nameof(WiredMaximumCurrentRaw));
            }
        }

        /// <summary>
        /// Raw 2500 gives 2.5 A.
        /// </summary>
        [NodeSetting(DisplayName = "Wired Maximum Current", ReadOnly = true, Description = "Maximum current the wired power source can supply in Amperes (A).", FilterPropertyName = nameof(ReportsWiredMaximumCurrent), FilterPropertyValue = true)]
        public double WiredMaximumCurrent => WiredMaximumCurrentRaw / 1000.0;

        [NodeValue(DisplayName = "Wired Present", ReadOnly = true, Description = "Indicates if wired power source is currently present and connected.", FilterPropertyName = nameof(ReportsWiredPresent), FilterPropertyValue = true, Template = "Label")]
        public bool WiredPresent
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(WiredPresent));
            }
        }

        /// <summary>
        /// Derived from the list count, so it is true as soon as any fault entry exists; it has no
        /// backing value and relies on notifications raised by the list setter and
        /// SetAttributeCore.
        /// </summary>
        [NodeValue(DisplayName = "Has Wired Faults", ReadOnly = true, Description = "Indicates if any faults are active on the wired power source.", FilterPropertyName = nameof(ReportsActiveWiredFaults), FilterPropertyValue = true, Template = "Alert")]
        public bool HasWiredFaults => ActiveWiredFaults.Count > 0;

        /// <summary>
        /// Explicit backing field initialised empty, so the Count read in HasWiredFaults works from
        /// construction on.
        /// </summary>
        private List<WiredFaultEnum> activeWiredFaults = [];
        [NodeSetting(DisplayName = "Active Wired Faults", ReadOnly = true, Description = "List of currently active faults detected on the wired power source.", FilterPropertyName = nameof(ReportsActiveWiredFaults), FilterPropertyValue = true)]
        public List<WiredFaultEnum> ActiveWiredFaults
        {
            // Replacing the list notifies both names, but adding items to the current list raises
            // nothing, which is why SetAttributeCore forces the HasWiredFaults change after
            // filling it.
            get => activeWiredFaults;
            set
            {
                activeWiredFaults = value;
                OnPropertyChanged(nameof(HasWiredFaults));
                OnPropertyChanged(nameof(ActiveWiredFaults));
            }
        }

        /// <summary>
        /// Battery voltage raw value in thousandths; null means not reported.
        /// </summary>
        private uint? BatVoltageRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatVoltage));
                OnPropertyChanged(nameof(BatVoltageRaw));
            }
        }

        /// <summary>
        /// Raw 3000 gives 3.0 V.
        /// </summary>
        [NodeValue(DisplayName = "Battery Voltage", ReadOnly = true, Description = "Current battery voltage in Volts (V).", FilterPropertyName = nameof(ReportsBatVoltage), FilterPropertyValue = true, Template = "Voltage [V]")]
        public double? BatVoltage => BatVoltageRaw == null ? null : BatVoltageRaw.Value / 1000.0;

        /// <summary>
        /// Raw percentage in half-percent steps, as the divisor in the public property shows.
        /// </summary>
        private byte? BatPercentRemainingRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatPercentRemaining));
                OnPropertyChanged(nameof(BatPercentRemainingRaw));
            }
        }


        /// <summary>
        /// Raw 200 gives 100.0 and raw 1 gives 0.5; a null raw value stays null.
        /// </summary>
        [NodeValue(DisplayName = "Battery Percent Remaining", ReadOnly = true, Description = "Remaining battery charge as a percentage (0-100%).", FilterPropertyName = nameof(ReportsBatPercentRemaining), FilterPropertyValue = true, Template = "Percent [%]")]
        public double? BatPercentRemaining => BatPercentRemainingRaw == null ? null : BatPercentRemainingRaw.Value / 2.0;

        private uint? BatTimeRemainingRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatTimeRemaining));
                OnPropertyChanged(nameof(BatTimeRemainingRaw));
            }
        }

        /// <summary>
        /// Passed through unscaled as seconds.
        /// </summary>
        [NodeValue(DisplayName = "Battery Time Remaining", ReadOnly = true, Description = "Estimated time remaining until battery is depleted in seconds.", FilterPropertyName = nameof(ReportsBatTimeRemaining), FilterPropertyValue = true, Template = "Second")]
        public uint? BatTimeRemaining => BatTimeRemainingRaw;

        /// <summary>
        /// Shown whenever the BAT bit is set, with no attribute presence check, because this
        /// attribute has no Reports flag.
        /// </summary>
        [NodeValue(DisplayName = "Battery Charge Level", ReadOnly = true, Description = "Qualitative assessment of battery charge level (OK, Warning, Critical).", FilterPropertyName = nameof(SupportsBattery), FilterPropertyValue = true)]
        public BOSEnum BatChargeLevel
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatChargeLevel));
            }
        } = new BOSEnum(typeof(BatChargeLevelEnum));

        /// <summary>
        /// Also filtered on SupportsBattery alone; a null report becomes false through
        /// Convert.ToBoolean in SetAttributeCore.
        /// </summary>
        [NodeValue(DisplayName = "Battery Replacement Needed", ReadOnly = true, Description = "Indicates if the battery needs replacement.", FilterPropertyName = nameof(SupportsBattery), FilterPropertyValue = true, Template = "Low Battery")]
        public bool BatReplacementNeeded
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatReplacementNeeded));
            }
        }

        [NodeSetting(DisplayName = "Battery Replaceability", ReadOnly = true, Description = "Indicates whether the battery is user-serviceable, non-replaceable, factory-replaceable, or unspecified.", FilterPropertyName = nameof(SupportsBattery), FilterPropertyValue = true)]
        public BatReplaceabilityEnum BatReplaceability
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatReplaceability));
            }
        }

        [NodeValue(DisplayName = "Battery Present", ReadOnly = true, Description = "Indicates if battery is currently present in the device.", FilterPropertyName = nameof(ReportsBatPresent), FilterPropertyValue = true, Template = "Label")]
        public bool BatPresent
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatPresent));
            }
        }
        /// <summary>
        /// True whenever ActiveBatFaults has at least one entry; updated only through the
        /// notifications raised by the list setter and SetAttributeCore.
        /// </summary>
        [NodeValue(DisplayName = "Has Battery Faults", ReadOnly = true, Description = "Indicates if any faults are active on the battery.", FilterPropertyName = nameof(ReportsActiveBatFaults), FilterPropertyValue = true, Template = "Alert")]
        public bool HasBatFaults => ActiveBatFaults.Count > 0;

        /// <summary>
        /// Initialised empty so HasBatFaults can read Count before any report arrives.
        /// </summary>
        private List<BatFaultEnum> activeBatFaults = [];

        [NodeSetting(DisplayName = "Active Battery Faults", ReadOnly = true, Description = "List of currently active faults detected on the battery.", FilterPropertyName = nameof(ReportsActiveBatFaults), FilterPropertyValue = true)]
        public List<BatFaultEnum> ActiveBatFaults
        {
            get => activeBatFaults;
            set
            {
                activeBatFaults = value;
                OnPropertyChanged(nameof(HasBatFaults));
                OnPropertyChanged(nameof(ActiveBatFaults));
            }
        }

        /// <summary>
        /// Filtered on the REPLC bit alone; null reports are stored as an empty string.
        /// </summary>
        [NodeSetting(DisplayName = "Battery Replacement Description", ReadOnly = true, Description = "Manufacturer-provided description for battery replacement instructions.", FilterPropertyName = nameof(SupportsReplaceable), FilterPropertyValue = true)]
        public string BatReplacementDescription
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatReplacementDescription));
            }
        } = string.Empty;

        /// <summary>
        /// Set from a 16-bit conversion of the reported value, so the enum's underlying numbers
        /// must match the reported codes.
        /// </summary>
        [NodeSetting(DisplayName = "Battery Common Designation", ReadOnly = true, Description = "Common designation/name of the battery type (e.g., AAA, AA, 9V).", FilterPropertyName = nameof(ReportsBatCommonDesignation), FilterPropertyValue = true)]
        public BatCommonDesignationEnum BatCommonDesignation
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatCommonDesignation));
            }
        }

        [NodeSetting(DisplayName = "Battery ANSI Designation", ReadOnly = true, Description = "ANSI standard designation for the battery type.", FilterPropertyName = nameof(ReportsBatANSIDesignation), FilterPropertyValue = true)]
        public string BatANSIDesignation
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatANSIDesignation));
            }
        } = string.Empty;

        [NodeSetting(DisplayName = "Battery IEC Designation", ReadOnly = true, Description = "IEC standard designation for the battery type.", FilterPropertyName = nameof(ReportsBatIECDesignation), FilterPropertyValue = true)]
        public string BatIECDesignation
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatIECDesignation));
            }
        } = string.Empty;

        [NodeSetting(DisplayName = "Battery Approved Chemistry", ReadOnly = true, Description = "Approved chemistry type of the battery (e.g., Alkaline, Lithium, NiMH).", FilterPropertyName = nameof(ReportsBatApprovedChemistry), FilterPropertyValue = true)]
        public BatApprovedChemistryEnum BatApprovedChemistry
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatApprovedChemistry));
            }
        }

        /// <summary>
        /// Stored as reported, with no scaling applied.
        /// </summary>
        [NodeSetting(DisplayName = "Battery Capacity", ReadOnly = true, Description = "Rated capacity of the battery in milliampere-hours (mAh).", FilterPropertyName = nameof(ReportsBatCapacity), FilterPropertyValue = true)]
        public uint BatCapacity
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatCapacity));
            }
        }

        /// <summary>
        /// Filtered on the REPLC bit alone, since there is no Reports flag for quantity.
        /// </summary>
        [NodeSetting(DisplayName = "Battery Quantity", ReadOnly = true, Description = "Number of batteries installed in the device.", FilterPropertyName = nameof(SupportsReplaceable), FilterPropertyValue = true)]
        public byte BatQuantity
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatQuantity));
            }
        }

        /// <summary>
        /// Like Status, SetAttributeCore updates Mode on this existing BOSEnum, so its change is
        /// raised by a forced notification rather than by this setter.
        /// </summary>
        [NodeValue(DisplayName = "Battery Charge State", ReadOnly = true, Description = "Current charging state of the battery (Unknown, Charging, Discharging, Not Charging, Fault).", FilterPropertyName = nameof(SupportsRechargeable), FilterPropertyValue = true)]
        public BOSEnum BatChargeState
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatChargeState));
            }
        } = new BOSEnum(typeof(BatChargeStateEnum));

        /// <summary>
        /// Time to full charge in seconds, passed through unscaled; null means not reported.
        /// </summary>
        private uint? BatTimeToFullChargeRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatTimeToFullCharge));
                OnPropertyChanged(nameof(BatTimeToFullChargeRaw));
            }
        }

        [NodeValue(DisplayName = "Battery Time To Full Charge", ReadOnly = true, Description = "Estimated time until battery is fully charged in seconds.", FilterPropertyName = nameof(ReportsBatTimeToFullCharge), FilterPropertyValue = true, Template = "Second")]
        public uint? BatTimeToFullCharge => BatTimeToFullChargeRaw;

        [NodeSetting(DisplayName = "Battery Functional While Charging", ReadOnly = true, Description = "Indicates if the device can operate normally while the battery is charging.", FilterPropertyName = nameof(SupportsRechargeable), FilterPropertyValue = true)]
        public bool BatFunctionalWhileCharging
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatFunctionalWhileCharging));
            }
        }

        /// <summary>
        /// Charging current raw value in thousandths; null means not reported.
        /// </summary>
        private uint? BatChargingCurrentRaw
        {
            get => field;
            set
            {
                field = value;
                OnPropertyChanged(nameof(BatChargingCurrent));
                OnPropertyChanged(nameof(BatChargingCurrentRaw));
            }
        }

        /// <summary>
        /// Raw 500 gives 0.5 A.
        /// </summary>
        [NodeValue(DisplayName = "Battery Charging Current", ReadOnly = true, Description = "Current being supplied to charge the battery in Amperes (A).", FilterPropertyName = nameof(ReportsBatChargingCurrent), FilterPropertyValue = true, Template = "Current [A]")]
        public double? BatChargingCurrent => BatChargingCurrentRaw == null ? null : BatChargingCurrentRaw.Value / 1000.0;
        /// <summary>
        /// True whenever ActiveBatChargeFaults has at least one entry.
        /// </summary>
        [NodeValue(DisplayName = "Has Battery Charge Faults", ReadOnly = true, Description = "Indicates if any faults are active during battery charging.", FilterPropertyName = nameof(ReportsActiveBatChargeFaults), FilterPropertyValue = true, Template = "Alert")]
        public bool HasBatChargeFaults => ActiveBatChargeFaults.Count > 0;

        /// <summary>
        /// Initialised empty so HasBatChargeFaults can read Count before any report arrives.
        /// </summary>
        private List<BatChargeFaultEnum> activeBatChargeFaults = [];

        [NodeSetting(DisplayName = "Active Battery Charge Faults", ReadOnly = true, Description = "List of currently active faults detected during battery charging.", FilterPropertyName = nameof(ReportsActiveBatChargeFaults), FilterPropertyValue = true)]
        public List<BatChargeFaultEnum> ActiveBatChargeFaults
        {
            get => activeBatChargeFaults;
            set
            {
                activeBatChargeFaults = value;
                OnPropertyChanged(nameof(HasBatChargeFaults));
                OnPropertyChanged(nameof(ActiveBatChargeFaults));
            }
        }

        /// <summary>
        /// Replaced wholesale on each EndpointList report; entries are 16-bit endpoint numbers.
        /// </summary>
        private List<ushort> endpointList = [];
        [NodeSetting(DisplayName = "Endpoint List", ReadOnly = true, Hidden = true, Description = "List of endpoint IDs that are powered by this power source.")]
        public List<ushort> EndpointList
        {
            get => endpointList;
            set
            {
                endpointList = value;
                OnPropertyChanged(nameof(EndpointList));
            }
        }
        #endregion

        #region Matter cluster events

        /// <summary>
        /// Event IDs that HandleEvent accepts; any other value falls through to its default branch.
        /// </summary>
        private enum EventId : uint
        {
            WiredFaultChange = 0x00,
            BatFaultChange = 0x01,
            BatChargeFaultChange = 0x02
        }

        #endregion

        #region HandleEvent
        /// <summary>
        /// Casts the event ID to EventId and converts the JSON payload to the matching event model
        /// through the To extension; an ID with no case throws MatterUnknownClusterEventException
        /// with the numeric ID in its message.
        /// </summary>
        public override void HandleEvent(uint eventId, Newtonsoft.Json.Linq.JToken data)
        {
            switch ((EventId)eventId)
            {
                case EventId.WiredFaultChange:
                    data.To<WiredFaultChangeEvent>();
                    break;
                case EventId.BatFaultChange:
                    data.To<BatFaultChangeEvent>();
                    break;
                case EventId.BatChargeFaultChange:
                    data.To<BatChargeFaultChangeEvent>();
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        #endregion

        #region Internal methods
        // set cluster attributes callback
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The Convert class's object overloads turn null into 0 or false, so non-nullable
            // attributes take that value on a null report. Nullable raw properties test for null
            // first so that an absent reading stays null.
            switch ((AttributeId)attributeId)
            {
                // Mode is changed on the existing BOSEnum, which bypasses the property setter, so
                // ForcePropertyChange is needed for listeners to see the new status.
                case AttributeId.Status:
                    Status.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(Status));
                    break;
                case AttributeId.Order:
                    Order = Convert.ToByte(value);
                    break;
                // A null description becomes an empty string; a value that is neither a string nor
                // null throws InvalidCastException.
                case AttributeId.Description:
                    Description = (string?)value ?? string.Empty;
                    break;
                // A null reading keeps the raw value null so the scaled property shows null; any
                // other value goes through Convert.ToUInt32, which throws OverflowException for a
                // negative number.
                case AttributeId.WiredAssessedInputVoltage:
                    WiredAssessedInputVoltageRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                case AttributeId.WiredAssessedInputFrequency:
                    // Convert.ToUInt16 throws OverflowException for values above 65535 or below
                    // zero.
                    WiredAssessedInputFrequencyRaw = value == null ? null : Convert.ToUInt16(value);
                    break;
                case AttributeId.WiredCurrentType:
                    // Narrowed to a byte before the enum cast, so a value above 255 throws
                    // OverflowException.
                    WiredCurrentType = (WiredCurrentTypeEnum)Convert.ToByte(value);
                    break;
                case AttributeId.WiredAssessedCurrent:
                    WiredAssessedCurrentRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                // No null check here, so a null value converts to 0 and the scaled voltage reads
                // 0.0.
                case AttributeId.WiredNominalVoltage:
                    WiredNominalVoltageRaw = Convert.ToUInt32(value);
                    break;
                case AttributeId.WiredMaximumCurrent:
                    WiredMaximumCurrentRaw = Convert.ToUInt32(value);
                    break;
                case AttributeId.WiredPresent:
                    WiredPresent = Convert.ToBoolean(value);
                    break;
                // Assigning a new empty list raises the list and HasWiredFaults notifications;
                // each array entry is then read as a byte and appended. Appending raises nothing,
                // so HasWiredFaults is forced once the list is complete. A null value leaves the
                // list empty. Example: the array [0, 2] gives two entries and HasWiredFaults true.
                case AttributeId.ActiveWiredFaults:
                    ActiveWiredFaults = [];
                    foreach (var entry in (Newtonsoft.Json.Linq.JArray?)value ?? [])
                    {
                        // Every entry must be a JValue; a nested array or object entry fails this
                        // cast with InvalidCastException.
                        var jEntry = (Newtonsoft.Json.Linq.JValue)entry;
                        ActiveWiredFaults.Add((WiredFaultEnum)jEntry.Value<byte>());
                    }
                    ForcePropertyChange(nameof(HasWiredFaults));
                    break;
                case AttributeId.BatVoltage:
                    BatVoltageRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                case AttributeId.BatPercentRemaining:
                    // Convert.ToByte accepts 0 to 255, so a raw value of 200 is stored and shown
                    // as 100.0 percent.
                    BatPercentRemainingRaw = value == null ? null : Convert.ToByte(value);
                    break;
                case AttributeId.BatTimeRemaining:
                    BatTimeRemainingRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                case AttributeId.BatChargeLevel:
                    // Same in-place Mode update as Status, so the change must be forced for
                    // listeners to see it.
                    BatChargeLevel.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(BatChargeLevel));
                    break;
                case AttributeId.BatReplacementNeeded:
                    // Convert.ToBoolean turns a null report into false.
                    BatReplacementNeeded = Convert.ToBoolean(value);
                    break;
                case AttributeId.BatReplaceability:
                    BatReplaceability = (BatReplaceabilityEnum)Convert.ToByte(value);
                    break;
                case AttributeId.BatPresent:
                    BatPresent = Convert.ToBoolean(value);
                    break;
                case AttributeId.ActiveBatFaults:
                    // Same rebuild pattern as the wired faults: reset to an empty list, append
                    // each entry as a byte, then force HasBatFaults because appends raise no
                    // notification.
                    ActiveBatFaults = [];
                    foreach (var entry in (Newtonsoft.Json.Linq.JArray?)value ?? [])
                    {
                        var jEntry = (Newtonsoft.Json.Linq.JValue)entry;
                        ActiveBatFaults.Add((BatFaultEnum)jEntry.Value<byte>());
                    }
                    ForcePropertyChange(nameof(HasBatFaults));
                    break;
                case AttributeId.BatReplacementDescription:
                    // Null becomes an empty string; a value that is not a string throws
                    // InvalidCastException.
                    BatReplacementDescription = (string?)value ?? string.Empty;
                    break;
                case AttributeId.BatCommonDesignation:
                    // Converted to 16 bits before the enum cast, unlike the byte-sized enums
                    // above; values above 65535 throw OverflowException.
                    BatCommonDesignation = (BatCommonDesignationEnum)Convert.ToUInt16(value);
                    break;
                case AttributeId.BatANSIDesignation:
                    BatANSIDesignation = (string?)value ?? string.Empty;
                    break;
                case AttributeId.BatIECDesignation:
                    BatIECDesignation = (string?)value ?? string.Empty;
                    break;
                case AttributeId.BatApprovedChemistry:
                    // Converted to 16 bits in the same way as the common designation.
                    BatApprovedChemistry = (BatApprovedChemistryEnum)Convert.ToUInt16(value);
                    break;
                case AttributeId.BatCapacity:
                    // A null report converts to 0 mAh because there is no null check.
                    BatCapacity = Convert.ToUInt32(value);
                    break;
                case AttributeId.BatQuantity:
                    BatQuantity = Convert.ToByte(value);
                    break;
                case AttributeId.BatChargeState:
                    // In-place Mode update again, followed by a forced notification.
                    BatChargeState.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(BatChargeState));
                    break;
                case AttributeId.BatTimeToFullCharge:
                    // Null stays null; other values must fit an unsigned 32-bit integer.
                    BatTimeToFullChargeRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                case AttributeId.BatFunctionalWhileCharging:
                    BatFunctionalWhileCharging = Convert.ToBoolean(value);
                    break;
                case AttributeId.BatChargingCurrent:
                    // Null stays null; otherwise, for example, 500 is stored and later shown as
                    // 0.5 A.
                    BatChargingCurrentRaw = value == null ? null : Convert.ToUInt32(value);
                    break;
                case AttributeId.ActiveBatChargeFaults:
                    // Same rebuild pattern as the other fault lists, ending with a forced
                    // HasBatChargeFaults notification.
                    ActiveBatChargeFaults = [];
                    foreach (var entry in (Newtonsoft.Json.Linq.JArray?)value ?? [])
                    {
                        var jEntry = (Newtonsoft.Json.Linq.JValue)entry;
                        ActiveBatChargeFaults.Add((BatChargeFaultEnum)jEntry.Value<byte>());
                    }
                    ForcePropertyChange(nameof(HasBatChargeFaults));
                    break;
                case AttributeId.EndpointList:
                    // Rebuilt from the array with each entry read as a 16-bit value; no derived
                    // flag depends on this list, so no forced notification follows.
                    EndpointList = [];
                    foreach (var entry in (Newtonsoft.Json.Linq.JArray?)value ?? [])
                    {
                        var jEntry = (Newtonsoft.Json.Linq.JValue)entry;
                        EndpointList.Add(jEntry.Value<ushort>());
                    }
                    break;
                // Any attribute ID missing from AttributeId throws
                // MatterUnknownAttributeException; for example 0x0020 produces a message ending in
                // attribute ID: 32.
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
