/*
 * A system node that cannot be deleted and has no settings or behavior of its own, only the
 * constructors NodeBase needs for creation and deserialization.
 */
using System;
using System.Runtime.Serialization;

using BOSCommon;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Sources", Icon = "Sources.svg", Info = "Contains nodes for connecting to web services.", PreventDelete = true, SystemNode = true)]
    public class Sources : NodeBase
    {
        public Sources() { }

        public Sources(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
