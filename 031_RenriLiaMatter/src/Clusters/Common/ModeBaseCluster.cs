using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Interfaces;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.ModeBase.Request;
using RenriLia.Matter.Models.Commands.ModeBase.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ModeBase;
using Newtonsoft.Json.Linq;
#if !AUTHORING
using System.Linq;
#endif

namespace RenriLia.Matter.Clusters.Common;

/// <summary>
/// Mode Base cluster base implementation
/// </summary>
/// <typeparam name="TModeTag">Cluster specific mode tag</typeparam>
/// <typeparam name="TStatusCode">Cluster specific mode change status code</typeparam>
[Serializable]
public abstract class ModeBaseCluster<TModeTag, TStatusCode> : ClusterBase where TModeTag : Enum where TStatusCode : Enum
{
    protected enum AttributeId
    {
        SupportModes = 0x0000,
        CurrentMode = 0x0001,
        StartUpMode = 0x0002,
        OnMode = 0x0003,
    }

    protected enum RespondableCommand
    {
        ChangeToMode = 0x00,
    }

    [Flags]
    protected enum Features
    {
        [Description("Dependency with the OnOff cluster")]
        DEPONOFF = 1 << 0
    }

    protected Features SupportedFeatures => (Features)FeatureMap;

    protected ModeBaseCluster(ClusterId clusterId, string clusterName, List<AttributeValueObject> attributeValueObjects) : base(clusterId, clusterName, attributeValueObjects)
    {
    }

    protected ModeBaseCluster() { }

    // --- Properties---

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 0x0002;

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public virtual string FeaturesString
    {
        get
        {
            return EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);
        }
    }
    
    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;
    
    [NodeSetting(DisplayName = "Support Modes", ReadOnly = true)]
    public List<ModeOptionStruct> SupportModes 
    { 
        get => _supportModes;
        set
        {
            _supportModes = value;
            OnPropertyChanged(nameof(SupportModes));
        }
    }

    private List<ModeOptionStruct> _supportModes = [];


#if AUTHORING
    private BOSEnum _currentMode = new(typeof(TModeTag));
#else
    private BOSEnum _currentMode = new();
#endif

    [NodeValue(DisplayName = "Current Mode", Description = "Currently active mode")]
    public BOSEnum CurrentMode
    {
        get => _currentMode;
        set
        {
            var newMode = (byte)value.Mode;
            ChangeToMode(newMode);

            OnPropertyChanged(nameof(CurrentMode));
        }
    }

    [NodeSetting(Hidden = true)]
    public bool ReportsStartUpMode
    {
        get => HasAttribute((uint)AttributeId.StartUpMode);
    }
    
#if AUTHORING
    private BOSEnum _startUpMode = new(typeof(TModeTag));
#else
    private BOSEnum _startUpMode = new();
#endif

    [NodeSetting(DisplayName = "Start Up Mode", ReadOnly = true, FilterPropertyName = nameof(ReportsStartUpMode), FilterPropertyValue = true)]
    public BOSEnum StartUpMode 
    { 
        get => _startUpMode;
        set 
        {
            _startUpMode = value;
            OnPropertyChanged(nameof(StartUpMode));
        }
    }

    [NodeSetting(Hidden = true)]
    public bool ReportsOnMode
    {
        get => HasAttribute((uint)AttributeId.OnMode);
    }
#if AUTHORING
    private BOSEnum _onMode = new(typeof(TModeTag));
#else
    private BOSEnum _onMode = new();
#endif

    [NodeSetting(DisplayName = "On Mode", ReadOnly = true, FilterPropertyName = nameof(ReportsOnMode), FilterPropertyValue = true)]
    public BOSEnum OnMode 
    { 
        get => _onMode;
        set 
        {
            _onMode = value;
            OnPropertyChanged(nameof(OnMode));
        }
    }
    // --- Commands ---

    #region Commands
    [NodeFunction(DisplayName = "Change To Mode", Hidden = true)]
    public void ChangeToMode(byte newMode)
    {
        var command = new ChangeToModeCommand(newMode);

        SendDeviceCommand(nameof(ChangeToMode), command);
    }

    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        var commandName = requestedCommand.GetArgument<string>(CommandMessage.COMMAND_NAME_STR);

        switch (commandName)
        {
            case nameof(ChangeToMode):
                var response = successMessage.Result.To<ChangeToModeResponseCommand<TStatusCode>>();

                if (response != null && Convert.ToInt32(response.Status) != 0)
                {
                    MatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Device rejected ChangeToMode (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}, Status: {response.Status}, Details: {response.StatusText}).");
                }
                break;
            default:
                throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
        }
    }
    #endregion Commands

    /// <summary>
    /// Applies mode labels from the device's SupportedModes to all BOSEnums,
    /// so they display human-readable names instead of raw enum type values.
    /// </summary>
    private void ApplyModeLabels()
    {
        // Rebuild StatusValues on each BOSEnum to use the device's mode labels.
        // This replaces the generic enum type labels with device-specific ModeOption labels.
        _currentMode.StatusValues = [];
        StartUpMode.StatusValues = [];
        OnMode.StatusValues = [];

        foreach (var mode in SupportModes)
        {
            _currentMode.StatusValues.Add(new EnumItem((int)mode.Mode, mode.Label));
            StartUpMode.StatusValues.Add(new EnumItem((int)mode.Mode, mode.Label));
            OnMode.StatusValues.Add(new EnumItem((int)mode.Mode, mode.Label));
        }

        // Force property change so the UI refreshes the displayed label
        ForcePropertyChange(nameof(CurrentMode));
        ForcePropertyChange(nameof(StartUpMode));
        ForcePropertyChange(nameof(OnMode));
    }

    protected override void SetAttributeCore(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.SupportModes:
                SupportModes = [];
                foreach (JObject item in (JArray?)value ?? new JArray())
                {
                    var listItem = new ModeOptionStruct(typeof(TModeTag), item);
                    SupportModes.Add(listItem);
                }

                // Sync enum labels from device ModeOption labels to BOS EnumItems
                ApplyModeLabels();
                break;
            case AttributeId.CurrentMode:
                _currentMode.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(CurrentMode));
                break;
            case AttributeId.StartUpMode:
                StartUpMode.Mode = value == null ? -1 : Convert.ToInt32(value);
                ForcePropertyChange(nameof(StartUpMode));
                break;
            case AttributeId.OnMode:
                OnMode.Mode = value == null ? -1 : Convert.ToInt32(value);
                ForcePropertyChange(nameof(OnMode));
                break;
            default:
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
}
