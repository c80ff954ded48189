/*
 * Holds the readings of a Matter Illuminance Measurement cluster, whose measured, minimum and
 * maximum values arrive log-encoded and are decoded here to lux. SetAttributeCore routes each
 * attribute ID to a raw property, whose setter raises change notifications for itself and its
 * decoded counterpart. SetAttributeCore then calls ForcePropertyChange for the decoded property as
 * well. The tolerance is decoded from the same log units into a percentage. The light sensor type
 * is mapped from a byte to an enum value. Tolerance and sensor type are shown only when the
 * cluster's attribute list includes them.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums;
using IlluminanceMeasurement = RenriLia.Matter.Models.Enums.IlluminanceMeasurement;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
  [Serializable]
  public class IlluminanceMeasurementCluster : ClusterBase
  {
    public IlluminanceMeasurementCluster() : base()
    {
    }


    public IlluminanceMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.IlluminanceMeasurement, "Illuminance Measurement", attributeValueObjects)
    {
    }


    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 3;


    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;


    [NodeValue(DisplayName = "Measured Value", ReadOnly = true, Hidden = true, Description = "Represents the illuminance in lux as follows: value = 10000 x log10(illuminance) + 1. It is not a direct representation of the measured illuminance.")]
    public ushort? MeasuredValue
    {
      get { return _measuredValue; }
      set
      {
        _measuredValue = value;
        // Raised before MeasuredValue so the computed lux value, which has no backing field, is
        // re-read after every raw update.
        OnPropertyChanged(nameof(IlluminanceLux));
        OnPropertyChanged(nameof(MeasuredValue));
      }
    }
    ushort? _measuredValue;


    [NodeValue(DisplayName = "Illuminance (Lux)", ReadOnly = true, Description = "The calculated illuminance in lux from the measured value.", Template = "Brightness [lx]")]
    public double? IlluminanceLux
    {
      get
      {
        // A ushort can only fail the <= 0 test at 0, which the encoding reserves, so 0 and null
        // both give no reading.
        if ((MeasuredValue == null) || MeasuredValue <= 0) return null;

        // Inverts value = 10000 x log10(lux) + 1: a raw 40001 gives 10^4 = 10000 lux and a raw 1
        // gives 1 lux.
        return Math.Pow(10, (MeasuredValue.Value - 1) / 10000.0);
      }
    }


    [NodeSetting(DisplayName = "Min Measured Value", ReadOnly = true, Hidden = true, Description = "Represents the minimum measured illuminance in lux as follows: value = 10000 x log10(illuminance) + 1. It is not a direct representation of the measured illuminance.")]
    public ushort? MinMeasuredValue
    {
      get { return _minMeasuredValue; }
      set
      {
        _minMeasuredValue = value;
        OnPropertyChanged(nameof(MinIlluminanceLux));
        OnPropertyChanged(nameof(MinMeasuredValue));
      }
    }
    ushort? _minMeasuredValue;


    [NodeSetting(DisplayName = "Min Illuminance (Lux)", ReadOnly = true, Description = "The minimum illuminance in lux.")]
    public int? MinIlluminanceLux
    {
      get
      {
        if ((MinMeasuredValue == null) || MinMeasuredValue <= 0) return null;

        // Same decoding as IlluminanceLux. The minimum and maximum are rounded to whole lux, while
        // the current reading keeps its fraction.
        double result = Math.Pow(10, (MinMeasuredValue.Value - 1) / 10000.0);
        // Even the largest raw value, 65535, decodes to about 3.58 million lux, which fits in an
        // int.
        return (int) Math.Round(result);
      }
    }


    [NodeSetting(DisplayName = "Max Measured Value", ReadOnly = true, Hidden = true, Description = "Represents the maximum measured illuminance in lux as follows: value = 10000 x log10(illuminance) + 1. It is not a direct representation of the measured illuminance.")]
    public ushort? MaxMeasuredValue
    {
      get { return _maxMeasuredValue; }
      set
      {
        _maxMeasuredValue = value;
        OnPropertyChanged(nameof(MaxIlluminanceLux));
        OnPropertyChanged(nameof(MaxMeasuredValue));
      }
    }
    ushort? _maxMeasuredValue;


    [NodeSetting(DisplayName = "Max Illuminance (Lux)", ReadOnly = true, Description = "The maximum illuminance in lux.")]
    public int? MaxIlluminanceLux
    {
      get
      {
        if ((MaxMeasuredValue == null) || MaxMeasuredValue <= 0) return null;

        double result = Math.Pow(10, (MaxMeasuredValue.Value - 1) / 10000.0);
        return (int) Math.Round(result);
      }
    }


    /// <summary>
    /// Filter flag for the tolerance percentage, true only when the attribute list contains
    /// attribute 0x03.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsTolerance => HasAttribute((uint) AttributeId.Tolerance);


    [NodeSetting(DisplayName = "Tolerance (%)", ReadOnly = true, Description = "Accuracy of the reading in percentage.", FilterPropertyName = nameof(ReportsTolerance), FilterPropertyValue = true)]
    public double TolerancePercent
    {
      get
      {
        // The raw tolerance is a log10 ratio step: a raw 414 gives 10^0.0414 ≈ 1.100, so 10.0 %. A
        // raw 0, the value before any report, gives 0 %.
        double result = (Math.Pow(10, Tolerance / 10000.0) - 1) * 100;
        return Math.Round(result, 1);
      }
    }


    [NodeSetting(DisplayName = "Tolerance Raw", ReadOnly = true, Hidden = true, Description = "Raw tolerance, in the same log encoded units as the measured value.")]
    public ushort Tolerance
    {
      get { return _tolerance; }
      set
      {
        _tolerance = value;
        OnPropertyChanged(nameof(TolerancePercent));
        OnPropertyChanged(nameof(Tolerance));
      }
    }
    ushort _tolerance;


    /// <summary>
    /// Filter flag that shows the sensor type only when the attribute list contains attribute 0x04.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsLightSensorType => HasAttribute((uint) AttributeId.LightSensorType);


    [NodeSetting(DisplayName = "Light Sensor Type", ReadOnly = true, FilterPropertyName = nameof(ReportsLightSensorType), FilterPropertyValue = true)]
    public IlluminanceMeasurement.LightSensorTypeEnum? LightSensorType
    {
      get { return _lightSensorType; }
      set
      {
        _lightSensorType = value;
        OnPropertyChanged(nameof(LightSensorType));
      }
    }
    IlluminanceMeasurement.LightSensorTypeEnum? _lightSensorType;


    protected override void SetAttributeCore(uint attributeId, object? value)
    {
      switch ((AttributeId) attributeId)
      {
        case AttributeId.MeasuredValue:
          // Null means the device has no valid reading. The extra ForcePropertyChange makes the
          // base class re-publish the decoded lux even if the setter's notifications are not
          // enough for its listeners.
          MeasuredValue = (value == null ? null : Convert.ToUInt16(value));
          ForcePropertyChange(nameof(IlluminanceLux));
          return;

        case AttributeId.MinMeasuredValue:
          MinMeasuredValue = (value == null ? null : Convert.ToUInt16(value));
          ForcePropertyChange(nameof(MinIlluminanceLux));
          return;

        case AttributeId.MaxMeasuredValue:
          MaxMeasuredValue = (value == null ? null : Convert.ToUInt16(value));
          ForcePropertyChange(nameof(MaxIlluminanceLux));
          return;

        case AttributeId.Tolerance:
          // Convert.ToUInt16(null) returns 0, so a null tolerance becomes 0 and shows as 0 %.
          Tolerance = Convert.ToUInt16(value);
          ForcePropertyChange(nameof(TolerancePercent));
          return;

        case AttributeId.LightSensorType:
          // Convert.ToByte throws OverflowException for values above 255.
          LightSensorType = (value == null ? null : GetLightSensorType(Convert.ToByte(value)));
          return;

        default:
          // IDs beyond 0x04 are rejected with an exception rather than skipped.
          throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
      }
    }


    /// <summary>
    /// Maps every byte to some enum value, so the conversion never fails. Bytes below 64 are
    /// matched to the two named sensor kinds, or else to Reserved. Bytes 64 to 255 all map to MS.
    /// </summary>
    static IlluminanceMeasurement.LightSensorTypeEnum GetLightSensorType(byte type)
    {
      // The split at 64 happens before the switch, so a byte such as 70 returns MS without being
      // compared to the named values.
      if (type < 64)
        switch (type)
        {
          case (byte)IlluminanceMeasurement.LightSensorTypeEnum.Photodiode:
            return IlluminanceMeasurement.LightSensorTypeEnum.Photodiode;

          case (byte)IlluminanceMeasurement.LightSensorTypeEnum.CMOS:
            return IlluminanceMeasurement.LightSensorTypeEnum.CMOS;

          default:
            return IlluminanceMeasurement.LightSensorTypeEnum.Reserved;
        }

      else
        return IlluminanceMeasurement.LightSensorTypeEnum.MS;
    }


    /// <summary>
    /// Matter attribute IDs as received by SetAttributeCore. HasAttribute is also queried with
    /// these same numbers.
    /// </summary>
    enum AttributeId
    {
      MeasuredValue = 0x00,
      MinMeasuredValue = 0x01,
      MaxMeasuredValue = 0x02,
      Tolerance = 0x03,
      LightSensorType = 0x04
    }
  }
}
