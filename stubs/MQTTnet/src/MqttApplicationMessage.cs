// Replacement for MQTTnet (v4 API): application message, its builder and the received-message event.
using System.Collections.Generic;
using System.Text;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttUserProperty
    {
        public MqttUserProperty(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public bool Retain { get; set; }
        /// <summary>Kept on the message; MQTT 3.1.1 carries no user properties on the wire.</summary>
        public List<MqttUserProperty> UserProperties { get; set; }

        public string ConvertPayloadToString() => Payload == null ? null : Encoding.UTF8.GetString(Payload);
    }

    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage _m = new MqttApplicationMessage { Payload = new byte[0] };

        public MqttApplicationMessageBuilder WithTopic(string topic) { _m.Topic = topic; return this; }
        public MqttApplicationMessageBuilder WithPayload(string payload) { _m.Payload = Encoding.UTF8.GetBytes(payload ?? ""); return this; }
        public MqttApplicationMessageBuilder WithPayload(byte[] payload) { _m.Payload = payload ?? new byte[0]; return this; }
        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qos) { _m.QualityOfServiceLevel = qos; return this; }
        public MqttApplicationMessageBuilder WithRetainFlag(bool retain = true) { _m.Retain = retain; return this; }

        public MqttApplicationMessageBuilder WithUserProperty(string name, string value)
        {
            (_m.UserProperties ??= new List<MqttUserProperty>()).Add(new MqttUserProperty(name, value));
            return this;
        }

        /// <summary>
        /// Build returns the builder's single message object, so later With calls on the same
        /// builder also change messages already built. MQTTnet's builder creates a new message on
        /// each Build.
        /// </summary>
        public MqttApplicationMessage Build() => _m;
    }
}

namespace MQTTnet.Client
{
    public class MqttApplicationMessageReceivedEventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(string clientId, MqttApplicationMessage message)
        {
            ClientId = clientId;
            ApplicationMessage = message;
        }

        public string ClientId { get; }
        public MqttApplicationMessage ApplicationMessage { get; }
    }
}
