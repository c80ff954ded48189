/*
 * Declares the enumerations that the EIB datapoint code uses to tag a value with its datapoint
 * subtype, and a few smaller option sets used inside datapoint fields: day of week, read
 * direction, permission, alarm priority, string encoding and a kind of 8-bit unsigned value. The
 * remaining enums each list the subtypes of one datapoint main type, plus a list of M-Bus media.
 * Most of them carry TypeConverterAttribute naming DescriptionEnumConverter, so
 * TypeDescriptor.GetConverter returns that converter for them. Their Description strings pair a
 * "main.sub" number with a label, and in nearly every member the numeric value equals the sub
 * part. No logic or shared state lives here, so the only contract is the member names and their
 * numbers.
 */
namespace RenriLia.EIB.DPT {
    using System;
    using System.ComponentModel;

    #region Date/Time

    /// <summary>
    /// Values are implicit and start at 0: AnyDay is 0, then Monday is 1 through Sunday at 7, so
    /// Monday through Sunday use the ISO 8601 weekday numbering. System.DayOfWeek puts Sunday at 0
    /// and Monday at 1, so casting System.DayOfWeek.Sunday to this enum yields AnyDay. Map Sunday
    /// explicitly rather than casting.
    /// </summary>
    public enum DPTDateTimeDayOfWeek {
        /// <summary>
        /// Being 0, AnyDay is also default(DPTDateTimeDayOfWeek), so a field that was never set
        /// reads as "any day" and not as a specific weekday.
        /// </summary>
        AnyDay,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
    }

    #endregion Date/Time

    #region Access Data

    /// <summary>
    /// Two members with implicit values 0 and 1. LeftToRight is 0, so it is what an uninitialised
    /// field of this type holds.
    /// </summary>
    public enum DPTAccessDataReadDirection {
        LeftToRight,
        RightToLeft,
    }

    /// <summary>
    /// NotAccepted is 0 and Accepted is 1. A zeroed field therefore reads as not accepted, and a
    /// single bit cast to this type maps 0 to NotAccepted and 1 to Accepted.
    /// </summary>
    public enum DPTAccessDataPermission {
        NotAccepted,
        Accepted,
    }
    #endregion

    #region Alarminfo

    /// <summary>
    /// Implicit values are High 0, Medium 1, Low 2, Void 3 and NotUsed 4. Among the first three a
    /// smaller number means a more urgent priority, so sorting ascending puts High first. Void and
    /// NotUsed sit numerically above Low, so drop them before ranking by value or they will sort as
    /// the least urgent entries.
    /// </summary>
    public enum DPTAlarmInfoPriority {
        High,
        Medium,
        Low,
        Void,
        NotUsed,
    }
    #endregion

    #region String

    /// <summary>
    /// ASCII is 0 and ISO_8859_1 is 1. These match DPTStringType.StringASCII (0) and String88591
    /// (1) but sit one below DPTCharacterSetType.CharASCII (1) and Char88591 (2). For example,
    /// casting DPTCharacterSetType.CharASCII straight to this enum yields ISO_8859_1, so convert
    /// between the two by name or with a switch.
    /// </summary>
    public enum DPTStringEncoding {
        ASCII,
        ISO_8859_1,
    }
    #endregion String

    #region 8-Bit Set

    /// <summary>
    /// Values are implicit, running 0 to 4 in declaration order. They do not line up with
    /// DPT8BitUnsignedType, where Scaling is 1, Angle 3, Value1Ucount 10 and DALI 99.
    /// DPT8BitUnsignedType.Scaling (1) cast to this enum becomes DPT_Angle. Reordering or inserting
    /// members here shifts every later value.
    /// </summary>
    public enum DPT8BitUnsignedValueType {
        DPT_Scaling,
        DPT_Angle,
        DPT_RelPos_Valve,
        DPT_Value_1_Ucount,
        DPT_DALI,
    }

    #endregion 8-Bit Set
    #region MBUS Types

