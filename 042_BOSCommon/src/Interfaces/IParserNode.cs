using BOSCommon.Helpers;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// A node whose received data its parser subnodes read: they subscribe to DataReceived and parse
    /// the data as ParserType2 says.
    /// </summary>
    public interface IParserNode
    {
        event DataReceivedDelegate DataReceived;

        ParserTypeEnum ParserType2 { get; }
    }
}
