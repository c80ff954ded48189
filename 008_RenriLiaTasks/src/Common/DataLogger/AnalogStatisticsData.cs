/*
 * Wraps AnalogPlotData for statistics: the base constructor receives the plot data, and Data
 * refers to the same MeasurementsData list object, so changes to it show through both.
 */
using BOSCommon.Common;
using BOSCommon.Log.Common;
using System;
using System.Collections.Generic;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class AnalogStatisticsData : StatisticsData
    {
        public List<AnalogLogItem> Data { get; set; }

        public AnalogStatisticsData(AnalogPlotData analogPlotData) : base(analogPlotData)
        {
            this.Data = analogPlotData.MeasurementsData;
        }
    }
}