    /// <summary>
    /// Every medium number is explicit and fits in one byte, from 0 to 0xFF (255). They fall in
    /// groups: 0 to 15 without gaps, then 21 to 25, 32 to 33, 40 to 41, 55 and 255. C# still allows
    /// casting a number with no member, such as 16, to this type, but Enum.IsDefined returns false
    /// for it and no Description exists for it. Check IsDefined before showing or matching the
    /// label.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum MBusMedium {
        [Description("Other")]
        Other = 0               ,
        [Description("Oil")]
        Oil = 1                 ,
        [Description("Electricity")]
        Electricity = 2         ,
        [Description("Gas")]
        Gas = 3                 ,
        /// <summary>
        /// HeatReturn (4) and HeatFlow (12) differ only in where the volume is measured, as their
        /// Descriptions say. CoolingLoadReturn (10) and CoolingLoadFlow (11) split the same way.
        /// </summary>
        [Description("Heat (volume measured at return temperature / outlet)")]
        HeatReturn = 4          ,
        [Description("Steam")]
        Steam = 5               ,
        [Description("Warm Water")]
        WarmWater = 6           ,
        [Description("Water")]
        Water = 7               ,
        [Description("Heat Cost Allocator")]
        HeatCostAllocator = 8   ,
        [Description("Compressed Air")]
        CompressedAir = 9       ,
        [Description("Cooling load meter (return temp / outlet)")]
        CoolingLoadReturn = 10  ,
        [Description("Cooling load meter (flow temp / inlet)")]
        CoolingLoadFlow = 11    ,
        [Description("Heat (volume measured at flow temperature / inlet)")]
        HeatFlow = 12           ,
        [Description("Heat / Cooling load meter")]
        HeatCoolingLoad = 13    ,
        [Description("Bus / System")]
        BusSystem = 14          ,
        [Description("Unknown Medium")]
        UnknownMedium = 15      ,
        [Description("Hot Water")]
        HotWater = 21           ,
        [Description("Cold Water")]
        ColdWater = 22          ,
        [Description("Dual Register Water Meter")]
        DualWater = 23          ,
        [Description("Pressure")]
        Pressure = 24           ,
        [Description("A/D Converter")]
        AdConverter = 25        ,
        [Description("Breaker (electricity)")]
        BreakerElectricity = 32 ,
        [Description("Valve (gas or water)")]
        Valve = 33              ,
        [Description("Waste Water")]
        WasteWater = 40         ,
        [Description("Garbage")]
        Garbage = 41            ,
        [Description("Radio Converter (meter side)")]
        RadioConverter = 55     ,
        /// <summary>
        /// Reserved is 0xFF, far above the other groups. A range test such as value &lt;= 55
        /// excludes it, while a byte cast of 255 lands on it.
        /// </summary>
        [Description("Reserved")]
        Reserved = 0xFF         ,
    }
    #endregion

    /// <summary>
    /// Each value is the three-digit part after "1." in its Description; for example, "1.100
    /// Cooling/Heating" gives HeatCool = 100. The values jump from 19 to 21 and from 23 to 100, so
    /// walk the members with Enum.GetValues rather than a numeric loop.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTBooleanType {
        /// <summary>
        /// Undefined is 0 and therefore the default, so a newly created setting of this type stands
        /// for subtype 1.000 until it is assigned.
        /// </summary>
        [Description("1.000 Undefined")]
        Undefined                   = 0     ,
        [Description("1.001 Switch")]
        Switch                      = 1     ,
        [Description("1.002 Bool")]
        Bool                        = 2     ,
        [Description("1.003 Enable")]
        Enable                      = 3     ,
        [Description("1.004 Ramp")]
        Ramp                        = 4     ,
        [Description("1.005 Alarm")]
        Alarm                       = 5     ,
        [Description("1.006 Binary Value")]
        BinaryValue                 = 6     ,
        [Description("1.007 Step")]
        Step                        = 7     ,
        [Description("1.008 Up/Down")]
        UpDown                      = 8     ,
        [Description("1.009 Open/Close")]
        OpenClose                   = 9     ,
        /// <summary>
        /// The member name and its label differ here: ToString() gives "Start" while the
        /// Description reads "1.010 Start/Stop". Code that matches displayed text must compare
        /// against the Description, not the name. Ack at 16 differs from its label in the same way.
        /// </summary>
        [Description("1.010 Start/Stop")]
        Start                       = 10    ,
        [Description("1.011 State")]
        State                       = 11    ,
        [Description("1.012 Invert")]
        Invert                      = 12    ,
        [Description("1.013 Dim Send Style")]
        DimSendStyle                = 13    ,
        [Description("1.014 Input Source")]
        InputSource                 = 14    ,
        [Description("1.015 Reset")]
        Reset                       = 15    ,
        [Description("1.016 Acknowledge")]
        Ack                         = 16    ,
        [Description("1.017 Trigger")]
        Trigger                     = 17    ,
        [Description("1.018 Occupancy")]
        Occupancy                   = 18    ,
        [Description("1.019 Window/Door")]
        WindowDoor                  = 19    ,
        [Description("1.021 Logical Function")]
        LogicalFunction             = 21    ,
        [Description("1.022 Scene AB")]
        SceneAB                     = 22    ,
        [Description("1.023 Shutter/Blinds Mode")]
        ShutterBlindsMode           = 23    ,
        [Description("1.100 Cooling/Heating")]
        HeatCool                    = 100   ,
    }

    /// <summary>
    /// This enum has no Undefined member. Value 0 is ValueAcceleration ("14.000"), so
    /// default(DPT4OctetFloatType) and any zeroed field mean acceleration rather than "unset".
    /// Values run without gaps from 0 to 79, each equal to the subtype after "14.".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT4OctetFloatType {
        [Description("14.000 Acceleration")]
        ValueAcceleration                   = 0     ,
        [Description("14.001 Angular Acceleration")]
        ValueAngularAcceleration            = 1     ,
        [Description("14.002 Activation Energy")]
        ValueActivationEnergy               = 2     ,
        [Description("14.003 Activity (Radioactive)")]
        ValueActivity                       = 3     ,
        [Description("14.004 Amount of Substance (mol)")]
        ValueMol                            = 4     ,
        [Description("14.005 Amplitude")]
        ValueAmplitude                      = 5     ,
        [Description("14.006 Angle Radiant")]
        ValueAngleRad                       = 6     ,
        [Description("14.007 Angle Degree")]
        ValueAngleDeg                       = 7     ,
        [Description("14.008 Angular Momentum")]
        ValueAngularMomentum                = 8     ,
        [Description("14.009 Anglular Velocity")]
        ValueAngularVelocity                = 9     ,
        [Description("14.010 Area")]
        ValueArea                           = 10    ,
        [Description("14.011 Capacitance")]
        ValueCapacitance                    = 11    ,
        [Description("14.012 Charge Density (surface)")]
        ValueChargeDensitySurface           = 12    ,
        [Description("14.013 Charge Density (volume)")]
        ValueChargeDensityVolume            = 13    ,
        [Description("14.014 Compressibility")]
        ValueCompressibility                = 14    ,
        [Description("14.015 Conductance")]
        ValueConductance                    = 15    ,
        [Description("14.016 Electrical Conductivity")]
        ValueElectricalConductivity         = 16    ,
        [Description("14.017 Density")]
        ValueDensity                        = 17    ,
        [Description("14.018 Electric Charge")]
        ValueElectricCharge                 = 18    ,
        [Description("14.019 Electric Current")]
        ValueElectricCurrent                = 19    ,
        [Description("14.020 Electric Current Density")]
        ValueElectricCurrentDensity         = 20    ,
        [Description("14.021 Electric Dipole Moment")]
        ValueElectricDipoleMoment           = 21    ,
        [Description("14.022 Electric Displacement")]
        ValueElectricDisplacement           = 22    ,
        [Description("14.023 Electric Field Strength")]
        ValueElectricFieldStrength          = 23    ,
        [Description("14.024 Electric Flux")]
        ValueElectricFlux                   = 24    ,
        [Description("14.025 Electric Flux Density")]
        ValueElectricFluxDensity            = 25    ,
        [Description("14.026 Electric Polarization")]
        ValueElectricPolarization           = 26    ,
        [Description("14.027 Electric Potential")]
        ValueElectricPotential              = 27    ,
        [Description("14.028 Electric Potential Difference")]
        ValueElectricPotentialDifference    = 28    ,
        [Description("14.029 Electromagnetic Moment")]
        ValueElectromagneticMoment          = 29    ,
        [Description("14.030 Electromotive Force")]
        ValueElectromotiveForce             = 30    ,
        [Description("14.031 Energy")]
        ValueEnergy                         = 31    ,
        [Description("14.032 Force")]
        ValueForce                          = 32    ,
        [Description("14.033 Frequency")]
        ValueFrequency                      = 33    ,
        [Description("14.034 Angular Frequency")]
        ValueAngularFrequency               = 34    ,
        [Description("14.035 Heat Capacity")]
        ValueHeatCapacity                   = 35    ,
        [Description("14.036 Heat Flow Rate")]
        ValueHeatFlowRate                   = 36    ,
        [Description("14.037 Heat Quantity")]
        ValueHeatQuantity                   = 37    ,
        [Description("14.038 Impedance")]
        ValueImpedance                      = 38    ,
        [Description("14.039 Length")]
        ValueLength                         = 39    ,
        [Description("14.040 Light Quantity")]
        ValueLightQuantity                  = 40    ,
        [Description("14.041 Luminance")]
        ValueLuminance                      = 41    ,
        [Description("14.042 Luminous Flux")]
        ValueLuminousFlux                   = 42    ,
        [Description("14.043 Luminous Intensity")]
        ValueLuminousIntensity              = 43    ,
        [Description("14.044 Magnetic Field Strength")]
        ValueMagneticFieldStrength          = 44    ,
        [Description("14.045 Magnetic Flux")]
        ValueMagneticFlux                   = 45    ,
        [Description("14.046 Magnetic Flux Density")]
        ValueMagneticFluxDensity            = 46    ,
        [Description("14.047 Magnetic Moment")]
        ValueMagneticMoment                 = 47    ,
        [Description("14.048 Magnetic Polarization")]
        ValueMagneticPolarization           = 48    ,
        [Description("14.049 Magnetization")]
        ValueMagnetization                  = 49    ,
        [Description("14.050 Magneto Motive Force")]
        ValueMagnetoMotiveForce             = 50    ,
        [Description("14.051 Mass")]
        ValueMass                           = 51    ,
        [Description("14.052 Mass Flux")]
        ValueMassFlux                       = 52    ,
        [Description("14.053 Momentum")]
        ValueMomentum                       = 53    ,
        [Description("14.054 Phase Angle (rad)")]
        ValuePhaseAngleRad                  = 54    ,
        [Description("14.055 Phase Angle (deg)")]
        ValuePhaseAngleDeg                  = 55    ,
        [Description("14.056 Power")]
        ValuePower                          = 56    ,
        [Description("14.057 Power Factor")]
        ValuePowerFactor                    = 57    ,
        [Description("14.058 Pressure")]
        ValuePressure                       = 58    ,
        [Description("14.059 Reactance")]
        ValueReactance                      = 59    ,
        [Description("14.060 Resistance")]
        ValueResistance                     = 60    ,
        [Description("14.061 Resistivity")]
        ValueResistivity                    = 61    ,
        [Description("14.062 Self Inductance")]
        ValueSelfInductance                 = 62    ,
        [Description("14.063 Solid Angle")]
        ValueSolidAngle                     = 63    ,
        [Description("14.064 Sound Intensity")]
        ValueSoundIntensity                 = 64    ,
        [Description("14.065 Speed")]
        ValueSpeed                          = 65    ,
        [Description("14.066 Stress")]
        ValueStress                         = 66    ,
        [Description("14.067 Surface Tension")]
        ValueSurfaceTension                 = 67    ,
        /// <summary>
        /// Example of the numbering rule: "14.068 Common Temperature" carries value 68. A stored 68
        /// therefore maps back to this member and to its label.
        /// </summary>
        [Description("14.068 Common Temperature")]
        ValueCommonTemperature              = 68    ,
        [Description("14.069 Absolute Temperature")]
        ValueAbsoluteTemperature            = 69    ,
        [Description("14.070 TemperatureDifference")]
        ValueTemperatureDifference          = 70    ,
        [Description("14.071 Thermal Capacity")]
        ValueThermalCapacity                = 71    ,
        [Description("14.072 Thermal Conductivity")]
        ValueThermalConductivity            = 72    ,
        [Description("14.073 Thermoelectric Power")]
        ValueThermoelectricPower            = 73    ,
        [Description("14.074 Time")]
        ValueTime                           = 74    ,
        [Description("14.075 Torque")]
        ValueTorque                         = 75    ,
        [Description("14.076 Volume")]
        ValueVolume                         = 76    ,
        [Description("14.077 Volume Flux")]
        ValueVolumeFlux                     = 77    ,
        [Description("14.078 Weight")]
        ValueWeight                         = 78    ,
        [Description("14.079 Work")]
        ValueWork                           = 79    ,
    }

    /// <summary>
    /// Value 0 is named Undefined, but its Description is "13.000 4Byte Signed", so the label shown
    /// for 0 names the generic signed type. Defined values are 0, 1, 2, 10 to 15 and 100.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT4OctetSignedType {
        [Description("13.000 4Byte Signed")]
        Undefined               = 0     ,
        [Description("13.001 Value 4 Count")]
        Value4Count             = 1     ,
        [Description("13.002 Flow Rate (m3/h)")]
        FlowRate                = 2     ,
        /// <summary>
        /// The energy members come in unit pairs: ActiveEnergyWh (10) and ActiveEnergykWh (13)
        /// differ by a factor of 1000 in their units. Apparent energy (11 and 14) and reactive
        /// energy (12 and 15) follow the same pattern, so choosing the wrong member of a pair
        /// scales the reading by 1000.
        /// </summary>
        [Description("13.010 Active Energy (Wh)")]
        ActiveEnergyWh          = 10    ,
        [Description("13.011 Apparant Energy (VAh)")]
        ApparantEnergyVAh       = 11    ,
        [Description("13.012 Reactive Energy (VARh)")]
        ReactiveEnergyVARh      = 12    ,
        [Description("13.013 Active Energy (kWh)")]
        ActiveEnergykWh         = 13    ,
        [Description("13.014 Apparant Energy (kVAh)")]
        ApparantEnergykVAh      = 14    ,
        [Description("13.015 Reactive Energy (kVARh)")]
        ReactiveEnergykVARh     = 15    ,
        /// <summary>
        /// LongDeltaTimeSec is 100, matching "13.100", and the unit given in its Description is
        /// seconds.
        /// </summary>
        [Description("13.100 Long Delta Time (s)")]
        LongDeltaTimeSec        = 100   ,
    }

    /// <summary>
    /// Three members: 0 is Undefined, and 1 and 2 follow the "218.001" and "218.002" subtypes.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT4OctetSignedWithStatusType {
        [Description("218.000 Undefined")]
        Undefined       = 0     ,
        [Description("218.001 Volume (Liter)")]
        VolumeLiter     = 1     ,
        [Description("218.002 Flow Rate (m3/h)")]
        FlowRate        = 2     ,
    }

    /// <summary>
    /// Only Undefined (0) and Value4Ucount (1) exist, matching "12.000" and "12.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT4OctetUnsignedType {
        [Description("12.000 Undefined")]
        Undefined       = 0     ,
        [Description("12.001 Value 4 Ucount")]
        Value4Ucount    = 1     ,
    }

    /// <summary>
    /// Two members: Undefined at 0 and MeteringValue at 1, matching "229.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT5OctetWithStatusType {
        [Description("229.000 Undefined")]
        Undefined       = 0     ,
        [Description("229.001 MeteringValue")]
        MeteringValue   = 1     ,
    }

    /// <summary>
    /// The only defined values are 0 and 600, taken from "251.600". Per the Description, RGBValue
    /// holds four components, each ranging over 0 to 255, which is one byte apiece.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT6ByteColorRGBWType {
        [Description("251.000 Undefined")]
        Undefined       = 0     ,
        [Description("251.600 RGB value 4x(0..255)")]
        RGBValue        = 600   ,
    }

    /// <summary>
    /// Member names and values here (0, 100, 101) are identical to DPT8OctetTempSetpointType. A
    /// cast between the two keeps the same meaning, even though the main numbers 222 and 275
    /// differ.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT6OctetTempSetpointType {
        [Description("222.000 Undefined")]
        Undefined                   = 0     ,
        [Description("222.100 Temperature Setpoint Setting")]
        TempRoomSetpSet             = 100   ,
        [Description("222.101 Temperature Setpoint Shift")]
        TempRoomSetpSetShift        = 101   ,
    }

    /// <summary>
    /// Three members with values 0, 1 and 2, matching "21.000" through "21.002".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8BitSetType {
        [Description("21.000 Undefined")]
        Undefined           = 0     ,
        [Description("21.001 General Status")]
        GeneralStatus       = 1     ,
        [Description("21.002 Device Control")]
        DeviceControl       = 2     ,
    }

    /// <summary>
    /// The defined values are 0, 1, 10 and 20, each taken from the part after "6.".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8BitSignedType {
        [Description("6.000 Undefined")]
        Undefined       = 0     ,
        [Description("6.001 Percent V8")]
        PercentV8       = 1     ,
        [Description("6.010 Value 1 Count")]
        Value1Count     = 10    ,
        [Description("6.020 Status With Mode")]
        StatusMode3     = 20    ,
    }

    /// <summary>
    /// Two members: Undefined (0) and RelSignedValue (1), matching "204.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8BitSignedWithStatusType {
        [Description("204.000 Undefined")]
        Undefined       = 0     ,
        [Description("204.001 Relative signed value (%)")]
        RelSignedValue  = 1     ,
    }

    /// <summary>
    /// The values 0, 1, 3, 4, 5, 6 and 10 follow the part after "5.". DALI is the one member whose
    /// Description has no subtype number.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8BitUnsignedType {
        [Description("5.000 Undefined")]
        Undefined       = 0     ,
        [Description("5.001 Scaling")]
        Scaling         = 1     ,
        [Description("5.003 Angle")]
        Angle           = 3     ,
        [Description("5.004 Percent")]
        PercentU8       = 4     ,
        [Description("5.005 Decimal Factor")]
        DecimalFactor   = 5     ,
        [Description("5.006 Tariff")]
        Tariff          = 6     ,
        [Description("5.010 Count")]
        Value1Ucount    = 10    ,
        /// <summary>
        /// The Description reads "5.XXX", so the value 99 is not taken from a subtype number as it
        /// is for the other members. Code that rebuilds a "5.xxx" number from the value would
        /// produce 5.099 here.
        /// </summary>
        [Description("5.XXX DALI (dimming value to percent conversion)")]
        DALI            = 99    ,
    }

    /// <summary>
    /// Three members with values 0, 1 and 2, matching "202.000" through "202.002".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8BitUnsignedWithStatusType {
        [Description("202.000 Undefined")]
        Undefined       = 0     ,
        [Description("202.001 Unsigned Relative Value")]
        RelValueZ       = 1     ,
        [Description("202.002 Unsigned Counter Value")]
        UCountValue8Z   = 2     ,
    }

    /// <summary>
    /// The defined values are 0, 10, 11 and 12, so 1 to 9 are not members. Enum.IsDefined returns
    /// false for them.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8OctetSignedType {
        [Description("29.000 Undefined")]
        Undefined           = 0     ,
        [Description("29.010 Active Energy")]
        ActiveEnergy        = 10    ,
        [Description("29.011 Apparant Energy")]
        ApparantEnergy      = 11    ,
        [Description("29.012 Reactive Energy")]
        ReactiveEnergy      = 12    ,
    }

    /// <summary>
    /// See DPT6OctetTempSetpointType: the same names and the same values 0, 100 and 101 are used
    /// here.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT8OctetTempSetpointType {
        [Description("275.000 Undefined")]
        Undefined           = 0     ,
        [Description("275.100 Temperature Setpoint Setting")]
        TempRoomSetpSet     = 100   ,
        [Description("275.101 Temperature Setpoint Shift")]
        TempRoomSetpSetShift = 101  ,
    }

    /// <summary>
    /// This enum has a single member, AccessData, at 0. It is both the default and the only defined
    /// value, so every zero-initialised field of this type already equals it.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTAccessDataType {
        [Description("15.000 Entrance Access")]
        AccessData  = 0     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and AlarmInfo (1), matching "219.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTAlarmInfoType {
        [Description("219.000 Undefined")]
        Undefined   = 0     ,
        [Description("219.001 Alarm Info")]
        AlarmInfo   = 1     ,
    }

    /// <summary>
    /// Undefined takes 0 here, so the two character sets start at 1: CharASCII is 1 and Char88591
    /// is 2.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTCharacterSetType {
        [Description("4.000 Undefined")]
        Undefined   = 0     ,
        [Description("4.001 ASCII")]
        CharASCII   = 1     ,
        [Description("4.002 8859 1")]
        Char88591   = 2     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and DateTime (1), matching "19.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTDateTimeType {
        [Description("19.000 Undefined")]
        Undefined       = 0     ,
        [Description("19.001 Date Time")]
        DateTime        = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and Date (1), matching "11.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTDateType {
        [Description("11.000 Undefined")]
        Undefined       = 0     ,
        [Description("11.001 Date")]
        Date            = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and FlaggedScaling (1).
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTFlaggedScalingType {
        [Description("239.000 Undefined")]
        Undefined       = 0     ,
        [Description("239.001 Scene Config")]
        FlaggedScaling  = 1     ,
    }

    /// <summary>
    /// Values 0 to 3, one for each subtype from "23.000" to "23.003".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTN2ValueType {
        [Description("23.000 Undefined")]
        Undefined           = 0     ,
        [Description("23.001 On/Off Action")]
        OnOffAction         = 1     ,
        [Description("23.002 Alarm Reaction")]
        AlarmReaction       = 2     ,
        [Description("23.003 Up/Down Action")]
        UpDownAction        = 3     ,
    }

    /// <summary>
    /// Values are not contiguous: 0 to 8, 11 to 14, 17, 20, 100 to 114 and 120 to 122. Use
    /// Enum.GetValues to enumerate them. Each value is the part after "20." in its Description, for
    /// example "20.102 HVAC Mode" gives 102.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTN8ValueType {
        [Description("20.000 Undefined")]
        Undefined                   = 0     ,
        [Description("20.001 SCLO Mode")]
        SCLOMode                    = 1     ,
        [Description("20.002 Building Mode")]
        BuildingMode                = 2     ,
        [Description("20.003 Occ Mode")]
        OccMode                     = 3     ,
        [Description("20.004 Priority")]
        Priority                    = 4     ,
        [Description("20.005 Light Application Mode")]
        LightApplicationMode        = 5     ,
        [Description("20.006 Application Area")]
        ApplicationArea             = 6     ,
        [Description("20.007 Alarm Class Type")]
        AlarmClassType              = 7     ,
        [Description("20.008 PSU Mode")]
        PSUMode                     = 8     ,
        [Description("20.011 Error Class System")]
        ErrorClassSystem            = 11    ,
        [Description("20.012 Error Class HVAC")]
        ErrorClassHVAC              = 12    ,
        [Description("20.013 Time Delay")]
        TimeDelay                   = 13    ,
        [Description("20.014 Beaufort Wind Force Scale")]
        BeaufortWindForceScale      = 14    ,
        [Description("20.017 SensorSelect")]
        SensorSelect                = 17    ,
        [Description("20.020 Actuator Connect Type")]
        ActuatorConnectType         = 20    ,
        [Description("20.100 Fuel Type")]
        FuelType                    = 100   ,
        [Description("20.101 Burner Type")]
        BurnerType                  = 101   ,
        [Description("20.102 HVAC Mode")]
        HVACMode                    = 102   ,
        [Description("20.103 DHW Mode")]
        DHWMode                     = 103   ,
        [Description("20.104 Load Priority")]
        LoadPriority                = 104   ,
        [Description("20.105 HVAC Contr Mode")]
        HVACContrMode               = 105   ,
        [Description("20.106 HVAC Emerg Mode")]
        HVACEmergMode               = 106   ,
        [Description("20.107 Changeover Mode")]
        ChangeoverMode              = 107   ,
        [Description("20.108 Valve Mode")]
        ValveMode                   = 108   ,
        [Description("20.109 Damper Mode")]
        DamperMode                  = 109   ,
        [Description("20.110 Heater Mode")]
        HeaterMode                  = 110   ,
        [Description("20.111 Fan Mode")]
        FanMode                     = 111   ,
        [Description("20.112 Master Slave Mode")]
        MasterSlaveMode             = 112   ,
        [Description("20.113 Status Room Setp")]
        StatusRoomSetp              = 113   ,
        [Description("20.114 Metering_DeviceType")]
        Metering_DeviceType         = 114   ,
        [Description("20.120 ADA Type")]
        ADAType                     = 120   ,
        [Description("20.121 Backup Mode")]
        BackupMode                  = 121   ,
        [Description("20.122 Start Synchronization")]
        StartSynchronization        = 122   ,
    }

    /// <summary>
    /// Two members: Undefined (0) and PrioritisedModeControl (1), matching "236.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTPrioritisedModeControlType {
        [Description("236.000 Undefined")]
        Undefined                   = 0     ,
        [Description("236.001 Prioritised Mode Control")]
        PrioritisedModeControl      = 1     ,
    }

    /// <summary>
    /// The defined values are 0, 1 and 600. DaliDiagnostics takes 600 from "238.600", so the gap
    /// between 1 and 600 contains no members.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTSceneConfigType {
        [Description("238.000 Undefined")]
        Undefined           = 0     ,
        [Description("238.001 Scene Config")]
        SceneConfig         = 1     ,
        [Description("238.600 DALI Diagnostics")]
        DaliDiagnostics     = 600   ,
    }

    /// <summary>
    /// Two members: Undefined (0) and SceneControl (1), matching "18.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTSceneControlType {
        [Description("18.000 Undefined")]
        Undefined       = 0     ,
        [Description("18.001 Scene Control")]
        SceneControl    = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and SceneInfo (1), matching "26.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTSceneInfoType {
        [Description("26.000 Undefined")]
        Undefined   = 0     ,
        [Description("26.001 Scene Info")]
        SceneInfo   = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and SceneNumber (1), matching "17.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTSceneNumberType {
        [Description("17.000 Undefined")]
        Undefined       = 0     ,
        [Description("17.001 Scene Number")]
        SceneNumber     = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and SerialNumber (1), matching "221.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTSerialNumberType {
        [Description("221.000 Undefined")]
        Undefined       = 0     ,
        [Description("221.001 Serial Number")]
        SerialNumber    = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and TariffActiveEnergy (1), matching "235.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTSignedValueWithClassificationAndValidityType {
        [Description("235.000 Undefined")]
        Undefined           = 0     ,
        [Description("235.001 Tariff Active Energy")]
        TariffActiveEnergy  = 1     ,
    }

    /// <summary>
    /// Undefined, StringASCII and Ascii all hold the value 0, so they compare equal to one another.
    /// Enum.ToString on 0 returns one of the three names without a guarantee of which, so tell them
    /// apart by context, not by name. String88591 is the only other value, 1.
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTStringType {
        [Description("16.000 Undefined")]
        Undefined       = 0     ,
        [Description("16.000 ASCII")]
        StringASCII     = 0     ,
        /// <summary>
        /// Ascii is an alias defined as StringASCII, so it is 0 as well. It carries no Description
        /// attribute of its own.
        /// </summary>
        Ascii           = StringASCII,
        [Description("16.001 8859 1")]
        String88591     = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and TimeOfDay (1), matching "10.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTTimeType {
        [Description("10.000 Undefined")]
        Undefined       = 0     ,
        [Description("10.001 TimeOfDay")]
        TimeOfDay       = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and VarString88591 (1), matching "24.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTVarString88591Type {
        [Description("24.000 Undefined")]
        Undefined           = 0     ,
        [Description("24.001 ISO 8859-1")]
        VarString88591      = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and UTF8 (1), matching "28.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTVarStringUTF8Type {
        [Description("28.000 Undefined")]
        Undefined           = 0     ,
        [Description("28.001 UTF-8")]
        UTF8          = 1     ,
    }

    /// <summary>
    /// Two members: Undefined (0) and Version (1), matching "217.001".
    /// </summary>
    [TypeConverterAttribute(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPTVersionType {
        [Description("217.000 Undefined")]
        Undefined       = 0     ,
        [Description("217.001 Version")]
        Version         = 1     ,
    }
}
