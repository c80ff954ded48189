using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;

using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;

using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing;

/// <summary>
/// Provides access to measurement of pressure in kilopascals (kPa).
/// (Cluster Id: 0x040B, 1027)
/// </summary>
[Serializable]
public class PressureMeasurementCluster : ClusterBase
{
    /// <summary>
    /// Measured value (in kPa).
    /// </summary>
    private short? _measuredValue;
    /// <summary>
    /// Min. measured value (in kPa).
    /// </summary>
    private short? _minMeasuredValue;
    /// <summary>
    /// Max. measured value (in kPa).
    /// </summary>
    private short? _maxMeasuredValue;
    /// <summary>
    /// Measurement accuracy (in kPa).
    /// </summary>
    private ushort _tolerance;
    /// <summary>
    /// Measured value (in kPa) with 10^Scale applied.
    /// </summary>
    private short? _scaledValue;
    /// <summary>
    /// Min. measured value (in kPa) with 10^Scale applied.
    /// </summary>
    private short? _minScaledValue;
    /// <summary>
    /// Max. measured value (in kPa) with 10^Scale applied.
    /// </summary>
    private short? _maxScaledValue;
    /// <summary>
    /// Measurement accuracy (in kPa) with 10^Scale applied.
    /// </summary>
    private ushort _scaledTolerance;
    /// <summary>
    /// Indicates the power of 10 by which to multiply the scalable values.
    /// </summary>
    private sbyte _scale;

    /// <summary>
    /// Supported cluster features
    /// (Attribute ID: 0xFFFC, 65532)
    /// </summary>
    private Features SupportedFeatures => (Features)FeatureMap;

    /// <summary>
    /// Gets whether the device supports extended features (the ScaledValue, MinScaledValue, MaxScaledValue, ScaledTolerance and Scale attributes).
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsExtended => SupportedFeatures.HasFlag(Features.EXT);
    /// <summary>
    /// Gets whether the device reports measurement accuracy.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsTolerance => HasAttribute((uint)AttributeId.Tolerance);
    /// <summary>
    /// Gets whether the device reports measurement accuracy with 10^Scale applied (in kPa).
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsScaledTolerance => SupportsExtended && HasAttribute((uint)AttributeId.ScaledTolerance);

