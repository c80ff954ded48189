/*
 * Holds one typed search parameter: an enum type, a text value and a list of AdditionalInfoStruct
 * external ids. The JObject constructor passes the JSON to the base class's ParseAttributes.
 * SetAttribute converts id 0 via byte to ParameterEnum, id 1 to a string and id 2 to a list. Type
 * and Value together form Summary.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.ContentLauncher;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class ParameterStruct : StructBase
{
    private ParameterEnum _type;
    private string _value = string.Empty;
    private List<AdditionalInfoStruct> _externalIDList = new();

    public ParameterStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ParameterStruct()
    {
    }

    public ParameterStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// For a Value of "Drama" this reads the type enum's name, then " / Drama".
    /// </summary>
    protected override string Summary => $"{Type} / {Value}";

    [NodeSetting(DisplayName = "Type", ReadOnly = true)]
    public ParameterEnum Type
    {
        get => _type;
        set
        {
            _type = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Value", ReadOnly = true)]
    public string Value
    {
        get => _value;
        set
        {
            _value = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "External ID List")]
    public List<AdditionalInfoStruct> ExternalIDList
    {
        get => _externalIDList;
        set
        {
            _externalIDList = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        var attrId = (AttributeId)attributeId;
        // Ids outside 0 to 2 are ignored.
        switch (attrId)
        {
            case AttributeId.Type:
                // Convert.ToByte throws for numbers above 255, and null gives 0. The cast to
                // ParameterEnum accepts undefined numbers without checking.
                Type = (ParameterEnum)Convert.ToByte(value);
                break;
            case AttributeId.Value:
                Value = (string?)value ?? string.Empty;
                break;
            case AttributeId.ExternalIDList:
                // A null value adds nothing. Entries are appended to whatever the list already
                // holds, so repeating the attribute accumulates entries.
                foreach (var param in (JArray?)value ?? new JArray())
                {
                    // Each element must be a JSON object, or InvalidCastException stops the loop
                    // after the earlier items were already added.
                    var parameter = new AdditionalInfoStruct((JObject)param);
                    ExternalIDList.Add(parameter);
                }
                break;
        }
    }

    private enum AttributeId
    {
        Type = 0x0,
        Value = 0x1,
        ExternalIDList = 0x2,
    }
}
