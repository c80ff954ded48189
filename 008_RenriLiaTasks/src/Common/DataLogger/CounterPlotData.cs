/*
 * Carries a counter series with min, max, sum, total and average plus naming, units and decimal
 * places. CounterStatisticsData hands it to its base and shares its MeasurementsData list.
 */
using BOSCommon.Common;
using BOSCommon.Log.Common;
using System;
using System.Collections.Generic;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class CounterPlotData : ICounterStatisticData
    {
        public List<CounterLogItem> MeasurementsData { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double SumValue { get; set; }
        public double TotalValue { get; set; }
        public string ObjectName { get; set; }
        public string PropertyName { get; set; }
        public string Units { get; set; }
        public int? DecimalPlaces { get; set; }
        public double AverageValue { get; set; }

        /// <summary>
        /// Starts with an empty sample list and an empty PropertyName; ObjectName and Units stay
        /// null.
        /// </summary>
        public CounterPlotData()
        {
            this.MeasurementsData = new List<CounterLogItem>();
            this.PropertyName = string.Empty;
        }
    }
}
