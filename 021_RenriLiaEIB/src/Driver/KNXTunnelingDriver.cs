/*
 * Runs a KNXnet/IP tunnelling connection to one KNX IP server and turns bus traffic into reads,
 * writes and responses for the device object. Startup opens UDP and sends a description request.
 * The reply decides whether the driver stays on UDP or moves to TCP. On TCP it may first run a
 * secure session handshake before the connect request. Outgoing items pass through the base class
 * queue and WriteItemAsync. OnReceiveAsync splits each datagram into frames and sends each frame
 * to a handler, which usually acknowledges the queue item returned by GetLastPacketAsync. The
 * heartbeat timer, channel id and sequence counters are shared between these handlers and are
 * reset by each connect response.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using RenriLia.EIB.Common;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.KNXServer.Secure;
using RenriLia.EIB.Driver.Tunneling;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;
using RenriLia.EIB.Driver.Tunneling.QueueItems;
using RenriLia.EIB.Driver.Tunneling.Structures;
using Timer = System.Timers.Timer;

namespace RenriLia.EIB.Driver
{
    public class KNXTunnelingDriver : DriverBase, IKNXDriver
    {
        /// <summary>
        /// Channel assigned by the server in the connect response. It is 0 until then and is
        /// stamped into every tunnelling request, connection state request and disconnect request.
        /// </summary>
        internal byte ChannelId;
        /// <summary>
        /// Reset to 0 on each connect response. It is volatile because receive handlers and the
        /// sending path run on different threads.
        /// </summary>
        internal volatile byte RecSequenceNumber;
        private ushort mIndividualAddress;
        public ushort IndividualAddress => mIndividualAddress;
        private readonly KNX mDevice;
        private readonly bool mNat;
        private readonly string mServerIPAddress;
        private readonly int mServerPort;
        private byte[] mCommissioningPasswordHash;
        private byte[] mAuthenticationCodeHash;
        /// <summary>
        /// Next outgoing tunnelling sequence number. It is read and incremented only through
        /// GetSequence under mSequenceLock.
        /// </summary>
        private byte mSendSequenceNumber;
        private HostProtocol mHostProtocol;
        /// <summary>
        /// Heartbeat timer, created by KNXConnectRequest but started only once a connect response
        /// succeeds. While it is non-null, a connect has already been requested, and
        /// ProcessDescriptionResponseAsync uses that to ignore repeated description responses.
        /// </summary>
        private Timer mConnectionStateRequestTimer;

        private readonly object mSequenceLock = new object();
        private KNXSecureSession mKNXSecureSession;
        private KNXTunnelingUDPClient mUDPClient;
        private KNXTunnelingTCPClient mTCPClient;

        public override int WriteDelay => 20;

        /// <summary>
        /// Every reply handler below matches the reply against the single item from
        /// GetLastPacketAsync, which relies on one request being in flight at a time.
        /// </summary>
        protected override bool OneSenderAtATime => true;

        public KNXTunnelingDriver(KNX device, byte[] commissioningPasswordHash, byte[] authenticationCodeHash) : base(device)
        {
            mDevice = device;
            mServerIPAddress = device.IPAddress1;
            mServerPort = device.Port1;
            mNat = device.NAT;
            ChannelId = 0;
            mCommissioningPasswordHash = commissioningPasswordHash;
            mAuthenticationCodeHash = authenticationCodeHash;
            // Only the UDP client exists at construction. The TCP client is created later, if the
            // description response leads there.
            mUDPClient = new KNXTunnelingUDPClient(this, mServerIPAddress, mServerPort);
        }

        public override Task StartAsync()
        {
            mHostProtocol = HostProtocol.UDP;
            mUDPClient.Open();
            return Task.CompletedTask;
        }

        public void UDPClientConnected()
        {
            // First step of the handshake. The reply is handled in
            // ProcessDescriptionResponseAsync.
            Enqueue(new DescriptionRequestQueueItem(mUDPClient.LocalEndpoint));
        }
        
        public void TCPClientConnected()
        {
            // A commissioning password hash selects KNX Secure. The session request must be
            // answered and authenticated before any connect request is sent. Without the hash, the
            // driver connects directly.
            if (mCommissioningPasswordHash != null)
            {
                List<byte> clientPublicKey = new List<byte>();
                // Builds a 32-byte random key from a cryptographic generator, one byte per call.
                for (int i = 0; i < 32; i++)
                {
                    // GetInt32's upper bound is exclusive, so each byte lies in 0..255.
                    clientPublicKey.Add((byte)RandomNumberGenerator.GetInt32(0, 0x100));
                }

                mKNXSecureSession = new KNXSecureSession(clientPublicKey.ToArray());
                Enqueue(new SessionRequestQueueItem(mKNXSecureSession.SessionRequest()));
            }
            else
            {
                KNXConnectRequest();
            }
        }

        public override async Task StopAsync()
        {
            try
            {
                // Written directly instead of enqueued, so it is sent before the clients close
                // below. A failed send is only logged, so the clients still close.
                var data = new DisconnectRequestQueueItem(ChannelId, new IPEndPoint(0, 0), mHostProtocol);
                await WriteItemAsync(data, CancellationToken.None);

            }
            catch (Exception e)
            {
                WriteError(e.ToString());
            }
            mUDPClient.Close();
            mTCPClient?.Close();
        }

        public void ClientDisconnected(bool isTCPClient)
        {
            // The heartbeat is torn down when a TCP client has disconnected, or when no TCP client
            // was ever created, so the disconnect is from UDP. A UDP disconnect after the switch
            // to TCP leaves the timer running.
            if ((mTCPClient == null || isTCPClient) && mConnectionStateRequestTimer != null)
            {
                // Unhooking before Dispose keeps a tick that is already queued from enqueuing a
                // heartbeat after teardown.
                mConnectionStateRequestTimer.Elapsed -= OnConnectionStateRequestTimer;
                mConnectionStateRequestTimer.Stop();
                mConnectionStateRequestTimer.Dispose();
                mConnectionStateRequestTimer = null;
            }
        }

        protected override async Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
            // The channel and sequence number are assigned at send time, not when the item is
            // enqueued. The sequence is stored on the item so ProcessTunnelingAckAsync can match
            // the ack to it.
            if (data is TunnelingRequestQueueItem queue)
            {
                TunnelingRequest datagram = new TunnelingRequest(ChannelId, GetSequence(), queue.CEMIBytes);
                queue.SequenceNumber = datagram.ConnectionHeader.SequenceCounter;
                queue.Data = datagram.GetBytes();
            }

            if (mHostProtocol == HostProtocol.UDP)
            {
                await mUDPClient.WriteItemAsync(data);

            }
            else if (mTCPClient != null)
            {
                // Once the secure session is established, every TCP frame is wrapped. Before that,
                // the session request and authenticate frames go out unwrapped.
                if (mKNXSecureSession?.SessionEstablieshed ?? false)
                {
                    await mTCPClient.WriteItemAsync(mKNXSecureSession.WrapFrame(data.Data));
                }
                else
                {
                    await mTCPClient.WriteItemAsync(data.Data);
                }
            }
        }

        public void Write(EIBDataPoint dataPoint, object value)
        {
            // Writes and responses wait up to 3000 for completion, while reads use the device's
            // ReadTimeout.
            Enqueue(new TunnelingRequestQueueItem($"Write to {dataPoint.Address} with data {value}", this, KNXMessageType.Write, AddressHelper.StringToGroup(dataPoint.Address), dataPoint.GetSendData(value), dataPoint.ShortData, 3000));

        }

        public void Read(EIBDataPoint eibDataPoint, string address)
        {
            Enqueue(new TunnelingRequestQueueItem("Read request for " + address, this, KNXMessageType.Read, AddressHelper.StringToGroup(address), null, false, mDevice.ReadTimeout));
        }

        /// <summary>
        /// Polling is identical to a read, so the value arrives through the normal response path.
        /// </summary>
        public void Poll(EIBDataPoint eibDataPoint, string address)
        {
            Read(eibDataPoint, address);
        }

        public void Response(EIBDataPoint dataPoint, object value)
        {
            Enqueue(new TunnelingRequestQueueItem($"Responding to {dataPoint.Address}, with data: {value}", this, KNXMessageType.Response, AddressHelper.StringToGroup(dataPoint.Address), dataPoint.GetSendData(value), dataPoint.ShortData, 3000));
        }

        public void EnqueueCemi(byte[] cemiBytes)
        {
            // In a cEMI L_Data frame without additional info, bytes 4 and 5 hold the source
            // address. Zeroing them lets the tunnelling server fill in its own address. The
            // caller's array is changed in place and must be at least 6 bytes long.
            cemiBytes[4] = 0;
            cemiBytes[5] = 0;
            Enqueue(new TunnelingRequestQueueItem("CEMI passthrough", this, cemiBytes));
        }

        public async Task OnReceiveAsync(byte[] data)
        {
            // Split incoming datagram
            var frames = new List<byte[]>();
            // Several KNXnet/IP frames can share one datagram. Each header's TotalLength gives the
            // offset of the next frame. For example, a 26-byte datagram holding frames of 10 and
            // 16 bytes is cut at offsets 0 and 10.
            for (int frame = 0; frame < data.Length;)
            {
                var header = new FrameHeader(data.Skip(frame).ToArray());
                var buffer = data.Skip(frame).Take(header.TotalLength).ToArray();
                frames.Add(buffer);
                frame += header.TotalLength;
                // A zero or negative length would leave the offset unchanged and loop forever, so
                // splitting stops there.
                if (header.TotalLength <= 0)
                {
                    break;
                }
            }

            foreach (var frameBytes in frames)
            {
                var reciveFrameBytes = frameBytes;
                var frameHeader = new FrameHeader(reciveFrameBytes);
                // A secure wrapper is unwrapped and its header parsed again, so the switch sees
                // the inner service. Without a session, the wrapper frame is only logged.
                if (frameHeader.ServiceTypeIdentifier == Services.SECURE_WRAPPER && mKNXSecureSession != null)
                {
                    reciveFrameBytes = mKNXSecureSession.UnwrapFrame(reciveFrameBytes);
                    frameHeader = new FrameHeader(reciveFrameBytes);
                }

                mDevice.WriteDebug(DebugLogSourceType.Receive, frameHeader.ServiceTypeIdentifier.ToString(), reciveFrameBytes);
                switch (frameHeader.ServiceTypeIdentifier)
                {
                    case Services.SESSION_RESPONSE:
                        await ProcessSessionResponseAsync(reciveFrameBytes);
                        break;
                    case Services.SESSION_STATUS:
                        await ProcessSessionStatusAsync(reciveFrameBytes);
                        break;
                    case Services.DESCRIPTION_RESPONSE:
                        await ProcessDescriptionResponseAsync(reciveFrameBytes);
                        break;
                    case Services.CONNECT_RESPONSE:
                        await ProcessConnectResponseAsync(reciveFrameBytes);
                        break;
                    case Services.CONNECTIONSTATE_RESPONSE:
                        await ProcessConnectionStateResponseAsync(reciveFrameBytes);
                        break;
                    case Services.DISCONNECT_REQUEST:
                        // A disconnect sent by the server restarts the whole connection after
                        // 3000.
                        Reconnect("DISCONNECT_REQUEST", 3000);
                        break;
                    case Services.TUNNELLING_REQUEST:
                        await ProcessTunnelingRequestAsync(reciveFrameBytes);
                        break;
                    case Services.TUNNELLING_ACK:
                        await ProcessTunnelingAckAsync(reciveFrameBytes);
                        break;
                    case Services.TUNNELLING_FEATURERESPONSE:
                        await ProcessTunnelingFeatureResponseAsync();
                        break;
                }
            }
        }

        private void KNXConnectRequest()
        {
            // Heartbeat period is 55000 ms. AutoReset is off, so each tick restarts the timer
            // itself. That way the timer stops cleanly once ClientDisconnected has nulled the
            // field.
            mConnectionStateRequestTimer = new Timer(55000) { AutoReset = false };
            mConnectionStateRequestTimer.Elapsed += OnConnectionStateRequestTimer;

            var endPoint = new IPEndPoint(0, 0);

            // On UDP without NAT the server is given the real local endpoint to reply to. TCP, or
            // UDP through NAT, sends the zero endpoint so the server answers on the connection the
            // request came from.
            if (mHostProtocol == HostProtocol.UDP && !mNat)
            {
                endPoint = mUDPClient.LocalEndpoint;
            }

            Enqueue(new ConnectRequestQueueItem(endPoint, mHostProtocol));
        }

        private async Task ProcessDescriptionResponseAsync(byte[] data)
        {
            if (mConnectionStateRequestTimer != null)
            {
                return;
            }
            var dr = new DescriptionResponse(data);

            if (dr == null || dr.SupportedServiceFamilies == null)
            {
                mDevice.WriteDebug(DebugLogSourceType.Warning, "Could not read Description Response from KNX IP device.", data);
                return;
            }

            var lastpacket = await GetLastPacketAsync() as DescriptionRequestQueueItem;
            if (lastpacket != null)
            {
                await lastpacket.OnAckAsync();
            }

            // When the listed service families include the tunnelling family, UDP is closed and a
            // TCP connection is opened. TCPClientConnected then continues the handshake. Otherwise
            // the connect request goes out over the existing UDP socket.
            if (dr.SupportedServiceFamilies.ServiceFamilies.Contains((KNXnetIPServiceTypes)(ushort)ServiceFamillies.TunnellingCore))
            {
                mUDPClient.Close();
                mHostProtocol = HostProtocol.TCP;
                mTCPClient = new KNXTunnelingTCPClient(this, mServerIPAddress, mServerPort);
                mTCPClient.Open();
            }
            else
            {
                mHostProtocol = HostProtocol.UDP;
                KNXConnectRequest();
            }
        }

        private void OnConnectionStateRequestTimer(object sender, ElapsedEventArgs e)
        {
            Enqueue(new ConnectionStateRequestQueueItem(ChannelId, new IPEndPoint(0, 0), mHostProtocol));

            // Restarted only while the field is set. A tick that races with ClientDisconnected
            // then does not restart a disposed timer.
            if (mConnectionStateRequestTimer != null)
            {
                mConnectionStateRequestTimer.Start();
            }
        }

        private async Task ProcessConnectResponseAsync(byte[] data)
        {
            var datagram = new ConnectResponse(data);
            // The pending connect request is completed before the status is checked, so a failed
            // connect does not stay in the queue while the 120000 reconnect is pending.
            var queueitem = await GetLastPacketAsync() as ConnectRequestQueueItem;
            if (queueitem != null)
            {
                await queueitem.OnAckAsync();
            }

            if (datagram.Status != ErrorCodes.E_NO_ERROR)
            {
                Reconnect("Connect response contains error " + datagram.Status, 120000);
                return;
            }
            // A successful connect starts a new channel. The address, channel and both sequence
            // counters are reset together, so old sequence numbers are never compared against the
            // new channel.
            mIndividualAddress = (ushort)datagram?.ConnectionResponseDataBlock?.KNXIndividualAddress;
            ChannelId = datagram.CommunicationChannelId;
            RecSequenceNumber = 0;
            mSendSequenceNumber = 0;

            if (mConnectionStateRequestTimer != null)
            {
                mConnectionStateRequestTimer.Start();
            }

            mDevice.ConnectionEstablished();

            var InfoServiceEnable = new RawQueueItem("InfoServiceEnable",
                new TunnelFeature(Services.TUNNELLING_FEATURE_SET, ChannelId, 0, TunnelingFeatureIdentifiers.InfoServiceEnable,
                    new byte[] { 1 }).GetBytes());
            // On TCP the feature request waits its turn in the queue. On UDP it is written at
            // once, bypassing the queue.
            if (mHostProtocol == HostProtocol.TCP)
            {
                Enqueue(InfoServiceEnable);
            }
            else
            {
                await WriteItemAsync(InfoServiceEnable, CancellationToken.None);
            }
        }

        private async Task ProcessConnectionStateResponseAsync(byte[] data)
        {
            var packet = new ConnectionStateResponse(data);
            // Any non-None status forces a reconnect after 3000. The pending heartbeat item is
            // still acknowledged below, so it does not also time out.
            if (packet.Status != ResponseStatus.None)
            {
                mDevice.WriteDebug(DebugLogSourceType.Warning, "Heartbeat Error", "Error Code: " + packet.Status);
                Reconnect("Heartbeat Error", 3000);
            }

            var lastpacket = await GetLastPacketAsync() as ConnectionStateRequestQueueItem;
            if (lastpacket != null)
            {
                await lastpacket.OnAckAsync();
            }
        }

        private async Task ProcessTunnelingAckAsync(byte[] data)
        {
            var ack = new TunnelingAck(data);
            // Acks for other channels, such as one left over from a previous connection, are
            // ignored.
            if (ack.ConnectionHeader.CommunicationChannelId != ChannelId)
            {
                return;
            }

            var lastpacket = await GetLastPacketAsync() as TunnelingRequestQueueItem;
            if (lastpacket != null)
            {
                // An ack with an error status, or for another sequence number, leaves the pending
                // item incomplete (its ack timeout sends it again) and only raises a device exception.
                if (ack.ConnectionHeader.Status != ErrorCodes.E_NO_ERROR)
                {
                    mDevice.DeviceException("TunnelingAckError", null);
                }
                else if (ack.ConnectionHeader.SequenceCounter == lastpacket.SequenceNumber)
                {
                    await lastpacket.OnAckAsync();
                }
                else
                {
                    mDevice.DeviceException("WrongAckSequence", null);
                }
            }
        }

        private async Task ProcessTunnelingRequestAsync(byte[] data)
        {
            var datagram = new TunnelingRequest(data);
            // TCP tunnelling has no tunnelling acks, so the local confirmation (L_Data.con)
            // completes the pending request instead. This check runs before the channel check.
            if (datagram.CemiFrameBytes[0] == (byte)CemiMessageCodes.L_Data_con && mHostProtocol == HostProtocol.TCP)
            {
                mDevice.WriteDebug(DebugLogSourceType.Receive, "Received L_Data.con");
                var lastpacket = await GetLastPacketAsync() as TunnelingRequestQueueItem;
                if (lastpacket != null)
                {
                    await lastpacket.OnAckAsync();
                }
            }

            if (datagram.ConnectionHeader.CommunicationChannelId != ChannelId)
            {
                return;
            }

            mDevice.OnCEMI(datagram.CemiFrameBytes);

            // Over UDP each accepted request is acknowledged at once with its own sequence
            // counter, outside the send queue.
            if (mHostProtocol == HostProtocol.UDP)
            {
                await mUDPClient.WriteItemAsync(new TunnelingAckQueueItem(datagram.ConnectionHeader.SequenceCounter, ChannelId));
            }

            var cemi = new CEMIMessage(datagram.CemiFrameBytes);

            // A negative confirmation is reported, but the frame is still passed on to
            // CemiReceivedAsync.
            if (cemi.IsFailedConfirmation)
            {
                var error = $"Nothing acknowledged the telegram to address {cemi.DestinationAddressText} (negative L_Data.con).";
                mDevice.DeviceException(error, null);
                mDevice.WriteDebug(DebugLogSourceType.Warning, error, datagram.CemiFrameBytes);
            }

            await CemiReceivedAsync(datagram.CemiFrameBytes);
        }

        private async Task ProcessSessionResponseAsync(byte[] data)
        {
            // Acknowledged first, so the session request leaves the queue even when authentication
            // is not attempted.
            var lastpacket = await GetLastPacketAsync() as SessionRequestQueueItem;
            if (lastpacket != null)
            {
                await lastpacket.OnAckAsync();
            }

            if (mCommissioningPasswordHash == null)
            {
                mDevice.WriteDebug(DebugLogSourceType.Warning, "Tunneling driver is not set to use KNX secure connection.");
                return;
            }
            var outParam = mKNXSecureSession?.SessionAuthenticateRequest(data, mCommissioningPasswordHash, mAuthenticationCodeHash);
            // An empty or missing result means the server's response could not be authenticated.
            // The driver then retries after 60000 instead of sending an authenticate request.
            if (outParam == null || outParam.Length == 0)
            {
                Reconnect("KNX secure server authentication failed.", 60000);
                return;
            }

            Enqueue(new SessionAuthenticateRequestQueue(outParam));
        }

        private async Task ProcessSessionStatusAsync(byte[] data)
        {
            var sessionStatusFrame = new SessionStatus(data);
            mDevice.WriteDebug(DebugLogSourceType.Receive, "Received sessions status: " + sessionStatusFrame.Status);
            var lastpacket = await GetLastPacketAsync() as SessionAuthenticateRequestQueue;
            if (lastpacket != null)
            {
                await lastpacket.OnAckAsync();
                // Only success continues to the connect request, and only failure triggers the
                // 60000 reconnect. Other status codes acknowledge the item and do nothing more.
                if (sessionStatusFrame.Status == SessionStatusCode.STATUS_AUTHENTICATION_SUCCESS)
                {
                    KNXConnectRequest();
                }
                else if (sessionStatusFrame.Status == SessionStatusCode.STATUS_AUTHENTICATION_FAILED)
                {
                    Reconnect(sessionStatusFrame.Status.ToString(), 60000);
                }
            }
        }

        private async Task ProcessTunnelingFeatureResponseAsync()
        {
            // The feature response to InfoServiceEnable resumes the queue through the base class.
            await ResumeAsync();
        }

        private async Task CemiReceivedAsync(byte[] cemiBytes)
        {
            // L_Data.Ind   -> Read = 0x00, Answer = 0x40, Write = 0x80        ~ EIB/KNX Packet received
            // L_Data.Req   -> Read = 0x00, Answer = 0x40, Write = 0x80
            // L_Data.con   -> Read = 0x00, Answer = 0x40, Write = 0x80
            // L_Poll_Data.req -- not supported
            // L_Poll_Data.con -- not supported
            var cemi = new CEMIMessage(cemiBytes);
            // Only group-addressed telegrams are passed on. Frames to individual addresses are
            // dropped after OnCEMI has already seen them.
            if (!cemi.IsGroupAddressed)
            {
                return;
            }
            // APCI selects the message type. For example, 0x00 is a read, 0x41 falls in 0x40..0x7F
            // and is a response, and 0x80 or above is a write. Values 0x01..0x3F match no branch
            // and are ignored.
            if (cemi.APCI == 0x00)
            {
                ReadReceived(cemi.DestinationAddress, cemi.Data);
            }
            else if (cemi.APCI >= 0x40 && cemi.APCI < 0x80)
            {
                await ResponseReceivedAsync(cemi.DestinationAddress, cemi.Data);
            }
            else if (0x80 <= cemi.APCI)
            {
                WriteReceived(cemi.DestinationAddress, cemi.Data);
            }
        }


        private void WriteReceived(ushort address, byte[] data)
        {
            var ret = new KNXReturnData
            {
                Address = address.ToString(),
                Data = data,
                MessageType = KNXMessageType.Write
            };

            mDevice.OnDataReceived(ret);
        }

        private async Task ResponseReceivedAsync(ushort address, byte[] state)
        {
            var ret = new KNXReturnData
            {
                Address = address.ToString(),
                MessageType = KNXMessageType.Response,
                Data = state
            };

            mDevice.OnDataReceived(ret);

            // A response to the group address of the pending tunnelling request resumes that
            // request. This is how a queued read completes. Responses for other addresses are
            // delivered but leave the queue untouched.
            var lastpacket = await GetLastPacketAsync() as TunnelingRequestQueueItem;
            if (lastpacket != null)
            {
                if (lastpacket.Address == address)
                {
                    await lastpacket.ResumeAsync();
                }
            }
        }

        private void ReadReceived(ushort address, byte[] state)
        {
            var ret = new KNXReturnData
            {
                Address = address.ToString(),
                MessageType = KNXMessageType.Read,
                Data = state
            };

            mDevice.OnDataReceived(ret);
        }

        private byte GetSequence()
        {
            // The lock makes the read and the increment one step, so two sends never get the same
            // number.
            lock (mSequenceLock)
            {
                var result = mSendSequenceNumber;
                // The byte wraps around. If the counter is 255, this call returns 255 and the next
                // call returns 0.
                mSendSequenceNumber++;
                return result;
            }
        }
    }
}
