/*
 * Holds a catalog vendor number and an application id for display as a node. The JObject
 * constructor hands the JSON to the base class's ParseAttributes. SetAttribute maps attribute id 0
 * to CatalogVendorID and id 1 to ApplicationID. Each setter raises a change notification, and
 * ApplicationID also refreshes Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentControl;

[Serializable]
public class AppInfoStruct : StructBase
{
    private ushort _catalogVendorID;
    private string _applicationID = string.Empty;

    public AppInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public AppInfoStruct()
    {
    }

    public AppInfoStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string Summary => ApplicationID;

    [NodeSetting(DisplayName = "Catalog Vendor ID", ReadOnly = true)]
    public ushort CatalogVendorID
    {
        get => _catalogVendorID;
        set
        {
            _catalogVendorID = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Application ID", ReadOnly = true)]
    public string ApplicationID
    {
        get => _applicationID;
        set
        {
            _applicationID = value;
            // Summary is computed from ApplicationID and has no setter, so its listeners have to
            // be told here whenever the id changes.
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Ids other than 0 and 1 match no case and leave the object unchanged.
        switch ((AttributeId) attributeId)
        {
            case AttributeId.CatalogVendorID:
                // Convert.ToUInt16 turns null into 0 and throws OverflowException for numbers
                // outside 0..65535, such as 70000.
                CatalogVendorID = Convert.ToUInt16(value);
                break;
            case AttributeId.ApplicationID:
                // A null value becomes an empty string, while a non-string value throws
                // InvalidCastException.
                ApplicationID = (string?) value ?? string.Empty;
                break;
        }
    }

    private enum AttributeId
    {
        CatalogVendorID = 0x0,
        ApplicationID = 0x1
    }
}
