/*
 * Serializable system folder node that groups partition nodes and holds no state of its own.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Paradox.Common;

namespace RenriLia.Paradox
{
    // This is a folder used for creation of partition nodes.
    [Serializable]
    [NodeInfo(DisplayName = "Partitions", Info = "Folder for Paradox devices.", Icon = "Partitions.svg", SystemNode = true)]
    public class Partitions : NodeBase
    {
        public Partitions()
        { }

        /// <summary>
        /// Deserialization constructor that passes the stored data on to the NodeBase constructor.
        /// </summary>
        public Partitions(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

    }
}
