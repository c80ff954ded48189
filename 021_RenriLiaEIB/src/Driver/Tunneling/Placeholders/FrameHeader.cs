/*
 * Reads and writes the 6-byte header at the start of each tunneling frame: header length, protocol
 * version, a 16-bit service identifier and a 16-bit total length, both of the last two big-endian.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    public class FrameHeader
    {
        public byte HeaderLength { get; set; }
        public byte ProtocolVersion { get; set; }
        public Services ServiceTypeIdentifier { get; set; }
        public ushort TotalLength { get; set; }

        /// <summary>
        /// Service identifier and total length stay 0 here, so the caller must set both before
        /// GetBytes.
        /// </summary>
        public FrameHeader()
        {
            HeaderLength = 6;
            ProtocolVersion = 0x10;
        }
        public FrameHeader(byte[] data)
        {
            HeaderLength = data[0];
            ProtocolVersion = data[1];
            ServiceTypeIdentifier = (Services)((data[2] << 8) | data[3]);
            TotalLength = (ushort)((data[4] << 8) | data[5]);
        }
        public byte[] GetBytes()
        {
            List<byte> myHeader = new List<byte>()
            {
                HeaderLength,
                ProtocolVersion
            };
            // BitConverter gives host order; Reverse makes it big-endian on little-endian hosts,
            // so a TotalLength of 26 is written 0x00 0x1A.
            myHeader.AddRange(BitConverter.GetBytes((UInt16)ServiceTypeIdentifier).Reverse());
            myHeader.AddRange(BitConverter.GetBytes(TotalLength).Reverse());
            return myHeader.ToArray();
        }
    }
}
