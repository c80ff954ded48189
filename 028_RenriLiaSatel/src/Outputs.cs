/*
 * Empty serializable folder node that groups outputs; Output nodes name it as their parent type
 * and reach the Satel panel node through its parent.
 */
#region using

using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

#endregion

namespace RenriLia.Satel
{
    [Serializable]
    [NodeInfo(Info = "Folder for Satel devices.",
        DisplayName = "Outputs", Icon = "BinaryOutput.svg", SystemNode = true)]
    public class Outputs : NodeBase
    {
        public Outputs()
        { }

        public Outputs(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }
    }
}
