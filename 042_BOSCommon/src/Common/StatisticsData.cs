/*
 * Holds one object property's logged entries with their minimum, maximum, sum, average and
 * end-of-period total. The Serializable attribute lets binary serializers copy instances.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Log.Common;

namespace BOSCommon.Common
{
    [Serializable]
    public class StatisticsData
    {
        public List<LogDataBase> Data { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double SumValue { get; set; }
        public double AverageValue { get; set; }

        /// <summary>A counter's running total at the end of the period.</summary>
        public double TotalValue { get; set; }
        
        public string ObjectName { get; set; }
        public string PropertyName { get; set; }

        public StatisticsData(ICounterStatisticData counterPlotData)
        {
        
        }
        
        public StatisticsData(IStatisticData analogPlotData)
        {
        
        }
    }
}
