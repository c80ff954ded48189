// Replacement for MQTTnet (v4 API): a small MQTT 3.1.1 broker over TCP with connection validation,
// subscriptions with + and # wildcards, QoS 0/1 (QoS 2 is acknowledged and delivered at QoS 1),
// retained messages and last will, raising the server events the part subscribes to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Internal;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace MQTTnet
{
    public class MqttFactory
    {
        public MqttServer CreateMqttServer(MqttServerOptions options) => new MqttServer(options);
        public Extensions.ManagedClient.IManagedMqttClient CreateManagedMqttClient() => new Extensions.ManagedClient.ManagedMqttClient();
    }
}

namespace MQTTnet.Server
{
    public class MqttServerTlsTcpEndpointOptions
    {
        /// <summary>
        /// ReuseAddress is never read, and this stub opens no TLS endpoint, unlike MQTTnet, which
        /// can also listen with TLS.
        /// </summary>
        public bool ReuseAddress { get; set; }
    }

    public class MqttServerOptions
    {
        /// <summary>
        /// EnablePersistentSessions is never read in this stub. A client's subscriptions always end
        /// with its connection, and the clean session flag of CONNECT is ignored. MQTTnet differs:
        /// when this option is on, it keeps the session of a client that connects without clean
        /// session.
        /// </summary>
        public bool EnablePersistentSessions { get; set; }
        public bool DefaultEndpointEnabled { get; set; }
        public int DefaultEndpointPort { get; set; } = 1883;
        public IPAddress BoundIPAddress { get; set; } = IPAddress.Any;
        public IPAddress BoundIPV6Address { get; set; } = IPAddress.IPv6Any;
        public MqttServerTlsTcpEndpointOptions TlsEndpointOptions { get; } = new MqttServerTlsTcpEndpointOptions();
    }

    public class MqttServerOptionsBuilder
    {
        private readonly MqttServerOptions _o = new MqttServerOptions();

        public MqttServerOptionsBuilder WithPersistentSessions() { _o.EnablePersistentSessions = true; return this; }
        public MqttServerOptionsBuilder WithDefaultEndpoint() { _o.DefaultEndpointEnabled = true; return this; }
        public MqttServerOptionsBuilder WithDefaultEndpointPort(int port) { _o.DefaultEndpointPort = port; return this; }
        public MqttServerOptionsBuilder WithDefaultEndpointBoundIPAddress(IPAddress a) { _o.BoundIPAddress = a; return this; }
        public MqttServerOptionsBuilder WithDefaultEndpointBoundIPV6Address(IPAddress a) { _o.BoundIPV6Address = a; return this; }
        public MqttServerOptions Build() => _o;
    }

    public class ValidatingConnectionEventArgs : EventArgs
    {
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public MqttConnectReasonCode ReasonCode { get; set; } = MqttConnectReasonCode.Success;
    }

    public class ClientConnectedEventArgs : EventArgs
    {
        public string ClientId { get; set; }
    }

    public class ClientDisconnectedEventArgs : EventArgs
    {
        public string ClientId { get; set; }
    }

    /// <summary>
    /// This stub has no ProcessPublish flag, so a handler of InterceptingPublishAsync can read a
    /// message but not stop it. In MQTTnet, setting ProcessPublish to false drops the message.
    /// </summary>
    public class InterceptingPublishEventArgs : EventArgs
    {
        public string ClientId { get; set; }
        public MqttApplicationMessage ApplicationMessage { get; set; }
    }

    public class LoadingRetainedMessagesEventArgs : EventArgs
    {
        public List<MqttApplicationMessage> LoadedRetainedMessages { get; set; } = new List<MqttApplicationMessage>();
    }

    public class RetainedMessageChangedEventArgs : EventArgs
    {
        public string ClientId { get; set; }
        public MqttApplicationMessage ChangedRetainedMessage { get; set; }
        public List<MqttApplicationMessage> StoredRetainedMessages { get; set; }
    }

    public class MqttServer
    {
        private readonly MqttServerOptions _options;
        private readonly object _lock = new object();
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, MqttApplicationMessage> _retained = new Dictionary<string, MqttApplicationMessage>();
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private CancellationTokenSource _cts;

