namespace BOSCommon.Node.Common
{
    /// <summary>
    /// Marks the root node of a visualization theme (a user's default theme points at one).
    /// </summary>
    public interface IMainNode
    {
    }
}
