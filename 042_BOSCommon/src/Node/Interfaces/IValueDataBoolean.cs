namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// Marks a control showing a boolean value.
    /// </summary>
    public interface IValueDataBoolean
    {
    }
}
