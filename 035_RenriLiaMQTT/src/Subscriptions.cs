/*
 * Serializable system node with only the framework constructors; Subscription and
 * SubscriptionGroup list it as an allowed parent.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(DisplayName = "Subscriptions", Icon = "IncomingMessage.svg", Info = "Subscriptions", SystemNode = true)]
    public class Subscriptions : NodeBase
    {
        public Subscriptions() { }

        public Subscriptions(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
