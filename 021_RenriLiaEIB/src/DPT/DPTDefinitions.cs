/*
 * Holds enums for KNX datapoint types. In two of them the member order encodes bit fields, so each
 * member's integer value is the raw field value. In the other three each value carries the
 * sub-number of a datapoint type and is labelled by Description attributes, with a
 * DescriptionEnumConverter attached to the enum.
 */
namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// 1-bit controlled value. Bit1: Control/No Control, Bit0: Value.
    /// </summary>
    public enum DPT1BitControlledValue
    {
        /// <summary>
        /// Implicit values 0 to 3 follow the summary layout, so ControlValueTrue is 3 (0b11:
        /// control bit and value bit set) and NoControlValueTrue is 1.
        /// </summary>
        NoControlValueFalse,
        NoControlValueTrue,
        ControlValueFalse,
        ControlValueTrue,
    }

    [System.ComponentModel.TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT16BitSetType
    {
        /// <summary>
        /// The binary literal with digit separators evaluates to 0; each member's value here equals
        /// the number after "22." in its description.
        /// </summary>
        [System.ComponentModel.Description("22.000 Undefined")]
        Undefined = 0b0000_00000_00000_00,

        [System.ComponentModel.Description("22.100 DHW Controller Status")]
        DHWControllerStatus = 100,

        [System.ComponentModel.Description("22.101 RHCC Status")]
        RHCCStatus = 101,

        /// <summary>
        /// 0b1111_101000 is 512+256+128+64+32+8 = 1000, matching 22.1000.
        /// </summary>
        [System.ComponentModel.Description("22.1000 Media")]
        Media = 0b1111_101000,

        [System.ComponentModel.Description("22.1010 Channel Activation")]
        ChannelActivation = 1010,
    }

    /// <summary>
    /// 3-bit controlled value. Bit3: Control/No Control, Bit2–Bit0: Step.
    /// </summary>
    public enum DPT3BitControlledValue
    {
        /// <summary>
        /// Implicit values run 0 to 15: bit 3 selects False (0) or True (8) and bits 2 to 0 give
        /// the step, Break being step 0, so TrueStep3 = 8 + 3 = 11.
        /// </summary>
        FalseBreak,
        FalseStep1,
        FalseStep2,
        FalseStep3,
        FalseStep4,
        FalseStep5,
        FalseStep6,
        FalseStep7,
        TrueBreak,
        TrueStep1,
        TrueStep2,
        TrueStep3,
        TrueStep4,
        TrueStep5,
        TrueStep6,
        TrueStep7,
    }

    [System.ComponentModel.TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetUnsignedValueWithSetType
    {
        /// <summary>
        /// As in the 22.xxx set, each value equals the sub-number in its description, e.g.
        /// ActuatorPositionDemand = 104 for 207.104.
        /// </summary>
        [System.ComponentModel.Description("207.000 Undefined")]
        Undefined = 0,

        [System.ComponentModel.Description("207.100 Status Burner Controller")]
        StatusBUC = 100,

        [System.ComponentModel.Description("207.101 Locking Signal")]
        LockingSignal = 101,

        [System.ComponentModel.Description("207.102 Boiler Controller Demand Signal")]
        BoilerControllerDemandSignal = 102,

        [System.ComponentModel.Description("207.104 Actuator Position Demand")]
        ActuatorPositionDemand = 104,

        [System.ComponentModel.Description("207.105 Actuator Position Status")]
        ActuatorPositionStatus = 105,

        [System.ComponentModel.Description("207.600 Status Lighting Actuator")]
        StatusLightingActuator = 600,
    }

    [System.ComponentModel.TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT3OctetUnsignedValueWithEnumType
    {
        [System.ComponentModel.Description("206.000 Undefined")]
        Undefined = 0,

        [System.ComponentModel.Description("206.100 HVAC Mode Next")]
        HVACModeNext = 100,

        [System.ComponentModel.Description("206.102 DHW Mode Next")]
        DHWModeNext = 102,

        [System.ComponentModel.Description("206.104 Occ Mode Next")]
        OccModeNext = 104,

        [System.ComponentModel.Description("206.105 Building Mode Next")]
        BuildingModeNext = 105,
    }
}
