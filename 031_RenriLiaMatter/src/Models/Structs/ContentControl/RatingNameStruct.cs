/*
 * Pairs a rating name with a description text, with the name serving as Summary. JSON goes through
 * the JObject constructor into the base class's ParseAttributes. SetAttribute maps id 0 to
 * RatingName and id 1 to RatingNameDesc, turning null into an empty string. Both setters raise
 * change notifications, and RatingName also notifies Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentControl;

[Serializable]
public class RatingNameStruct : StructBase
{
    private string _ratingName = string.Empty;
    private string _ratingNameDesc = string.Empty;

    public RatingNameStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public RatingNameStruct()
    {
    }

    public RatingNameStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string Summary => RatingName;

    [NodeSetting(DisplayName = "Rating Name", ReadOnly = true)]
    public string RatingName
    {
        get => _ratingName;
        set
        {
            _ratingName = value;
            // Summary reads RatingName, so it has to be refreshed here. RatingNameDesc does not
            // affect it.
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Rating Name Description", ReadOnly = true)]
    public string RatingNameDesc
    {
        get => _ratingNameDesc;
        set
        {
            _ratingNameDesc = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Any id other than 0 or 1 is skipped without error.
        switch ((AttributeId) attributeId)
        {
            case AttributeId.RatingName:
                // The cast throws InvalidCastException if the value is not a string, and null
                // falls back to an empty string.
                RatingName = (string?) value ?? string.Empty;
                break;
            case AttributeId.RatingNameDesc:
                RatingNameDesc = (string?) value ?? string.Empty;
                break;
        }
    }

    private enum AttributeId
    {
        RatingName = 0x0,
        RatingNameDesc = 0x1,
    }
}
