/*
 * Carries an analog series with its min, max, average, current and previous values plus naming,
 * units and decimal places. AnalogStatisticsData passes it to its base and reuses its
 * MeasurementsData list.
 */
using BOSCommon.Common;
using BOSCommon.Log.Common;
using System;
using System.Collections.Generic;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class AnalogPlotData : IStatisticData
    {
        public List<AnalogLogItem> MeasurementsData { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double AverageValue { get; set; }
        public double CurrentValue { get; set; }
        public string ObjectName { get; set; }
        public string PropertyName { get; set; }
        public string Units { get; set; }
        public int? DecimalPlaces { get; set; }
        public double PreviousValue { get; set; }

        /// <summary>
        /// Starts with an empty sample list and an empty PropertyName, so those two are never null
        /// here; ObjectName and Units stay null.
        /// </summary>
        public AnalogPlotData()
        {
            this.MeasurementsData = new List<AnalogLogItem>();
            this.PropertyName = string.Empty;
        }
    }
}
