/*
 * Holds one access-control target as three optional values: cluster, endpoint and device type,
 * each of which may be null. The JObject constructor passes its input to the inherited
 * ParseAttributes, and SetAttribute turns a raw value for a numeric id into the matching typed
 * property. Every setter raises its own change notice. The Cluster and Endpoint setters also
 * refresh Summary, because Summary is built from those two.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.AccessControl;

// ·Structs·

// [[struct-accesscontroltargetstruct]]
// Data type: <<struct-accesscontroltargetstruct,AccessControlTargetStruct>>::
// ☑ Read Access to Administer / ☐  Manage / ☐  Invoke / ☐  Write Access to  ☐  View Privilege / ☐  Operate / ☐  Administer


// * [[struct-accesscontroltargetstruct-cluster]]`<<struct-accesscontroltargetstruct-cluster,Cluster>>`
// +
// ✓desc desc desc * *Type*:

// * [[struct-accesscontroltargetstruct-endpoint]]`<<struct-accesscontroltargetstruct-endpoint,Endpoint>>`
// +
// ✓desc desc desc * *Type*:

// * [[struct-accesscontroltargetstruct-devicetype]]`<<struct-accesscontroltargetstruct-devicetype,DeviceType>>`
// +
// ✓desc desc desc * *Type*:


/// <summary>
/// The data type used to contain target information in an AccessControlEntryStruct and 
/// AccessControlExtensionStruct.
/// </summary>
[Serializable]
public class AccessControlTargetStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// Only Cluster is numbered explicitly, so Endpoint is 1 and DeviceType is 2. Inserting a
    /// member before the end would shift the ids that SetAttribute matches.
    /// </summary>
    private enum AttributeId : int
    {
        Cluster = 0,
        Endpoint,
        DeviceType,
    }

    #endregion Attribute IDs

    #region Constructors

    public AccessControlTargetStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public AccessControlTargetStruct()
    {
    }

    public AccessControlTargetStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Null parts format as empty text, so a target with Endpoint 2 and no cluster reads "Endpoint
    /// 2 / ".
    /// </summary>
    protected override string Summary => $"Endpoint {Endpoint} / {Cluster}";

    #region Attributes

    private ClusterId? cluster;
    [JsonProperty("cluster")]
    [NodeSetting(DisplayName = "Cluster", ReadOnly = true)]
    public ClusterId? Cluster
    {
        get => cluster;
        set
        {
            cluster = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Cluster));
        }
    }

    private ushort? endpoint;
    [JsonProperty("endpoint")]
    [NodeSetting(DisplayName = "Endpoint", ReadOnly = true)]
    public ushort? Endpoint
    {
        get => endpoint;
        set
        {
            endpoint = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Endpoint));
        }
    }

    private DeviceType? deviceType;
    [JsonProperty("deviceType")]
    [NodeSetting(DisplayName = "Device Type", ReadOnly = true)]
    public DeviceType? DeviceType
    {
        get => deviceType;
        set
        {
            deviceType = value;
            // DeviceType is not part of Summary, so only its own change is raised.
            OnPropertyChanged(nameof(DeviceType));
        }
    }

    #endregion Attributes

    #endregion Properties

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // An id that matches no member, such as 5, falls through every case and changes nothing.
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Cluster:
                // Convert.ToUInt32 turns a null value into 0, so the nullable property receives a
                // value instead of staying null. Input outside the unsigned 32-bit range throws
                // OverflowException.
                Cluster = (ClusterId)Convert.ToUInt32(value);
                break;

            case AttributeId.Endpoint:
                // Values above 65535 or below 0 throw OverflowException instead of wrapping.
                Endpoint = Convert.ToUInt16(value);
                break;

            case AttributeId.DeviceType:
                DeviceType = (DeviceType)Convert.ToUInt32(value);
                break;
        }
    }
}
