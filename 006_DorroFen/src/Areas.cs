/*
 * Defines a serializable folder node for building areas with no behavior beyond its base class, as
 * both constructors pass straight through to it.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Areas", Icon = "Areas.svg", Info = "Contains building areas.", Parents = "DorroFen.Areas, DorroFen", FolderNode = true)]
    public class Areas : NodeBase
    {
        public Areas() : base()
        {
        }
        public Areas(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }
    }
}
