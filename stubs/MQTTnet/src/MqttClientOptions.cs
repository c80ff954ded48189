// Replacement for MQTTnet (v4 API): client options, their builders and the client's event/result types.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using MQTTnet.Formatter;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    /// <summary>
    /// MQTTnet's version of these args also carries SslPolicyErrors and the client options. Here a
    /// handler sees only the certificate and chain, and the platform's policy errors decide the
    /// result only when no handler is set.
    /// </summary>
    public class MqttClientCertificateValidationEventArgs
    {
        public X509Certificate Certificate { get; set; }
        public X509Chain Chain { get; set; }
    }

    public class MqttClientTlsOptions
    {
        public bool UseTls { get; set; }
        public SslProtocols SslProtocol { get; set; } = SslProtocols.Tls12;
        public List<X509Certificate2> ClientCertificates { get; set; } = new List<X509Certificate2>();
        public Func<MqttClientCertificateValidationEventArgs, bool> CertificateValidationHandler { get; set; }
    }

    public class MqttClientTlsOptionsBuilder
    {
        internal readonly MqttClientTlsOptions Options = new MqttClientTlsOptions();

        public MqttClientTlsOptionsBuilder UseTls(bool useTls = true) { Options.UseTls = useTls; return this; }
        public MqttClientTlsOptionsBuilder WithSslProtocols(SslProtocols p) { Options.SslProtocol = p; return this; }
        public MqttClientTlsOptionsBuilder WithClientCertificates(IEnumerable<X509Certificate2> certs) { Options.ClientCertificates = new List<X509Certificate2>(certs); return this; }
        public MqttClientTlsOptionsBuilder WithCertificateValidationHandler(Func<MqttClientCertificateValidationEventArgs, bool> h) { Options.CertificateValidationHandler = h; return this; }
    }

    public class MqttClientOptions
    {
        public string ClientId { get; set; } = Guid.NewGuid().ToString("N");
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool CleanSession { get; set; } = true;
        public MqttProtocolVersion ProtocolVersion { get; set; } = MqttProtocolVersion.V311;
        public string Server { get; set; }
        public int Port { get; set; } = 1883;
        /// <summary>
        /// This is only stored. The stub's client connects with a plain TcpClient and never reads
        /// it, whereas MQTTnet uses it to choose the socket's address family.
        /// </summary>
        public AddressFamily AddressFamily { get; set; }
        public TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(15);
        public MqttClientTlsOptions TlsOptions { get; set; } = new MqttClientTlsOptions();
        public string WillTopic { get; set; }
        public byte[] WillPayload { get; set; }
        public bool WillRetain { get; set; }
        public MqttQualityOfServiceLevel WillQualityOfServiceLevel { get; set; }
        /// <summary>MQTT 5 only; kept but not sent by this 3.1.1 client.</summary>
        public uint WillDelayInterval { get; set; }
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _o = new MqttClientOptions();

        public MqttClientOptionsBuilder WithClientId(string id) { _o.ClientId = id; return this; }
        public MqttClientOptionsBuilder WithCredentials(string user, string password) { _o.UserName = user; _o.Password = password; return this; }
        public MqttClientOptionsBuilder WithCleanSession(bool clean = true) { _o.CleanSession = clean; return this; }
        public MqttClientOptionsBuilder WithProtocolVersion(MqttProtocolVersion v) { _o.ProtocolVersion = v; return this; }

        public MqttClientOptionsBuilder WithTcpServer(string host, int? port = null, AddressFamily addressFamily = AddressFamily.Unspecified)
        {
            _o.Server = host;
            _o.Port = port ?? 1883;
            _o.AddressFamily = addressFamily;
            return this;
        }

        public MqttClientOptionsBuilder WithKeepAlivePeriod(TimeSpan t) { _o.KeepAlivePeriod = t; return this; }

        public MqttClientOptionsBuilder WithTlsOptions(Action<MqttClientTlsOptionsBuilder> configure)
        {
            var b = new MqttClientTlsOptionsBuilder();
            configure(b);
            _o.TlsOptions = b.Options;
            return this;
        }

        public MqttClientOptionsBuilder WithWillTopic(string topic) { _o.WillTopic = topic; return this; }
        public MqttClientOptionsBuilder WithWillPayload(byte[] payload) { _o.WillPayload = payload; return this; }
        public MqttClientOptionsBuilder WithWillRetain(bool retain = true) { _o.WillRetain = retain; return this; }
        public MqttClientOptionsBuilder WithWillQualityOfServiceLevel(MqttQualityOfServiceLevel q) { _o.WillQualityOfServiceLevel = q; return this; }
        public MqttClientOptionsBuilder WithWillDelayInterval(uint seconds) { _o.WillDelayInterval = seconds; return this; }
        public MqttClientOptions Build() => _o;
    }

    /// <summary>
    /// MQTTnet's connected event args carry the ConnectResult from the CONNACK. This type has no
    /// members, so handlers learn nothing about the session from it.
    /// </summary>
    public class MqttClientConnectedEventArgs : EventArgs { }

    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        public MqttClientDisconnectReason Reason { get; set; }
        public string ReasonString { get; set; }
        public Exception Exception { get; set; }
    }

    public class MqttTopicFilter
    {
        public string Topic { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public override string ToString() => Topic;
    }

    public class MqttClientSubscribeResultItem
    {
        public MqttTopicFilter TopicFilter { get; set; }
        /// <summary>The SUBACK return code: granted QoS 0..2, or 0x80 for failure.</summary>
        public int ResultCode { get; set; }
        public override string ToString() => $"{TopicFilter.Topic}:{ResultCode}";
    }

    public class MqttClientSubscribeResult
    {
        public List<MqttClientSubscribeResultItem> Items { get; set; } = new List<MqttClientSubscribeResultItem>();
        public string ReasonString { get; set; }
    }

    public class MqttClientUnsubscribeResultItem
    {
        public string TopicFilter { get; set; }
    }

    public class MqttClientUnsubscribeResult
    {
        public List<MqttClientUnsubscribeResultItem> Items { get; set; } = new List<MqttClientUnsubscribeResultItem>();
    }
}
