#region

using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.BallastConfiguration;
using RenriLia.Matter.Models.MatterMessageModels;

#endregion

namespace RenriLia.Matter.Clusters.Application.Lighting;

/// <summary>
/// Implements an infrastructure entity to record and optionally set operational attributes of associated lamp ballast.
/// </summary>
[Serializable]
public class BallastConfigurationCluster : ClusterBase
{
    #region Private types

    /// <summary>
    /// Values are the wire attribute identifiers the device reports. SetAttributeCore casts each
    /// member to uint and compares it with the incoming ID, so renumbering a member makes that
    /// attribute fall through to the unknown-attribute exception.
    /// </summary>
    private enum AttributeId
    {
        PhysicalMinLevel = 0,
        PhysicalMaxLevel = 1,
        BallastStatus = 2,

        MinLevel = 0x0010,
        MaxLevel = 0x0011,
        PowerOnLevel = 0x0012,
        PowerOnFadeTime = 0x0013,
        IntrinsicBallastFactor = 0x0014,
        BallastFactorAdjustment = 0x0015,

        LampQuantity = 0x0020,
        LampType = 0x0030,
        LampManufacturer = 0x0031,
        LampRatedHours = 0x0032,
        LampBurnHours = 0x0033,
        LampAlarmMode = 0x0034,
        LampBurnHoursTripPoint = 0x0035
    }

    #endregion

    #region Fields

    private byte _physicalMinLevel;
    private byte _physicalMaxLevel;
    private BallastStatusBitmap _ballastStatus;

    private byte _minLevel;
    private byte _maxLevel;
    private uint _powerOnLevel;
    private uint _powerOnFadeTime;
    /// <summary>
    /// Nullable because SetAttributeCore stores null when the device reports this attribute with no
    /// value, instead of converting it.
    /// </summary>
    private byte? _intrinsicBallastFactor;
    private byte? _ballastFactorAdjustment;

    private byte _lampQuantity;
    private string _lampType = String.Empty;
    private string _lampManufacturer = String.Empty;
    /// <summary>
    /// The hour counters are nullable for the same reason: a null report clears the value rather
    /// than failing in conversion.
    /// </summary>
    private uint? _lampRatedHours;
    private uint? _lampBurnHours;
    private LampAlarmModeBitmap _lampAlarmMode;
    private uint? _lampBurnHoursTripPoint;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public BallastConfigurationCluster(List<AttributeValueObject> attributeValueObjects) : base(
        ClusterId.BallastConfiguration, "Ballast Configuration", attributeValueObjects)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public BallastConfigurationCluster()
    {
    }

    #endregion

    #region Node Properties

    #region Read-Only Settings

    /// <summary>
    /// The revision of this cluster that this node is currently using. 
    /// </summary>
    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 4;

    /// <summary>
    /// The cluster type that the cluster is supported on.
    /// </summary>
    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    #region * Ballast Information

    /// <summary>
    /// No less than Physical Minimum Level attribute shall be present.
    /// </summary>
    [NodeSetting(DisplayName = "Physical Min Level", ReadOnly = true)]
    public byte PhysicalMinLevel
    {
        get => _physicalMinLevel;
        set
        {
            _physicalMinLevel = value;
            OnPropertyChanged("PhysicalMinLevel");
        }
    }

    /// <summary>
    /// No more than Physical Maximum Level attribute shall be present.
    /// </summary>
    [NodeSetting(DisplayName = "Physical Max Level", ReadOnly = true)]
    public byte PhysicalMaxLevel
    {
        get => _physicalMaxLevel;
        set
        {
            _physicalMaxLevel = value;
            OnPropertyChanged("PhysicalMaxLevel");
        }
    }

    /// <summary>
    /// The Ballast Status attribute shall indicate the status of ballast operation, if applicable.;
    /// </summary>
    [NodeValue(DisplayName = "Ballast Status", ReadOnly = true, Hidden = true)]
    public BallastStatusBitmap BallastStatus
    {
        get => _ballastStatus;
        set
        {
            _ballastStatus = value;
            // Raised before "BallastStatus" because these two computed flags read the bitmap and
            // have no setter of their own. Without these calls the interface would keep showing
            // the old alert state.
            OnPropertyChanged("IsBallastNonOperational");
            OnPropertyChanged("IsLampFailure");
            OnPropertyChanged("BallastStatus");
        }
    }

    /// <summary>
    /// Computed from BallastStatus on every read, so it changes only when BallastStatus is assigned
    /// and the notifications in its setter fire.
    /// </summary>
    [NodeValue(DisplayName = "Ballast Status: Non Operational", ReadOnly = true,
        Description = "The ballast is not operational", Template = "Alert")]
    public bool IsBallastNonOperational => BallastStatus.HasFlag(BallastStatusBitmap.BallastNonOperational);

