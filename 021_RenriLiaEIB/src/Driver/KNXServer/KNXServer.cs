/*
 * One KNXServer owns a UDP server and, from version 2 on, a TCP listener, both on the same port.
 * Both feed raw frames into ProcessRequest, which dispatches on the service type. The tunnelling
 * sessions in mSessions are shared by the receive paths, SendTunnelingRequest and StopServer, and
 * every access locks the list. A reply travels back on the TCP stream when the request came on
 * one. Otherwise it goes as a UDP datagram to the endpoint the request named, or to its source.
 * StartServer must run before any traffic, and StopServer tells each client it is disconnected
 * before the sockets close.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.EIB.Config;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.KNXServer.Common;
using RenriLia.EIB.Driver.KNXServer.TCP;
using RenriLia.EIB.Driver.KNXServer.UDP;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.KNXServer
{
    /// <summary>
    /// A KNXnet/IP server for ETS and other KNX IP clients: search and description (the device's
    /// name, individual address, serial number and MAC), tunnelling connections over UDP (and TCP
    /// from version 2 on), their heartbeats, disconnects and tunnelling requests. A client's cEMI
    /// frames are raised as <see cref="TunnelingRequest"/>; <see cref="SendTunnelingRequest"/>
    /// sends a frame to every connected client. KNX IP Secure sessions are not written: a session
    /// request is answered "authentication failed".
    /// </summary>
    public class KNXServer
    {
        /// <summary>
        /// Besides this limit, channel ids run from 1 to 255.
        /// </summary>
        private const int MaxConnections = 8;

        private readonly int mPort;
        private readonly ushort mIndividualAddress;
        private readonly string mFriendlyName;
        private readonly NodeBase mNode;
        private readonly KNXnetIPServiceTypeVersion mVersion;
        private readonly bool mSecure;
        /// <summary>
        /// Only bit 0 of this reaches the description response.
        /// </summary>
        private readonly byte mDeviceStatus;
        private readonly IKNXForm mForm;
        private readonly byte[] mMacAddress;
        private readonly byte[] mSerialNumber;
        private readonly List<Session> mSessions = new List<Session>();
        private KNXUDPServer mUDPServer;
        private TcpListener mTcpListener;

        public KNXServer(int port, ushort individualAddress, string friendlyName, NodeBase node, KNXnetIPServiceTypeVersion version,
            byte[] deviceAuthenticationCodeHash, byte[] commissioningPasswordHash, bool secure, byte deviceStatus = 0,
            IKNXForm form = null, string macAddress = null, byte[] serialNumber = null)
        {
            mPort = port;
            mIndividualAddress = individualAddress;
            mFriendlyName = friendlyName;
            mNode = node;
            mVersion = version;
            mSecure = secure;
            mDeviceStatus = deviceStatus;
            mForm = form;
            // When no MAC is given, the first interface that is up supplies one. ParseMac turns
            // anything other than 12 hex digits into six zero bytes.
            mMacAddress = ParseMac(macAddress ?? NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up).Select(nic => nic.GetPhysicalAddress().ToString()).FirstOrDefault());
            // The KNX serial number, when none is given: the manufacturer code 0x00FA and the low four bytes of the MAC.
            mSerialNumber = serialNumber is { Length: 6 } ? serialNumber : [0x00, 0xFA, .. mMacAddress.Skip(2)];
        }

        /// <summary>A cEMI frame a client sent (tunnelling request).</summary>
        public event Action<CEMIMessage> TunnelingRequest;

        /// <summary>
        /// UDP is always served; a v1 server has no TCP listener.
        /// </summary>
        public void StartServer()
        {
            mUDPServer = new KNXUDPServer(this);
            mUDPServer.Start(IPAddress.Any, mPort);
            if (mVersion != KNXnetIPServiceTypeVersion.v1)
            {
                mTcpListener = new TcpListener(IPAddress.Any, mPort);
                mTcpListener.Start();
                _ = AcceptAsync(mTcpListener);
            }
            WriteDebug(DebugLogSourceType.Info, $"KNX IP server listening on port {mPort} ({mVersion}).");
        }

        public void StopServer()
        {
            lock (mSessions)
            {
                foreach (var session in mSessions)
                {
                    Send(session, new DisconnectRequest(new IPEndPoint(0, 0), session.CommunicationChannelId, session.TCPClient == null ? HostProtocol.UDP : HostProtocol.TCP).GetBytes());
                    session.TCPClient?.Close();
                }
                mSessions.Clear();
            }
            // UDP stops only after the loop, so the disconnect datagrams still have a socket to go
            // out on.
            mUDPServer?.Stop();
            mTcpListener?.Stop();
            mUDPServer = null;
            mTcpListener = null;
        }

        /// <summary>Sends the cEMI frame to every connected tunnelling client.</summary>
        public void SendTunnelingRequest(byte[] cemiFrame)
        {
            lock (mSessions)
            {
                foreach (var session in mSessions)
                {
                    // Each session numbers its own frames. The increment happens under the lock,
                    // so two concurrent calls never reuse a number.
                    Send(session, new TunnelingRequest(session.CommunicationChannelId, session.SequenceCounter++, cemiFrame).GetBytes());
                }
            }
        }

        /// <summary>A frame a client sent over UDP.</summary>
        public void ProcessRequest(byte[] data, IPEndPoint remote) => ProcessRequest(data, remote, null);

        /// <summary>A frame a client sent (over TCP when tcpClient is set).</summary>
        public void ProcessRequest(byte[] data, IPEndPoint remote, KNXTCPClient tcpClient)
        {
            // Frames without the 6-byte header length and version 0x10 are dropped silently.
            if (data.Length < 6 || data[0] != 6 || data[1] != 0x10)
            {
                return;
            }
            // The service id is big-endian in bytes 2 and 3.
            var service = (Services)((data[2] << 8) | data[3]);
            var protocol = tcpClient == null ? HostProtocol.UDP : HostProtocol.TCP;
            switch (service)
            {
                case Services.SEARCH_REQUEST:
                    var search = new SearchRequest(data);
                    // Even over TCP, a search answer advertises a UDP endpoint, using the address
                    // the client reaches this host on.
                    Reply(tcpClient, ReplyEndPoint(search.ControlEndpoint.IPEndpoint, remote),
                        new SearchResponse(LocalEndPoint(remote), HostProtocol.UDP, mIndividualAddress, mSerialNumber, mMacAddress, mFriendlyName, mVersion, mSecure).GetBytes());
                    break;
                case Services.DESCRIPTION_REQUEST:
                    var description = new DescriptionRequest(data);
                    var response = new DescriptionResponse(mIndividualAddress, mSerialNumber, mMacAddress, mFriendlyName, mVersion);
                    response.DeviceHardware.DeviceStatus = (DeviceStatus)(mDeviceStatus & 0x01);
                    Reply(tcpClient, ReplyEndPoint(description.ControlEndpoint.IPEndpoint, remote), response.GetBytes());
                    break;
                case Services.CONNECT_REQUEST:
                    Connect(new ConnectRequest(data), remote, tcpClient, protocol);
                    break;
                case Services.CONNECTIONSTATE_REQUEST:
                    var state = new ConnectionStateRequest(data);
                    Reply(tcpClient, ReplyEndPoint(state.ControlEndpoint.IPEndpoint, remote),
                        new ConnectionStateResponse(Services.CONNECTIONSTATE_RESPONSE, state.CommunicationChannelId, Find(state.CommunicationChannelId) == null ? ResponseStatus.ConnectionId : ResponseStatus.None).GetBytes());
                    break;
                case Services.DISCONNECT_REQUEST:
                    var disconnect = new DisconnectRequest(data);
                    // Find returns null for an unknown channel. Removing null leaves the list
                    // unchanged, and the response then carries the ConnectionId status.
                    var closed = Find(disconnect.CommunicationChannelId);
                    lock (mSessions)
                    {
                        mSessions.Remove(closed);
                    }
                    Reply(tcpClient, ReplyEndPoint(disconnect.ControlEndpoint.IPEndpoint, remote),
                        new ConnectionStateResponse(Services.DISCONNECT_RESPONSE, disconnect.CommunicationChannelId, closed == null ? ResponseStatus.ConnectionId : ResponseStatus.None).GetBytes());
                    break;
                case Services.TUNNELLING_REQUEST:
                    // Tunnel ignores frames for unknown channels.
                    Tunnel(new TunnelingRequest(data));
                    break;
                case Services.TUNNELLING_FEATURE_SET:
                case Services.TUNNELLING_FEATUREGET:
                    var feature = new TunnelFeature(data);
                    var session = Find(feature.ConnectionHeader.CommunicationChannelId);
                    // Feature frames on an unknown channel get no answer.
                    if (session != null)
                    {
                        // The features are read as set; the response repeats the value with return code 0.
                        Send(session, new TunnelFeature(Services.TUNNELLING_FEATURERESPONSE, session.CommunicationChannelId, feature.ConnectionHeader.SequenceCounter,
                            feature.TunnelingFeatureIdentifier, feature.FeatureValue).GetBytes());
                    }
                    break;
                case Services.SESSION_REQUEST:
                    // Every secure session request is refused, directly to the sender.
                    Reply(tcpClient, remote, new SessionStatus(SessionStatusCode.STATUS_AUTHENTICATION_FAILED).GetBytes());
                    break;
            }
        }

        public void WriteDebug(DebugLogSourceType type, string message)
        {
            mNode?.WriteDebug(type, message);
            mForm?.WriteDebug(type, message);
        }

        /// <summary>
        /// This is called when a TCP stream ends. It drops every session tied to that stream.
        /// </summary>
        internal void ClientClosed(KNXTCPClient client)
        {
            lock (mSessions)
            {
                mSessions.RemoveAll(s => s.TCPClient == client);
            }
        }

        private void Connect(ConnectRequest request, IPEndPoint remote, KNXTCPClient tcpClient, HostProtocol protocol)
        {
            // The connection type is checked first, then the layer, then capacity. On failure the
            // response carries channel 0.
            var control = ReplyEndPoint(request.ControlEndpoint.IPEndpoint, remote);
            var type = request.ConnectionRequestInformation.ConnectionType;
            byte channel = 0;
            var status = ErrorCodes.E_NO_ERROR;
            if (type != ConnectionTypes.TUNNEL_CONNECTION)
            {
                status = ErrorCodes.E_CONNECTION_TYPE;
            }
            else if (request.ConnectionRequestInformation.KNXLayer != TunnelingKNXLayers.TUNNEL_LINKLAYER)
            {
                status = ErrorCodes.E_TUNNELLING_LAYER;
            }
            else
            {
                lock (mSessions)
                {
                    // This takes the lowest free id. With channels 1 and 3 in use it gives 2.
                    // FirstOrDefault yields 0 when all 255 are taken, and 0 serves as the failure
                    // marker.
                    channel = (byte)Enumerable.Range(1, 255).FirstOrDefault(c => mSessions.All(s => s.CommunicationChannelId != c));
                    if (mSessions.Count >= MaxConnections || channel == 0)
                    {
                        status = ErrorCodes.E_NO_MORE_CONNECTIONS;
                    }
                    else
                    {
                        // Later frames go to the data endpoint, which falls back to the sender
                        // just as the control endpoint does.
                        mSessions.Add(new Session(channel, mIndividualAddress, control, type, request.ConnectionRequestInformation.KNXLayer,
                            ReplyEndPoint(request.DataEndpoint.IPEndpoint, remote), tcpClient));
                    }
                }
            }
            WriteDebug(DebugLogSourceType.Info, $"Connect request from {remote}: {status}" + (status == ErrorCodes.E_NO_ERROR ? $", channel {channel}." : "."));
            Reply(tcpClient, control, new ConnectResponse(type, protocol, channel, status, LocalEndPoint(remote), mIndividualAddress).GetBytes());
        }

        private void Tunnel(TunnelingRequest request)
        {
            var session = Find(request.ConnectionHeader.CommunicationChannelId);
            if (session == null)
            {
                return;
            }
            // Only UDP clients get a tunnelling ack; over TCP none is sent.
            if (session.TCPClient == null)
            {
                Send(session, new TunnelingAck(session.CommunicationChannelId, request.ConnectionHeader.SequenceCounter).GetBytes());
            }
            // Subscribers get the frame after the ack, on the thread that received it.
            TunnelingRequest?.Invoke(new CEMIMessage(request.CemiFrameBytes));
        }

        private Session Find(byte channel)
        {
            // Other threads add and remove sessions, so the lookup locks the list too.
            lock (mSessions)
            {
                return mSessions.FirstOrDefault(s => s.CommunicationChannelId == channel);
            }
        }

        private void Send(Session session, byte[] frame)
        {
            Reply(session.TCPClient, session.DataEndpoint, frame);
        }

        private void Reply(KNXTCPClient tcpClient, IPEndPoint endPoint, byte[] frame)
        {
            if (tcpClient != null)
            {
                tcpClient.Send(frame);
            }
            else
            {
                // After StopServer, mUDPServer is null and UDP replies are dropped.
                mUDPServer?.Send(frame, endPoint);
            }
        }

        /// <summary>An all-zero endpoint (NAT, TCP) means: answer where the request came from.</summary>
        private static IPEndPoint ReplyEndPoint(IPEndPoint given, IPEndPoint remote)
            => given == null || given.Address.Equals(IPAddress.Any) || given.Port == 0 ? remote : given;

        /// <summary>The server's own endpoint as the client reaches it.</summary>
        private IPEndPoint LocalEndPoint(IPEndPoint remote)
        {
            // Connecting a UDP socket sends nothing. It makes the system choose the local address
            // that routes to the client, and that address is paired with the server's port.
            using var probe = new UdpClient(remote.AddressFamily);
            probe.Connect(remote);
            return new IPEndPoint(((IPEndPoint)probe.Client.LocalEndPoint).Address, mPort);
        }

        private static byte[] ParseMac(string mac)
        {
            // ':' and '-' are stripped, so "00-11-22-33-44-55" and the bare hex from
            // GetPhysicalAddress both parse into 00 11 22 33 44 55.
            string hex = (mac ?? "").Replace(":", "").Replace("-", "");
            return hex.Length == 12 ? Enumerable.Range(0, 6).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray() : new byte[6];
        }

        /// <summary>
        /// Each accepted connection runs its own receive loop in a KNXTCPClient. Stopping the
        /// listener makes the accept throw, which ends this loop.
        /// </summary>
        private async Task AcceptAsync(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }
                new KNXTCPClient(this, client).Start();
            }
        }
    }
}
