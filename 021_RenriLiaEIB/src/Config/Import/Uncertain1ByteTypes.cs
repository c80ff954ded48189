namespace RenriLia.EIB.Config.Import
{
    /// <summary>
    /// The data point types of 1 byte that an ETS 3 (.esf) object of uncertain type (1 Byte) may be; the names are
    /// those of <see cref="KnxDataPointTypes"/>, which the import form parses the choice into.
    /// </summary>
    public enum Uncertain1ByteTypes
    {
        Unknown,
        DPT8BitUnsignedValue,
        DPT8BitSignedValue,
        DPTCharacterSet,
        DPTSceneNumber,
        DPTSceneControl,
        DPT8BitSet,
        DPTN8Value,
    }
}
