// Stand-in for: a KNXnet/IP tunnelling gateway (KNXnet/IP v1, UDP) with a KNX bus behind it, reached by
// 021 RenriLia.EIB (its own KNX IP driver and the Falcon library's KnxBus).
// What it does: on address:port answers SEARCH and DESCRIPTION requests (tunnelling v1 only, so clients
// stay on UDP), CONNECT (link layer tunnels, channel ids from 1, individual addresses 1.1.201 on),
// CONNECTIONSTATE and DISCONNECT; acknowledges each TUNNELLING_REQUEST by its sequence number (a repeated
// one is acknowledged but taken once) and confirms an L_Data.req with an L_Data.con. The bus keeps the last
// value written (or answered) to each group address: a group read is answered with an A_GroupValue_Response
// from 1.1.10 when the address holds a value, and a telegram is passed on to the other tunnels as an
// L_Data.ind. Write(...) puts a telegram on the bus from 1.1.10, as a pressed wall switch would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KNXGateway.StandIn
{
    /// <summary>The KNXnet/IP gateway stand-in.</summary>
    public sealed class KnxGateway : IDisposable
    {
        /// <summary>The individual address of the bus device that answers reads and sends switch telegrams.</summary>
        public const ushort BusDevice = 0x110A;

        private sealed class Tunnel
        {
            public byte Channel;
            public ushort Address;
            public IPEndPoint Data;
            public byte SendSequence;
            public int ReceiveSequence = -1;
        }

        private readonly UdpClient mUdp;
        private readonly Dictionary<byte, Tunnel> mTunnels = new Dictionary<byte, Tunnel>();
        private readonly Dictionary<ushort, byte[]> mValues = new Dictionary<ushort, byte[]>();
        private readonly Dictionary<ushort, bool> mShort = new Dictionary<ushort, bool>();
        private readonly List<string> mTelegrams = new List<string>();
        private volatile bool mRunning;

        public KnxGateway(IPAddress address, int port)
        {
            mUdp = new UdpClient(new IPEndPoint(address, port));
        }

        public int Port => ((IPEndPoint)mUdp.Client.LocalEndPoint).Port;

        /// <summary>Every group telegram seen on the bus, as "write 1/2/3 0C-33", "read 1/2/4" or "response 1/2/4 01".</summary>
        public string[] Telegrams
        {
            get { lock (this) return mTelegrams.ToArray(); }
        }

        /// <summary>Connected tunnels.</summary>
        public int Connections
        {
            get { lock (this) return mTunnels.Count; }
        }

        /// <summary>
        /// The value the bus holds for the group address: the data bytes of the telegram (a short value,
        /// 6 bits or less, as one byte); null when nothing was written to it.
        /// </summary>
        public byte[] this[string groupAddress]
        {
            get { lock (this) return mValues.TryGetValue(ParseGroup(groupAddress), out var value) ? value : null; }
        }

        public void Start()
        {
            mRunning = true;
            new Thread(ReceiveLoop) { IsBackground = true, Name = "KNX gateway" }.Start();
        }

        public void Dispose()
        {
            mRunning = false;
            lock (this)
            {
                foreach (var tunnel in mTunnels.Values)
                {
                    Send(Frame(0x0209, new byte[] { tunnel.Channel, 0 }, Hpai(new IPEndPoint(IPAddress.Any, 0))), tunnel.Data);
                }
            }
            mUdp.Close();
        }

        /// <summary>
        /// A group write from the bus device (a wall switch): short data (6 bits or less, one byte) rides in
        /// the APCI byte, long data after it.
        /// </summary>
        public void Write(string groupAddress, byte[] data, bool shortData)
        {
            ushort group = ParseGroup(groupAddress);
            byte[] cemi = Cemi(0x29, BusDevice, group, 0x80, data, shortData);
            lock (this)
            {
                Record("write", group, data);
                mValues[group] = data;
                mShort[group] = shortData;
                Indicate(cemi, null);
            }
        }

        private void ReceiveLoop()
        {
            while (mRunning)
            {
                IPEndPoint remote = null;
                byte[] data;
                try
                {
                    data = mUdp.Receive(ref remote);
                }
                catch (SocketException) when (mRunning)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                if (data.Length < 6 || data[0] != 6 || data[1] != 0x10)
                {
                    continue;
                }
                lock (this)
                {
                    Handle((ushort)((data[2] << 8) | data[3]), data.Skip(6).ToArray(), remote);
                }
            }
        }

        private void Handle(ushort service, byte[] body, IPEndPoint remote)
        {
            switch (service)
            {
                case 0x0201: // SEARCH_REQUEST
                    Send(Frame(0x0202, Hpai(Local(remote)), DeviceInformation(), Families()), Reply(body, 0, remote));
                    break;
                case 0x0203: // DESCRIPTION_REQUEST
                    Send(Frame(0x0204, DeviceInformation(), Families()), Reply(body, 0, remote));
                    break;
                case 0x0205: // CONNECT_REQUEST: control HPAI, data HPAI, CRI
                    Connect(body, remote);
                    break;
                case 0x0207: // CONNECTIONSTATE_REQUEST
                    Send(Frame(0x0208, new byte[] { body[0], mTunnels.ContainsKey(body[0]) ? (byte)0 : (byte)0x21 }), Reply(body, 2, remote));
                    break;
                case 0x0209: // DISCONNECT_REQUEST
                    bool known = mTunnels.Remove(body[0]);
                    Send(Frame(0x020A, new byte[] { body[0], known ? (byte)0 : (byte)0x21 }), Reply(body, 2, remote));
                    break;
                case 0x0420: // TUNNELLING_REQUEST: connection header, cEMI
                    if (body.Length > 4 && mTunnels.TryGetValue(body[1], out var tunnel))
                    {
                        Send(Frame(0x0421, new byte[] { 4, tunnel.Channel, body[2], 0 }), tunnel.Data);
                        if (body[2] != tunnel.ReceiveSequence)
                        {
                            tunnel.ReceiveSequence = body[2];
                            Request(tunnel, body.Skip(4).ToArray());
                        }
                    }
                    break;
                case 0x0424: // TUNNELLING_FEATURE_SET: answered with the value as set
                    if (body.Length > 5 && mTunnels.TryGetValue(body[1], out var featured))
                    {
                        Send(Frame(0x0423, new byte[] { 4, featured.Channel, featured.SendSequence++, 0, body[4], 0 }, body.Skip(6).ToArray()), featured.Data);
                    }
                    break;
            }
        }

        private void Connect(byte[] body, IPEndPoint remote)
        {
            byte status = 0;
            byte channel = 0;
            if (body.Length < 20 || body[17] != 4)
            {
                status = 0x22; // E_CONNECTION_TYPE: tunnels only
            }
            else if (body[18] != 2)
            {
                status = 0x29; // E_TUNNELLING_LAYER: link layer only
            }
            else
            {
                channel = (byte)Enumerable.Range(1, 254).First(c => !mTunnels.ContainsKey((byte)c));
                mTunnels[channel] = new Tunnel { Channel = channel, Address = (ushort)(0x11C8 + channel), Data = Reply(body, 8, remote) };
            }
            byte[] body2 = status == 0
                ? new byte[] { channel, 0 }.Concat(Hpai(Local(remote))).Concat(new byte[] { 4, 4, (byte)(mTunnels[channel].Address >> 8), (byte)mTunnels[channel].Address }).ToArray()
                : new byte[] { 0, status };
            Send(Frame(0x0206, body2), Reply(body, 0, remote));
        }

        /// <summary>A client's cEMI frame: an L_Data.req goes on the bus and is confirmed.</summary>
        private void Request(Tunnel tunnel, byte[] cemi)
        {
            if (cemi.Length < 11 || cemi[0] != 0x11)
            {
                return;
            }
            int info = cemi[1];
            byte[] frame = cemi.ToArray();
            frame[0] = 0x2E;
            frame[4 + info] = (byte)(tunnel.Address >> 8);
            frame[5 + info] = (byte)tunnel.Address;
            // Control field 1, bit 0 clear: confirmed.
            frame[2 + info] &= 0xFE;
            SendCemi(tunnel, frame);

            bool group = (cemi[3 + info] & 0x80) != 0;
            ushort destination = (ushort)((cemi[6 + info] << 8) | cemi[7 + info]);
            int length = cemi[8 + info];
            byte apci = (byte)(cemi[10 + info] & 0xC0);
            if (!group)
            {
                return;
            }
            byte[] data = length <= 1 ? new[] { (byte)(cemi[10 + info] & 0x3F) } : cemi.Skip(11 + info).Take(length - 1).ToArray();
            frame = frame.ToArray();
            frame[0] = 0x29;
            Indicate(frame, tunnel);
            if (apci == 0x00)
            {
                Record("read", destination, null);
                if (mValues.TryGetValue(destination, out var value))
                {
                    Indicate(Cemi(0x29, BusDevice, destination, 0x40, value, IsShort(destination)), null);
                    Record("response", destination, value);
                }
            }
            else
            {
                Record(apci == 0x80 ? "write" : "response", destination, data);
                mValues[destination] = data;
                mShort[destination] = length <= 1;
            }
        }

        /// <summary>Whether the address's value last travelled as short data (a read can't tell).</summary>
        private bool IsShort(ushort group) => mShort.TryGetValue(group, out var isShort) && isShort;

        /// <summary>An L_Data.ind to every tunnel but the one it came from.</summary>
        private void Indicate(byte[] cemi, Tunnel from)
        {
            foreach (var tunnel in mTunnels.Values.Where(t => t != from))
            {
                SendCemi(tunnel, cemi);
            }
        }

        private void SendCemi(Tunnel tunnel, byte[] cemi)
        {
            Send(Frame(0x0420, new byte[] { 4, tunnel.Channel, tunnel.SendSequence++, 0 }, cemi), tunnel.Data);
        }

        private void Record(string kind, ushort group, byte[] data)
        {
            mTelegrams.Add($"{kind} {group >> 11}/{(group >> 8) & 7}/{group & 0xFF}" + (data == null ? "" : " " + BitConverter.ToString(data)));
        }

        private static byte[] Cemi(byte code, ushort source, ushort destination, byte apci, byte[] data, bool shortData)
        {
            var cemi = new List<byte> { code, 0, 0xBC, 0xE0, (byte)(source >> 8), (byte)source, (byte)(destination >> 8), (byte)destination };
            if (shortData)
            {
                cemi.AddRange(new byte[] { 1, 0, (byte)(apci | (data[0] & 0x3F)) });
            }
            else
            {
                cemi.Add((byte)(data.Length + 1));
                cemi.AddRange(new byte[] { 0, apci });
                cemi.AddRange(data);
            }
            return cemi.ToArray();
        }

        /// <summary>The HPAI at the offset of the body, or the sender when it is all zero (NAT).</summary>
        private static IPEndPoint Reply(byte[] body, int offset, IPEndPoint remote)
        {
            if (body.Length < offset + 8)
            {
                return remote;
            }
            var address = new IPAddress(body.Skip(offset + 2).Take(4).ToArray());
            int port = (body[offset + 6] << 8) | body[offset + 7];
            return address.Equals(IPAddress.Any) || port == 0 ? remote : new IPEndPoint(address, port);
        }

        private IPEndPoint Local(IPEndPoint remote)
        {
            var local = (IPEndPoint)mUdp.Client.LocalEndPoint;
            return new IPEndPoint(local.Address.Equals(IPAddress.Any) ? IPAddress.Loopback : local.Address, local.Port);
        }

        /// <summary>Device information DIB: KNX TP1, individual address 1.1.0, serial, multicast, MAC, name.</summary>
        private static byte[] DeviceInformation()
        {
            var dib = new List<byte> { 54, 0x01, 0x02, 0x00, 0x11, 0x00, 0, 0, 0x00, 0xFA, 0x01, 0x02, 0x03, 0x04, 224, 0, 23, 12, 0x02, 0, 0, 0x01, 0x02, 0x03 };
            byte[] name = new byte[30];
            System.Text.Encoding.ASCII.GetBytes("KNX IP Stand-in").CopyTo(name, 0);
            dib.AddRange(name);
            return dib.ToArray();
        }

        /// <summary>Supported service families: core, device management and tunnelling, version 1.</summary>
        private static byte[] Families() => new byte[] { 8, 0x02, 0x02, 1, 0x03, 1, 0x04, 1 };

        private static byte[] Hpai(IPEndPoint endPoint)
            => new byte[] { 8, 1 }.Concat(endPoint.Address.GetAddressBytes()).Concat(new[] { (byte)(endPoint.Port >> 8), (byte)endPoint.Port }).ToArray();

        private static byte[] Frame(ushort service, params byte[][] parts)
        {
            int length = 6 + parts.Sum(p => p.Length);
            return new byte[] { 6, 0x10, (byte)(service >> 8), (byte)service, (byte)(length >> 8), (byte)length }.Concat(parts.SelectMany(p => p)).ToArray();
        }

        private void Send(byte[] frame, IPEndPoint to)
        {
            try
            {
                mUdp.Send(frame, frame.Length, to);
            }
            catch (Exception) when (!mRunning)
            {
            }
        }

        public static ushort ParseGroup(string text)
        {
            string[] parts = text.Split('/');
            return parts.Length == 3 ? (ushort)((int.Parse(parts[0]) << 11) | (int.Parse(parts[1]) << 8) | int.Parse(parts[2])) : ushort.Parse(text);
        }
    }
}
