/*
 * Holds one Thread network entry read from JSON. ParseAttributes maps attribute IDs 0 to 3 to the
 * extended PAN ID, network name, channel and active timestamp, and each setter raises a change
 * notice for its property. The network name doubles as the summary text, so an entry with an empty
 * name shows its type name instead.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ThreadNetworkDirectory;

[Serializable]
public class ThreadNetworkStruct : StructBase
{
    private ushort _mChannel;
    private ulong _mActiveTimestamp;
    private string _mExtendedPanId = string.Empty;
    private string _mNetworkName = string.Empty;

    public ThreadNetworkStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ThreadNetworkStruct()
    {
    }

    public ThreadNetworkStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string? Summary => NetworkName;

    [NodeSetting(DisplayName = "Extended Pan ID", ReadOnly = true)]
    public string ExtendedPanID
    {
        get => _mExtendedPanId;
        set
        {
            _mExtendedPanId = value;
            OnPropertyChanged(nameof(ExtendedPanID));
        }
    }

    [NodeSetting(DisplayName = "Network Name", ReadOnly = true)]
    public string NetworkName
    {
        get => _mNetworkName;
        set
        {
            _mNetworkName = value;
            // Summary is derived from NetworkName, so it gets its own change notice to refresh
            // displays built on it.
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(NetworkName));
        }
    }

    [NodeSetting(DisplayName = "Channel", ReadOnly = true)]
    public ushort Channel
    {
        get => _mChannel;
        set
        {
            _mChannel = value;
            OnPropertyChanged(nameof(Channel));
        }
    }

    [NodeSetting(DisplayName = "Active Timestamp", ReadOnly = true)]
    public ulong ActiveTimestamp
    {
        get => _mActiveTimestamp;
        set
        {
            _mActiveTimestamp = value;
            OnPropertyChanged(nameof(ActiveTimestamp));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        // IDs outside the enum match no case and are ignored.
        switch ((AttributeId)attributeId)
        {
            case AttributeId.ExtendedPanID:
                // Numbers and other values are turned into their text form here rather than
                // rejected.
                ExtendedPanID = Convert.ToString(value) ?? string.Empty;
                break;
            case AttributeId.NetworkName:
                NetworkName = Convert.ToString(value) ?? string.Empty;
                break;
            case AttributeId.Channel:
                // A value above 65535 or below zero throws an overflow error. ParseAttributes logs
                // it, and Channel stays unchanged.
                Channel = Convert.ToUInt16(value);
                break;
            case AttributeId.ActiveTimestamp:
                ActiveTimestamp = Convert.ToUInt64(value);
                break;
        }
    }

    private enum AttributeId
    {
        ExtendedPanID = 0,
        NetworkName = 1,
        Channel = 2,
        ActiveTimestamp = 3
    }
}
