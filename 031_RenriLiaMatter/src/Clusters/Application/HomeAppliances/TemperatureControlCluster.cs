/*
 * Exposes a Matter Temperature Control cluster as a node whose visible members depend on the
 * feature bits in FeatureMap: a numeric setpoint with min and max (TN), named levels (TL) and a
 * step (STEP). Writes from the UI go out as SetTemperature commands through SendDeviceCommand and
 * do not change local state. Local values change only when the device reports attributes into
 * SetAttributeCore. Setpoints are sent in hundredths of a degree, and incoming temperatures pass
 * through TypeHelper.ConvertFromTemperature. A reported JSON array of level names also rebuilds
 * the choices of the SelectTemperatureLevel selector.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.TemperatureControl;
using RenriLia.Matter.Models.MatterMessageModels;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Exceptions;
using BOSCommon.ValueTypes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class TemperatureControlCluster : ClusterBase
    {
        #region Private Values    

        /// <summary>
        /// Written only by SetAttributeCore from device reports; the TemperatureSetpoint setter
        /// never assigns it.
        /// </summary>
        float _temperatureSetpoint;

        #endregion

        #region Cluster Features 
        
        /// <summary>
        /// A bitmap that indicates the optional features of the cluster that are supported on this endpoint.
        /// </summary>
        [Flags]
        enum Features : uint
        {
#pragma warning disable CA1416
            [System.ComponentModel.Description("Temperature Number")]
            TN = 0x01,
            [System.ComponentModel.Description("Temperature Level")]
            TL = 0x02,
            [System.ComponentModel.Description("Temperature Step")]
            STEP = 0x04
        }

        /// <summary>
        /// Reinterprets the base FeatureMap number as flags. For example, FeatureMap 5 gives TN |
        /// STEP, so SupportsTemperatureNumber and SupportsTemperatureStep are true and
        /// SupportsTemperatureLevel is false.
        /// </summary>
        Features SupportedFeatures => (Features)FeatureMap;

        #endregion

        #region ConstructorsPublic

        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureControlCluster"/> class.
        /// </summary>
        /// <param name="attributeValueObjects">The attribute value objects to initialize the cluster with.</param>
        public TemperatureControlCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.TemperatureControl, "Temperature Control", attributeValueObjects)
        {
        }

        public TemperatureControlCluster()
        {
            
        }

        #endregion ConstructorsPublic

        #region Public Properties

        /// <inheritdoc/>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision { get; } = 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info"
            , Description = "Cluster features supported by the device"
            , ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// These flags are the filter properties named in the NodeValue and NodeSetting attributes
        /// below, and each gates the members of one feature on its FeatureMap bit.
        /// </summary>
        [NodeSetting(Hidden = true)] public bool SupportsTemperatureNumber => SupportedFeatures.HasFlag(Features.TN);
        [NodeSetting(Hidden = true)] public bool SupportsTemperatureLevel => SupportedFeatures.HasFlag(Features.TL);
        [NodeSetting(Hidden = true)] public bool SupportsTemperatureStep => SupportedFeatures.HasFlag(Features.STEP);

        [NodeValue(DisplayName = "TemperatureSetpoint", FilterPropertyName = nameof(SupportsTemperatureNumber), FilterPropertyValue = true,
            Template = "Temperature Setpoint [°C]")]
        public float TemperatureSetpoint
        {
            get => _temperatureSetpoint;
            // The setter sends the request and raises a notification but leaves
            // _temperatureSetpoint unchanged, so the getter returns the last reported value until
            // the device reports attribute 0.
            set
            {
                // Scales degrees to hundredths and rounds, so 21.456 becomes 2146. The level
                // argument is null, so only the numeric target is sent.
                SetTemperatureCommand cmd = new SetTemperatureCommand((short?)Math.Round(value * 100.0f), null);
                SendDeviceCommand("SetTemperature", cmd, null);
                OnPropertyChanged(nameof(TemperatureSetpoint));
            }
        }

        float _minTemperature;
        [NodeSetting(DisplayName = "Min Temperature", ReadOnly = true, FilterPropertyName = nameof(SupportsTemperatureNumber), FilterPropertyValue = true)]
        public float MinTemperature
        {
            get => _minTemperature;
            set { _minTemperature = value; OnPropertyChanged(nameof(MinTemperature)); }
        }

        float _maxTemperature;
        [NodeSetting(DisplayName = "Max Temperature", ReadOnly = true, FilterPropertyName = nameof(SupportsTemperatureNumber), FilterPropertyValue = true)]
        public float MaxTemperature
        {
            get => _maxTemperature;
            set { _maxTemperature = value; OnPropertyChanged(nameof(MaxTemperature)); }
        }

        float _step;
        [NodeSetting(DisplayName = "Step", ReadOnly = true, FilterPropertyName = nameof(SupportsTemperatureStep), FilterPropertyValue = true)]
        public float Step
        {
            get => _step;
            set { _step = value; OnPropertyChanged(nameof(Step)); }
        }


        BOSEnum _selectTemperatureLevel = new BOSEnum();
        [NodeValue(DisplayName = "Select Temperature Level", 
            FilterPropertyName = nameof(SupportsTemperatureLevel), FilterPropertyValue = true)]
        public BOSEnum SelectTemperatureLevel
        {
            get => _selectTemperatureLevel;
            // As with the setpoint, only the command is sent and the stored selector is not
            // replaced; its Mode changes when attribute 4 is reported.
            set
            {
                // Mode, the selected level index, goes out as the level, and the numeric target is
                // null.
                SetTemperatureCommand cmd = new SetTemperatureCommand(null, (byte)value.Mode);
                SendDeviceCommand("SetTemperature", cmd, null);
                OnPropertyChanged(nameof(SelectTemperatureLevel));
            }
        }

        List<string> _supportTemperatureLevels = new List<string>();
        [NodeSetting(DisplayName = "Support Temperature Levels", ReadOnly = true, FilterPropertyName = nameof(SupportsTemperatureLevel), FilterPropertyValue = true)]
        public List<string> SupportTemperatureLevels
        {
            get => _supportTemperatureLevels;
            set { _supportTemperatureLevels = value; OnPropertyChanged(nameof(SupportTemperatureLevels)); }
        }

        /// <summary>
        /// Sends both targets in one command, scaled to hundredths as in the setpoint setter: 18.5
        /// and level 2 become 1850 and 2. Local values wait for device reports.
        /// </summary>
        [NodeFunction(DisplayName = "Set Temperature", Hidden = true)]
        public void SetTemperature(double targetTemperature, byte targetTemperatureLevel)
        {
            SetTemperatureCommand cmd = new SetTemperatureCommand((short?)Math.Round(targetTemperature * 100.0), targetTemperatureLevel);
            SendDeviceCommand("SetTemperature", cmd, null);
        }
       
        /// <summary>
        /// Attribute IDs accepted by SetAttributeCore; any other ID throws
        /// MatterUnknownAttributeException.
        /// </summary>
        enum AttributeId : uint
        {
            TemperatureSetpoint = 0,
            MinTemperature = 1,
            MaxTemperature = 2,
            Step = 3,
            SelectTemperatureLevel = 4,
            SupportTemperatureLevels = 5,
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.TemperatureSetpoint:
                    // Assigns the field and forces the notification instead of using the setter,
                    // because the setter would send a SetTemperature command back for a value the
                    // device just reported. The (long?) cast needs value boxed as a long or null.
                    _temperatureSetpoint = TypeHelper.ConvertFromTemperature((long?)value).Value;
                    ForcePropertyChange(nameof(TemperatureSetpoint));
                    break;
                case AttributeId.MinTemperature:
                    // The same (long?) unboxing applies to min, max and step. These setters only
                    // store the value and notify, so they are called directly.
                    MinTemperature = (float)((TypeHelper.ConvertFromTemperature((long?)value)).Value);
                    break;
                case AttributeId.MaxTemperature:
                    MaxTemperature = (float)((TypeHelper.ConvertFromTemperature((long?)value)).Value);
                    break;
                case AttributeId.Step:
                    Step = (float)(TypeHelper.ConvertFromTemperature((long?)value).Value);
                    break;
                case AttributeId.SelectTemperatureLevel:
                    // Changes Mode on the existing selector instead of going through the property
                    // setter, which would send a command. ForcePropertyChange then refreshes
                    // views.
                    SelectTemperatureLevel.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(SelectTemperatureLevel));
                    break;
                case AttributeId.SupportTemperatureLevels:
                    SupportTemperatureLevels = new List<string>();
                    // A null report becomes an empty array and leaves an empty level list. Each
                    // element is read as a JValue string.
                    foreach (var temperatureLevelName in (Newtonsoft.Json.Linq.JArray)value ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var temperatureLevel = (Newtonsoft.Json.Linq.JValue)temperatureLevelName;
                        var name = temperatureLevel.Value<string>();

                        SupportTemperatureLevels.Add(name);
                    }
                    // Rebuilds the selector's choices from the reported names, then forces a
                    // notification because the selector's contents changed in place.
                    SelectTemperatureLevel.CreateFromList(SupportTemperatureLevels);
                    ForcePropertyChange(nameof(SelectTemperatureLevel));
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
#pragma warning restore CA1416
        #endregion Public Properties
    }
}
