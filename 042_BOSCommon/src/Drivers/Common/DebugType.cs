namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// How a driver shows sent and received bytes in the debug log.
    /// </summary>
    public enum DebugType
    {
        /// <summary>Bytes as dashed hex, e.g. "41-0D".</summary>
        Hex,
        /// <summary>Bytes decoded as ASCII.</summary>
        Ascii,
        /// <summary>Same as <see cref="Ascii"/>; the spelling older drivers use.</summary>
        ASCII = Ascii,
        /// <summary>Bytes decoded as UTF-8 text.</summary>
        Text,
        /// <summary>Bytes as dashed hex, marked as sent data.</summary>
        DataOut,
    }
}
