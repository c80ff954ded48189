/*
 * Holds a CRD block and converts it to and from bytes; the individual address is present only for
 * tunnel connections and is written big-endian.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    public class CRD
    {
        public byte StructureLength { get; set; }
        public ConnectionTypes ConnectionType { get; set; }
        public ushort KNXIndividualAddress { get; set; }

        /// <summary>
        /// Any type other than device management is forced to a tunnel connection with length 4 and
        /// the given address. Device management gets length 2 and no address.
        /// </summary>
        public CRD(ConnectionTypes connectionType, ushort knxIndividualAddress = 0)
        {
            if (connectionType == ConnectionTypes.DEVICE_MGMT_CONNECTION)
            {
                StructureLength = 2;
                ConnectionType = connectionType;
            }
            else
            {
                StructureLength = 4;
                ConnectionType = ConnectionTypes.TUNNEL_CONNECTION;
                KNXIndividualAddress = knxIndividualAddress;
            }
        }
        public CRD(byte[] bytes)
        {
            StructureLength = bytes[0];
            ConnectionType = (ConnectionTypes)bytes[1];
            if (ConnectionType == ConnectionTypes.TUNNEL_CONNECTION)
                KNXIndividualAddress = System.BitConverter.ToUInt16(bytes.Skip(2).Reverse().ToArray(), 0);
        }
        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                StructureLength,
                (byte)ConnectionType
            };
            // StructureLength is written as stored, not recomputed from the bytes added.
            if (ConnectionType == ConnectionTypes.TUNNEL_CONNECTION)
                bytes.AddRange(System.BitConverter.GetBytes(KNXIndividualAddress).Reverse());
            return bytes.ToArray();
        }
    }
}
