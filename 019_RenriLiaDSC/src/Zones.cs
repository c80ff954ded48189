/*
 * Declares an empty folder node type under which Zone.OnConvert places Zone nodes found elsewhere
 * beneath a DSC node.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.DSC;

[Serializable]
[NodeInfo(DisplayName = "Zones", Icon = "BinaryInput.svg", Info = "Folder for DSC devices.", SystemNode = true)]
public class Zones : NodeBase
{
    public Zones() { }

    public Zones(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
}
