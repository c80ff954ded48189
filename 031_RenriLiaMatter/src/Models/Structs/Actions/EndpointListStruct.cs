/*
 * Describes a named, typed list of endpoint numbers identified by a 16-bit id. The JObject
 * constructor passes its input to the inherited ParseAttributes, and SetAttribute turns each
 * numeric id into a typed property. Scalar ids replace their values, while the Endpoints id
 * appends to the existing list. Only the Name setter also refreshes Summary, since Summary is the
 * Name itself.
 */
using RenriLia.Matter.Models.Enums.Actions;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Actions;

// Structs
//
// Data type: <<Struct,struct>> EndpointListStruct::
// |=== 
// | ID | Description

// a| [[Ref_EndpointListID_EndpointListStruct,EndpointListID]]`<<Ref_EndpointListID_EndpointListStruct, EndpointListID>>`
// | *Type*: int16u +
// *Quality*: X

// a| [[Ref_Name_EndpointListStruct,Name]]`<<Ref_Name_EndpointListStruct, Name>>`
// | *Type*: string +
// *Constraint*: max 64 +
// *Quality*: X

// a| [[Ref_Type_EndpointListStruct,Type]]`<<Ref_Type_EndpointListStruct, Type>>`
// | *Type*: <<Ref_EndpointListTypeEnum,EndpointListTypeEnum>> +
// *Quality*: X

// a| [[Ref_Endpoints,Endpoints]]`<<Ref_Endpoints, Endpoints>>`
// | *Type*: list[endpoint-no] +
// *Quality*: X

// |=== + 


/// <summary>
/// This struct is used by the Actions cluster (item 4.4) to store information about an endpoint.
/// </summary>
[Serializable]
public class EndpointListStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// Implicit numbering makes EndpointListID 0, Name 1, Type 2 and Endpoints 3, which are the ids
    /// SetAttribute expects.
    /// </summary>
    private enum AttributeId : int
    {
        EndpointListID = 0,
        Name,
        Type,
        Endpoints,
    }

    #endregion Attribute IDs

    #region Constructors

    public EndpointListStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public EndpointListStruct()
    {
    }

    public EndpointListStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Properties

    protected override string Summary => Name;

    #region Attributes

    private ushort endpointListID;
    [NodeSetting(DisplayName = "Endpoint List Id", ReadOnly = true)]
    public ushort EndpointListID
    {
        get => endpointListID;
        set
        {
            endpointListID = value;
            OnPropertyChanged(nameof(EndpointListID));
        }
    }


    private string name = string.Empty;
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => name;
        set
        {
            name = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }

    private EndpointListTypeEnum type;
    [NodeSetting(DisplayName = "Type", ReadOnly = true)]
    public EndpointListTypeEnum Type
    {
        get => type;
        set
        {
            type = value;
            OnPropertyChanged(nameof(Type));
        }
    }

    /// <summary>
    /// Starts as an empty list rather than null, so SetAttribute can add to it directly.
    /// </summary>
    private List<ushort> endpoints = new List<ushort>();
    [NodeSetting(DisplayName = "Endpoints", ReadOnly = true)]
    public List<ushort> Endpoints
    {
        get => endpoints;
        set
        {
            endpoints = value;
            OnPropertyChanged(nameof(Endpoints));
        }
    }

    #endregion Attributes


    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.EndpointListID:
                EndpointListID = Convert.ToUInt16(value);
                break;

            case AttributeId.Name:
                // Only a string or null is accepted here. Null is stored as the empty string, and
                // any other type fails the cast.
                Name = (string?)value ?? string.Empty;
                break;

            case AttributeId.Type:
                // Values outside 0–255 throw OverflowException before they reach the enum.
                Type = (EndpointListTypeEnum)Convert.ToByte(value);
                break;

            case AttributeId.Endpoints:
                // A null value is replaced by an empty array, so nothing is added, and a non-array
                // value throws InvalidCastException. Each element is turned into a ushort by
                // Newtonsoft's explicit token conversion.
                foreach (ushort id in (JArray?)value ?? new JArray())
                {
                    ushort _ids = id;
                    // Items are appended through the getter, so no Endpoints change notice is
                    // raised. A second delivery adds to what is already there: [1, 2] followed by
                    // [2] leaves [1, 2, 2].
                    Endpoints.Add(_ids);
                }                
                break;

            default:
                break;
        }
    }

    #endregion Methods
}
