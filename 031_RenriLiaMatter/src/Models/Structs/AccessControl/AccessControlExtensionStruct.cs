using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.AccessControl;

// Structs
//
// ·Data type: <<struct-accesscontrolentrystruct,AccessControlExtensionStruct>>
// * Fabric Scope
// * ACL Extension Entry Data
// ****
// ☑ Read Access to Administer / 
// ☐  Manage / 
// ☐  Invoke / 
// ☐  Write Access to  
// ☐  View Privilege / 
// ☐  Operate / 
// ☐  Administer  

// Conformance:: F
// Constraint:: max 900
// Quality:: X -

//== ACL Extension Entries

// Access Control Extension entries specify privileges to Target entities within the Node in addition to 
// what is specified in the ACL Entries. 

// The purpose of this construct is to allow a Matter Accessory Device to be extended with additional 
// resources (Targets) without exceeding the ACL limitation on number of Targets per fabric. 
// Matter Administrators installing Matter Accessory Devices MAY utilize this construct to grant access to additional resources on the Matter Accessory Device.

/// <summary>
/// Access Control Extension entries specify privileges to Target entities within the Node in addition to what is specified in the ACL Entries.
/// </summary>
[Serializable]
public class AccessControlExtensionStruct : StructBase
{
    #region Attribute IDs

    private enum AttributeId : int
    {
        /// <summary>
        /// The only mapped ID is 1; ID 0 and any others are ignored.
        /// </summary>
        Data = 1,

    }

    #endregion Attribute IDs

    #region Constructors

    public AccessControlExtensionStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public AccessControlExtensionStruct()
    {
    }

    public AccessControlExtensionStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion Constructors
  
    #region Properties

    #region Attributes

    // ·1· +
    // Data
    //  · md +
    // Any Type · ☑ Read Access to Administer / ☐  Manage / ☐  Invoke / ☐  Write Access to  ☐  View Privilege / ☐  Operate / ☐  Administer ·

    // ·Fabric Scoped· +
    // The fields listed below are Fabric Scoped; When a fabric is removed, all Fields that are Scoped to that Fabric SHALL 
    // be removed. When reading non-global attributes that are lists, Fabric Scoped
    // ·Conformance:·  + 
    // ✓desc desc desc ·Constraint:· ·max 900·

    private string data = string.Empty;
    /// <summary>
    /// Stored as text; a null value becomes an empty string.
    /// </summary>
    [NodeSetting(DisplayName = "Data", ReadOnly = true)]
    public string Data
    {
        get => data;
        set
        {
            data = value;
            OnPropertyChanged(nameof(Data));
        }
    }

    #endregion Attributes

    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Data:
                // A non-string JSON value makes the explicit string conversion throw.
                Data = (string?)value ?? string.Empty;
                break;

            default:
                break;
        }
    }

    #endregion Methods
}