        public MqttServer(MqttServerOptions options) { _options = options; }

        public event Func<EventArgs, Task> StartedAsync;
        public event Func<EventArgs, Task> StoppedAsync;
        public event Func<ClientConnectedEventArgs, Task> ClientConnectedAsync;
        public event Func<ClientDisconnectedEventArgs, Task> ClientDisconnectedAsync;
        public event Func<InterceptingPublishEventArgs, Task> InterceptingPublishAsync;
        public event Func<ValidatingConnectionEventArgs, Task> ValidatingConnectionAsync;
        public event Func<LoadingRetainedMessagesEventArgs, Task> LoadingRetainedMessageAsync;
        public event Func<RetainedMessageChangedEventArgs, Task> RetainedMessageChangedAsync;
        public event Func<EventArgs, Task> RetainedMessagesClearedAsync;

        public bool IsStarted => _cts != null;

        public async Task StartAsync()
        {
            if (_cts != null) throw new InvalidOperationException("The MQTT server is already started.");
            if (LoadingRetainedMessageAsync != null)
            {
                var e = new LoadingRetainedMessagesEventArgs();
                await LoadingRetainedMessageAsync(e);
                lock (_lock)
                    foreach (var m in e.LoadedRetainedMessages ?? new List<MqttApplicationMessage>())
                        _retained[m.Topic] = m;
            }

            foreach (var address in new[] { _options.BoundIPAddress, _options.BoundIPV6Address })
            {
                if (address == null || address.Equals(IPAddress.None) || address.Equals(IPAddress.IPv6None)) continue;
                if (address.AddressFamily == AddressFamily.InterNetworkV6 && !Socket.OSSupportsIPv6) continue;
                var listener = new TcpListener(address, _options.DefaultEndpointPort);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                if (address.AddressFamily == AddressFamily.InterNetworkV6)
                    listener.Server.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, true);
                try { listener.Start(); }
                catch (SocketException) when (address.AddressFamily == AddressFamily.InterNetworkV6) { continue; }
                _listeners.Add(listener);
            }

            _cts = new CancellationTokenSource();
            foreach (var l in _listeners) _ = AcceptLoop(l, _cts.Token);
            if (StartedAsync != null) await StartedAsync(EventArgs.Empty);
        }

        public async Task StopAsync()
        {
            if (_cts == null) return;
            _cts.Cancel();
            _cts = null;
            foreach (var l in _listeners) l.Stop();
            _listeners.Clear();
            List<Session> sessions;
            lock (_lock) sessions = _sessions.Values.ToList();
            foreach (var s in sessions) s.Close();
            if (StoppedAsync != null) await StoppedAsync(EventArgs.Empty);
        }

        private async Task AcceptLoop(TcpListener listener, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient tcp;
                try { tcp = await listener.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch { return; }
                _ = Task.Run(() => HandleClient(tcp, token));
            }
        }

        private sealed class Session
        {
            public string ClientId;
            public TcpClient Tcp;
            public Stream Stream;
            public readonly SemaphoreSlim WriteLock = new SemaphoreSlim(1, 1);
            public readonly Dictionary<string, int> Filters = new Dictionary<string, int>();
            public MqttApplicationMessage Will;
            public int NextId;

            public async Task SendAsync(byte[] data)
            {
                await WriteLock.WaitAsync().ConfigureAwait(false);
                try { await Stream.WriteAsync(data, 0, data.Length).ConfigureAwait(false); }
                catch { Close(); }
                finally { WriteLock.Release(); }
            }

            public void Close() { try { Tcp.Close(); } catch { } }
        }

        private static byte ConnAckCode(MqttConnectReasonCode code)
        {
            switch (code)
            {
                case MqttConnectReasonCode.Success: return 0;
                case MqttConnectReasonCode.UnsupportedProtocolVersion: return 1;
                case MqttConnectReasonCode.ClientIdentifierNotValid: return 2;
                case MqttConnectReasonCode.ServerUnavailable: return 3;
                case MqttConnectReasonCode.BadUserNameOrPassword: return 4;
                default: return 5;
            }
        }