    [NodeValue(DisplayName = "Ballast Status: Lamp Failure", ReadOnly = true, Description = "The lamp has failed",
        Template = "Alert")]
    public bool IsLampFailure => BallastStatus.HasFlag(BallastStatusBitmap.LampFailure);

    /// <summary>
    /// The MinLevel defines the minimum level at which the ballast will operate.
    /// </summary>
    [NodeSetting(DisplayName = "Min Level", ReadOnly = true)]
    public byte MinLevel
    {
        get => _minLevel;
        set
        {
            _minLevel = value;
            OnPropertyChanged("MinLevel");
        }
    }

    /// <summary>
    /// The MaxLevel defines the maximum level at which the ballast will operate.
    /// </summary>
    [NodeSetting(DisplayName = "Max Level", ReadOnly = true)]
    public byte MaxLevel
    {
        get => _maxLevel;
        set
        {
            _maxLevel = value;
            OnPropertyChanged("MaxLevel");
        }
    }

    /// <summary>
    /// The PowerOnLevel defines the intensity to be used when the Power Level Options Level Control feature is
    /// supported and the LightingConfiguration/PhysicalMinLevel is less than or equal to the LightingConfiguration/PowerOnLevel
    /// is less than or equal to the LightingConfiguration/PhysicalMaxLevel.
    /// </summary>
    [NodeSetting(DisplayName = "Power On Level", ReadOnly = true, Hidden = true)]
    public uint PowerOnLevel
    {
        get => _powerOnLevel;
        set
        {
            _powerOnLevel = value;
            OnPropertyChanged("PowerOnLevel");
        }
    }

    /// <summary>
    /// The PowerOnFadeTime defines the time interval it takes to fade up from level 0 to the LightingConfiguration/PowerOnLevel
    /// value, when the Power Level Options Level Control feature is supported.
    /// </summary>
    [NodeSetting(DisplayName = "Power On Fade Time", ReadOnly = true, Hidden = true)]
    public uint PowerOnFadeTime
    {
        get => _powerOnFadeTime;
        set
        {
            _powerOnFadeTime = value;
            OnPropertyChanged("PowerOnFadeTime");
        }
    }

    /// <summary>
    /// The IntrinsicBallastFactor attribute indicates the energy consumption ratio of a given ballasted lamp
    /// compared to a specified base ballasted lamp; therefore, its value is always between 0 and 1, inclusive.
    /// </summary>
    [NodeSetting(DisplayName = "Intrinsic Ballast Factor", ReadOnly = true)]
    public byte? IntrinsicBallastFactor
    {
        get => _intrinsicBallastFactor;
        set
        {
            _intrinsicBallastFactor = value;
            OnPropertyChanged("IntrinsicBallastFactor");
        }
    }

    /// <summary>
    /// The BallastFactorAdjustment attribute allows commissioning engineers to adjust energy calculation
    /// models according to field characteristics (e.g. input voltage and temperature).
    /// </summary>
    [NodeSetting(DisplayName = "Ballast Factor Adjustment", ReadOnly = true)]
    public byte? BallastFactorAdjustment
    {
        get => _ballastFactorAdjustment;
        set
        {
            _ballastFactorAdjustment = value;
            OnPropertyChanged("BallastFactorAdjustment");
        }
    }

    #endregion

    #region * Lamp Information

    /// <summary>
    /// The LampQuantity attribute indicates the number of ballasted lamps on the device.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Quantity", ReadOnly = true)]
    public byte LampQuantity
    {
        get => _lampQuantity;
        set
        {
            _lampQuantity = value;
            OnPropertyChanged("LampQuantity");
        }
    }

    /// <summary>
    /// The LampType attribute specifies a user or vendor specified description of lamp, such as: LMP098.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Type", ReadOnly = true)]
    public string LampType
    {
        get => _lampType;
        set
        {
            _lampType = value;
            OnPropertyChanged("LampType");
        }
    }

    /// <summary>
    /// The LampManufacturer attribute specifies the name of an organization responsible for manufacturing the lamp.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Manufacturer", ReadOnly = true)]
    public string LampManufacturer
    {
        get => _lampManufacturer;
        set
        {
            _lampManufacturer = value;
            OnPropertyChanged("LampManufacturer");
        }
    }

    /// <summary>
    /// The LampRatedHours attribute indicates the number of hours of expected lamp life under normal conditions.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Rated Hours", ReadOnly = true)]
    public uint? LampRatedHours
    {
        get => _lampRatedHours;
        set
        {
            _lampRatedHours = value;
            OnPropertyChanged("LampRatedHours");
        }
    }

    /// <summary>
    /// The LampBurnHours attribute indicates the cumulative amount of time that the lamp has been turned on by the lighting device.
    /// </summary>
    [NodeValue(DisplayName = "Lamp Burn Hours", ReadOnly = true, Template = "Hour")]
    public uint? LampBurnHours
    {
        get => _lampBurnHours;
        set
        {
            _lampBurnHours = value;
            OnPropertyChanged("LampBurnHours");
        }
    }

