namespace RenriLia.EIB.Config.Import
{
    /// <summary>
    /// The data point types of 4 byte that an ETS 3 (.esf) object of uncertain type (4 Byte) may be; the names are
    /// those of <see cref="KnxDataPointTypes"/>, which the import form parses the choice into.
    /// </summary>
    public enum Uncertain4ByteTypes
    {
        Unknown,
        DPT4OctetUnsignedValue,
        DPT4OctetSignedValue,
        DPT4OctetFloatValue,
        DPTAccessData,
        DPT32Bit,
    }
}
