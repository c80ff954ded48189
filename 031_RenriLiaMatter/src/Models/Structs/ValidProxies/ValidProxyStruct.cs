/*
 * Holds one proxy entry read from JSON whose only value is a node ID, which also forms the summary
 * text, such as "Node 5".
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ValidProxies;

[Serializable]
public class ValidProxyStruct : StructBase
{
    private ulong _mNodeId;

    public ValidProxyStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ValidProxyStruct()
    {
    }

    public ValidProxyStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string? Summary => $"Node {NodeID}";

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

    protected override void SetAttribute(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.NodeID:
                // A negative value throws and is logged, keeping the previous node ID.
                NodeID = Convert.ToUInt64(value);
                break;
        }
    }

    private enum AttributeId
    {
        /// <summary>
        /// The node ID is read from JSON property "1"; a property named "0" matches no case and is
        /// ignored.
        /// </summary>
        NodeID = 1
    }
}
