namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// A control whose style may come from its value's template: it does while AutoStyle is true.
    /// </summary>
    public interface IValueDataControl
    {
        bool AutoStyle { get; }
    }
}
