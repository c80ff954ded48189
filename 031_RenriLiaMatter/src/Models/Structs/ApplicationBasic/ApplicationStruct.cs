/*
 * Pairs a catalog vendor id with an application id string. The JObject constructor passes its
 * input to the inherited ParseAttributes, and SetAttribute stores each raw value under the
 * property that matches its numeric id. ApplicationID doubles as Summary, so its setter announces
 * both.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ApplicationBasic;

// Structs
//
// Data type: <<Struct,struct>> ApplicationStruct::
// |=== 
// | ID | Description

// a| [[Ref_CatalogVendorID,CatalogVendorID]]`<<Ref_CatalogVendorID, CatalogVendorID>>`
// | *Type*: vendor-id +
// *Quality*: X

// a| [[Ref_ApplicationID,ApplicationID]]`<<Ref_ApplicationID, ApplicationID>>`
// | *Type*: string +
// *Constraint*: max 64 +
// *Quality*: X

// |=== + 


/// <summary>
/// This struct is used by the ApplicationLauncher cluster (item 6.11).
/// </summary>
[Serializable]
public class ApplicationStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// By implicit numbering, CatalogVendorID is 0 and ApplicationID is 1.
    /// </summary>
    private enum AttributeId : int
    {
        CatalogVendorID = 0,
        ApplicationID,
    }

    #endregion Attribute IDs

    #region Constructors

    public ApplicationStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ApplicationStruct()
    {
    }

    public ApplicationStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Properties

    protected override string Summary => ApplicationID;

    #region Attributes

    /// <summary>
    /// Held in 16 bits. The Convert.ToUInt16 call in SetAttribute throws OverflowException for
    /// inputs above 65535.
    /// </summary>
    private ushort catalogVendorID;
    [NodeSetting(DisplayName = "Catalog Vendor ID", ReadOnly = true)]
    public ushort CatalogVendorID
    {
        get => catalogVendorID;
        set
        {
            catalogVendorID = value;
            OnPropertyChanged(nameof(CatalogVendorID));
        }
    }


    private string applicationID = string.Empty;
    [NodeSetting(DisplayName = "Application ID", ReadOnly = true)]
    public string ApplicationID
    {
        get => applicationID;
        set
        {
            applicationID = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(ApplicationID));
        }
    }



    #endregion Attributes


    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.CatalogVendorID:
                // A null value converts to 0 rather than failing.
                CatalogVendorID = Convert.ToUInt16(value);
                break;

            case AttributeId.ApplicationID:
                // The value must arrive as a string or null. Null gives the empty string, and any
                // other type throws InvalidCastException.
                ApplicationID = (string?)value ?? string.Empty;
                break;

            // Ids other than 0 and 1 are ignored, and the properties keep their values.
            default:
                break;
        }
    }

    #endregion Methods
}
