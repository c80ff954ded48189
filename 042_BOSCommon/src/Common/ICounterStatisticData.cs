namespace BOSCommon.Common
{
    /// <summary>
    /// Statistics of a counter series: besides the measured ones, the sum of its deltas and its total.
    /// </summary>
    public interface ICounterStatisticData : IStatisticData
    {
        double SumValue { get; set; }
        double TotalValue { get; set; }
    }
}
