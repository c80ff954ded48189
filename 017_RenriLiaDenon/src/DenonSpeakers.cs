/*
 * Serializable system node labelled "Speakers" with no behaviour of its own beyond a default
 * constructor and the serialization constructor passed to NodeBase.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Denon
{
    [Serializable]
    [NodeInfo(DisplayName = "Speakers", Icon = "Speaker.svg", Info = "Denon speakers.", SystemNode = true)]
    public class DenonSpeakers : NodeBase
    {
        public DenonSpeakers() : base() { }
        public DenonSpeakers(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
