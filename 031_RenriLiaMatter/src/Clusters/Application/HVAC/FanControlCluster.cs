using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.FanControl;
using RenriLia.Matter.Models.Commands.FanControl.Request;
using RenriLia.Matter.Models.Enums.FanControl;
using RenriLia.Matter.Models.MatterMessageModels;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.HVAC;

/// <summary>
/// Implements the functionality of the Matter Fan Control cluster (ID 0x0202).
/// </summary>
[Serializable]
public class FanControlCluster : ClusterBase
{
    /// <summary>
    /// The Matter attribute IDs.
    /// </summary>
    private enum AttributeId : int
    {
        /// <summary>
        /// Desired fan operating mode.
        /// </summary>
        FanMode = 0x0000,

        /// <summary>
        /// Supported fan mode sequence.
        /// </summary>
        FanModeSequence = 0x0001,

        /// <summary>
        /// Target fan speed/percentage setpoint.
        /// </summary>
        /// <remarks>
        /// The percent settings is in %.
        /// </remarks>
        PercentSetting = 0x0002,

        /// <summary>
        /// Actual current fan speed setting in % units.
        /// </summary>
        PercentCurrent = 0x0003,

        /// <summary>
        /// Maximum fan speed setting in device specific units.
        /// </summary>
        /// <remarks>
        /// Usually fixed, but can vary based on power settings.
        /// </remarks>
        SpeedMax = 0x0004,

        /// <summary>
        /// Fan speed setting in device specific units.
        /// </summary>
        SpeedSetting = 0x0005,

        /// <summary>
        /// Actual current fan speed setting in device specific units.
        /// </summary>
        SpeedCurrent = 0x0006,

        /// <summary>
        /// Fan rocking support mode bitmask.
        /// </summary>
        /// <remarks>
        /// A device shall set a bit of this attribute when the device supports the
        /// corresponding rocking function.
        /// </remarks>
        RockSupport = 0x0007,

        /// <summary>
        /// Fan rock mode bitmask.
        /// </summary>
        RockSetting = 0x0008,

        /// <summary>
        /// Fan wind support mode bitmask.
        /// </summary>
        WindSupport = 0x0009,

        /// <summary>
        /// Fan wind mode bitmask.
        /// </summary>
        WindSetting = 0x000A,

        /// <summary>
        /// Direction of the airflow.
        /// </summary>
        AirflowDirection = 0x000B
    }

    /// <summary>
    /// The Matter command IDs.
    /// </summary>
    private enum CommandId : int
    {
        /// <summary>
        /// Fan control request to step the speed.
        /// </summary>
        Step = 0x00
    }


    /// <summary>
    /// The cluster features.
    /// </summary>
    [Flags]
    private enum Features: int
    {
        /// <summary>
        /// Multi speed support.
        /// </summary>
        [Description("MultiSpeed")]
        SPD = 0x01,

        /// <summary>
        /// Automatic support.
        /// </summary>
        [Description("Auto")]
        AUT = 0x02,

        /// <summary>
        /// Rocking support.
        /// </summary>
        [Description("Rocking")]
        RCK = 0x04,

        /// <summary>
        /// Wind support.
        /// </summary>
        [Description("Wind")]
        WND = 0x08,

        /// <summary>
        /// Step command support.
        /// </summary>
        [Description("Step")]
        STEP = 0x10,

        /// <summary>
        /// Directional airflow support.
        /// </summary>
        [Description("Airflow Direction")]
        DIR = 0x20
    }

    /// <summary>
    /// The supported features of the cluster.
    /// </summary>
    private Features SupportedFeatures => (Features)(int)FeatureMap;

    /// <summary>
    /// Indicates the device supports multiple speeds.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsMultiSpeed => SupportedFeatures.HasFlag(Features.SPD);

    /// <summary>
    /// Indicates that the device supports the rocking attributes.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsRocking => SupportedFeatures.HasFlag(Features.RCK);

