// Stands in for System.Data.HashFunction's IHashValue (package not served here): the computed hash.
namespace System.Data.HashFunction
{
    public interface IHashValue
    {
        /// <summary>The hash, least significant byte first.</summary>
        byte[] Hash { get; }

        int BitLength { get; }
    }
}
