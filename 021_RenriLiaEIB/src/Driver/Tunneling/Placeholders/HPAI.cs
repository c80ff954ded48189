/*
 * Parses and writes an HPAI block of length, host protocol code, IP address and port, with the
 * port big-endian.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    public class HPAI
    {
        public byte StructureLength { get; set; }
        public byte HostProtocolCode { get; set; }
        public IPEndPoint IPEndpoint { get; set; }
        /// <summary>
        /// IPEndpoint stays null here and must be assigned before GetBytes reads it.
        /// </summary>
        public HPAI(HostProtocol hostProtocol)
        {
            StructureLength = 8;
            HostProtocolCode = (byte)hostProtocol;
        }
        public HPAI(byte[] data)
        {
            StructureLength = data[0];
            HostProtocolCode = data[1];
            // On a little-endian host, ToUInt32 together with the IPAddress long form keeps bytes
            // 2–5 in wire order as the four octets. The port at 6–7 is assembled big-endian.
            uint ipAddress = BitConverter.ToUInt32(data, 2);
            int port = (data[6] << 8 | data[7]);
            IPEndpoint = new IPEndPoint(ipAddress, port);
        }
        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                StructureLength,
                HostProtocolCode
            };
            // An IPv4 address gives 4 bytes, making 8 in all to match StructureLength.
            bytes.AddRange(IPEndpoint.Address.GetAddressBytes());
            bytes.AddRange(BitConverter.GetBytes((ushort)IPEndpoint.Port).Reverse());
            return bytes.ToArray();
        }
    }
}
