/*
 * Wraps CounterPlotData for statistics: the base constructor receives the plot data, and Data
 * refers to the same MeasurementsData list object as the plot data.
 */
using BOSCommon.Common;
using BOSCommon.Log.Common;
using System;
using System.Collections.Generic;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class CounterStatisticsData : StatisticsData
    {
        public List<CounterLogItem> Data { get; set; }

        public CounterStatisticsData(CounterPlotData counterPlotData) : base(counterPlotData)
        {
            Data = counterPlotData.MeasurementsData;
        }
    }
}
