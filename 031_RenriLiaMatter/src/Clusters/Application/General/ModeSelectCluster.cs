/*
 * Mirrors a Matter Mode Select cluster: its description, namespace, supported modes and the
 * current, start-up and on modes. The supported-modes list feeds labels into the three BOSEnum
 * values through ApplyModeLabels, so each mode number is shown with its label. Setting CurrentMode
 * sends a ChangeToMode command and leaves the stored value alone until the device reports it.
 * StartUpMode and OnMode are stored locally and written straight to the device, with a negative
 * mode standing for null.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.ModeBase.Request;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ModeSelect;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Matter Mode Select Cluster
    /// </summary>
    [Serializable]
    public class ModeSelectCluster : ClusterBase
    {
        #region Cluster Identifiers
        /// <summary>
        /// SetAttributeCore casts incoming IDs to this enum, and IDs not listed here throw.
        /// </summary>
        private enum AttributeId
        {
            Description = 0x0000,
            StandardNamespace = 0x0001,
            SupportedModes = 0x0002,
            CurrentMode = 0x0003,
            StartUpMode = 0x0004,
            OnMode = 0x0005
        }

        private enum RespondableCommand
        {
            ChangeToMode = 0x00
        }

        [Flags]
        private enum Features
        {
            [Description("OnOff Dependancy")] DEPONOFF = 1 << 0
        }
        #endregion

        #region Dynamic Properties
        private Features SupportedFeatures => (Features)FeatureMap;
        #endregion

        #region Variables
        private string _description = string.Empty;
        private ushort? _standardNamespace;
        private List<ModeOptionStruct> _supportedModes = new List<ModeOptionStruct>();
        /// <summary>
        /// These three BOSEnum objects are updated in place. ApplyModeLabels refills their
        /// StatusValues, and attribute reports set their Mode.
        /// </summary>
        private BOSEnum _currentMode = new BOSEnum();
        private BOSEnum _startUpMode = new BOSEnum();
        private BOSEnum _onMode = new BOSEnum();
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the Mode Select cluster.
        /// </summary>
        /// <param name="attributeValueObjects">Optional attribute value objects.</param>
        public ModeSelectCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ModeSelect, "Mode Select", attributeValueObjects) { }

        /// <summary>
        /// Creates a new instance of the Mode Select cluster.
        /// </summary>
        public ModeSelectCluster() { }
        #endregion

        #region Node Settings
        [NodeSetting("BOS Supported Cluster Revision", "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        [NodeSetting("Supported Features", "Info", ReadOnly = true, Description = "Cluster features supported by the device")]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting("Cluster Type", "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting("Description", ReadOnly = true)]
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        [NodeSetting("Standard Namespace", ReadOnly = true, Hidden = true)]
        public ushort? StandardNamespace
        {
            get => _standardNamespace;
            set
            {
                _standardNamespace = value;
                OnPropertyChanged(nameof(StandardNamespace));
            }
        }

        [NodeSetting("Supported Modes", ReadOnly = true)]
        public List<ModeOptionStruct> SupportedModes
        {
            get => _supportedModes;
            set
            {
                _supportedModes = value;
                OnPropertyChanged(nameof(SupportedModes));
            }
        }

        /// <summary>
        /// Changing this value is a request to the device, not a local store.
        /// </summary>
        [NodeValue("Current Mode", Description = "Currently active mode")]
        public BOSEnum CurrentMode
        {
            get => _currentMode;
            set
            {
                // Only sends the command. _currentMode keeps its old Mode until the device reports
                // attribute CurrentMode back.
                ChangeToMode((byte)value.Mode);
                OnPropertyChanged(nameof(CurrentMode));
            }
        }

        /// <summary>
        /// Drives the filter that shows the Start Up Mode setting only when the device has that
        /// attribute.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsStartUpMode => HasAttribute((uint)AttributeId.StartUpMode);

        [NodeSetting("Start Up Mode", FilterPropertyName = nameof(ReportsStartUpMode), FilterPropertyValue = true)]
        public BOSEnum StartUpMode
        {
            get => _startUpMode;
            set
            {
                _startUpMode = value;
                OnPropertyChanged(nameof(StartUpMode));
                // A negative Mode is written as null, any other as a byte; for example -1 writes
                // null and 2 writes 2. This matches SetAttributeCore, which maps a null report to
                // -1.
                WriteAttribute((uint)AttributeId.StartUpMode, value.Mode < 0 ? null : (byte)value.Mode);
            }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsOnMode => HasAttribute((uint)AttributeId.OnMode);

        [NodeSetting("On Mode", FilterPropertyName = nameof(ReportsOnMode), FilterPropertyValue = true)]
        public BOSEnum OnMode
        {
            get => _onMode;
            set
            {
                _onMode = value;
                OnPropertyChanged(nameof(OnMode));
                // Same null mapping as StartUpMode: a negative Mode is written as null.
                WriteAttribute((uint)AttributeId.OnMode, value.Mode < 0 ? null : (byte)value.Mode);
            }
        }
        #endregion

        #region Node Functions
        /// <summary>
        /// Hidden from the node view, but also used by the CurrentMode setter.
        /// </summary>
        [NodeFunction("Change To Mode", Hidden = true)]
        public void ChangeToMode(byte mode)
        {
            var command = new ChangeToModeCommand(mode);
            SendDeviceCommand("ChangeToMode", command);
        }
        #endregion

        #region Device Interaction
        /// <summary>
        /// Applies a device attribute report. Mode values are written onto the existing BOSEnum
        /// objects rather than through the setters, so a report is not sent back to the device as a
        /// command or write.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Description:
                    Description = (string?)value;
                    break;
                case AttributeId.StandardNamespace:
                    // Keeps null as null; any other value is converted, and values outside the
                    // ushort range throw.
                    StandardNamespace = value is null ? null : Convert.ToUInt16(value);
                    break;
                case AttributeId.SupportedModes:
                    // The list must be filled before ApplyModeLabels runs, because the labels are
                    // read from it.
                    SupportedModes = [];
                    foreach (var item in (JArray?)value ?? new JArray())
                    {
                        var newValue = new ModeOptionStruct((JObject)item);
                        SupportedModes.Add(newValue);
                    }
                    ApplyModeLabels();
                    break;
                case AttributeId.CurrentMode:
                    // Sets the backing object directly; going through the CurrentMode setter would
                    // send a ChangeToMode command back to the device.
                    _currentMode.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(CurrentMode));
                    break;
                case AttributeId.StartUpMode:
                    // A null report becomes -1, the same value the setter turns back into null
                    // when writing.
                    StartUpMode.Mode = value != null ? Convert.ToInt32(value) : -1;
                    ForcePropertyChange(nameof(StartUpMode));
                    break;
                case AttributeId.OnMode:
                    OnMode.Mode = value != null ? Convert.ToInt32(value) : -1;
                    ForcePropertyChange(nameof(OnMode));
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Rebuilds the label lists of all three mode values from SupportedModes, pairing each mode
        /// number with its label. For example, modes {0 "Normal", 1 "Eco"} give each value the
        /// items 0/Normal and 1/Eco. It then raises change notifications so views pick up the new
        /// labels.
        /// </summary>
        private void ApplyModeLabels()
        {
            _currentMode.StatusValues = [];
            _startUpMode.StatusValues = [];
            _onMode.StatusValues = [];
            foreach (var item in SupportedModes)
            {
                _currentMode.StatusValues.Add(new EnumItem((int)item.Mode, item.Label));
                StartUpMode.StatusValues.Add(new EnumItem((int)item.Mode, item.Label));
                OnMode.StatusValues.Add(new EnumItem((int)item.Mode, item.Label));
            }
            ForcePropertyChange(nameof(CurrentMode));
            ForcePropertyChange(nameof(StartUpMode));
            ForcePropertyChange(nameof(OnMode));
        }
        #endregion
    }
}