    /// <summary>
    /// The Lamp Alarm Mode attribute specifies the lamp status that will cause the Lamp Alarm State to be triggered.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Alarm Mode", ReadOnly = true, Hidden = true)]
    public LampAlarmModeBitmap LampAlarmMode
    {
        get => _lampAlarmMode;
        set
        {
            _lampAlarmMode = value;
            // LampAlarmModeText is derived from this bitmap and has no backing field, so this
            // notification is the only way the displayed text learns of a change.
            OnPropertyChanged("LampAlarmModeText");
            OnPropertyChanged("LampAlarmMode");
        }
    }

    /// <summary>
    /// The Lamp Alarm Mode attribute text.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Alarm Mode", ReadOnly = true)]
    public string LampAlarmModeText =>
        EnumHelper.GetFlagsDescriptionsString<LampAlarmModeBitmap>(LampAlarmMode);

    /// <summary>
    /// The LampBurnHoursTripPoint attribute specifies the number of lamp burn hours at which the lamp alarm is triggered.
    /// </summary>
    [NodeSetting(DisplayName = "Lamp Burn Hours Trip Point", ReadOnly = true)]
    public uint? LampBurnHoursTripPoint
    {
        get => _lampBurnHoursTripPoint;
        set
        {
            _lampBurnHoursTripPoint = value;
            OnPropertyChanged("LampBurnHoursTripPoint");
        }
    }

    #endregion

    #endregion

    #endregion

    #region Matter cluster decode method

    /// <summary>
    /// Matter cluster sets attribute method.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object value)
    {
        // Each case converts the untyped decoded value to the property's own type, then assigns
        // through the property so that change notification fires. Convert.ToByte throws
        // OverflowException for a numeric value above 255 or below 0, and that exception
        // propagates out of this method.
        switch (attributeId)
        {
            case (uint)AttributeId.PhysicalMinLevel:
                // Convert.ToByte(null) returns 0, so a null report for a non-nullable level
                // becomes level 0 instead of being rejected.
                PhysicalMinLevel = Convert.ToByte(value);
                break;
            case (uint)AttributeId.PhysicalMaxLevel:
                PhysicalMaxLevel = Convert.ToByte(value);
                break;
            case (uint)AttributeId.BallastStatus:
                // Only the low byte's range is accepted. The cast keeps any bits, including bits
                // with no named flag, and HasFlag tests only the named ones.
                BallastStatus = (BallastStatusBitmap)Convert.ToByte(value);
                // The setter has already raised these names. ForcePropertyChange is called again
                // through the base class; what it does beyond the setter's notification is not
                // shown here.
                base.ForcePropertyChange("IsBallastNonOperational");
                base.ForcePropertyChange("IsLampFailure");
                break;
            case (uint)AttributeId.MinLevel:
                MinLevel = Convert.ToByte(value);
                break;
            case (uint)AttributeId.MaxLevel:
                MaxLevel = Convert.ToByte(value);
                break;
            case (uint)AttributeId.PowerOnLevel:
                // Converted to uint although the level attributes above are bytes, so a reported
                // value above 255 is accepted here without overflow.
                PowerOnLevel = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.PowerOnFadeTime:
                PowerOnFadeTime = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.IntrinsicBallastFactor:
                // Null is checked before conversion so that "no value" stays null; a plain
                // Convert.ToByte would turn it into 0.
                IntrinsicBallastFactor = value == null ? null : Convert.ToByte(value);
                break;
            case (uint)AttributeId.BallastFactorAdjustment:
                BallastFactorAdjustment = value == null ? null : Convert.ToByte(value);
                break;
            case (uint)AttributeId.LampQuantity:
                LampQuantity = Convert.ToByte(value);
                break;
            case (uint)AttributeId.LampType:
                // Convert.ToString(null) returns an empty string for an object argument, so a null
                // report leaves these strings empty rather than null.
                LampType = Convert.ToString(value);
                break;
            case (uint)AttributeId.LampManufacturer:
                LampManufacturer = Convert.ToString(value);
                break;
            case (uint)AttributeId.LampRatedHours:
                LampRatedHours = value == null ? null : Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.LampBurnHours:
                LampBurnHours = value == null ? null : Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.LampAlarmMode:
                // As with BallastStatus, the value must fit in a byte; undefined bits are kept in
                // the bitmap and may not appear in LampAlarmModeText.
                LampAlarmMode = (LampAlarmModeBitmap)Convert.ToByte(value);
                break;
            case (uint)AttributeId.LampBurnHoursTripPoint:
                LampBurnHoursTripPoint = value == null ? null : Convert.ToUInt32(value);
                break;

            default:
                // Any ID not listed above is rejected with MatterUnknownAttributeException instead
                // of being ignored, so adding an attribute requires both an enum member and a case
                // here.
                throw new MatterUnknownAttributeException(
                    $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    #endregion
}
