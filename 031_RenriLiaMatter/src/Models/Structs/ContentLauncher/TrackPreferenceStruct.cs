/*
 * Holds one track preference: a language code, a list of characteristic enums and an audio output
 * index. JSON flows from the JObject constructor into the base class's ParseAttributes.
 * SetAttribute maps id 0 to LanguageCode, id 1 to Characteristics and id 2 to AudioOutputIndex.
 * Only the language code feeds Summary.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.MediaPlayback;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class TrackPreferenceStruct : StructBase
{
    private byte _audioOutputIndex;
    private string _languageCode = string.Empty;
    /// <summary>
    /// The list starts empty so that SetAttribute can append to it without a null check.
    /// </summary>
    private List<CharacteristicEnum> _characteristics = new();

    public TrackPreferenceStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public TrackPreferenceStruct()
    {
    }

    public TrackPreferenceStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string Summary => LanguageCode;

    [NodeSetting(DisplayName = "Language Code", ReadOnly = true)]
    public string LanguageCode
    {
        get => _languageCode;
        set
        {
            _languageCode = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Characteristics", ReadOnly = true)]
    public List<CharacteristicEnum> Characteristics
    {
        get => _characteristics;
        set
        {
            _characteristics = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Audio Output Index", ReadOnly = true)]
    public byte AudioOutputIndex
    {
        get => _audioOutputIndex;
        set
        {
            _audioOutputIndex = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        var attrId = (AttributeId)attributeId;
        // Ids above 2 are ignored.
        switch (attrId)
        {
            case AttributeId.LanguageCode:
                LanguageCode = (string?)value ?? string.Empty;
                break;
            case AttributeId.Characteristics:
                // A null value adds nothing. The list is not cleared first, so repeating the
                // attribute appends more entries.
                foreach (var param in (JArray?)value ?? new JArray())
                {
                    // Each element must be a JSON value that converts to a byte, so 0..255. An
                    // array or object element throws InvalidCastException.
                    var val = ((JValue) param).Value<byte>();
                    // The enum cast does not check range, so an undefined number is kept as that
                    // number.
                    Characteristics.Add((CharacteristicEnum) val);
                }
                break;
            case AttributeId.AudioOutputIndex:
                // Convert.ToByte gives 0 for null and throws OverflowException above 255, for
                // example 256.
                AudioOutputIndex = Convert.ToByte(value);
                break;
        }
    }

    private enum AttributeId
    {
        LanguageCode = 0x0,
        Characteristics = 0x1,
        AudioOutputIndex = 0x2
    }
}
