namespace BOSCommon.Common
{
    /// <summary>
    /// Statistics of a measured series over a period, as a data logger reports them.
    /// </summary>
    public interface IStatisticData
    {
        double MinValue { get; set; }
        double MaxValue { get; set; }
        double AverageValue { get; set; }
        string ObjectName { get; set; }
        string PropertyName { get; set; }
        string Units { get; set; }
        int? DecimalPlaces { get; set; }
    }
}
