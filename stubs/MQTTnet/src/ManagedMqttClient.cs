// Replacement for MQTTnet.Extensions.ManagedClient (v4 API): a client that connects over TCP (TLS
// optional), speaks MQTT 3.1.1, keeps its subscriptions and queued messages across reconnects and
// reconnects after AutoReconnectDelay until stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Exceptions;
using MQTTnet.Internal;
using MQTTnet.Protocol;

namespace MQTTnet.Extensions.ManagedClient
{
    public class ManagedMqttClientOptions
    {
        public MqttClientOptions ClientOptions { get; set; }
        public TimeSpan AutoReconnectDelay { get; set; } = TimeSpan.FromSeconds(5);
    }

    public class ManagedMqttClientOptionsBuilder
    {
        private readonly ManagedMqttClientOptions _o = new ManagedMqttClientOptions();

        public ManagedMqttClientOptionsBuilder WithClientOptions(MqttClientOptions options) { _o.ClientOptions = options; return this; }
        public ManagedMqttClientOptionsBuilder WithAutoReconnectDelay(TimeSpan delay) { _o.AutoReconnectDelay = delay; return this; }
        public ManagedMqttClientOptions Build() => _o;
    }

    public class ConnectingFailedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public class SubscriptionsChangedEventArgs : EventArgs
    {
        public List<MqttClientSubscribeResult> SubscribeResult { get; set; } = new List<MqttClientSubscribeResult>();
        public List<MqttClientUnsubscribeResult> UnsubscribeResult { get; set; } = new List<MqttClientUnsubscribeResult>();
    }

    /// <summary>
    /// MQTTnet's IManagedMqttClient also derives from IDisposable and offers IsStarted,
    /// PendingApplicationMessagesCount and further events. This interface declares only the members
    /// listed here, so code written against it cannot reach those.
    /// </summary>
    public interface IManagedMqttClient
    {
        bool IsConnected { get; }
        event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        event Func<ConnectingFailedEventArgs, Task> ConnectingFailedAsync;
        event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        event Func<SubscriptionsChangedEventArgs, Task> SubscriptionsChangedAsync;
        Task StartAsync(ManagedMqttClientOptions options);
        Task StopAsync(bool cleanDisconnect = true);
        Task EnqueueAsync(MqttApplicationMessage message);
        Task SubscribeAsync(string topic, MqttQualityOfServiceLevel qos = MqttQualityOfServiceLevel.AtMostOnce);
        Task UnsubscribeAsync(string topic);
    }

    public class ManagedMqttClient : IManagedMqttClient
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, MqttQualityOfServiceLevel> _subscriptions = new Dictionary<string, MqttQualityOfServiceLevel>();
        private readonly Queue<MqttApplicationMessage> _pending = new Queue<MqttApplicationMessage>();
        private readonly Dictionary<int, List<string>> _pendingAcks = new Dictionary<int, List<string>>();
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private ManagedMqttClientOptions _options;
        private CancellationTokenSource _cts;
        private TcpClient _tcp;
        private Stream _stream;
        private int _nextId;

        public bool IsConnected { get; private set; }
        public event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        public event Func<ConnectingFailedEventArgs, Task> ConnectingFailedAsync;
        public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        public event Func<SubscriptionsChangedEventArgs, Task> SubscriptionsChangedAsync;

        public Task StartAsync(ManagedMqttClientOptions options)
        {
            // MQTTnet throws ArgumentNullException for null options and ArgumentException when
            // ClientOptions is null. This stub checks neither, so a missing value fails only
            // later, inside the background task started below, and never reaches the caller.
            if (_cts != null) throw new InvalidOperationException("The managed client is already started.");
            _options = options;
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            _ = Task.Run(() => RunAsync(token));
            return Task.CompletedTask;
        }

        public async Task StopAsync(bool cleanDisconnect = true)
        {
            var cts = _cts;
            if (cts == null) return;
            _cts = null;
            if (IsConnected && cleanDisconnect) await SendAsync(MqttCodec.Encode(PacketType.Disconnect << 4, new byte[0]));
            cts.Cancel();
            _tcp?.Close();
        }

        public async Task EnqueueAsync(MqttApplicationMessage message)
        {
            lock (_lock) _pending.Enqueue(message);
            if (IsConnected) await FlushAsync();
        }

        public async Task SubscribeAsync(string topic, MqttQualityOfServiceLevel qos = MqttQualityOfServiceLevel.AtMostOnce)
        {
            lock (_lock) _subscriptions[topic] = qos;
            if (IsConnected) await SendSubscribeAsync(new[] { topic });
        }

