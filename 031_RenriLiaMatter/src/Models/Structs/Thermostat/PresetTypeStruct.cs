/*
 * Describes one preset scenario a thermostat supports: the scenario, how many presets it allows
 * and a feature bitmap. The JObject constructor defers to the base ParseAttributes. SetAttribute
 * turns each raw value, keyed by a numeric id, into the property's type by converting through a
 * fixed-width integer and then casting to the enum or bitmap. Summary shows the scenario name, so
 * the PresetScenario setter also signals a Summary change.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Bitmaps.Thermostat;
using RenriLia.Matter.Models.Enums.Thermostat;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Thermostat;

[Serializable]
public class PresetTypeStruct : StructBase
{
    #region Private Fields

    private PresetScenarioEnum _presetScenario;
    private byte _numberOfPresets;
    private PresetTypeFeaturesBitmap _presetTypeFeatures;

    #endregion
    
    #region Constructors
    
    public PresetTypeStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }
    
    public PresetTypeStruct()
    {
    }
    
    public PresetTypeStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
    
    #endregion
    
    #region Public Properties

    /// <summary>
    /// Enum ToString yields the member name, and a byte that matches no defined member prints as
    /// its plain number.
    /// </summary>
    protected override string Summary => PresetScenario.ToString();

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
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(PresetScenario));
        }
    }

    /// <summary>
    /// This field shall specify the maximum number of presets supported for this
    /// PresetScenario, or 0 if unknown.
    /// </summary>
    [NodeSetting(DisplayName = "Number Of Presets", ReadOnly = true)]
    public byte NumberOfPresets
    {
        get => _numberOfPresets;
        set
        {
            _numberOfPresets = value;
            OnPropertyChanged(nameof(NumberOfPresets));
        }
    }

    /// <summary>
    /// This field shall indicate the optional capabilities supported for a
    /// given scenario in the device
    /// </summary>
    [NodeSetting(DisplayName = "Preset Type Features", ReadOnly = true)]
    public PresetTypeFeaturesBitmap PresetTypeFeatures
    {
        get => _presetTypeFeatures;
        set
        {
            _presetTypeFeatures = value;
            OnPropertyChanged(nameof(PresetTypeFeatures));
        }
    }

    #endregion

    #region Overrides of StructBase

    /// <summary>
    /// Values are narrowed with checked Convert calls before the enum casts. The scenario and count
    /// must fit a byte (0 to 255) and the feature bits a ushort (0 to 65535), or OverflowException
    /// is thrown; null converts to 0. Ids not listed are ignored.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId) attributeId)
        {
            case AttributeId.PresetScenario:
                PresetScenario = (PresetScenarioEnum)Convert.ToByte(value);
                break;
            case AttributeId.NumberOfPresets:
                NumberOfPresets = Convert.ToByte(value);
                break;
            case AttributeId.PresetTypeFeatures:
                PresetTypeFeatures = (PresetTypeFeaturesBitmap) Convert.ToUInt16(value);
                break;
        }
    }

    #endregion

    #region Enums

    /// <summary>
    /// These ids are the numbering SetAttribute receives for incoming attributes.
    /// </summary>
    private enum AttributeId
    {
        PresetScenario = 0x00,
        NumberOfPresets = 0x01,
        PresetTypeFeatures = 0x02
    }

    #endregion
}
