namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// A control showing a double value; its unit is used where the value itself has none.
    /// </summary>
    public interface IValueDataDouble
    {
        string Unit { get; set; }
    }
}