        public async Task UnsubscribeAsync(string topic)
        {
            lock (_lock) _subscriptions.Remove(topic);
            if (!IsConnected) return;
            var buf = new List<byte>();
            int id = NextId();
            MqttCodec.WriteUInt16(buf, id);
            MqttCodec.WriteString(buf, topic);
            lock (_lock) _pendingAcks[id] = new List<string> { topic };
            await SendAsync(MqttCodec.Encode((PacketType.Unsubscribe << 4) | 2, buf.ToArray()));
        }

        private int NextId() => Interlocked.Increment(ref _nextId) % 65535 + 1;

        private async Task SendAsync(byte[] data)
        {
            await _writeLock.WaitAsync().ConfigureAwait(false);
            try { await _stream.WriteAsync(data, 0, data.Length).ConfigureAwait(false); }
            finally { _writeLock.Release(); }
        }

        private async Task SendSubscribeAsync(IList<string> topics)
        {
            if (topics.Count == 0) return;
            var buf = new List<byte>();
            int id = NextId();
            MqttCodec.WriteUInt16(buf, id);
            lock (_lock)
                foreach (var t in topics)
                {
                    MqttCodec.WriteString(buf, t);
                    buf.Add((byte)_subscriptions[t]);
                }
            lock (_lock) _pendingAcks[id] = topics.ToList();
            await SendAsync(MqttCodec.Encode((PacketType.Subscribe << 4) | 2, buf.ToArray()));
        }

        private async Task FlushAsync()
        {
            while (true)
            {
                MqttApplicationMessage m;
                lock (_lock)
                {
                    if (_pending.Count == 0) return;
                    m = _pending.Dequeue();
                }
                int qos = (int)m.QualityOfServiceLevel;
                // Each message leaves the queue as soon as its PUBLISH is written, and QoS 1 and 2
                // publishes are never retried, because HandlePacket has no case for PUBACK or
                // PUBCOMP. MQTTnet's managed client keeps a QoS 1 or 2 message queued until its
                // publish completes.
                await SendAsync(MqttCodec.EncodePublish(m, qos, qos > 0 ? NextId() : 0));
            }
        }

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var reason = MqttClientDisconnectReason.UnspecifiedError;
                Exception error = null;
                try
                {
                    await ConnectAsync(token);
                }
                catch (Exception ex)
                {
                    _tcp?.Close();
                    if (token.IsCancellationRequested) return;
                    if (ConnectingFailedAsync != null) await ConnectingFailedAsync(new ConnectingFailedEventArgs { Exception = ex });
                    await Delay(token);
                    continue;
                }

