using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.Thermostat;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Thermostat;

/// <summary>
/// Read-only model of a thermostat preset, filled from device attribute data keyed by the numeric
/// field IDs in AttributeId.
/// </summary>
[Serializable]
public class PresetStruct : StructBase
{
    #region Private Fields

    private PresetScenarioEnum _presetScenario;
    private string _presetHandle = string.Empty;
    private string _name = string.Empty;
    private float _coolingSetpoint;
    private float _heatingSetpoint;
    private bool _builtIn;

    #endregion

    #region Constructors

    /// <summary>
    /// Builds the preset from a device JSON object; each recognised field ID is routed through
    /// SetAttribute.
    /// </summary>
    public PresetStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public PresetStruct()
    {
    }

    /// <summary>
    /// Deserialization constructor; restoring state is left to the base class.
    /// </summary>
    public PresetStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion

    #region Public Properties
    
    /// <summary>
    /// The preset name doubles as the one-line summary, so Name's setter also raises a change for
    /// Summary.
    /// </summary>
    protected override string Summary => Name;
    
    /// <summary>
    /// A unique identifier associated with this preset. This shall be a unique
    /// Universally Unique Identifier (UUID)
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
    ///     This attribute shall specify the preset scenario.
    /// </summary>
    [NodeSetting(DisplayName = "Preset Scenario", ReadOnly = true)]
    public PresetScenarioEnum PresetScenario
    {
        get => _presetScenario;
        set
        {
            _presetScenario = value;
            OnPropertyChanged(nameof(PresetScenario));
        }
    }
    
    /// <summary>
    /// This field is provided to allow support for custom names for presets.
    /// The maximum string length for this field is 32 characters and it shall
    /// be represented by UTF-8 characters.
    /// </summary>
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            // Summary is derived from Name, so listeners need a change notice for it as well as
            // for Name.
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }
    
    /// <summary>
    /// This field defines the cooling setpoint of a room. Known as Occupied
    /// Cooling Setpoint in the clusters revision 4.
    /// </summary>
    [NodeSetting(DisplayName = "Cooling Setpoint", ReadOnly = true)]
    public float CoolingSetpoint
    {
        get => _coolingSetpoint;
        set
        {
            _coolingSetpoint = value;
            OnPropertyChanged(nameof(CoolingSetpoint));
        }
    }
    
    /// <summary>
    /// This field defines the heating setpoint of a room. Known as Occupied Heating
    /// Setpoint in the clusters revision 4.
    /// </summary>
    [NodeSetting(DisplayName = "Heating Setpoint", ReadOnly = true)]
    public float HeatingSetpoint
    {
        get => _heatingSetpoint;
        set
        {
            _heatingSetpoint = value;
            OnPropertyChanged(nameof(HeatingSetpoint));
        }
    }
    
    /// <summary>
    ///  This indicates whether the preset has been pre-installed by the manufacturer.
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
    /// Field IDs not listed in AttributeId fall through the switch and are ignored without error.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.PresetHandle:
                // A null handle is stored as an empty string so the property never holds null.
                PresetHandle = (string?)value ?? string.Empty;
                break;
            case AttributeId.PresetScenario:
                // Convert.ToByte throws if the value is outside 0 to 255; undefined scenario
                // numbers still cast into the enum without a check.
                var presetScenarioByte = Convert.ToByte(value);
                PresetScenario = (PresetScenarioEnum)presetScenarioByte;
                break;
            case AttributeId.Name:
                Name = (string?)value ?? string.Empty;
                break;
            case AttributeId.CoolingSetpoint:
                // The raw device temperature is converted by TypeHelper; the null-forgiving Value
                // assumes a non-null result, so a null conversion would throw here.
                CoolingSetpoint = (float)TypeHelper.ConvertFromTemperature(Convert.ToInt64(value))!.Value;
                break;
            case AttributeId.HeatingSetpoint:
                HeatingSetpoint = (float)TypeHelper.ConvertFromTemperature(Convert.ToInt64(value))!.Value;
                break;
            case AttributeId.BuiltIn:
                BuiltIn = Convert.ToBoolean(value);
                break;
        }
    }

    #endregion

    #region Enums

    /// <summary>
    /// Numeric field IDs as they appear in the device data; changing a value breaks parsing of that
    /// field.
    /// </summary>
    private enum AttributeId
    {
        PresetHandle = 0x00,
        PresetScenario = 0x01,
        Name = 0x02,
        CoolingSetpoint = 0x03,
        HeatingSetpoint = 0x04,
        BuiltIn = 0x05
    }

    #endregion
}
