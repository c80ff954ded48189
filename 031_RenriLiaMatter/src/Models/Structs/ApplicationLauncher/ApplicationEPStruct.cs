/*
 * Links an application to an endpoint number. SetAttribute builds the nested ApplicationStruct
 * from its own JSON object through that struct's JObject constructor, so parsing recurses one
 * level. It stores the endpoint as a 16-bit number. Both setters refresh Summary, which
 * interpolates both values.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ApplicationLauncher;

// Structs
//
// Data type: <<Struct,struct>> ApplicationEPStruct::
// |=== 
// | ID | Description

// a| [[Ref_Application,Application]]`<<Ref_Application, Application>>`
// | *Type*: <<#_ApplicationStruct,access='type'>> +
// *Quality*: X

// a| [[Ref_Endpoint,Endpoint]]`<<Ref_Endpoint, Endpoint>>`
// | *Type*: int16u +
// *Quality*: X

// |=== + 


/// <summary>
/// Contains information about an application and its endpoint.
/// </summary>
[Serializable]
public class ApplicationEPStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// Application is 0 and Endpoint is 1; these are the ids SetAttribute switches on.
    /// </summary>
    private enum AttributeId : int
    {
        Application = 0,
        Endpoint,
    }

    #endregion Attribute IDs

    #region Constructors

    public ApplicationEPStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ApplicationEPStruct()
    {
    }

    public ApplicationEPStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// A null Application formats as empty text, which gives for example " / Endpoint 3".
    /// </summary>
    protected override string Summary => $"{Application} / Endpoint {Endpoint}";

    #region Attributes

    private ApplicationStruct? application;
    [NodeSetting(DisplayName = "Application")]
    public ApplicationStruct? Application
    {
        get => application;
        set
        {
            application = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Application));
        }
    }

    private ushort endpoint;
    [NodeSetting(DisplayName = "Endpoint", ReadOnly = true)]
    public ushort Endpoint
    {
        get => endpoint;
        set
        {
            endpoint = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Endpoint));
        }
    }






    #endregion Attributes


    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {

            case AttributeId.Application:
                // Each delivery builds a fresh nested instance that replaces the old one. Null
                // clears it, and a value that is not a JObject throws InvalidCastException.
                Application = value != null ? new ApplicationStruct((JObject)value) : null;
                break;

            case AttributeId.Endpoint:
                // Null converts to 0, and anything above 65535 throws OverflowException.
                Endpoint = Convert.ToUInt16(value);
                break;

            default:
                break;
        }
    }

    #endregion Methods
}
