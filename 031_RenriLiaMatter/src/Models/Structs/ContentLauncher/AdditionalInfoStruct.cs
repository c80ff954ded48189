/*
 * Holds a string name/value pair shown as read-only node settings. It is filled from a JSON object
 * through the base class's ParseAttributes, or by the serialization constructor. SetAttribute maps
 * numeric attribute ids 0 and 1 onto Name and Value; any other id matches no case and is ignored.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class AdditionalInfoStruct : StructBase
{
    private enum AttributeId
    {
        Name = 0,
        Value = 1,
    }

    private string _name = string.Empty;
    private string _value = string.Empty;

    public AdditionalInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public AdditionalInfoStruct() : base()
    {
    }

    public AdditionalInfoStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }


    /// <summary>
    /// Summary mirrors Name, which is why the Name setter also announces a Summary change.
    /// </summary>
    protected override string Summary => Name;


    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }

    [NodeSetting(DisplayName = "Value", ReadOnly = true)]
    public string Value
    {
        get => _value;
        set
        {
            _value = value;
            OnPropertyChanged(nameof(Value));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.Name:
                // A null value becomes an empty string rather than null; a non-string value would
                // fail the cast.
                Name = (string) value ?? string.Empty;
                break;
            case AttributeId.Value:
                Value = (string) value ?? string.Empty;
                break;
        }
    }
}
