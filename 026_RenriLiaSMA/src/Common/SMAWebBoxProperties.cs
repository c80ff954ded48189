/*
 * Plain data holder for web box readings: power plus daily and total yield.
 */
namespace RenriLia.SMA.Common
{
    public class SMAWebBoxProperties
    {
        public double Power { get; set; }

        public double DailyYield { get; set; }

        public double TotalYield { get; set; }
    }
}
