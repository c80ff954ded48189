namespace BOSCommon.Interfaces
{
    /// <summary>
    /// Marks a node under which parser nodes may be added.
    /// </summary>
    public interface IParserNodeTag
    {
    }
}