        private async Task HandleClient(TcpClient tcp, CancellationToken token)
        {
            var session = new Session { Tcp = tcp, Stream = tcp.GetStream() };
            bool registered = false, clean = false;
            try
            {
                var connect = await MqttCodec.ReadAsync(session.Stream, token);
                if (connect == null || connect.Type != PacketType.Connect) { session.Close(); return; }
                var b = connect.Body;
                int pos = 0;
                MqttCodec.ReadString(b, ref pos); // protocol name
                int level = b[pos++];
                int flags = b[pos++];
                MqttCodec.ReadUInt16(b, ref pos); // keep alive
                var args = new ValidatingConnectionEventArgs { ClientId = MqttCodec.ReadString(b, ref pos) };
                if ((flags & 0x04) != 0)
                {
                    var willTopic = MqttCodec.ReadString(b, ref pos);
                    session.Will = new MqttApplicationMessage
                    {
                        Topic = willTopic,
                        Payload = MqttCodec.ReadBinary(b, ref pos),
                        QualityOfServiceLevel = (MqttQualityOfServiceLevel)((flags >> 3) & 3),
                        Retain = (flags & 0x20) != 0
                    };
                }
                if ((flags & 0x80) != 0) args.UserName = MqttCodec.ReadString(b, ref pos);
                if ((flags & 0x40) != 0) args.Password = MqttCodec.ReadString(b, ref pos);
                if (level != 4 && level != 3) args.ReasonCode = MqttConnectReasonCode.UnsupportedProtocolVersion;
                else if (ValidatingConnectionAsync != null) await ValidatingConnectionAsync(args);
                if (string.IsNullOrEmpty(args.ClientId)) args.ClientId = Guid.NewGuid().ToString("N");
                session.ClientId = args.ClientId;

                byte code = ConnAckCode(args.ReasonCode);
                await session.SendAsync(MqttCodec.Encode(PacketType.ConnAck << 4, new byte[] { 0, code }));
                if (code != 0) { session.Close(); return; }

                Session old;
                lock (_lock)
                {
                    _sessions.TryGetValue(session.ClientId, out old);
                    _sessions[session.ClientId] = session;
                }
                old?.Close(); // session taken over
                registered = true;
                if (ClientConnectedAsync != null) await ClientConnectedAsync(new ClientConnectedEventArgs { ClientId = session.ClientId });

                while (true)
                {
                    var p = await MqttCodec.ReadAsync(session.Stream, token);
                    if (p == null) break;
                    if (p.Type == PacketType.Disconnect) { clean = true; break; }
                    await HandlePacket(session, p);
                }
            }
            catch { }
            finally
            {
                session.Close();
                if (registered)
                {
                    bool current;
                    lock (_lock)
                    {
                        current = _sessions.TryGetValue(session.ClientId, out var s) && s == session;
                        if (current) _sessions.Remove(session.ClientId);
                    }
                    if (!clean && session.Will != null) await PublishAsync(session.ClientId, session.Will);
                    if (ClientDisconnectedAsync != null) await ClientDisconnectedAsync(new ClientDisconnectedEventArgs { ClientId = session.ClientId });
                }
            }
        }

        private async Task HandlePacket(Session session, MqttPacket p)
        {
            switch (p.Type)
            {
                case PacketType.Publish:
                    var m = MqttCodec.DecodePublish(p, out int id);
                    if (m.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtLeastOnce)
                        await session.SendAsync(MqttCodec.EncodeId(PacketType.PubAck << 4, id));
                    else if (m.QualityOfServiceLevel == MqttQualityOfServiceLevel.ExactlyOnce)
                        await session.SendAsync(MqttCodec.EncodeId(PacketType.PubRec << 4, id));
                    await PublishAsync(session.ClientId, m);
                    break;
                case PacketType.PubRel:
                    int relPos = 0;
                    await session.SendAsync(MqttCodec.EncodeId(PacketType.PubComp << 4, MqttCodec.ReadUInt16(p.Body, ref relPos)));
                    break;
                case PacketType.Subscribe:
                    await Subscribe(session, p.Body);
                    break;
                case PacketType.Unsubscribe:
                    int pos = 0;
                    int uid = MqttCodec.ReadUInt16(p.Body, ref pos);
                    while (pos < p.Body.Length)
                    {
                        var filter = MqttCodec.ReadString(p.Body, ref pos);
                        lock (_lock) session.Filters.Remove(filter);
                    }
                    await session.SendAsync(MqttCodec.EncodeId(PacketType.UnsubAck << 4, uid));
                    break;
                case PacketType.PingReq:
                    await session.SendAsync(MqttCodec.Encode(PacketType.PingResp << 4, new byte[0]));
                    break;
            }
        }

