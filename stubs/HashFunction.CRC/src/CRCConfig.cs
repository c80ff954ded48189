// Stands in for System.Data.HashFunction.CRC's CRCConfig (package not served here): the parameters
// of a CRC in the usual Rocksoft form. Only the members 016's Command sets, plus the reflection
// and final XOR with their defaults (off, 0).
namespace System.Data.HashFunction.CRC
{
    public class CRCConfig
    {
        /// <summary>Width of the CRC, 1 to 64 bits.</summary>
        public int HashSizeInBits { get; set; }

        public ulong Polynomial { get; set; }

        public ulong InitialValue { get; set; }

        public bool ReflectIn { get; set; }

        public bool ReflectOut { get; set; }

        public ulong XOrOut { get; set; }
    }
}
