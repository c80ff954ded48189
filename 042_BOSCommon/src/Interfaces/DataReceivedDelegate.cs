namespace BOSCommon.Interfaces
{
    /// <summary>
    /// Raw data (text, JSON or XML) a parser node received and hands to its subnodes.
    /// </summary>
    public delegate void DataReceivedDelegate(string data);
}
