// Stands in for System.Data.HashFunction.CRC's CRCFactory (package not served here).
namespace System.Data.HashFunction.CRC
{
    public class CRCFactory
    {
        public static CRCFactory Instance { get; } = new CRCFactory();

        public ICRC Create(CRCConfig config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            if (config.HashSizeInBits < 1 || config.HashSizeInBits > 64)
                throw new ArgumentOutOfRangeException(nameof(config), "HashSizeInBits must be between 1 and 64.");

            return new CRC(config);
        }
    }
}
