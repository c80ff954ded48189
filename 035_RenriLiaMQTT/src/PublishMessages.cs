/*
 * Serializable system node with no behavior beyond the two framework constructors; PublishMessage
 * lists it as an allowed parent.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(DisplayName = "Publish Messages", Icon = "OutgoingMessage.svg", Info = "Publish messages", SystemNode = true)]
    public class PublishMessages : NodeBase
    {
        public PublishMessages() { }

        public PublishMessages(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
