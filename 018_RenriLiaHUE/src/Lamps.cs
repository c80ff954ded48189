/*
 * Serializable, otherwise empty system folder node. HUE.OnInit keeps one under the name Lamps,
 * replacing any other node that holds that name.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.HUE
{

    [Serializable]
    [NodeInfo(DisplayName = "Lamps", Icon = "Bulb.svg", Info = "HUE light bulbs", SystemNode = true)]
    public class Lamps : NodeBase
    {
        public Lamps() : base() { }
        public Lamps(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
