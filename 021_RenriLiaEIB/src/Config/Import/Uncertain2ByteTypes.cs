namespace RenriLia.EIB.Config.Import
{
    /// <summary>
    /// The data point types of 2 byte that an ETS 3 (.esf) object of uncertain type (2 Byte) may be; the names are
    /// those of <see cref="KnxDataPointTypes"/>, which the import form parses the choice into.
    /// </summary>
    public enum Uncertain2ByteTypes
    {
        Unknown,
        DPT2OctetUnsignedValue,
        DPT2OctetSignedValue,
        DPT2OctetFloatValue,
        DPT16BitSet,
        DPTN2Value,
    }
}
