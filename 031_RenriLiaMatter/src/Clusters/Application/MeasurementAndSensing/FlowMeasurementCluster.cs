/*
 * Holds the latest flow readings of a Matter Flow Measurement cluster as raw 16-bit attribute
 * values and shows them as m³/h by dividing by ten. Incoming attribute reports arrive through
 * SetAttributeCore, which maps the attribute ID to one of four raw properties. Each raw setter
 * stores its field and then raises change notifications for both the derived m³/h property and
 * itself, so bound views refresh both. The tolerance values are shown only when the cluster's
 * attribute list contains the tolerance attribute, through the ReportsTolerance filter flag.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
  [Serializable]
  public class FlowMeasurementCluster : ClusterBase
  {
    public FlowMeasurementCluster() : base()
    {
    }


    /// <summary>
    /// Hands the cluster ID, display name and received attribute list to ClusterBase, which
    /// HasAttribute later consults.
    /// </summary>
    public FlowMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.FlowMeasurement, "Flow Measurement", attributeValueObjects)
    {
    }


    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 3;


    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;


    /// <summary>
    /// Used as the filter property for the tolerance values, so they are shown only when the
    /// attribute list contains attribute 0x03.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsTolerance => HasAttribute((uint) AttributeId.Tolerance);


    [NodeValue(DisplayName = "Flow", ReadOnly = true, Description = "Current flow rate in m³/h", Template = "Flow [m3/h]")]
    public float? Flow => MeasuredValue == null ? null : MeasuredValue / 10F;


    [NodeValue(DisplayName = "Min Flow", ReadOnly = true, Description = "Minimum measurable flow in m³/h", Template = "Flow [m3/h]")]
    public float? MinFlow => MinMeasuredValue == null ? null : MinMeasuredValue / 10F;


    [NodeValue(DisplayName = "Max Flow", ReadOnly = true, Description = "Maximum measurable flow in m³/h", Template = "Flow [m3/h]")]
    public float? MaxFlow => MaxMeasuredValue == null ? null : MaxMeasuredValue / 10F;


    /// <summary>
    /// Not nullable, unlike the other flow values: before any tolerance report the raw field is 0,
    /// so this reads 0 m³/h.
    /// </summary>
    [NodeValue(DisplayName = "Tolerance", ReadOnly = true, Description = "Measurement tolerance in m³/h", FilterPropertyName = nameof(ReportsTolerance), FilterPropertyValue = true, Template = "Flow [m3/h]")]
    public float ToleranceFlow => ToleranceRaw / 10F;


    [NodeValue(DisplayName = "Measured Value", ReadOnly = true, Hidden = true, Description = "Raw flow value (value = 10 x Flow in m³/h)")]
    public ushort? MeasuredValue
    {
      get { return _measuredValue; }
      // Stores first, then notifies, so listeners of Flow read the new raw value when they
      // recompute.
      set
      {
        _measuredValue = value;
        OnPropertyChanged(nameof(Flow));
        OnPropertyChanged(nameof(MeasuredValue));
      }
    }
    ushort? _measuredValue;


    [NodeSetting(DisplayName = "Min Measured Value", ReadOnly = true, Hidden = true, Description = "Raw minimum flow value")]
    public ushort? MinMeasuredValue
    {
      get { return _minMeasuredValue; }
      set
      {
        _minMeasuredValue = value;
        OnPropertyChanged(nameof(MinFlow));
        OnPropertyChanged(nameof(MinMeasuredValue));
      }
    }
    ushort? _minMeasuredValue;


    [NodeSetting(DisplayName = "Max Measured Value", ReadOnly = true, Hidden = true, Description = "Raw maximum flow value")]
    public ushort? MaxMeasuredValue
    {
      get { return _maxMeasuredValue; }
      set
      {
        _maxMeasuredValue = value;
        OnPropertyChanged(nameof(MaxFlow));
        OnPropertyChanged(nameof(MaxMeasuredValue));
      }
    }
    ushort? _maxMeasuredValue;


    [NodeSetting(DisplayName = "Tolerance Raw", ReadOnly = true, Hidden = true, Description = "Raw tolerance value (value = 10 x Tolerance in m³/h)", FilterPropertyName = nameof(ReportsTolerance), FilterPropertyValue = true)]
    public ushort ToleranceRaw
    {
      get { return _toleranceRaw; }
      set
      {
        _toleranceRaw = value;
        OnPropertyChanged(nameof(ToleranceFlow));
        OnPropertyChanged(nameof(ToleranceRaw));
      }
    }
    ushort _toleranceRaw;


    /// <summary>
    /// Called with a Matter attribute ID and its decoded value. Each handled case writes through
    /// the property setter, so change notifications fire, and returns at once.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object? value)
    {
      switch ((AttributeId) attributeId)
      {
        case AttributeId.MeasuredValue:
          // Convert.ToUInt16 accepts any convertible numeric, but throws OverflowException for
          // values outside 0 to 65535.
          MeasuredValue = (value == null ? null : Convert.ToUInt16(value));
          return;

        case AttributeId.MinMeasuredValue:
          MinMeasuredValue = (value == null ? null : Convert.ToUInt16(value));
          return;

        case AttributeId.MaxMeasuredValue:
          MaxMeasuredValue = (value == null ? null : Convert.ToUInt16(value));
          return;

        case AttributeId.Tolerance:
          // No null branch here: Convert.ToUInt16(null) returns 0, so a null tolerance is stored
          // as 0.
          ToleranceRaw = Convert.ToUInt16(value);
          return;

        default:
          // Any ID other than 0x00 to 0x03 is rejected rather than ignored.
          throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
      }
    }


    /// <summary>
    /// Values are the Matter attribute IDs that SetAttributeCore receives as uint and casts to this
    /// type.
    /// </summary>
    enum AttributeId
    {
      MeasuredValue = 0x00,
      MinMeasuredValue = 0x01,
      MaxMeasuredValue = 0x02,
      Tolerance = 0x03
    }
  }
}
