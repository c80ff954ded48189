using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.Thermostat;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Thermostat;

/// <summary>
/// Read-only model of a thermostat schedule, including its list of transitions.
/// </summary>
[Serializable]
public class ScheduleStruct : StructBase
{
    #region Private Fields

    private SystemModeEnum _systemMode;
    private string _scheduleHandle = string.Empty;
    private string _name = string.Empty;
    private string _presetHandle = string.Empty;
    private List<ScheduleTransitionStruct> _transitions = new();
    private bool _builtIn;

    #endregion

    #region Constructors

    /// <summary>
    /// Builds the schedule from a device JSON object through SetAttribute.
    /// </summary>
    public ScheduleStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ScheduleStruct()
    {
    }

    public ScheduleStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion
    
    #region Public Properties
    
    /// <summary>
    /// The schedule name is the summary, so Name's setter also raises a change for Summary.
    /// </summary>
    protected override string Summary => Name;
    
    /// <summary>
    /// A unique identifier to associate a schedule with related attributes and commands.
    /// This shall be a unique Universally Unique Identifier (UUID)
    /// </summary>
    [NodeSetting(DisplayName = "Schedule Handle", ReadOnly = true)]
    public string ScheduleHandle
    {
        get => _scheduleHandle;
        set
        {
            _scheduleHandle = value;
            OnPropertyChanged(nameof(ScheduleHandle));
        }
    }

    /// <summary>
    /// This attribute shall specify the SystemMode that is applicable when using
    /// the transitions in this schedule.
    /// </summary>
    [NodeSetting(DisplayName = "System Mode", ReadOnly = true)]
    public SystemModeEnum SystemMode
    {
        get => _systemMode;
        set
        {
            _systemMode = value;
            OnPropertyChanged(nameof(SystemMode));
        }
    }

    /// <summary>
    /// This field is provided to allow support for custom names for schedules. The
    /// maximum string length for this field is 32 characters and it shall be
    /// represented by UTF-8 characters.
    /// </summary>
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            // Summary is derived from Name, so both changes are raised.
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }
    
    /// <summary>
    /// This attribute shall specify the preset that is applicable when using the
    /// transitions in this schedule.
    /// </summary>
    [NodeSetting(DisplayName = "Preset Handle", ReadOnly = true)]
    public string PresetHandle
    {
        get => _presetHandle;
        set
        {
            _presetHandle = value;
            OnPropertyChanged(nameof(PresetHandle));
        }
    }

    /// <summary>
    /// This field shall specify a set of transitions.
    /// </summary>
    [NodeSetting(DisplayName = "Transitions", ReadOnly = true)]
    public List<ScheduleTransitionStruct> Transitions
    {
        get => _transitions;
        // Replacing the list raises a change, but adding to it does not; the parser adds items
        // without a notice.
        set
        {
            _transitions = value;
            OnPropertyChanged(nameof(Transitions));
        }
    }
    
    /// <summary>
    /// This indicates whether the schedule has been pre-installed by the manufacturer.
    /// </summary>
    [NodeSetting(DisplayName = "Built In", ReadOnly = true)]
    public bool BuiltIn
    {
        get => _builtIn;
        set
        {
            _builtIn = value;
            OnPropertyChanged(nameof(BuiltIn));
        }
    }

    #endregion
    
    #region Overrides of StructBase

    /// <summary>
    /// Unknown field IDs are ignored.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.ScheduleHandle:
                ScheduleHandle = (string?)value ?? string.Empty;
                break;
            case AttributeId.SystemMode:
                SystemMode = (SystemModeEnum)Convert.ToByte(value);
                break;
            case AttributeId.Name:
                Name = (string?)value ?? string.Empty;
                break;
            case AttributeId.PresetHandle:
                PresetHandle = (string?)value ?? string.Empty;
                break;
            case AttributeId.Transitions:
                // A null transitions value is treated as an empty array, which leaves the list
                // unchanged.
                var jArray = (JArray?) value ?? new JArray();
                // Transitions are appended to the existing list, so parsing the same data twice
                // duplicates them.
                foreach (var jToken in jArray)
                {
                    // Each array element must be a JSON object; any other token makes the cast
                    // throw.
                    var scheduleTransitionStruct = new ScheduleTransitionStruct((JObject) jToken);
                    Transitions.Add(scheduleTransitionStruct);
                }
                break;
            case AttributeId.BuiltIn:
                BuiltIn = Convert.ToBoolean(value);
                break;
        }
    }

    #endregion

    #region Enums

    /// <summary>
    /// Field IDs must match the device data layout.
    /// </summary>
    private enum AttributeId
    {
        ScheduleHandle = 0x00,
        SystemMode = 0x01,
        Name = 0x02,
        PresetHandle = 0x03,
        Transitions = 0x04,
        BuiltIn = 0x05
    }

    #endregion
}
