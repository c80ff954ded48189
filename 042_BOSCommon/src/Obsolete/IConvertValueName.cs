namespace BOSCommon.Obsolete
{
    /// <summary>
    /// A node whose values were renamed: ConvertValueName maps a value name stored by an older
    /// version (in a value reference) to the current one, and passes other names through.
    /// </summary>
    public interface IConvertValueName
    {
        string ConvertValueName(string name);
    }
}
