/*
 * Serializable system node labelled "Groups", which DenonGroup names as its parent type. It only
 * has a default constructor and the serialization constructor passed to NodeBase.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Denon
{
    [Serializable]
    [NodeInfo(DisplayName = "Groups", Icon = "Group.svg", Info = "Denon groups.", SystemNode = true)]
    public class DenonGroups : NodeBase
    {
        public DenonGroups() : base() { }
        public DenonGroups(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
