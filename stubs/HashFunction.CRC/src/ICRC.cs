// Stands in for System.Data.HashFunction.CRC's ICRC (package not served here).
namespace System.Data.HashFunction.CRC
{
    public interface ICRC
    {
        IHashValue ComputeHash(byte[] data);
    }
}
