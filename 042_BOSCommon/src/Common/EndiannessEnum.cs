namespace BOSCommon.Common
{
    /// <summary>
    /// Byte order of a multi-byte value: high byte first (big endian) or low byte first (little endian).
    /// </summary>
    public enum EndiannessEnum
    {
        EndiannessHigh,
        EndiannessLow,
        Little = EndiannessLow,
    }
}
