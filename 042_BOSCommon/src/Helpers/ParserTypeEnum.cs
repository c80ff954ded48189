namespace BOSCommon.Helpers
{
    /// <summary>
    /// How a parser reads received data. Stored by number: Text, Json and Xml keep 0, 1 and 2.
    /// </summary>
    public enum ParserTypeEnum
    {
        Text = 0,
        Json = 1,
        Xml = 2,
        RegEx = 3,
    }
}
