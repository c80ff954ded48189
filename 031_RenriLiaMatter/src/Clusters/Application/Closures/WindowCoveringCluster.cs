/*
 * Models a Matter window covering for the node layer. Device reports enter through
 * SetAttributeCore, which converts each raw value, stores it through the matching property or
 * field and raises change notifications, including those for values derived from it such as
 * movement states and safety flags. Control flows the other way: the NodeFunction methods and the
 * setters of LiftPosition, TiltPosition, Open, Close, Stop and the four mode flags send commands
 * through SendDeviceCommand or write the Mode attribute. The position and mode-flag setters store
 * nothing, so their getters show only what the device last reported. FeatureMap bits, HasAttribute
 * and HasCommand drive the filter properties.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using System.ComponentModel;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.WindowCovering.Request;
using RenriLia.Matter.Models.Enums.WindowCovering;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Bitmaps.WindowCovering;
using RenriLia.Matter.Helpers;

namespace RenriLia.Matter.Clusters.Application.Closures
{
    /// <summary>
    /// Represents the Window Covering Application cluster (Cluster ID 0x0102)
    /// This cluster manages window coverings such as blinds, shades, awnings, and curtains.
    /// </summary>
    [Serializable]
    public class WindowCoveringCluster : ClusterBase
    {
        #region Features

        /// <summary>
        /// Defines the features supported by the Window Covering cluster
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// Each member is one FeatureMap bit, and SupportedFeatures casts the whole map. A map
            /// of 0x0005 therefore yields LF | PA_LF. Bits with no member here stay in the value,
            /// but no Supports property tests them.
            /// </summary>
            [Description("Lift")]
            LF = 0x0001,
            [Description("Tilt")]
            TL = 0x0002,
            /// <summary>
            /// PA_LF on its own does not enable the lift percentage value, because
            /// SupportsLiftAndPositionAwareLift also needs LF; a map of 0x0004 leaves that property
            /// false.
            /// </summary>
            [Description("Position Aware Lift")]
            PA_LF = 0x0004,
            [Description("Absolute Position")]
            ABS = 0x0008,
            [Description("Position Aware Tilt")]
            PA_TL = 0x0010
        }

        /// <summary>
        /// Gets the parsed feature flags from the FeatureMap attribute.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        #endregion

        #region Fields

        // Lift and tilt position properties
        private int _liftPosition = 0;
        /// <summary>
        /// Both position caches hold whole percentages reported by the device. SetAttributeCore
        /// writes them from either the byte percentage attribute or the hundredths attribute. The
        /// LiftPosition and TiltPosition setters never assign them.
        /// </summary>
        private int _tiltPosition = 0;

        // Open property
        private bool _open = false;

        // Close property
        private bool _close = false;

        // Stop property
        private bool _stop = false;

        /// <summary>
        /// Defines the attributes for the Window Covering cluster
        /// </summary>
        private enum AttributeId
        {
            /// <summary>
            /// These values are the attribute IDs compared against the uint given to
            /// SetAttributeCore, HasAttribute and WriteAttribute. An ID with no member here falls
            /// to the default branch of SetAttributeCore and throws.
            /// </summary>
            Type = 0x0000,
            PhysicalClosedLimitLift = 0x0001,
            PhysicalClosedLimitTilt = 0x0002,
            CurrentPositionLift = 0x0003,
            CurrentPositionTilt = 0x0004,
            NumberOfActuationsLift = 0x0005,
            NumberOfActuationsTilt = 0x0006,
            ConfigStatus = 0x0007,
            CurrentPositionLiftPercentage = 0x0008,
            CurrentPositionTiltPercentage = 0x0009,
            OperationalStatus = 0x000A,
            /// <summary>
            /// The two target attributes are only stored. Nothing here derives LiftPosition or
            /// TiltPosition from them, unlike the current-position hundredths attributes.
            /// </summary>
            TargetPositionLiftPercent100ths = 0x000B,
            TargetPositionTiltPercent100ths = 0x000C,
            EndProductType = 0x000D,
            CurrentPositionLiftPercent100ths = 0x000E,
            CurrentPositionTiltPercent100ths = 0x000F,
            InstalledOpenLimitLift = 0x0010,
            InstalledClosedLimitLift = 0x0011,
            InstalledOpenLimitTilt = 0x0012,
            InstalledClosedLimitTilt = 0x0013,
            /// <summary>
            /// SetAttributeCore accepts Velocity through IntermediateSetpoints, except Mode, and
            /// drops them without storing anything, so reports for them do not throw.
            /// </summary>
            VelocityLift = 0x0014,
            AccelerationTimeLift = 0x0015,
            DecelerationTimeLift = 0x0016,
            /// <summary>
            /// This is the only attribute the class writes; UpdateModeAttribute sends it as a
            /// single byte.
            /// </summary>
            Mode = 0x0017,
            IntermediateSetpointsLift = 0x0018,
            IntermediateSetpointsTilt = 0x0019,
            /// <summary>
            /// This is read with Convert.ToUInt16, while ConfigStatus, OperationalStatus and Mode
            /// are read with Convert.ToByte.
            /// </summary>
            SafetyStatus = 0x001A
        }

        /// <summary>
        /// Defines the commands for the Window Covering cluster
        /// </summary>
        private enum CommandId
        {
            /// <summary>
            /// The Accepts properties pass these to HasCommand as uint. The commands themselves are
            /// sent by name string through SendDeviceCommand, so a member's name or value here does
            /// not change what goes to the device.
            /// </summary>
            UpOrOpen = 0x00,
            DownOrClose = 0x01,
            StopMotion = 0x02,
            GoToLiftValue = 0x04,
            GoToLiftPercentage = 0x05,
            GoToTiltValue = 0x07,
            GoToTiltPercentage = 0x08
        }

        #endregion

        // Private backing fields
        private BOSEnum _type = new(typeof(TypeEnum));
        /// <summary>
        /// These non-nullable fields are filled with Convert.ToUInt16. That call returns 0 for a
        /// null report and throws OverflowException for values outside 0 to 65535.
        /// </summary>
        private ushort _physicalClosedLimitLift;
        private ushort _physicalClosedLimitTilt;
        /// <summary>
        /// These are nullable so that a null report clears the position instead of turning it into
        /// 0.
        /// </summary>
        private ushort? _currentPositionLift;
        private ushort? _currentPositionTilt;
        private ushort _numberOfActuationsLift;
        private ushort _numberOfActuationsTilt;
        private ConfigStatusBitmap _configStatus;
        private byte? _currentPositionLiftPercentage;
        private byte? _currentPositionTiltPercentage;
        private OperationalStatusBitmap _operationalStatus;
        /// <summary>
        /// The three movement-state objects are created once and then changed in place through
        /// their Mode member by SetAttributeCore, rather than being replaced.
        /// </summary>
        private BOSEnum _globalMovementState = new(typeof(InternalOperationState));
        private BOSEnum _liftMovementState = new(typeof(InternalOperationState));
        private BOSEnum _tiltMovementState = new(typeof(InternalOperationState));
        /// <summary>
        /// These hold the float result of TypeHelper.ConvertToPercent100Ths, computed from the raw
        /// long? report.
        /// </summary>
        private float? _targetPositionLiftPercent100ths;
        private float? _targetPositionTiltPercent100ths;
        private BOSEnum _endProductType = new(typeof(EndProductTypeEnum));
        private float? _currentPositionLiftPercent100ths;
        private float? _currentPositionTiltPercent100ths;
        private ushort _installedOpenLimitLift;
        private ushort _installedClosedLimitLift;
        private ushort _installedOpenLimitTilt;
        private ushort _installedClosedLimitTilt;
        private ModeBitmap _mode;
        /// <summary>
        /// The four mode flags mirror bits of _mode. Only the Mode branch of SetAttributeCore
        /// assigns them, and UpdateModeAttribute reads them to fill in the bits a caller did not
        /// pass.
        /// </summary>
        private bool _motorDirectionReversed = false;
        private bool _calibrationMode = false;
        private bool _maintenanceMode = false;
        private bool _ledFeedback = false;
        /// <summary>
        /// This backs SafetyStatus; each of the twelve Is helpers tests one flag of it when read.
        /// </summary>
        private SafetyStatusBitmap _safetyStatus;

        /// <summary>
        /// Creates an instance of WindowCoveringCluster from a list of attribute value objects.
        /// </summary>
        /// <param name="attributeValueObjects">List of attribute value objects</param>
        public WindowCoveringCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.WindowCovering, "Window Covering", attributeValueObjects)
        {
        }

        /// <summary>
        /// Creator instance.
        /// </summary>
        public WindowCoveringCluster() { }

        #region Driver properties

        /// <summary>
        /// Gets the BOS supported cluster revision. 0x0001 = Rev 1, 0x0002 = Rev 2, etc.
        /// </summary>
        [NodeSetting("BOS Supported Cluster Revision", "Info", readOnly: true)]
        public override ushort BOSSupportedClusterRevision => 0x0007;

        /// <summary>
        /// String representation of the supported features for display purposes
        /// </summary>
        [NodeSetting("Supported Features", "Info", "Cluster features supported by the device", readOnly: true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// Gets the cluster type (Application cluster).
        /// </summary>
        [NodeSetting("Cluster Type", "Info", readOnly: true, hidden: true)]
        public override ClusterType ClusterType => ClusterType.Application;

        #endregion

        #region Advanced helper properties

        // === Feature Support Properties ===
        [NodeSetting(hidden: true)]
        public bool SupportsLift => SupportedFeatures.HasFlag(Features.LF);

        [NodeSetting(hidden: true)]
        public bool SupportsTilt => SupportedFeatures.HasFlag(Features.TL);

        [NodeSetting(hidden: true)]
        public bool SupportsPositionAwareLift => SupportedFeatures.HasFlag(Features.PA_LF);

        [NodeSetting(hidden: true)]
        public bool SupportsAbsolutePosition => SupportedFeatures.HasFlag(Features.ABS);

        [NodeSetting(hidden: true)]
        public bool SupportsPositionAwareTilt => SupportedFeatures.HasFlag(Features.PA_TL);

        /// <summary>
        /// Both bits must be set. With FeatureMap 0x0005 (LF and PA_LF) this is true; with 0x0004
        /// alone it is false, and LiftPosition, which filters on it, is then filtered out.
        /// </summary>
        [NodeSetting(hidden: true)]
        public bool SupportsLiftAndPositionAwareLift => SupportsLift && SupportsPositionAwareLift;

        [NodeSetting(hidden: true)]
        public bool SupportsTiltAndPositionAwareTilt => SupportsTilt && SupportsPositionAwareTilt;

        // === Capability Detection Properties ===
        [NodeSetting(hidden: true)]
        public bool ReportsNumberOfActuationsLift => SupportsLift && HasAttribute((uint)AttributeId.NumberOfActuationsLift);

        [NodeSetting(hidden: true)]
        public bool ReportsNumberOfActuationsTilt => SupportsTilt && HasAttribute((uint)AttributeId.NumberOfActuationsTilt);

        /// <summary>
        /// This needs the LF bit and also command 0x05 in the device's command list. A device with
        /// LF that does not list the command makes it false, and the Go To Lift Percentage
        /// function, filtered on it, goes with it.
        /// </summary>
        [NodeSetting(hidden: true)]
        public bool AcceptsGoToLiftPercentage => SupportsLift && HasCommand((uint)CommandId.GoToLiftPercentage);

        [NodeSetting(hidden: true)]
        public bool AcceptsGoToTiltPercentage => SupportsTilt && HasCommand((uint)CommandId.GoToTiltPercentage);

        /// <summary>
        /// Unlike the other capability checks, this depends only on the attribute being present,
        /// with no feature bit. All twelve safety helper values filter on it.
        /// </summary>
        [NodeSetting(hidden: true)]
        public bool ReportsSafetyStatus => HasAttribute((uint)AttributeId.SafetyStatus);

        #endregion

        #region Override Working Bool Properties

        /// <summary>
        /// Controls the lift position as percentage (0-100%)
        /// 0% = fully open, 100% = fully closed
        /// </summary>
        [NodeValue("Lift Position %", "Current lift position as percentage (0=fully open, 100=fully closed)", filterPropertyName: "SupportsLiftAndPositionAwareLift", filterPropertyValue: true, template: "Shades")]
        public int LiftPosition
        {
            // This returns the cached reported percentage, not the last requested one. It changes
            // only when SetAttributeCore receives a lift percentage or lift hundredths report.
            get => _liftPosition;
            set
            {
                // The int is widened to double and clamped to 0 to 100 by GoToLiftPercentage.
                // Writing 150 therefore sends 10000 hundredths, while the getter keeps its old
                // value until the device reports back.
                GoToLiftPercentage(value);
                // This notifies while the cached value is still unchanged. The new position is
                // announced later by ForcePropertyChange in SetAttributeCore.
                OnPropertyChanged(nameof(LiftPosition));
            }
        }

        /// <summary>
        /// Controls the tilt position as percentage (0-100%)
        /// 0% = fully open, 100% = fully closed
        /// </summary>
        [NodeValue("Tilt Position %", "Current tilt position as percentage (0=fully open, 100=fully closed)", filterPropertyName: "SupportsTiltAndPositionAwareTilt", filterPropertyValue: true, template: "Shades")]
        public int TiltPosition
        {
            // This follows the same flow as LiftPosition: the value only changes when a tilt
            // percentage or tilt hundredths report arrives.
            get => _tiltPosition;
            set
            {
                // Out-of-range requests are clamped by GoToTiltPercentage; for example, -10 sends
                // 0 hundredths.
                GoToTiltPercentage(value);
                OnPropertyChanged(nameof(TiltPosition));
            }
        }

        /// <summary>
        /// Controls the open/close functionality
        /// </summary>
        [NodeValue("Open", "Open the window covering", template: "Up")]
        public bool Open
        {
            // This returns the last value written here, not a device state. SetAttributeCore never
            // resets it, so it can stay true after the covering has stopped.
            get => _open;
            set
            {
                _open = value;
                OnPropertyChanged(nameof(Open));

                // True sends UpOrOpen. False sends StopMotion, so clearing Open halts any
                // movement, including one started through Close.
                if (value)
                    UpOrOpen();
                else
                    StopMotion();
            }
        }

        /// <summary>
        /// Controls the close/open functionality
        /// </summary>
        [NodeValue("Close", "Close the window covering", template: "Down")]
        public bool Close
        {
            // _open and _close are independent fields, so both can read true at once after Open
            // and then Close are set.
            get => _close;
            set
            {
                _close = value;
                OnPropertyChanged(nameof(Close));

                // This mirrors Open: true sends DownOrClose and false sends StopMotion.
                if (value)
                    DownOrClose();
                else
                    StopMotion();
            }
        }

        /// <summary>
        /// Controls the stop functionality
        /// </summary>
        [NodeValue("Stop", "Stop the window covering movement", template: "Label")]
        public bool Stop
        {
            // Writing Stop does not clear _open or _close.
            get => _stop;
            set
            {
                _stop = value;
                OnPropertyChanged(nameof(Stop));

                // Only true sends a command; writing false just stores the value and notifies.
                if (value)
                    StopMotion();
            }
        }

        #endregion

        #region Override Working Cluster Specific Attributes

        /// <summary>
        /// Gets the type of window covering (enum: Rollershade, Awning, Shutter, etc.)
        /// </summary>
        [NodeSetting("Type", readOnly: true, description: "Type of window covering (e.g., Rollershade, Awning, Shutter)")]
        public BOSEnum Type
        {
            // SetAttributeCore does not go through this setter. It changes _type.Mode in place, so
            // a BOSEnum assigned here becomes the object those reports later change.
            get => _type;
            set
            {
                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// Physical limit for lift when fully closed (mandatory)
        /// </summary>
        [NodeSetting("Physical Closed Limit Lift", readOnly: true, hidden: true, description: "Physical limit for lift when fully closed")]
        public ushort PhysicalClosedLimitLift
        {
            // The setter only stores and notifies, and nothing else in this class reads the
            // physical or installed limits.
            get => _physicalClosedLimitLift;
            set
            {
                _physicalClosedLimitLift = value;
                OnPropertyChanged(nameof(PhysicalClosedLimitLift));
            }
        }

        /// <summary>
        /// Physical limit for tilt when fully closed (optional)
        /// </summary>
        [NodeSetting("Physical Closed Limit Tilt", readOnly: true, hidden: true, description: "Physical limit for tilt when fully closed")]
        public ushort PhysicalClosedLimitTilt
        {
            get => _physicalClosedLimitTilt;
            set
            {
                _physicalClosedLimitTilt = value;
                OnPropertyChanged(nameof(PhysicalClosedLimitTilt));
            }
        }

        /// <summary>
        /// Current lift position (optional)
        /// </summary>
        [NodeValue("Current Position Lift", readOnly: true, hidden: true, description: "Current lift position in device units")]
        public ushort? CurrentPositionLift
        {
            // This is the position in device units, or null when the report carries null. It does
            // not feed LiftPosition, which comes only from the percentage attributes.
            get => _currentPositionLift;
            set
            {
                _currentPositionLift = value;
                OnPropertyChanged(nameof(CurrentPositionLift));
            }
        }

        /// <summary>
        /// Current tilt position (optional)
        /// </summary>
        [NodeValue("Current Position Tilt", readOnly: true, hidden: true, description: "Current tilt position in device units")]
        public ushort? CurrentPositionTilt
        {
            get => _currentPositionTilt;
            set
            {
                _currentPositionTilt = value;
                OnPropertyChanged(nameof(CurrentPositionTilt));
            }
        }

        /// <summary>
        /// Number of lift actuations performed (optional)
        /// </summary>
        [NodeValue("Number Of Actuations Lift", readOnly: true, description: "Number of lift actuations performed", filterPropertyName: nameof(ReportsNumberOfActuationsLift), filterPropertyValue: true, template: "Label")]
        public ushort NumberOfActuationsLift
        {
            // This value shows only when ReportsNumberOfActuationsLift is true. A null report
            // stores 0, because Convert.ToUInt16(null) returns 0.
            get => _numberOfActuationsLift;
            set
            {
                _numberOfActuationsLift = value;
                OnPropertyChanged(nameof(NumberOfActuationsLift));
            }
        }

        /// <summary>
        /// Number of tilt actuations performed (optional)
        /// </summary>
        [NodeValue("Number Of Actuations Tilt", readOnly: true, description: "Number of tilt actuations performed", filterPropertyName: nameof(ReportsNumberOfActuationsTilt), filterPropertyValue: true, template: "Label")]
        public ushort NumberOfActuationsTilt
        {
            get => _numberOfActuationsTilt;
            set
            {
                _numberOfActuationsTilt = value;
                OnPropertyChanged(nameof(NumberOfActuationsTilt));
            }
        }

        /// <summary>
        /// Configuration status (mandatory)
        /// </summary>
        [NodeValue("Config Status", readOnly: true, hidden: true, description: "Configuration and operational status")]
        public ConfigStatusBitmap ConfigStatus
        {
            get => _configStatus;
            set
            {
                _configStatus = value;
                // ConfigStatusText is computed from ConfigStatus on each read, so its notification
                // goes out alongside ConfigStatus's own. SetAttributeCore then forces it once
                // more.
                OnPropertyChanged(nameof(ConfigStatusText));
                OnPropertyChanged(nameof(ConfigStatus));
            }
        }

        /// <summary>
        /// This shares its display name with the hidden ConfigStatus value and shows the
        /// descriptions of the set flags, built by EnumHelper.
        /// </summary>
        [NodeValue("Config Status", readOnly: true, description: "Configuration and operational status")]
        public string ConfigStatusText => EnumHelper.GetFlagsDescriptionsString(ConfigStatus);

        /// <summary>
        /// Current position lift percentage (mandatory if supported)
        /// </summary>
        [NodeValue("Current Position Lift %", readOnly: true, hidden: true, filterPropertyName: nameof(SupportsLiftAndPositionAwareLift), filterPropertyValue: true)]
        public byte? CurrentPositionLiftPercentage
        {
            // This holds the raw byte report. SetAttributeCore copies a non-null value into
            // _liftPosition.
            get => _currentPositionLiftPercentage;
            set
            {
                _currentPositionLiftPercentage = value;
                OnPropertyChanged(nameof(CurrentPositionLiftPercentage));
            }
        }

        /// <summary>
        /// Current position tilt percentage (mandatory if supported)
        /// </summary>
        [NodeValue("Current Position Tilt %", readOnly: true, hidden: true, filterPropertyName: nameof(SupportsTiltAndPositionAwareTilt), filterPropertyValue: true)]
        public byte? CurrentPositionTiltPercentage
        {
            get => _currentPositionTiltPercentage;
            set
            {
                _currentPositionTiltPercentage = value;
                OnPropertyChanged(nameof(CurrentPositionTiltPercentage));
            }
        }

        /// <summary>
        /// Operational status (mandatory)
        /// </summary>
        [NodeValue("Operational Status", readOnly: true, hidden: true, description: "Indicates if the covering is moving and in which direction")]
        public OperationalStatusBitmap OperationalStatus
        {
            // This setter only stores the bitmap. The three movement states are split out in
            // SetAttributeCore, so assigning OperationalStatus directly does not change them.
            get => _operationalStatus;
            set
            {
                _operationalStatus = value;
                OnPropertyChanged(nameof(OperationalStatus));
            }
        }

        /// <summary>
        /// Global operational state (bits 0-1 of OperationalStatus) (mandatory)
        /// </summary>
        [NodeValue("Global Movement State", readOnly: true, hidden: true, description: "Current global movement state")]
        public BOSEnum GlobalMovementState
        {
            get => _globalMovementState;
            set
            {
                // IsNotMoving, IsOpening and IsClosing compare this object's Mode with
                // InternalOperationState on each read, so their notifications go out with it.
                _globalMovementState = value;
                OnPropertyChanged(nameof(IsNotMoving));
                OnPropertyChanged(nameof(IsOpening));
                OnPropertyChanged(nameof(IsClosing));
                OnPropertyChanged(nameof(GlobalMovementState));
            }
        }

        /// <summary>
        /// Lift operational state (bits 2-3 of OperationalStatus) (mandatory if lift supported)
        /// </summary>
        [NodeValue("Lift Movement State", readOnly: true, description: "Current lift movement state", filterPropertyName: nameof(SupportsLift), filterPropertyValue: true)]
        public BOSEnum LiftMovementState
        {
            // This is filled from bits 2-3 of OperationalStatus. It is filtered by SupportsLift
            // alone, so it shows even without the position-aware feature.
            get => _liftMovementState;
            set
            {
                _liftMovementState = value;
                OnPropertyChanged(nameof(LiftMovementState));
            }
        }

        /// <summary>
        /// Tilt operational state (bits 4-5 of OperationalStatus) (mandatory if tilt supported)
        /// </summary>
        [NodeValue("Tilt Movement State", readOnly: true, description: "Current tilt movement state", filterPropertyName: nameof(SupportsTilt), filterPropertyValue: true)]
        public BOSEnum TiltMovementState
        {
            get => _tiltMovementState;
            set
            {
                _tiltMovementState = value;
                OnPropertyChanged(nameof(TiltMovementState));
            }
        }

        /// <summary>
        /// Helper property for backwards compatibility - checks global state
        /// </summary>
        [NodeValue("Is Not Moving", readOnly: true, description: "Indicates if the window covering is currently not moving (global)", template: "Label")]
        public bool IsNotMoving => GlobalMovementState.Mode == (byte)InternalOperationState.CurrentlyNotMoving;

        /// <summary>
        /// Helper property for backwards compatibility - checks global state
        /// </summary>
        [NodeValue("Is Opening", readOnly: true, description: "Indicates if the window covering is currently opening (global)", template: "Running")]
        public bool IsOpening => GlobalMovementState.Mode == (byte)InternalOperationState.CurrentlyOpening;

        /// <summary>
        /// Helper property for backwards compatibility - checks global state
        /// </summary>
        [NodeValue("Is Closing", readOnly: true, description: "Indicates if the window covering is currently closing (global)", template: "Running")]
        public bool IsClosing => GlobalMovementState.Mode == (byte)InternalOperationState.CurrentlyClosing;

        /// <summary>
        /// Target position lift expressed in 100ths of a percent (may not be reported)
        /// </summary>
        [NodeSetting("Target Position Lift % 100ths", readOnly: true, hidden: true, filterPropertyName: nameof(SupportsLiftAndPositionAwareLift), filterPropertyValue: true)]
        public float? TargetPositionLiftPercent100ths
        {
            // SetAttributeCore fills this from reports; GoToLiftPercentage does not write it.
            get => _targetPositionLiftPercent100ths;
            set
            {
                _targetPositionLiftPercent100ths = value;
                OnPropertyChanged(nameof(TargetPositionLiftPercent100ths));
            }
        }

        /// <summary>
        /// Target position tilt expressed in 100ths of a percent (may not be reported)
        /// </summary>
        [NodeSetting("Target Position Tilt % 100ths", readOnly: true, hidden: true, filterPropertyName: nameof(SupportsTiltAndPositionAwareTilt), filterPropertyValue: true)]
        public float? TargetPositionTiltPercent100ths
        {
            get => _targetPositionTiltPercent100ths;
            set
            {
                _targetPositionTiltPercent100ths = value;
                OnPropertyChanged(nameof(TargetPositionTiltPercent100ths));
            }
        }

        /// <summary>
        /// Gets the end product type of the window covering (enum: Standard blind, Venetian blind, etc.)
        /// </summary>
        [NodeSetting("End Product Type", readOnly: true, description: "Type of end product (e.g., Roller Shade, Roman Shade, Balloon Shade)")]
        public BOSEnum EndProductType
        {
            // Like Type, this is changed in place through Mode by SetAttributeCore. A null report
            // gives Mode 0 through Convert.ToInt32.
            get => _endProductType;
            set
            {
                _endProductType = value;
                OnPropertyChanged(nameof(EndProductType));
            }
        }

        /// <summary>
        /// Current position lift in hundredths of a percent (may not be reported)
        /// </summary>
        [NodeValue("Current Position Lift % 100ths", readOnly: true, hidden: true, filterPropertyName: nameof(SupportsLiftAndPositionAwareLift), filterPropertyValue: true)]
        public float? CurrentPositionLiftPercent100ths
        {
            // A non-null report here also overwrites _liftPosition after rounding. This attribute
            // and CurrentPositionLiftPercentage both drive LiftPosition, and whichever report
            // arrives last sets it.
            get => _currentPositionLiftPercent100ths;
            set
            {
                _currentPositionLiftPercent100ths = value;
                OnPropertyChanged(nameof(CurrentPositionLiftPercent100ths));
            }
        }

        /// <summary>
        /// Current position tilt in hundredths of a percent (may not be reported)
        /// </summary>
        [NodeValue("Current Position Tilt % 100ths", readOnly: true, hidden: true, filterPropertyName: nameof(SupportsTiltAndPositionAwareTilt), filterPropertyValue: true)]
        public float? CurrentPositionTiltPercent100ths
        {
            get => _currentPositionTiltPercent100ths;
            set
            {
                _currentPositionTiltPercent100ths = value;
                OnPropertyChanged(nameof(CurrentPositionTiltPercent100ths));
            }
        }

        /// <summary>
        /// Installed open limit lift (mandatory)
        /// </summary>
        [NodeSetting("Installed Open Limit Lift", readOnly: true, hidden: true, description: "Installed limit for lift when fully open")]
        public ushort InstalledOpenLimitLift
        {
            // The installed limits are stored for display only; GoToLiftValue and GoToTiltValue
            // pass their arguments on as given.
            get => _installedOpenLimitLift;
            set
            {
                _installedOpenLimitLift = value;
                OnPropertyChanged(nameof(InstalledOpenLimitLift));
            }
        }

        /// <summary>
        /// Installed closed limit lift (mandatory)
        /// </summary>
        [NodeSetting("Installed Closed Limit Lift", readOnly: true, hidden: true, description: "Installed limit for lift when fully closed")]
        public ushort InstalledClosedLimitLift
        {
            get => _installedClosedLimitLift;
            set
            {
                _installedClosedLimitLift = value;
                OnPropertyChanged(nameof(InstalledClosedLimitLift));
            }
        }

        /// <summary>
        /// Installed open limit tilt (ignored if tilt not supported)
        /// </summary>
        [NodeSetting("Installed Open Limit Tilt", readOnly: true, hidden: true, description: "Installed limit for tilt when fully open")]
        public ushort InstalledOpenLimitTilt
        {
            get => _installedOpenLimitTilt;
            set
            {
                _installedOpenLimitTilt = value;
                OnPropertyChanged(nameof(InstalledOpenLimitTilt));
            }
        }

        /// <summary>
        /// Installed closed limit tilt (ignored if tilt not supported)
        /// </summary>
        [NodeSetting("Installed Closed Limit Tilt", readOnly: true, hidden: true, description: "Installed limit for tilt when fully closed")]
        public ushort InstalledClosedLimitTilt
        {
            get => _installedClosedLimitTilt;
            set
            {
                _installedClosedLimitTilt = value;
                OnPropertyChanged(nameof(InstalledClosedLimitTilt));
            }
        }

        /// <summary>
        /// Gets the mode bitmap containing operational mode settings
        /// </summary>
        [NodeValue("Mode", readOnly: true, hidden: true, description: "Operational mode settings")]
        public ModeBitmap Mode
        {
            // This is the raw bitmap as last reported. The four flag properties are derived from
            // it in SetAttributeCore, not in this setter.
            get => _mode;
            set
            {
                _mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }

        /// <summary>
        /// Gets or sets motor direction reversal. Written to attribute 0x0017 bit 0.
        /// </summary>
        [NodeSetting("Motor Direction Reversed", "Configuration", description: "Reverses the motor direction for lift and tilt movements")]
        public bool MotorDirectionReversed
        {
            get => _motorDirectionReversed;
            set
            {
                // This writes the whole Mode byte with this flag replaced and the other three
                // taken from their cached fields. _motorDirectionReversed stays as it was until
                // the device reports Mode back, so the getter returns the old value in the
                // meantime.
                UpdateModeAttribute(motorDirectionReversed: value);
                OnPropertyChanged(nameof(MotorDirectionReversed));
            }
        }

        /// <summary>
        /// Gets or sets calibration mode. Written to attribute 0x0017 bit 1.
        /// </summary>
        [NodeSetting("Calibration Mode", "Configuration", description: "Enables calibration mode for the window covering")]
        public bool CalibrationMode
        {
            get => _calibrationMode;
            set
            {
                // This follows the same write-then-wait flow as MotorDirectionReversed, replacing
                // only the calibration flag.
                UpdateModeAttribute(calibrationMode: value);
                OnPropertyChanged(nameof(CalibrationMode));
            }
        }

        /// <summary>
        /// Gets or sets maintenance mode. Written to attribute 0x0017 bit 2.
        /// </summary>
        [NodeSetting("Maintenance Mode", "Configuration", description: "Enables maintenance mode for the window covering")]
        public bool MaintenanceMode
        {
            get => _maintenanceMode;
            set
            {
                // Each write rebuilds the byte from the cached flags. A change made by an earlier
                // mode setter is therefore included only after the device's Mode report has
                // updated its cached field.
                UpdateModeAttribute(maintenanceMode: value);
                OnPropertyChanged(nameof(MaintenanceMode));
            }
        }

        /// <summary>
        /// Gets or sets LED feedback enable. Written to attribute 0x0017 bit 3.
        /// </summary>
        [NodeSetting("LED Feedback", "Configuration", description: "Enables LED feedback for window covering operations")]
        public bool LedFeedback
        {
            get => _ledFeedback;
            set
            {
                UpdateModeAttribute(ledFeedback: value);
                OnPropertyChanged(nameof(LedFeedback));
            }
        }

        /// <summary>
        /// This rebuilds the complete Mode byte rather than toggling one bit, and each parameter
        /// left null falls back to its cached field. For example, with cached calibration true and
        /// the others false, UpdateModeAttribute(ledFeedback: true) sends CalibrationMode |
        /// LedFeedback.
        /// </summary>
        private void UpdateModeAttribute(
            bool? motorDirectionReversed = null,
            bool? calibrationMode = null,
            bool? maintenanceMode = null,
            bool? ledFeedback = null)
        {
            // Because the byte starts from None, any bits of the reported Mode outside these four
            // flags are not carried into the write.
            var mode = ModeBitmap.None;

            var motor = motorDirectionReversed ?? _motorDirectionReversed;
            var calibration = calibrationMode ?? _calibrationMode;
            var maintenance = maintenanceMode ?? _maintenanceMode;
            var led = ledFeedback ?? _ledFeedback;

            if (motor) mode |= ModeBitmap.MotorDirectionReversed;
            if (calibration) mode |= ModeBitmap.CalibrationMode;
            if (maintenance) mode |= ModeBitmap.MaintenanceMode;
            if (led) mode |= ModeBitmap.LedFeedback;

            // This sends the byte through WriteAttribute without touching any field. The Mode
            // branch of SetAttributeCore updates the caches when the device reports.
            WriteAttribute((uint)AttributeId.Mode, (byte)mode);
        }

        /// <summary>
        /// Gets the safety status bitmap indicating various safety-related states
        /// </summary>
        [NodeValue("Safety Status", readOnly: true, hidden: true, description: "Safety status bitmap indicating various safety-related states")]
        public SafetyStatusBitmap SafetyStatus
        {
            get => _safetyStatus;
            set
            {
                // Each of the twelve helper flags is computed from this bitmap when read, so all
                // of them are notified here. SetAttributeCore forces the same twelve again after
                // assigning.
                _safetyStatus = value;
                OnPropertyChanged(nameof(IsRemoteLockout));
                OnPropertyChanged(nameof(IsTamperDetection));
                OnPropertyChanged(nameof(IsFailedCommunication));
                OnPropertyChanged(nameof(IsPositionFailure));
                OnPropertyChanged(nameof(IsThermalProtection));
                OnPropertyChanged(nameof(IsObstacleDetected));
                OnPropertyChanged(nameof(IsPowerIssue));
                OnPropertyChanged(nameof(IsStopInput));
                OnPropertyChanged(nameof(IsMotorJammed));
                OnPropertyChanged(nameof(IsHardwareFailure));
                OnPropertyChanged(nameof(IsManualOperation));
                OnPropertyChanged(nameof(IsProtectionActive));
                OnPropertyChanged(nameof(SafetyStatus));
            }
        }

        #region Safety Status Helper Properties

        /// <summary>
        /// Helper property for backwards compatibility - checks if remote control is locked out
        /// </summary>
        [NodeValue("Remote Lockout", readOnly: true, description: "Indicates if remote control is locked out", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Label")]
        public bool IsRemoteLockout => SafetyStatus.HasFlag(SafetyStatusBitmap.RemoteLockout);

        /// <summary>
        /// Helper property for backwards compatibility - checks if tampering was detected
        /// </summary>
        [NodeValue("Tamper Detection", readOnly: true, description: "Indicates if tampering has been detected", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsTamperDetection => SafetyStatus.HasFlag(SafetyStatusBitmap.TamperDetection);

        /// <summary>
        /// Helper property for backwards compatibility - checks if communication failed
        /// </summary>
        [NodeValue("Failed Communication", readOnly: true, description: "Indicates if communication failure occurred", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsFailedCommunication => SafetyStatus.HasFlag(SafetyStatusBitmap.FailedCommunication);

        /// <summary>
        /// Helper property for backwards compatibility - checks if position failure was detected
        /// </summary>
        [NodeValue("Position Failure", readOnly: true, description: "Indicates if position determination failed", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsPositionFailure => SafetyStatus.HasFlag(SafetyStatusBitmap.PositionFailure);

        /// <summary>
        /// Helper property for backwards compatibility - checks if thermal protection is active
        /// </summary>
        [NodeValue("Thermal Protection", readOnly: true, description: "Indicates if thermal protection is active", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsThermalProtection => SafetyStatus.HasFlag(SafetyStatusBitmap.ThermalProtection);

        /// <summary>
        /// Helper property for backwards compatibility - checks if obstacle was detected
        /// </summary>
        [NodeValue("Obstacle Detected", readOnly: true, description: "Indicates if an obstacle has been detected", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsObstacleDetected => SafetyStatus.HasFlag(SafetyStatusBitmap.ObstacleDetected);

        /// <summary>
        /// Helper property for backwards compatibility - checks if power issue was detected
        /// </summary>
        [NodeValue("Power Issue", readOnly: true, description: "Indicates if a power issue has been detected", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsPowerIssue => SafetyStatus.HasFlag(SafetyStatusBitmap.Power);

        /// <summary>
        /// Helper property for backwards compatibility - checks if stop input is active
        /// </summary>
        [NodeValue("Stop Input", readOnly: true, description: "Indicates if stop input is active", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Label")]
        public bool IsStopInput => SafetyStatus.HasFlag(SafetyStatusBitmap.StopInput);

        /// <summary>
        /// Helper property for backwards compatibility - checks if motor is jammed
        /// </summary>
        [NodeValue("Motor Jammed", readOnly: true, description: "Indicates if the motor is jammed", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsMotorJammed => SafetyStatus.HasFlag(SafetyStatusBitmap.MotorJammed);

        /// <summary>
        /// Helper property for backwards compatibility - checks if hardware failure occurred
        /// </summary>
        [NodeValue("Hardware Failure", readOnly: true, description: "Indicates if a hardware failure has occurred", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Alert")]
        public bool IsHardwareFailure => SafetyStatus.HasFlag(SafetyStatusBitmap.HardwareFailure);

        /// <summary>
        /// Helper property for backwards compatibility - checks if manual operation is in progress
        /// </summary>
        [NodeValue("Manual Operation", readOnly: true, description: "Indicates if manual operation is in progress", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Label")]
        public bool IsManualOperation => SafetyStatus.HasFlag(SafetyStatusBitmap.ManualOperation);

        /// <summary>
        /// Helper property for backwards compatibility - checks if protection mode is active
        /// </summary>
        [NodeValue("Protection Active", readOnly: true, description: "Indicates if protection mode is active", filterPropertyName: nameof(ReportsSafetyStatus), filterPropertyValue: true, template: "Label")]
        public bool IsProtectionActive => SafetyStatus.HasFlag(SafetyStatusBitmap.Protection);

        #endregion

        #endregion

        #region Functions

        /// <summary>
        /// Sends an UpOrOpen command to open the window covering
        /// </summary>
        [NodeFunction("Up Or Open", "Moves the window covering to the fully open position")]
        public void UpOrOpen()
        {
            // This is sent by name with no payload. Setting Open to true also lands here.
            SendDeviceCommand("UpOrOpen");
        }

        /// <summary>
        /// Sends a DownOrClose command to close the window covering
        /// </summary>
        [NodeFunction("Down Or Close", "Moves the window covering to the fully closed position")]
        public void DownOrClose()
        {
            // This is sent by name with no payload and is called by the Close setter on true.
            SendDeviceCommand("DownOrClose");
        }

        /// <summary>
        /// Sends a StopMotion command to stop any ongoing movement
        /// </summary>
        [NodeFunction("Stop Motion", "Stops any ongoing movement of the window covering")]
        public void StopMotion()
        {
            // This is reached from Stop set to true, and from Open or Close set to false.
            SendDeviceCommand("StopMotion");
        }

        /// <summary>
        /// Sends a GoToLiftValue command to move to a specific lift position value
        /// </summary>
        /// <param name="liftValue">The absolute lift value to move to</param>
        [NodeFunction("Go To Lift Value", "Moves lift to an absolute position value", hidden: true)]
        public void GoToLiftValue(ushort liftValue)
        {
            // This passes liftValue as given, with no clamping, unlike the percentage form. The
            // function is hidden and has no feature filter.
            var command = new GoToLiftValueCommand(liftValue);
            SendDeviceCommand("GoToLiftValue", command);
        }

        /// <summary>
        /// Sends a GoToLiftPercentage command to move to a specific lift percentage
        /// </summary>
        /// <param name="liftPercent">The lift percentage to move to (0-100%)</param>
        [NodeFunction("Go To Lift Percentage", "Moves lift to a percentage position (0-100)", filterPropertyName: nameof(AcceptsGoToLiftPercentage), filterPropertyValue: true)]
        public void GoToLiftPercentage(double liftPercent)
        {
            // Convert percentage to hundredths of a percent (0-10000)
            var percentageValue = (ushort)Math.Round(Math.Clamp(liftPercent, 0, 100) * 100);

            // percentageValue is the clamped percent times 100, rounded: 37.5 gives 3750, -5 gives
            // 0 and 150 gives 10000, so the ushort cast stays in range. The first constructor
            // argument is passed as null, and only the hundredths value is filled.
            var command = new GoToLiftPercentageCommand(null, percentageValue);
            SendDeviceCommand("GoToLiftPercentage", command);
        }

        /// <summary>
        /// Sends a GoToTiltValue command to move to a specific tilt position value
        /// </summary>
        /// <param name="tiltValue">The absolute tilt value to move to</param>
        [NodeFunction("Go To Tilt Value", "Moves tilt to an absolute position value", hidden: true)]
        public void GoToTiltValue(ushort tiltValue)
        {
            // This passes tiltValue unchanged, with the same hidden, unfiltered form as
            // GoToLiftValue.
            var command = new GoToTiltValueCommand(tiltValue);
            SendDeviceCommand("GoToTiltValue", command);
        }

        /// <summary>
        /// Sends a GoToTiltPercentage command to move to a specific tilt percentage
        /// </summary>
        /// <param name="tiltPercent">The tilt percentage to move to (0-100%)</param>
        [NodeFunction("Go To Tilt Percentage", "Moves tilt to a percentage position (0-100)", filterPropertyName: nameof(AcceptsGoToTiltPercentage), filterPropertyValue: true)]
        public void GoToTiltPercentage(double tiltPercent)
        {
            // Convert percentage to hundredths of a percent (0-10000)
            var percentageValue = (ushort)Math.Round(Math.Clamp(tiltPercent, 0, 100) * 100);

            // This uses the same conversion as the lift form, so 12.5 becomes 1250 hundredths. The
            // first constructor argument is likewise null.
            var command = new GoToTiltPercentageCommand(null, percentageValue);
            SendDeviceCommand("GoToTiltPercentage", command);
        }

        #endregion

        #region Internal

        /// <summary>
        /// This receives each attribute report for this cluster. The cast maps the uint straight
        /// onto AttributeId, so an ID with no member becomes an unnamed enum value and reaches
        /// default.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            var attrId = (AttributeId)attributeId;
            switch (attrId)
            {
                case AttributeId.Type:
                    // This changes the existing BOSEnum rather than calling the Type setter, so no
                    // setter notification fires and ForcePropertyChange supplies it. A null value
                    // gives Mode 0.
                    Type.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(Type));
                    break;
                // Convert.ToUInt16 throws OverflowException outside 0 to 65535 and returns 0 for
                // null, so these non-nullable attributes read a null report as 0.
                case AttributeId.PhysicalClosedLimitLift:
                    PhysicalClosedLimitLift = Convert.ToUInt16(value);
                    break;
                case AttributeId.PhysicalClosedLimitTilt:
                    PhysicalClosedLimitTilt = Convert.ToUInt16(value);
                    break;
                // Null stays null here instead of becoming 0, which keeps a null report distinct
                // from a position of 0.
                case AttributeId.CurrentPositionLift:
                    CurrentPositionLift = value is null ? (ushort?)null : Convert.ToUInt16(value);
                    break;
                case AttributeId.CurrentPositionTilt:
                    CurrentPositionTilt = value is null ? (ushort?)null : Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfActuationsLift:
                    NumberOfActuationsLift = Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfActuationsTilt:
                    NumberOfActuationsTilt = Convert.ToUInt16(value);
                    break;
                case AttributeId.ConfigStatus:
                    // Convert.ToByte throws OverflowException above 255. The setter already
                    // notifies ConfigStatusText, and the forced change follows regardless.
                    ConfigStatus = (ConfigStatusBitmap)Convert.ToByte(value);
                    ForcePropertyChange(nameof(ConfigStatusText));
                    break;
                case AttributeId.CurrentPositionLiftPercentage:
                    CurrentPositionLiftPercentage = value is null ? (byte?)null : Convert.ToByte(value);
                    // A report of 42 sets _liftPosition to 42. A null report clears the byte
                    // percentage but leaves _liftPosition at its last value, so LiftPosition keeps
                    // showing the previous position.
                    if (CurrentPositionLiftPercentage.HasValue)
                    {
                        _liftPosition = CurrentPositionLiftPercentage.Value;
                        ForcePropertyChange(nameof(LiftPosition));
                    }
                    break;
                case AttributeId.CurrentPositionTiltPercentage:
                    // Tilt follows the same rule: a non-null report updates _tiltPosition, and
                    // null leaves it unchanged.
                    CurrentPositionTiltPercentage = value is null ? (byte?)null : Convert.ToByte(value);
                    if (CurrentPositionTiltPercentage.HasValue)
                    {
                        _tiltPosition = CurrentPositionTiltPercentage.Value;
                        ForcePropertyChange(nameof(TiltPosition));
                    }
                    break;
                case AttributeId.OperationalStatus:
                    OperationalStatus = (OperationalStatusBitmap)Convert.ToByte(value);
                    // Each state is a 2-bit field. A status byte of 0x16 gives global 0x16 & 0x03
                    // = 2, lift (0x16 & 0x0C) >> 2 = 1 and tilt (0x16 & 0x30) >> 4 = 1. Bits 6-7
                    // are kept only in OperationalStatus.
                    GlobalMovementState.Mode = (byte)OperationalStatus & 0x03;
                    LiftMovementState.Mode = ((byte)OperationalStatus & 0x0C) >> 2;
                    TiltMovementState.Mode = ((byte)OperationalStatus & 0x30) >> 4;

                    // The Mode writes above bypass the state setters, so each state and the three
                    // global helpers get forced notifications here.
                    ForcePropertyChange(nameof(GlobalMovementState));
                    ForcePropertyChange(nameof(LiftMovementState));
                    ForcePropertyChange(nameof(TiltMovementState));

                    ForcePropertyChange(nameof(IsNotMoving));
                    ForcePropertyChange(nameof(IsOpening));
                    ForcePropertyChange(nameof(IsClosing));
                    break;
                case AttributeId.TargetPositionLiftPercent100ths:
                    // (long?)value unboxes, so the report must be a boxed long or null. A boxed
                    // int or ushort throws InvalidCastException here, unlike the Convert-based
                    // cases.
                    TargetPositionLiftPercent100ths = TypeHelper.ConvertToPercent100Ths((long?)value);
                    break;

                case AttributeId.TargetPositionTiltPercent100ths:
                    TargetPositionTiltPercent100ths = TypeHelper.ConvertToPercent100Ths((long?)value);
                    break;
                case AttributeId.EndProductType:
                    // This is the same in-place update as Type, followed by a forced notification
                    // because no setter runs.
                    EndProductType.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(EndProductType));
                    break;
                case AttributeId.CurrentPositionLiftPercent100ths:
                    CurrentPositionLiftPercent100ths = TypeHelper.ConvertToPercent100Ths((long?)value);
                    if (CurrentPositionLiftPercent100ths.HasValue)
                    {
                        // The helper's float result is rounded to the nearest int, with Math.Round
                        // using banker's rounding at exactly .5, and cached for LiftPosition. A
                        // null result leaves the cache alone.
                        _liftPosition = (int)Math.Round((double)CurrentPositionLiftPercent100ths.Value);
                        ForcePropertyChange(nameof(LiftPosition));
                    }
                    break;
                case AttributeId.CurrentPositionTiltPercent100ths:
                    CurrentPositionTiltPercent100ths = TypeHelper.ConvertToPercent100Ths((long?)value);
                    if (CurrentPositionTiltPercent100ths.HasValue)
                    {
                        // This follows the same rounding and null rule as the lift hundredths
                        // branch, feeding TiltPosition.
                        _tiltPosition = (int)Math.Round((double)CurrentPositionTiltPercent100ths.Value);
                        ForcePropertyChange(nameof(TiltPosition));
                    }
                    break;
                case AttributeId.InstalledOpenLimitLift:
                    // The installed limits go through their setters, which store and notify; the
                    // same null-to-0 and overflow rules hold.
                    InstalledOpenLimitLift = Convert.ToUInt16(value);
                    break;
                case AttributeId.InstalledClosedLimitLift:
                    InstalledClosedLimitLift = Convert.ToUInt16(value);
                    break;
                case AttributeId.InstalledOpenLimitTilt:
                    InstalledOpenLimitTilt = Convert.ToUInt16(value);
                    break;
                case AttributeId.InstalledClosedLimitTilt:
                    InstalledClosedLimitTilt = Convert.ToUInt16(value);
                    break;
                case AttributeId.Mode:
                    Mode = (ModeBitmap)Convert.ToByte(value);
                    // This is the only place the four flag fields change. They are assigned
                    // directly because the flag setters would call UpdateModeAttribute and write
                    // the attribute back to the device, so notifications are forced instead.
                    _motorDirectionReversed = Mode.HasFlag(ModeBitmap.MotorDirectionReversed);
                    _calibrationMode = Mode.HasFlag(ModeBitmap.CalibrationMode);
                    _maintenanceMode = Mode.HasFlag(ModeBitmap.MaintenanceMode);
                    _ledFeedback = Mode.HasFlag(ModeBitmap.LedFeedback);
                    ForcePropertyChange(nameof(MotorDirectionReversed));
                    ForcePropertyChange(nameof(CalibrationMode));
                    ForcePropertyChange(nameof(MaintenanceMode));
                    ForcePropertyChange(nameof(LedFeedback));
                    break;
                case AttributeId.SafetyStatus:
                    // This uses Convert.ToUInt16, so values up to 65535 are accepted. The setter
                    // and the forced changes both notify the twelve helpers.
                    SafetyStatus = (SafetyStatusBitmap)Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(IsRemoteLockout));
                    ForcePropertyChange(nameof(IsTamperDetection));
                    ForcePropertyChange(nameof(IsFailedCommunication));
                    ForcePropertyChange(nameof(IsPositionFailure));
                    ForcePropertyChange(nameof(IsThermalProtection));
                    ForcePropertyChange(nameof(IsObstacleDetected));
                    ForcePropertyChange(nameof(IsPowerIssue));
                    ForcePropertyChange(nameof(IsStopInput));
                    ForcePropertyChange(nameof(IsMotorJammed));
                    ForcePropertyChange(nameof(IsHardwareFailure));
                    ForcePropertyChange(nameof(IsManualOperation));
                    ForcePropertyChange(nameof(IsProtectionActive));
                    break;
                // These IDs are known but not modelled. Breaking here keeps them out of default,
                // so their reports do not throw.
                case AttributeId.VelocityLift:
                case AttributeId.AccelerationTimeLift:
                case AttributeId.DecelerationTimeLift:
                case AttributeId.IntermediateSetpointsLift:
                case AttributeId.IntermediateSetpointsTilt:
                    break;
                default:
                    // Any other ID, including one outside AttributeId, throws
                    // MatterUnknownAttributeException, with the ID shown in decimal.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
