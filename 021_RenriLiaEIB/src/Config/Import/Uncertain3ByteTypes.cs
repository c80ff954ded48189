namespace RenriLia.EIB.Config.Import
{
    /// <summary>
    /// The data point types of 3 byte that an ETS 3 (.esf) object of uncertain type (3 Byte) may be; the names are
    /// those of <see cref="KnxDataPointTypes"/>, which the import form parses the choice into.
    /// </summary>
    public enum Uncertain3ByteTypes
    {
        Unknown,
        DPTTime,
        DPTDate,
        DPT3ByteColorRGB,
    }
}
