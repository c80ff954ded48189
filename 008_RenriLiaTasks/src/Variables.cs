/*
 * Empty folder node that groups general system variables. It adds nothing to NodeBase beyond its
 * constructors.
 */
namespace RenriLia.Tasks
{
    using BOSCommon.Node.Attributes;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Interfaces;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [NodeInfo(DisplayName = "Variables", Icon = "Variables.svg", Info = "Node for storing general system variables.", FolderNode = true)]
    public class Variables : NodeBase
    {
        public Variables() { }

        public Variables(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
