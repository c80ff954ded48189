namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// Marks a control through which a client may set the value it shows.
    /// </summary>
    public interface IValueSettable
    {
    }
}
