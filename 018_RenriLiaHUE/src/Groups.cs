/*
 * Serializable, otherwise empty system folder node. HUE.OnInit keeps one under the name Groups,
 * and Group.OnConvert moves groups beneath it.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.HUE
{
    [Serializable]
    [NodeInfo(DisplayName = "Groups", Icon = "Group.svg", Info = "Folder for Paradox devices.", SystemNode = true)]
    public class Groups : NodeBase
    {
        public Groups() : base() { }
        public Groups(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }

}