    /// <summary>
    /// Initializes a new instance of the <see cref="Clusters.Application.MeasurementAndSensing.PressureMeasurementCluster"/> class.
    /// </summary>
    /// <param name="attributeValueObjects">Attribute value objects.</param>
    public PressureMeasurementCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.PressureMeasurement, "Pressure Measurement", attributeValueObjects)
    {
    }

    /// <summary>
    /// Method is no longer used and will be removed in a later release.
    /// </summary>
    public PressureMeasurementCluster()
    {
    }

    /// <summary>
    /// Revision of this cluster that the driver implements. It is reported separately from the
    /// revision the device itself announces.
    /// </summary>
    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = SettingCategory.Info, ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 3;
    /// <summary>
    /// Lists the descriptions of every Features flag set in FeatureMap. The only known flag is EXT,
    /// so an unset map gives an empty list.
    /// </summary>
    [NodeSetting(DisplayName = "Supported Features", Category = SettingCategory.Info, Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
    /// <summary>
    /// Marks this as an application cluster and not a utility one. Hidden because users never need
    /// to change or inspect it.
    /// </summary>
    [NodeSetting(DisplayName = "Cluster Type", Category = SettingCategory.Info, ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    /// <summary>
    /// Gets the measured pressure in kilopascals.
    /// (Attribute ID: 0x0000, 0)
    /// </summary>
    [NodeValue(DisplayName = "Measured Value", ReadOnly = true, Description = "Represents the pressure in kPa.", Template = "Label")]
    public short? MeasuredValue
    {
        // Null means the device reported no valid reading, because the measurement was out of band
        // or unknown. Zero is a real reading and is not the same as null.
        get => _measuredValue;
        // Read-only to users. This setter is reached only when SetAttributeCore applies a value
        // reported by the device.
        set
        {
            // No equality check is made, so every report raises a change notification, even when
            // the value repeats.
            _measuredValue = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the minimum measured pressure in kilopascals.
    /// (Attribute ID: 0x0001, 1)
    /// </summary>
    [NodeSetting(DisplayName = "Min Measured Value", ReadOnly = true, Description = "Represents the minimum measured pressure in kPa.")]
    public short? MinMeasuredValue
    {
        // Null means the lower bound is unknown. Readings should not fall below this value when it
        // is set.
        get => _minMeasuredValue;
        set
        {
            _minMeasuredValue = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the maximum measured pressure in kilopascals.
    /// (Attribute ID: 0x0002, 2)
    /// </summary>
    [NodeSetting(DisplayName = "Max Measured Value", ReadOnly = true, Description = "Represents the maximum measured pressure in kPa.")]
    public short? MaxMeasuredValue
    {
        // Null means the upper bound is unknown. Readings should not rise above this value when it
        // is set.
        get => _maxMeasuredValue;
        set
        {
            _maxMeasuredValue = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the measurement accuracy in kilopascals.
    /// (Attribute ID: 0x0003, 3)
    /// </summary>
    [NodeSetting(DisplayName = "Tolerance", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(ReportsTolerance), FilterPropertyValue = true)]
    public ushort Tolerance
    {
        // Not nullable. An attribute that was never reported stays 0, which looks the same as a
        // reported tolerance of zero, so ReportsTolerance decides whether the value is shown.
        get => _tolerance;
        set
        {
            _tolerance = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the measured pressure in kilopascals with 10^Scale applied.
    /// The ScaledValue field SHALL match the values indicated by the MeasuredValue Attribute.
    /// If the application clusterâ€™s MeasuredValue Attribute is null, then the ScaledValue field SHALL be null;
    /// otherwise, the ScaledValue field should be in accordance with the following formula: ScaledValue = (10^Scale) * MeasuredValue.
    /// (Attribute ID: 0x0010, 16)
    /// </summary>
    [NodeValue(DisplayName = "Scaled Value", ReadOnly = true, Description = "Represents the scaled pressure in kPa as follows: value = 10^Scale x MeasuredValue.", FilterPropertyName = nameof(SupportsExtended), FilterPropertyValue = true, Template = "Label")]
    public short? ScaledValue
    {
        // Not computed here from MeasuredValue and Scale. The device's reported value is stored as
        // it is. Example: MeasuredValue 101 with Scale 1 should arrive as 1010.
        get => _scaledValue;
        set
        {
            _scaledValue = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the minimum measured pressure in kilopascals with 10^Scale applied.
    /// The MinScaledValue field SHALL match the values indicated by the MinMeasuredValue Attribute.
    /// If the application clusterâ€™s MinMeasuredValue Attribute is null, then the MinScaledValue field SHALL be null;
    /// otherwise, the MinScaledValue field should be in accordance with the following formula: MinScaledValue = (10^Scale) * MinMeasuredValue.
    /// (Attribute ID: 0x0011, 17)
    /// </summary>
    [NodeSetting(DisplayName = "Min Scaled Value", ReadOnly = true, Description = "Represents the minimum scaled pressure in kPa as follows: value = 10^Scale x MeasuredValue.", FilterPropertyName = nameof(SupportsExtended), FilterPropertyValue = true)]
    public short? MinScaledValue
    {
        // Stored as reported, like ScaledValue. It should be null whenever MinMeasuredValue is
        // null.
        get => _minScaledValue;
        set
        {
            _minScaledValue = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the maximum measured pressure in kilopascals with 10^Scale applied.
    /// The MaxScaledValue field SHALL match the values indicated by the MaxMeasuredValue Attribute.
    /// If the application clusterâ€™s MaxMeasuredValue Attribute are null, then the MaxScaledValue field SHALL be null;
    /// otherwise, the MaxScaledValue field should be in accordance with the following formula: MaxScaledValue = (10^Scale) * MaxMeasuredValue.
    /// (Attribute ID: 0x0012, 18)
    /// </summary>
    [NodeSetting(DisplayName = "Max Scaled Value", ReadOnly = true, Description = "Represents the maximum scaled pressure in kPa as follows: value = 10^Scale x MeasuredValue.", FilterPropertyName = nameof(SupportsExtended), FilterPropertyValue = true)]
    public short? MaxScaledValue
    {
        // Stored as reported, like ScaledValue. It should be null whenever MaxMeasuredValue is
        // null.
        get => _maxScaledValue;
        set
        {
            _maxScaledValue = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the measurement accuracy in kilopascals with 10^Scale applied.
    /// (Attribute ID: 0x0013, 19)
    /// </summary>
    [NodeSetting(DisplayName = "Scaled Tolerance", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(ReportsScaledTolerance), FilterPropertyValue = true)]
    public ushort ScaledTolerance
    {
        // Not nullable. It stays 0 until reported, so ReportsScaledTolerance, which also requires
        // EXT, decides whether it is shown.
        get => _scaledTolerance;
        set
        {
            _scaledTolerance = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the power of 10 by which to multiply the scalable values.
    /// (Attribute ID: 0x0014, 20)
    /// </summary>
    [NodeSetting(DisplayName = "Scale", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsExtended), FilterPropertyValue = true)]
    public sbyte Scale
    {
        // Signed exponent. Scale -1 turns a ScaledValue of 1013 into 101.3 kPa. Scale 0 means the
        // scaled and plain values are equal.
        get => _scale;
        set
        {
            _scale = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Converts the loosely typed values from the device message into each attribute's own type.
    /// Convert throws OverflowException for a number outside the target range, for example 40000
    /// for a short.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object value)
    {
        // The attribute ID is cast to the private enum, so the enum's numbering must match the
        // wire IDs exactly.
        switch ((AttributeId)attributeId)
        {
            case AttributeId.MeasuredValue:
                // Null is checked before conversion so that "no valid reading" stays null rather
                // than becoming 0.
                MeasuredValue = value == null ? null : Convert.ToInt16(value);
                break;
            case AttributeId.MinMeasuredValue:
                MinMeasuredValue = value == null ? null : Convert.ToInt16(value);
                break;
            case AttributeId.MaxMeasuredValue:
                MaxMeasuredValue = value == null ? null : Convert.ToInt16(value);
                break;
            case AttributeId.Tolerance:
                // Convert.ToUInt16 returns 0 for null, so a null tolerance is stored as zero.
                Tolerance = Convert.ToUInt16(value);
                break;
            case AttributeId.ScaledValue:
                ScaledValue = value == null ? null : Convert.ToInt16(value);
                break;
            case AttributeId.MinScaledValue:
                MinScaledValue = value == null ? null : Convert.ToInt16(value);
                break;
            case AttributeId.MaxScaledValue:
                MaxScaledValue = value == null ? null : Convert.ToInt16(value);
                break;
            case AttributeId.ScaledTolerance:
                // Convert.ToUInt16 returns 0 for null, so a null scaled tolerance is stored as
                // zero.
                ScaledTolerance = Convert.ToUInt16(value);
                break;
            case AttributeId.Scale:
                // The value must fit in a signed byte, from -128 to 127. Convert.ToSByte(null)
                // gives 0.
                Scale = Convert.ToSByte(value);
                break;

            // Any ID not in the enum, including the 0x04 to 0x0F gap, throws. The caller must
            // handle MatterUnknownAttributeException.
            default:
                throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    /// <summary>
    /// The members take implicit values, 0 to 3 and then 0x10 to 0x14 after the explicit
    /// ScaledValue. Inserting or reordering a member shifts every later ID.
    /// </summary>
    private enum AttributeId
    {
        /// <summary>
        /// The MeasuredValue attribute indicates the pressure in kPa. This attribute SHALL be kept updating as the measurement changes.
        /// This attribute SHALL be allowed to have a null value, which will occur when the sensor detects an out of band measurement
        /// or if its current value is unknown for any reason. In these scenario, the value of MeasuredValue attribute will be set to
        /// null, indicated to the value is invalid and SHALL not be used.
        /// </summary>
        MeasuredValue,
        /// <summary>
        /// The MinMeasuredValue attribute indicates the minimum value of pressure that can be measured and reported by the server,
        /// using the same unit as MeasuredValue. This value is a conveyance of detail on the sensor that may be used by clients for
        /// verification and validation purposes. It does not provide constraints on reporting through the reporting mechanism.
        /// The value of MinMeasuredValue attribute SHALL be used by the client to validation the readings from the MeasuredValue attribute,
        /// the value SHALL not be smaller than MinMeasuredValue attribute, or null if unknown.
        /// </summary>
        MinMeasuredValue,
        /// <summary>
        /// The MaxMeasuredValue attribute indicates the maximum value of pressure that can be measured and reported by the server,
        /// using the same unit as MeasuredValue. This value is a conveyance of detail on the sensor that may be used by clients for
        /// verification and validation purposes. It does not provide constraints on reporting through the reporting mechanism.
        /// The value of MaxMeasuredValue attribute SHALL be used by the client to validation the readings from the MeasuredValue attribute,
        /// the value SHALL not be greater than MaxMeasuredValue attribute, or null if unknown.
        /// </summary>
        MaxMeasuredValue,
        /// <summary>
        /// The Tolerance attribute indicates the magnitude of the possible error that is associated with MeasuredValue.
        /// The true value is located in the range (MeasuredValue - Tolerance) to (MeasuredValue + Tolerance). Even when
        /// the real value falls outside of this range, this is not considered as a device error. It must be considered as
        /// a non-null tolerance stated by the device.
        /// This attribute is optional since some sensors provide this value while others don't. If not reported, it will
        /// not be used for validation by the client. Only one tolerance is reported for this cluster, so the client SHALL
        /// use the tolerance attribute with the most restrictive range when multiple endpoints are using this cluster.
        /// </summary>
        Tolerance,
        /// <summary>
        /// The ScaledValue field SHALL match the value of the MeasuredValue attribute, using the same unit but a different scale
        /// computed from the MeasuredValue attribute, following ScaledValue = (10 ^ Scale) * MeasuredValue.
        /// If the application cluster MeasuredValue attribute is null, then the ScaledValue field SHALL be null.
        /// </summary>
        ScaledValue = 0x10,
        /// <summary>
        /// The MinScaledValue field SHALL match the value of the MinMeasuredValue attribute, using the same unit but a different scale
        /// computed from the MinMeasuredValue attribute, following MinScaledValue = (10 ^ Scale) * MinMeasuredValue
        /// If the application cluster MinMeasuredValue attribute is null, then the MinScaledValue field SHALL be null.
        /// </summary>
        MinScaledValue,
        /// <summary>
        /// The MaxScaledValue field SHALL match the value of the MaxMeasuredValue attribute, using the same unit but a different scale
        /// computed from the MaxMeasuredValue attribute, following MaxScaledValue = (10 ^ Scale) * MaxMeasuredValue
        /// If the application cluster MaxMeasuredValue attribute is null, then the MaxScaledValue field SHALL be null.
        /// </summary>
        MaxScaledValue,
        /// <summary>
        /// The ScaledTolerance attribute indicates the magnitude of the possible error that is associated with ScaledValue,
        /// using the same scale as ScaledValue.
        /// The true value is located in the range (ScaledValue - ScaledTolerance) to (ScaledValue + ScaledTolerance).
        /// Even when the real value falls outside of this range, this is not considered as a device error. It must be considered
        /// as a non-null tolerance stated by the device.
        /// This attribute is optional since some sensors provide this value while others don't. If not reported, it will not be
        /// used for validation by the client.
        /// Only one tolerance is reported for this cluster, so the client SHALL use the tolerance attribute with the most restrictive
        /// range when multiple endpoints are using this cluster.
        /// </summary>
        ScaledTolerance,
        /// <summary>
        /// The Scale attribute indicates the power of ten by which to multiply the scalable value attributes to get the scaled version
        /// using the following formula: ScaledValue = (10 ^ Scale) * MeasuredValue. Only attributes whose names are suffixed with ScaledValue
        /// follow this format, but they are located on multiple clusters.
        /// In this cluster, all the *ScaledValue attributes (i.e ScaledValue, MinScaledValue, MaxScaledValue and ScaledTolerance) SHALL
        /// match the value of their non scaled version, but use a different scale. The Scale it uses is defined by this attribute.
        /// If the application cluster MeasuredValue attribute is null, then the Scale, ScaledValue, MinScaledValue, MaxScaledValue and
        /// ScaledTolerance attributes associated with this application cluster SHALL be null.
        /// </summary>
        Scale
    }

    /// <summary>
    /// Bit values must match the device's FeatureMap bits, because SupportedFeatures is a plain
    /// cast of that number.
    /// </summary>
    [Flags]
    private enum Features
    {
        /// <summary>
        /// Extended (EXT).
        /// </summary>
        [System.ComponentModel.Description("Extended")]
        EXT = 0x1,
    }
}