    /// <summary>
    /// Indicates that the device supports the wind commands and attributes.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsWind => SupportedFeatures.HasFlag(Features.WND);

    /// <summary>
    /// Indicates that the device supports the airflow direction attribute.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsAirflowDirection => SupportedFeatures.HasFlag(Features.DIR);

    /// <summary>
    /// Indicates that the device supports the step feature.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsStep => SupportedFeatures.HasFlag(Features.STEP);

    /// <summary>
    /// Indicates that the device accepts step commands.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool AcceptsStep => SupportsStep && HasCommand((uint)CommandId.Step);

    /// <summary>
    /// Backing variable for storing the <see cref="FanMode"/> property value.
    /// </summary>
    private BOSEnum _fanMode = new(typeof(FanModeEnum));

    /// <summary>
    /// Backing variable for storing the <see cref="FanModeSequence"/> property value.
    /// </summary>
    private BOSEnum _fanModeSequence = new(typeof(FanModeSequenceEnum));

    /// <summary>
    /// Backing variable for storing the <see cref="PercentSetting"/> property value.
    /// </summary>
    private byte? _percentSetting = null;

    /// <summary>
    /// Backing variable for storing the <see cref="BaseClusterBase.BOSSupportedClusterRevision"/> property value.
    /// </summary>
    private const ushort _BOSSupportedClusterRevision = 5;

    /// <summary>
    /// Backing variable for storing the <see cref="PercentCurrent"/> property value.
    /// </summary>
    private byte _percentCurrent = 0;

    /// <summary>
    /// Backing variable for storing the <see cref="SpeedMax"/> property value.
    /// </summary>
    private byte _speedMax;

    /// <summary>
    /// Backing variable for storing the <see cref="SpeedSetting"/> property value.
    /// </summary>
    private byte _speedSetting;

    /// <summary>
    /// Backing variable for storing the <see cref="SpeedCurrent"/> property value.
    /// </summary>
    private byte _speedCurrent;

    /// <summary>
    /// Backing variable for storing the <see cref="RockSupport"/> property value.
    /// </summary>
    private RockBitmap _rockSupport = 0;

    /// <summary>
    /// Backing variable for storing the <see cref="RockSetting"/> property value.
    /// </summary>
    private RockBitmap _rockSetting = 0;

    /// <summary>
    /// Backing variable for storing the    <see cref="RockLeftRight"/> property value.
    /// </summary>
    private bool _rockLeftRight = false;

    /// <summary>
    /// Backing variable for storing the <see cref="RockUpDown"/> property value.
    /// </summary>
    private bool _rockUpDown = false;

    /// <summary>
    /// Backing variable for storing the <see cref="RockRound"/> property value.
    /// </summary>
    private bool _rockRound = false;

    /// <summary>
    /// Backing variable for storing the <see cref="WindSupport"/> property value.
    /// </summary>
    private WindBitmap _windSupport = 0;

    /// <summary>
    /// Backing variable for storing the <see cref="WindSetting"/> property value.
    /// </summary>
    private WindBitmap _windSetting = 0;

    /// <summary>
    /// Backing variable for storing the <see cref="SleepWind"/> property value.
    /// </summary>
    private bool _sleepWind = false;

    /// <summary>
    /// Backing variable for storing the <see cref="NaturalWind"/> property value.
    /// </summary>
    private bool _naturalWind = false;

    /// <summary>
    /// Backing variable for storing the <see cref="AirflowDirection"/> property value.
    /// </summary>
    private BOSEnum _airflowDirection = new(typeof(AirflowDirectionEnum));

