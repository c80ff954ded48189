/*
 * Holds one trusted time source entry read from JSON, with attribute 0 as fabric index, 1 as node
 * ID and 2 as endpoint. The node ID and endpoint form the summary, so their setters also raise a
 * change notice for Summary. The fabric index is left out of the summary and raises only its own
 * notice.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.TimeSync;

[Serializable]
public class TrustedTimeSourceStruct : StructBase
{
    private byte _mFabricIndex;
    private ulong _mNodeId;
    private ushort _mEndpoint;

    public TrustedTimeSourceStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public TrustedTimeSourceStruct()
    {
    }

    public TrustedTimeSourceStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Node 5 and endpoint 1 give "Node 5 / endpoint 1", which never falls back to the type name.
    /// </summary>
    protected override string? Summary => $"Node {NodeID} / endpoint {Endpoint}";

    [NodeSetting(DisplayName = "Fabric Index", ReadOnly = true)]
    public byte FabricIndex
    {
        get => _mFabricIndex;
        set
        {
            _mFabricIndex = value;
            OnPropertyChanged(nameof(FabricIndex));
        }
    }

    [NodeSetting(DisplayName = "Node ID", ReadOnly = true)]
    public ulong NodeID
    {
        get => _mNodeId;
        set
        {
            _mNodeId = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(NodeID));
        }
    }

    [NodeSetting(DisplayName = "Endpoint", ReadOnly = true)]
    public ushort Endpoint
    {
        get => _mEndpoint;
        set
        {
            _mEndpoint = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Endpoint));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        // IDs above 2 match no case and are skipped.
        switch ((AttributeId)attributeId)
        {
            case AttributeId.FabricIndex:
                // The index must fit in a byte: 255 is kept, while 256 throws and is logged by
                // ParseAttributes.
                FabricIndex = Convert.ToByte(value);
                break;
            case AttributeId.NodeID:
                NodeID = Convert.ToUInt64(value);
                break;
            case AttributeId.Endpoint:
                Endpoint = Convert.ToUInt16(value);
                break;
        }
    }

    private enum AttributeId
    {
        FabricIndex = 0,
        NodeID = 1,
        Endpoint = 2
    }
}
