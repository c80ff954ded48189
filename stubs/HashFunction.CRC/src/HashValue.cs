// Stands in for System.Data.HashFunction's HashValue (package not served here).
namespace System.Data.HashFunction
{
    internal class HashValue : IHashValue
    {
        public HashValue(byte[] hash, int bitLength)
        {
            Hash = hash;
            BitLength = bitLength;
        }

        public byte[] Hash { get; }

        public int BitLength { get; }
    }
}
