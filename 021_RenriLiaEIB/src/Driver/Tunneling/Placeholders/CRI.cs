using RenriLia.EIB.Driver.Tunneling.Enums;
using System.Collections.Generic;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    /// <summary>
    /// Holds a CRI block: a connection type and, for tunnels, a layer and a reserved byte, always
    /// serialised as four bytes.
    /// </summary>
    public class CRI
    {
        public byte StructureLength { get; set; }
        public ConnectionTypes ConnectionType { get; set; }
        public TunnelingKNXLayers KNXLayer { get; set; }
        public byte Reserved { get; }
        /// <summary>
        /// StructureLength stays 0 here. GetBytes ignores it and always writes 4 as the first byte.
        /// </summary>
        public CRI(ConnectionTypes connectionType, TunnelingKNXLayers knxLayer)
        {
            ConnectionType = connectionType;
            KNXLayer = knxLayer;
            Reserved = 0;
        }

        public CRI(byte[] bytes)
        {
            StructureLength = bytes[0];
            ConnectionType = (ConnectionTypes)bytes[1];
            // Layer and reserved bytes are read only for tunnel connections; other types leave
            // them at their defaults, yet GetBytes still emits all four bytes.
            if (ConnectionType == ConnectionTypes.TUNNEL_CONNECTION)
            {
                KNXLayer = (TunnelingKNXLayers)bytes[2];
                Reserved = bytes[3];
            }
        }

        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                4,
                (byte)ConnectionType,
                (byte)KNXLayer,
                Reserved
            };
            return bytes.ToArray();
        }
    }
}