    /// <summary>
    /// Initializes a new instance of the <see cref="FanControlCluster"/> class
    /// with endpoint properties based on information from the deployed Matter endpoint.
    /// </summary>
    /// <param name="attributeValueObjects">
    /// Array of structures containing attribute IDs and their assigned values to use for endpoint instantiation.
    /// </param>
    public FanControlCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.FanControl, "Fan Control", attributeValueObjects)
    {
    }

    /// <summary>
    /// This constructor is used for displaying endpoint information in Designer, it should not be used otherwise.
    /// </summary>
    public FanControlCluster()
        : base()
    {
    }

    /// <summary>
    /// Indicates the latest cluster revision that the BOS Node supports.
    /// </summary>
    /// <remarks>
    /// This may differ from the revision that a connected device supports.
    /// This value is determined by the BOS Node connector version.
    /// </remarks>
    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = Constants.Categories.Info, ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => _BOSSupportedClusterRevision;

    /// <summary>
    /// Gets a string representation of the cluster's supported features.
    /// </summary>
    [NodeSetting(DisplayName = "Supported Features", Category = Constants.Categories.Info, Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    /// <summary>
    /// Get the cluster type.
    /// </summary>
    [NodeSetting(DisplayName = "Cluster Type", Category = Constants.Categories.Info, ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    #region Attributes

    /// <summary>
    /// Gets or sets the fan mode.
    /// </summary>
    /// <remarks>
    /// The value shall be a value from the list for the FanModeEnum data type,
    /// but shall exclude the Off (0) state and the Smart (5) value.
    /// </remarks>
    [NodeValue(DisplayName = "Fan Mode", Description = "Control the fan operating mode")]
    public BOSEnum FanMode
    {
        get => _fanMode;
        set
        {
            // The cached _fanMode is not changed here. The write only goes to the device, and the
            // displayed value changes once the device reports the attribute back through
            // SetAttributeCore.
            WriteAttribute((uint)AttributeId.FanMode, (byte)value.Mode);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the supported fan mode sequence.
    /// </summary>
    [NodeSetting(DisplayName = "Fan Mode Sequence", ReadOnly = true, Description = "Supported fan mode sequence")]
    public BOSEnum FanModeSequence
    {
        get => _fanModeSequence;
        set
        {
            _fanModeSequence = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the speed setpoint as a percent.
    /// </summary>
    /// <remarks>
    /// Defaults to empty so the controller doesn't inadvertently change the speed setpoint
    /// when only interested in changing other attributes.
    /// </remarks>
    [NodeValue(DisplayName = "Fan Speed %", Description = "Set target fan speed as percentage (0-100), empty leaves the speed up to the fan",
        Template = "Fan Speed Setpoint [%]")]
    public byte? PercentSetting
    {
        get => _percentSetting;
        set
        {
            // Null is sent as null so the speed stays up to the fan. Other values are clamped into
            // 0..100 before writing, so 150 is sent as 100. The cached _percentSetting only
            // changes when the device reports back.
            WriteAttribute((uint)AttributeId.PercentSetting, value == null ? null : Math.Clamp(value.Value, (byte)0, (byte)100));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the actual current speed as a percent.
    /// </summary>
    [NodeValue(DisplayName = "Current Speed %", ReadOnly = true, Description = "Actual current fan speed percentage", Template = "Fan Speed [%]")]
    public byte PercentCurrent
    {
        get => _percentCurrent;
        set
        {
            _percentCurrent = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the maximum speed of the fan.
    /// </summary>
    [NodeSetting(DisplayName = "Max Speed", ReadOnly = true, Hidden = true, Description = "Maximum speed in device units",
        FilterPropertyName = nameof(SupportsMultiSpeed), FilterPropertyValue = true)]
    public byte SpeedMax
    {
        get => _speedMax;
        set
        {
            _speedMax = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the speed setting.
    /// </summary>
    [NodeSetting(DisplayName = "Speed Setting", ReadOnly = true, Hidden = true, Description = "Raw speed setting value in device units",
        FilterPropertyName = nameof(SupportsMultiSpeed), FilterPropertyValue = true)]
    public byte SpeedSetting
    {
        get => _speedSetting;
        set
        {
            _speedSetting = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the actual current speed of the fan.
    /// </summary>
    [NodeValue(DisplayName = "Current Speed", ReadOnly = true, Hidden = true, Description = "Current speed in device units (use Fan Speed % instead)",
        FilterPropertyName = nameof(SupportsMultiSpeed), FilterPropertyValue = true)]
    public byte SpeedCurrent
    {
        get => _speedCurrent;
        set
        {
            _speedCurrent = value;
            OnPropertyChanged();
        }
    }


    /// <summary>
    /// Gets the supported rocking support mode bitmask.
    /// </summary>
    [NodeSetting(DisplayName = "Rock Support", ReadOnly = true, Hidden = true, Description = "Bitmap of supported rocking modes",
        FilterPropertyName = nameof(SupportsRocking), FilterPropertyValue = true)]
    public RockBitmap RockSupport
    {
        get => _rockSupport;
        set
        {
            _rockSupport = value;
            // RockLeftRightSupported, RockUpDownSupported and RockRoundSupported are computed from
            // RockSupport, so they are re-announced whenever the bitmap changes.
            OnPropertyChanged(nameof(RockLeftRightSupported));
            OnPropertyChanged(nameof(RockUpDownSupported));
            OnPropertyChanged(nameof(RockRoundSupported));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the desired rocking mode bitmask.
    /// </summary>
    [NodeSetting(DisplayName = "Rock Setting", Hidden = true, Description = "Bitmap of active rocking modes",
        FilterPropertyName = nameof(SupportsRocking), FilterPropertyValue = true)]
    public RockBitmap RockSetting
    {
        get => _rockSetting;
        set
        {
            _rockSetting = value;
            OnPropertyChanged();

            // Extract individual rock mode booleans from bitmap
            _rockLeftRight = _rockSetting.HasFlag(RockBitmap.RockLeftRight);
            _rockUpDown = _rockSetting.HasFlag(RockBitmap.RockUpDown);
            _rockRound = _rockSetting.HasFlag(RockBitmap.RockRound);
            ForcePropertyChange(nameof(RockLeftRight));
            ForcePropertyChange(nameof(RockUpDown));
            ForcePropertyChange(nameof(RockRound));
        }
    }

    /// <summary>
    /// Gets whether the device supports left-right rocking.
    /// </summary>
    [NodeValue(DisplayName = "Rock Left/Right Support", ReadOnly = true, Hidden = true, Description = "Device supports left-right rocking")]
    public bool RockLeftRightSupported => RockSupport.HasFlag(RockBitmap.RockLeftRight);

    /// <summary>
    /// Gets whether the device supports up-down rocking.
    /// </summary>
    [NodeValue(DisplayName = "Rock Up/Down Support", ReadOnly = true, Hidden = true, Description = "Device supports up-down rocking")]
    public bool RockUpDownSupported => RockSupport.HasFlag(RockBitmap.RockUpDown);

    /// <summary>
    /// Gets whether the device supports round rocking.
    /// </summary>
    [NodeValue(DisplayName = "Rock Round Support", ReadOnly = true, Hidden = true, Description = "Device supports round rocking")]
    public bool RockRoundSupported => RockSupport.HasFlag(RockBitmap.RockRound);

    /// <summary>
    /// Gets or sets whether left-right rocking is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Rock Left/Right", Description = "Enable/disable left-right rocking motion",
        FilterPropertyName = nameof(RockLeftRightSupported), FilterPropertyValue = true, Template = "Enabled")]
    public bool RockLeftRight
    {
        get => _rockLeftRight;
        set
        {
            // Only the left-right bit comes from the caller. The up-down and round bits are taken
            // from the cached flags of the last RockSetting report. The cached _rockLeftRight
            // itself stays unchanged until the device reports the new bitmap.
            UpdateRockSetting(rockLeftRight: value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets whether up-down rocking is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Rock Up/Down", Description = "Enable/disable up-down rocking motion",
        FilterPropertyName = nameof(RockUpDownSupported), FilterPropertyValue = true, Template = "Enabled")]
    public bool RockUpDown
    {
        get => _rockUpDown;
        set
        {
            UpdateRockSetting(rockUpDown: value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets whether round rocking is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Rock Round", Description = "Enable/disable round rocking motion",
        FilterPropertyName = nameof(RockRoundSupported), FilterPropertyValue = true, Template = "Enabled")]
    public bool RockRound
    {
        get => _rockRound;
        set
        {
            UpdateRockSetting(rockRound: value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Updates the RockSetting bitmap based on individual rocking mode settings.
    /// </summary>
    /// <param name="rockLeftRight">Whether left-right rocking is enabled (null = keep current).</param>
    /// <param name="rockUpDown">Whether up-down rocking is enabled (null = keep current).</param>
    /// <param name="rockRound">Whether round rocking is enabled (null = keep current).</param>
    private void UpdateRockSetting(bool? rockLeftRight = null, bool? rockUpDown = null, bool? rockRound = null)
    {
        // A null argument means "keep the cached flag", so each single-flag setter can rebuild the
        // whole bitmap without knowing the other bits.
        var leftRight = rockLeftRight ?? _rockLeftRight;
        var upDown = rockUpDown ?? _rockUpDown;
        var round = rockRound ?? _rockRound;

        // Starting from zero means any flag that is false is cleared on the device. For example,
        // with all three flags false the written bitmap is 0.
        RockBitmap newSetting = 0;

        if (leftRight)
            newSetting |= RockBitmap.RockLeftRight;
        if (upDown)
            newSetting |= RockBitmap.RockUpDown;
        if (round)
            newSetting |= RockBitmap.RockRound;

        // The whole RockSetting bitmap is written in one attribute write rather than one write per
        // bit.
        WriteAttribute((uint)AttributeId.RockSetting, (byte)newSetting);
    }

    /// <summary>
    /// Gets the supported wind support mode bitmask.
    /// </summary>
    [NodeSetting(DisplayName = "Wind Support", ReadOnly = true, Hidden = true, Description = "Bitmap of supported wind modes",
        FilterPropertyName = nameof(SupportsWind), FilterPropertyValue = true)]
    public WindBitmap WindSupport
    {
        get => _windSupport;
        set
        {
            _windSupport = value;
            // SleepWindSupported and NaturalWindSupported are computed from WindSupport, so they
            // are re-announced whenever the bitmap changes.
            OnPropertyChanged(nameof(SleepWindSupported));
            OnPropertyChanged(nameof(NaturalWindSupported));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the desired wind mode bitmask.
    /// </summary>
    [NodeSetting(DisplayName = "Wind Setting", Hidden = true, Description = "Bitmap of active wind modes",
        FilterPropertyName = nameof(SupportsWind), FilterPropertyValue = true)]
    public WindBitmap WindSetting
    {
        get => _windSetting;
        set
        {
            _windSetting = value;
            OnPropertyChanged();

            // Extract individual wind mode booleans from bitmap
            _sleepWind = _windSetting.HasFlag(WindBitmap.SleepWind);
            _naturalWind = _windSetting.HasFlag(WindBitmap.NaturalWind);
            ForcePropertyChange(nameof(SleepWind));
            ForcePropertyChange(nameof(NaturalWind));
        }
    }

    /// <summary>
    /// Gets whether the device supports sleep wind.
    /// </summary>
    [NodeValue(DisplayName = "Sleep Wind Support", ReadOnly = true, Hidden = true, Description = "Device supports sleep wind mode")]
    public bool SleepWindSupported => WindSupport.HasFlag(WindBitmap.SleepWind);

    /// <summary>
    /// Gets whether the device supports natural wind.
    /// </summary>
    [NodeValue(DisplayName = "Natural Wind Support", ReadOnly = true, Hidden = true, Description = "Device supports natural wind mode")]
    public bool NaturalWindSupported => WindSupport.HasFlag(WindBitmap.NaturalWind);

    /// <summary>
    /// Gets or sets whether sleep wind is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Sleep Wind", Description = "Enable/disable sleep wind mode (gentle, consistent breeze)",
        FilterPropertyName = nameof(SleepWindSupported), FilterPropertyValue = true, Template = "Enabled")]
    public bool SleepWind
    {
        get => _sleepWind;
        set
        {
            // Only the sleep bit comes from the caller. The natural-wind bit is taken from the
            // last reported WindSetting, and _sleepWind changes only when the device reports back.
            UpdateWindSetting(sleepWind: value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets whether natural wind is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Natural Wind", Description = "Enable/disable natural wind mode (variable breeze pattern)",
        FilterPropertyName = nameof(NaturalWindSupported), FilterPropertyValue = true, Template = "Enabled")]
    public bool NaturalWind
    {
        get => _naturalWind;
        set
        {
            UpdateWindSetting(naturalWind: value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Updates the WindSetting bitmap based on individual wind mode settings.
    /// </summary>
    /// <param name="sleepWind">Whether sleep wind is enabled (null = keep current).</param>
    /// <param name="naturalWind">Whether natural wind is enabled (null = keep current).</param>
    private void UpdateWindSetting(bool? sleepWind = null, bool? naturalWind = null)
    {
        // A null argument keeps the cached flag from the last WindSetting report.
        var sleep = sleepWind ?? _sleepWind;
        var natural = naturalWind ?? _naturalWind;

        // Flags that are false are cleared. For example, sleep on and natural off writes only the
        // SleepWind bit.
        WindBitmap newSetting = 0;

        if (sleep)
            newSetting |= WindBitmap.SleepWind;
        if (natural)
            newSetting |= WindBitmap.NaturalWind;

        WriteAttribute((uint)AttributeId.WindSetting, (byte)newSetting);
    }

    /// <summary>
    /// Gets or sets the airflow direction.
    /// </summary>
    [NodeSetting(DisplayName = "Airflow Direction", Description = "Direction of airflow from the fan",
        FilterPropertyName = nameof(SupportsAirflowDirection), FilterPropertyValue = true)]
    public BOSEnum AirflowDirection
    {
        get => _airflowDirection;
        set
        {
            // This writes the selected mode to the device only. The cached _airflowDirection
            // changes when the device reports the attribute back.
            WriteAttribute((uint)AttributeId.AirflowDirection, (byte)value.Mode);
            OnPropertyChanged();
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Increase fan speed by one step.
    /// </summary>
    /// <remarks>
    /// Specialized step command, using step direction increase, no wrap, with lowestOff behavior.
    /// </remarks>
    [NodeFunction(DisplayName = "Increase Speed", Description = "Increase fan speed by one step", FilterPropertyName = nameof(AcceptsStep), FilterPropertyValue = true)]
    public void IncreaseSpeed()
    {
        // Wrap is false and lowestOff is true, so stepping stops at the maximum. Stepping down
        // from the lowest speed turns the fan off.
        Step(StepDirectionEnum.Increase, false, true);
    }

    /// <summary>
    /// Decrease fan speed by one step.
    /// </summary>
    /// <remarks>
    /// Specialized step command, using step direction decrease, no wrap, with lowestOff behavior.
    /// </remarks>
    [NodeFunction(DisplayName = "Decrease Speed", Description = "Decrease fan speed by one step", FilterPropertyName = nameof(AcceptsStep), FilterPropertyValue = true)]
    public void DecreaseSpeed()
    {
        // This uses the same options as IncreaseSpeed, in the opposite direction.
        Step(StepDirectionEnum.Decrease, false, true);
    }

    /// <summary>
    /// Step fan speed up or down.
    /// </summary>
    /// <param name="direction">Direction to step.</param>
    /// <param name="wrap">Whether to wrap at minimum/maximum.</param>
    /// <param name="lowestOff">Whether to turn off at lowest setting when stepping down.</param>
    [NodeFunction(DisplayName = "Step", Description = "Step fan speed up or down with options", FilterPropertyName = nameof(AcceptsStep), FilterPropertyValue = true)]
    public void Step(StepDirectionEnum direction, bool wrap, bool lowestOff)
    {
        StepCommand stepCommand = new(direction, wrap, lowestOff);
        // The command is sent under the name "Step", which is the name HandleSuccessResponse
        // matches when the device's success reply comes back.
        SendDeviceCommand(nameof(Step), stepCommand);
    }

    #endregion

    /// <summary>
    /// Handles a success response message received as a result of successfully executing a device command.
    /// </summary>
    /// <remarks>
    /// This method is called by the device manager when a successful response to a requested command is received from a connected Matter device.
    /// Device commands invoked specifically on this cluster via the <see cref="SendDeviceCommand"/> method will call this method, but responses to device commands
    /// invoked on other clusters will generate a call to the <see cref="HandleSuccessResponse(SuccessResultMessage, CommandMessage)"/> method of the other cluster instance.
    /// </remarks>
    /// <param name="successMessage">The success result message received from the device.</param>
    /// <param name="requestedCommand">The originally requested command message.</param>
    /// <exception cref="MatterUnknownClusterSuccessResultException">Thrown when no handler is implemented for the successful response command.</exception>
    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        // The command name is the key for the handler to run. Step needs no follow-up because the
        // new speed arrives later as attribute reports.
        var commandName = requestedCommand.GetArgument<string>(@"command_name");
        switch (commandName)
        {
            case nameof(Step):
                // Success response from requested device command, nothing to do here.
                break;
            // Any success response for a command this cluster did not send by name fails loudly.
            default:
                throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
        }
    }

    #region Core implementation
    /// <summary>
    /// Set a Matter attribute value to a state variable.
    /// </summary>
    /// <param name="attributeId">The attribute ID.</param>
    /// <param name="value">The value to set.</param>
    protected override void SetAttributeCore(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.FanMode:
                // This sets the backing field and forces a notification instead of going through
                // the FanMode setter, because the setter would write the reported value straight
                // back to the device.
                _fanMode.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(FanMode));
                break;
            case (uint)AttributeId.FanModeSequence:
                // The getter returns the stored instance, so this changes _fanModeSequence in
                // place.
                FanModeSequence.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(FanModeSequence));
                break;
            case (uint)AttributeId.PercentSetting:
                // PercentSetting is nullable, so a null report is kept as null rather than
                // converted to 0.
                _percentSetting = value == null ? null : Convert.ToByte(value);
                // The backing field was written directly to avoid the setter's device write, so
                // the change has to be announced explicitly.
                ForcePropertyChange(nameof(PercentSetting));
                break;
            case (uint)AttributeId.PercentCurrent:
                // These attributes are read-only toward the device, and their setters only store
                // and notify, so the public setters can be used directly here.
                PercentCurrent = Convert.ToByte(value);
                break;
            case (uint)AttributeId.SpeedMax:
                SpeedMax = Convert.ToByte(value);
                break;
            case (uint)AttributeId.SpeedSetting:
                SpeedSetting = Convert.ToByte(value);
                break;
            case (uint)AttributeId.SpeedCurrent:
                SpeedCurrent = Convert.ToByte(value);
                break;
            case (uint)AttributeId.RockSupport:
                // The reported value is narrowed to a byte before being cast to the bitmap. A
                // value above 255 makes Convert.ToByte throw.
                RockSupport = (RockBitmap)Convert.ToByte(value);
                break;
            case (uint)AttributeId.RockSetting:
                RockSetting = (RockBitmap)Convert.ToByte(value);
                break;
            case (uint)AttributeId.WindSupport:
                WindSupport = (WindBitmap)Convert.ToByte(value);
                break;
            case (uint)AttributeId.WindSetting:
                WindSetting = (WindBitmap)Convert.ToByte(value);
                break;
            case (uint)AttributeId.AirflowDirection:
                // This mutates the existing enum instance in place instead of calling the setter,
                // because the setter would write the value back to the device.
                AirflowDirection.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(AirflowDirection));
                break;
            // Any attribute ID without a case here raises an exception instead of being silently
            // ignored.
            default:
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
    #endregion
}
