using System;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Formatter;
using MQTTnet.Protocol;

namespace RenriLia.MQTT.Common
{
    /// <summary>
    /// The driver hands the part's own enums to the MQTT builders and client; their numbers are the
    /// MQTT wire values (see MQTTModels.cs), so each is passed on by number.
    /// </summary>
    public static class MqttConversions
    {
        public static MqttClientOptionsBuilder WithProtocolVersion(this MqttClientOptionsBuilder builder, MQTTVersionEnum version)
            => builder.WithProtocolVersion((MqttProtocolVersion)(int)version);

        public static MqttClientOptionsBuilder WithWillQualityOfServiceLevel(this MqttClientOptionsBuilder builder, QualityOfServiceEnum qos)
            => builder.WithWillQualityOfServiceLevel((MqttQualityOfServiceLevel)(int)qos);

        public static MqttApplicationMessageBuilder WithQualityOfServiceLevel(this MqttApplicationMessageBuilder builder, QualityOfServiceEnum qos)
            => builder.WithQualityOfServiceLevel((MqttQualityOfServiceLevel)(int)qos);

        public static Task SubscribeAsync(this IManagedMqttClient client, string topic, QualityOfServiceEnum qos)
            => client.SubscribeAsync(topic, (MqttQualityOfServiceLevel)(int)qos);
    }

    /// <summary>
    /// Certificates given as PEM text (FileImport settings). net48 reads the certificate itself; a
    /// PEM private key cannot be imported there, so a client certificate with a key is refused.
    /// </summary>
    public static class PemCertificate
    {
        public static X509Certificate2 CreateFromPem(string certPem, string keyPem = null)
        {
            if (!string.IsNullOrEmpty(keyPem))
                throw new NotSupportedException("PEM client keys are not supported on this runtime.");
            var base64 = Regex.Match(certPem, "-----BEGIN CERTIFICATE-----(.*?)-----END CERTIFICATE-----", RegexOptions.Singleline).Groups[1].Value;
            return new X509Certificate2(Convert.FromBase64String(Regex.Replace(base64, @"\s", "")));
        }
    }
}
