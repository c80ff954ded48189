/*
 * Empty serializable folder node that Partition nodes name as their parent type. Each Partition
 * reaches the Satel panel node through this folder's parent, and the folder has no state or
 * behaviour of its own.
 */
#region using

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

#endregion

namespace RenriLia.Satel
{
    [Serializable]
    [NodeInfo(Info = "Folder for Satel devices.",
        DisplayName = "Partitions", Icon = "Partitions.svg", SystemNode = true)]
    public class Partitions : NodeBase
    {
        #region Constructors

        public Partitions()
        { }

        public Partitions(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion
    }
}
