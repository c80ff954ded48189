namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// A control showing a integer value; its unit is used where the value itself has none.
    /// </summary>
    public interface IValueDataInteger
    {
        string Unit { get; set; }
    }
}
