// Replacement for MQTTnet (v4 API): the enums the part calls. Numbers are the MQTT wire values.
namespace MQTTnet.Formatter
{
    public enum MqttProtocolVersion { Unknown = 0, V310 = 3, V311 = 4, V500 = 5 }
}

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel { AtMostOnce = 0, AtLeastOnce = 1, ExactlyOnce = 2 }

    /// <summary>MQTT 5 reason codes; the 3.1.1 broker maps them to CONNACK return codes.</summary>
    public enum MqttConnectReasonCode
    {
        Success = 0,
        UnspecifiedError = 128,
        UnsupportedProtocolVersion = 132,
        ClientIdentifierNotValid = 133,
        BadUserNameOrPassword = 134,
        NotAuthorized = 135,
        ServerUnavailable = 136
    }
}

namespace MQTTnet.Client
{
    public enum MqttClientDisconnectReason
    {
        NormalDisconnection = 0,
        UnspecifiedError = 128,
        KeepAliveTimeout = 141,
        SessionTakenOver = 142
    }
}

namespace MQTTnet.Exceptions
{
    public class MqttCommunicationException : System.Exception
    {
        public MqttCommunicationException(string message) : base(message) { }
    }
}
