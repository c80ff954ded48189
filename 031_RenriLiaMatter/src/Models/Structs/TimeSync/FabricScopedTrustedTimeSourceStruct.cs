/*
 * Holds one trusted time source entry read from JSON, with attribute 0 as node ID and 1 as
 * endpoint. Both values feed the summary, so a change to either also raises a change notice for
 * Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.TimeSync;

[Serializable]
public class FabricScopedTrustedTimeSourceStruct : StructBase
{
    private ulong _mNodeId;
    private ushort _mEndpoint;

    public FabricScopedTrustedTimeSourceStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public FabricScopedTrustedTimeSourceStruct()
    {
    }

    public FabricScopedTrustedTimeSourceStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Node 5 and endpoint 1 give "Node 5 / endpoint 1". The text is never empty, so the type name
    /// is never shown.
    /// </summary>
    protected override string? Summary => $"Node {NodeID} / endpoint {Endpoint}";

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
        switch ((AttributeId)attributeId)
        {
            case AttributeId.NodeID:
                // A negative number throws rather than wrapping, and the node ID keeps its old
                // value.
                NodeID = Convert.ToUInt64(value);
                break;
            case AttributeId.Endpoint:
                // Values over 65535 throw and are logged, leaving the endpoint at its previous
                // value.
                Endpoint = Convert.ToUInt16(value);
                break;
        }
    }

    private enum AttributeId
    {
        NodeID = 0,
        Endpoint = 1
    }
}
