/*
 * Describes a visual style with an image URL, a colour text and an optional size. The JObject
 * constructor passes the JSON to the base class's ParseAttributes. SetAttribute stores ids 0 and 1
 * as strings and builds id 2 as a nested DimensionStruct, which parses its own width, height and
 * metric.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class StyleInformationStruct : StructBase
{
    private string _imageURL = string.Empty;
    private string _color = string.Empty;
    private DimensionStruct? _size;

    public StyleInformationStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public StyleInformationStruct()
    {
    }

    public StyleInformationStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Only ImageURL shows in Summary, which is why only its setter notifies Summary.
    /// </summary>
    protected override string Summary => ImageURL;

    [NodeSetting(DisplayName = "Image URL", ReadOnly = true)]
    public string ImageURL
    {
        get => _imageURL;
        set
        {
            _imageURL = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }
    [NodeSetting(DisplayName = "Color", ReadOnly = true)]
    public string Color
    {
        get => _color;
        set
        {
            _color = value;
            OnPropertyChanged();
        }
    }
    [NodeSetting(DisplayName = "Size")]
    public DimensionStruct? Size
    {
        get => _size;
        set
        {
            _size = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Ids above 2 are skipped.
        switch ((AttributeId) attributeId)
        {
            case AttributeId.ImageURL:
                // Null becomes an empty string, and a non-string value throws
                // InvalidCastException.
                ImageURL = (string?)value ?? string.Empty;
                break;
            case AttributeId.Color:
                Color = (string?)value ?? string.Empty;
                break;
            case AttributeId.Size:
                // A null value clears Size. Otherwise the value must be a JObject, or the cast
                // throws before Size changes.
                Size = value != null ? new DimensionStruct((JObject)value) : null;
                break;
        }
    }

    private enum AttributeId
    {
        ImageURL = 0x0,
        Color = 0x1,
        Size = 0x2,
    }
}