                IsConnected = true;
                if (ConnectedAsync != null) await ConnectedAsync(new MqttClientConnectedEventArgs());
                List<string> topics;
                lock (_lock) topics = _subscriptions.Keys.ToList();
                // With a KeepAlivePeriod of zero, this timer fires once, straight away, and sends
                // a single PINGREQ, whereas MQTTnet sends no pings. A missing PINGRESP is never
                // noticed here, since HandlePacket ignores PINGRESP.
                using var pinger = new Timer(_ => { try { SendAsync(MqttCodec.Encode(PacketType.PingReq << 4, new byte[0])).Wait(); } catch { } },
                    null, _options.ClientOptions.KeepAlivePeriod, _options.ClientOptions.KeepAlivePeriod);
                try
                {
                    await SendSubscribeAsync(topics);
                    await FlushAsync();
                    while (true)
                    {
                        var p = await MqttCodec.ReadAsync(_stream, token);
                        if (p == null) break;
                        await HandlePacket(p);
                    }
                }
                catch (Exception ex) { error = ex; }
                IsConnected = false;
                _tcp.Close();
                if (token.IsCancellationRequested) reason = MqttClientDisconnectReason.NormalDisconnection;
                if (DisconnectedAsync != null)
                    await DisconnectedAsync(new MqttClientDisconnectedEventArgs { Reason = reason, ReasonString = error?.Message, Exception = error });
                await Delay(token);
            }
        }

        private async Task Delay(CancellationToken token)
        {
            try { await Task.Delay(_options.AutoReconnectDelay, token); } catch (TaskCanceledException) { }
        }

        private async Task ConnectAsync(CancellationToken token)
        {
            var o = _options.ClientOptions;
            _tcp = new TcpClient();
            await _tcp.ConnectAsync(o.Server, o.Port);
            _stream = _tcp.GetStream();
            if (o.TlsOptions.UseTls)
            {
                var ssl = new SslStream(_stream, false, (s, cert, chain, errors) =>
                    o.TlsOptions.CertificateValidationHandler?.Invoke(new MqttClientCertificateValidationEventArgs { Certificate = cert, Chain = chain })
                    ?? errors == SslPolicyErrors.None);
                var certs = new System.Security.Cryptography.X509Certificates.X509CertificateCollection(o.TlsOptions.ClientCertificates.ToArray());
                await ssl.AuthenticateAsClientAsync(o.Server, certs, o.TlsOptions.SslProtocol, false);
                _stream = ssl;
            }

            // CONNECT: protocol name "MQTT", level 4 (3.1.1; MQTT 5 options are sent as 3.1.1), flags, keep alive, payload.
            var buf = new List<byte>();
            MqttCodec.WriteString(buf, "MQTT");
            // Protocol name "MQTT" at level 4 is sent whatever ProtocolVersion holds, so V310 and
            // V500 both connect as 3.1.1. MQTTnet speaks the version chosen in the options.
            buf.Add(4);
            int flags = o.CleanSession ? 0x02 : 0;
            if (!string.IsNullOrEmpty(o.WillTopic)) flags |= 0x04 | ((int)o.WillQualityOfServiceLevel << 3) | (o.WillRetain ? 0x20 : 0);
            if (o.UserName != null) flags |= 0x80;
            if (o.Password != null) flags |= 0x40;
            buf.Add((byte)flags);
            MqttCodec.WriteUInt16(buf, (int)o.KeepAlivePeriod.TotalSeconds);
            MqttCodec.WriteString(buf, o.ClientId);
            if ((flags & 0x04) != 0)
            {
                MqttCodec.WriteString(buf, o.WillTopic);
                MqttCodec.WriteBinary(buf, o.WillPayload ?? new byte[0]);
            }
            if (o.UserName != null) MqttCodec.WriteString(buf, o.UserName);
            if (o.Password != null) MqttCodec.WriteString(buf, o.Password);
            await SendAsync(MqttCodec.Encode(PacketType.Connect << 4, buf.ToArray()));

            var ack = await MqttCodec.ReadAsync(_stream, token);
            if (ack == null || ack.Type != PacketType.ConnAck || ack.Body.Length < 2)
                throw new MqttCommunicationException("Connection closed before CONNACK.");
            if (ack.Body[1] != 0)
                throw new MqttCommunicationException($"Connecting with MQTT server failed (return code {ack.Body[1]}).");
        }

        private async Task HandlePacket(MqttPacket p)
        {
            int pos = 0;
            switch (p.Type)
            {
                case PacketType.Publish:
                    var m = MqttCodec.DecodePublish(p, out int id);
                    // The PUBACK or PUBREC goes out before ApplicationMessageReceivedAsync runs,
                    // so a failing handler cannot hold back the acknowledgement. MQTTnet
                    // acknowledges after the handlers return, and these event args have no
                    // AutoAcknowledge or ProcessingFailed to change that.
                    if (m.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtLeastOnce)
                        await SendAsync(MqttCodec.EncodeId(PacketType.PubAck << 4, id));
                    else if (m.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce)
                        await SendAsync(MqttCodec.EncodeId(PacketType.PubRec << 4, id));
                    if (ApplicationMessageReceivedAsync != null)
                        await ApplicationMessageReceivedAsync(new MqttApplicationMessageReceivedEventArgs(_options.ClientOptions.ClientId, m));
                    break;
                case PacketType.PubRec:
                    await SendAsync(MqttCodec.EncodeId((PacketType.PubRel << 4) | 2, MqttCodec.ReadUInt16(p.Body, ref pos)));
                    break;
                case PacketType.PubRel:
                    await SendAsync(MqttCodec.EncodeId(PacketType.PubComp << 4, MqttCodec.ReadUInt16(p.Body, ref pos)));
                    break;
                case PacketType.SubAck:
                case PacketType.UnsubAck:
                    int ackId = MqttCodec.ReadUInt16(p.Body, ref pos);
                    List<string> topics;
                    lock (_lock)
                    {
                        if (!_pendingAcks.TryGetValue(ackId, out topics)) return;
                        _pendingAcks.Remove(ackId);
                    }
                    var e = new SubscriptionsChangedEventArgs();
                    if (p.Type == PacketType.SubAck)
                    {
                        var r = new MqttClientSubscribeResult();
                        for (int i = 0; i < topics.Count; i++)
                        {
                            int code = pos + i < p.Body.Length ? p.Body[pos + i] : 0x80;
                            r.Items.Add(new MqttClientSubscribeResultItem { TopicFilter = new MqttTopicFilter { Topic = topics[i] }, ResultCode = code });
                            // A missing return-code byte also counts as 0x80, and any 0x80 sets
                            // ReasonString to "UnspecifiedError". MQTTnet leaves the reason string
                            // null for a 3.1.1 SUBACK, which carries none.
                            if (code == 0x80) r.ReasonString = "UnspecifiedError";
                        }
                        e.SubscribeResult.Add(r);
                    }
                    else
                    {
                        var r = new MqttClientUnsubscribeResult();
                        r.Items.AddRange(topics.Select(t => new MqttClientUnsubscribeResultItem { TopicFilter = t }));
                        e.UnsubscribeResult.Add(r);
                    }
                    if (SubscriptionsChangedAsync != null) await SubscriptionsChangedAsync(e);
                    break;
            }
        }
    }
}
