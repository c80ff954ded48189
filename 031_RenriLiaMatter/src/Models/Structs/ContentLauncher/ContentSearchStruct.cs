/*
 * Holds a list of search parameters, each parsed into a ParameterStruct. The JObject constructor
 * passes the JSON to the base class's ParseAttributes. SetAttribute reads only id 0 as a JArray of
 * objects. No Summary override is given here.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class ContentSearchStruct : StructBase
{
    private List<ParameterStruct> _parameterList = new();

    public ContentSearchStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ContentSearchStruct()
    {
    }

    public ContentSearchStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    [NodeSetting(DisplayName = "Parameter List")]
    public List<ParameterStruct> ParameterList
    {
        get => _parameterList;
        set
        {
            _parameterList = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Only attribute id 0 is acted on, and all other ids are ignored.
        if (((AttributeId)attributeId) == AttributeId.ParameterList)
        {
            // A null array iterates nothing. Items are appended to the existing list, so a second
            // call with the same id adds to the earlier entries instead of replacing them.
            foreach (var param in (JArray?)value ?? new JArray())
            {
                // An element that is not a JSON object throws InvalidCastException partway
                // through, leaving the earlier elements already added.
                var parameter = new ParameterStruct((JObject)param);
                ParameterList.Add(parameter);
            }
        }
    }

    private enum AttributeId
    {
        ParameterList = 0x0
    }
}
