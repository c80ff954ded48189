/*
 * Parses an SRP block into its length, type code, mandatory flag and the data that follows.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using System.Linq;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    public class SRP
    {
        public byte StructureLength { get; set; }
        public byte TypeCode { get; set; }
        public bool Mandatory { get; set; }
        public byte[] TypeSpecificData { get; set; }
        public SRP(byte[] data)
        {
            // Input under 2 bytes leaves every property at its default, with TypeSpecificData
            // null.
            if (data == null || data.Length < 2)
                return;
            StructureLength = data[0];
            TypeCode = data[1];
            // TypeCode keeps the high bit that Mandatory reports. TypeSpecificData takes up to
            // StructureLength bytes from index 2, fewer if the array ends first.
            Mandatory = (data[1] & 0x80) > 0;
            TypeSpecificData = data.Skip(2).Take(StructureLength).ToArray();
        }
    }
}