        private async Task Subscribe(Session session, byte[] body)
        {
            int pos = 0;
            int id = MqttCodec.ReadUInt16(body, ref pos);
            var ack = new List<byte>();
            MqttCodec.WriteUInt16(ack, id);
            var retained = new List<(MqttApplicationMessage, int)>();
            while (pos < body.Length)
            {
                var filter = MqttCodec.ReadString(body, ref pos);
                int qos = Math.Min(body[pos++] & 3, 1);
                int hash = filter.IndexOf('#');
                bool valid = filter.Length > 0 && (hash < 0 || hash == filter.Length - 1 && (hash == 0 || filter[hash - 1] == '/'));
                if (!valid) { ack.Add(0x80); continue; }
                ack.Add((byte)qos);
                lock (_lock)
                {
                    session.Filters[filter] = qos;
                    retained.AddRange(_retained.Values.Where(r => MqttCodec.TopicMatches(filter, r.Topic)).Select(r => (r, qos)));
                }
            }
            await session.SendAsync(MqttCodec.Encode((PacketType.Subscribe + 1) << 4, ack.ToArray()));
            foreach (var (r, qos) in retained) await Deliver(session, r, qos, true);
        }

        private Task Deliver(Session session, MqttApplicationMessage m, int subQos, bool retain)
        {
            int qos = Math.Min(Math.Min((int)m.QualityOfServiceLevel, subQos), 1);
            int id = qos > 0 ? Interlocked.Increment(ref session.NextId) % 65535 + 1 : 0;
            var copy = new MqttApplicationMessage { Topic = m.Topic, Payload = m.Payload, Retain = retain };
            return session.SendAsync(MqttCodec.EncodePublish(copy, qos, id));
        }

        /// <summary>Routes a message from a client (or its will) to the subscribers and the retained store.</summary>
        private async Task PublishAsync(string clientId, MqttApplicationMessage m)
        {
            if (InterceptingPublishAsync != null)
                await InterceptingPublishAsync(new InterceptingPublishEventArgs { ClientId = clientId, ApplicationMessage = m });

            if (m.Retain)
            {
                List<MqttApplicationMessage> stored;
                lock (_lock)
                {
                    if (m.Payload == null || m.Payload.Length == 0) _retained.Remove(m.Topic);
                    else _retained[m.Topic] = m;
                    stored = _retained.Values.ToList();
                }
                // When a deletion empties the retained store, this stub raises only
                // RetainedMessagesClearedAsync. MQTTnet raises RetainedMessageChangedAsync for
                // every change, deletions included, and raises RetainedMessagesClearedAsync only
                // when all retained messages are cleared on request.
                if (stored.Count == 0 && RetainedMessagesClearedAsync != null) await RetainedMessagesClearedAsync(EventArgs.Empty);
                else if (RetainedMessageChangedAsync != null)
                    await RetainedMessageChangedAsync(new RetainedMessageChangedEventArgs { ClientId = clientId, ChangedRetainedMessage = m, StoredRetainedMessages = stored });
            }

            var targets = new List<(Session, int)>();
            lock (_lock)
                foreach (var s in _sessions.Values)
                {
                    var match = s.Filters.Where(f => MqttCodec.TopicMatches(f.Key, m.Topic)).Select(f => f.Value).DefaultIfEmpty(-1).Max();
                    if (match >= 0) targets.Add((s, match));
                }
            foreach (var (s, qos) in targets) await Deliver(s, m, qos, false);
        }
    }
}
