// Stand-in for: the Smart-Bus G4 UDP frame format spoken by 030 RenriLia.SBus (see its SBusMessage).
using System;

namespace SBus.StandIn
{
    /// <summary>
    /// One Smart-Bus G4 datagram: 4 bytes of the sender's IPv4 address, the ASCII tag "SMARTCLOUD",
    /// then the bus packet 0xAA 0xAA, LEN, source subnet, source device, device type (2),
    /// operation code (2), target subnet, target device, payload, CRC high, CRC low. LEN is 11 plus
    /// the payload length; the CRC (CRC-16, polynomial 0x1021, start 0) covers LEN up to the payload.
    /// </summary>
    public sealed class SBusFrame
    {
        private static readonly byte[] Tag = { 0x53, 0x4D, 0x41, 0x52, 0x54, 0x43, 0x4C, 0x4F, 0x55, 0x44 };

        public int SourceSubnet { get; set; }
        public int SourceDevice { get; set; }
        public int DeviceType { get; set; }
        public int OperationCode { get; set; }
        public int TargetSubnet { get; set; }
        public int TargetDevice { get; set; }
        public byte[] Payload { get; set; } = new byte[0];

        /// <summary>The datagram, sent from <paramref name="senderIP"/>.</summary>
        public byte[] ToDatagram(byte[] senderIP)
        {
            var len = 11 + Payload.Length;
            var packet = new byte[len + 2];
            packet[0] = 0xAA;
            packet[1] = 0xAA;
            packet[2] = (byte)len;
            packet[3] = (byte)SourceSubnet;
            packet[4] = (byte)SourceDevice;
            packet[5] = (byte)(DeviceType >> 8);
            packet[6] = (byte)DeviceType;
            packet[7] = (byte)(OperationCode >> 8);
            packet[8] = (byte)OperationCode;
            packet[9] = (byte)TargetSubnet;
            packet[10] = (byte)TargetDevice;
            Array.Copy(Payload, 0, packet, 11, Payload.Length);
            var crc = Crc(packet, 2, len - 2);
            packet[len] = (byte)(crc >> 8);
            packet[len + 1] = (byte)crc;

            var datagram = new byte[14 + packet.Length];
            Array.Copy(senderIP, datagram, 4);
            Array.Copy(Tag, 0, datagram, 4, Tag.Length);
            Array.Copy(packet, 0, datagram, 14, packet.Length);
            return datagram;
        }

        /// <summary>Reads a datagram; null when it is not a whole frame with a good CRC.</summary>
        public static SBusFrame Parse(byte[] datagram)
        {
            if (datagram.Length < 27 || datagram[14] != 0xAA || datagram[15] != 0xAA)
            {
                return null;
            }

            var len = datagram[16];
            if (len < 11 || 14 + len + 2 > datagram.Length)
            {
                return null;
            }

            var crc = Crc(datagram, 16, len - 2);
            if (datagram[14 + len] != (byte)(crc >> 8) || datagram[14 + len + 1] != (byte)crc)
            {
                return null;
            }

            var payload = new byte[len - 11];
            Array.Copy(datagram, 14 + 11, payload, 0, payload.Length);
            return new SBusFrame
            {
                SourceSubnet = datagram[17],
                SourceDevice = datagram[18],
                DeviceType = (datagram[19] << 8) | datagram[20],
                OperationCode = (datagram[21] << 8) | datagram[22],
                TargetSubnet = datagram[23],
                TargetDevice = datagram[24],
                Payload = payload,
            };
        }

        /// <summary>CRC-16 (polynomial 0x1021, start value 0, no reflection).</summary>
        public static ushort Crc(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (var i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }

            return crc;
        }
    }
}
