/*
 * Publishes statistics for a counter log. The time window is worked out by the inherited
 * Statistics logic. The query then goes to the parent CounterLog together with a zoom level
 * derived from the same range settings. The result fills the inherited minimum, maximum and
 * average, plus this node's Count and Total values.
 */
using BOSCommon.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using DorroFen;
using DorroFen.Helpers;
using System;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Common.DataLogger;

namespace RenriLia.Tasks.Loggers
{
    [Serializable]
    [NodeInfo(DisplayName = "Statistics", Icon = "Calculation.svg", Info = "Statistics calculations and reporting.", Parents = "RenriLia.Tasks.CounterLog, RenriLia.Tasks")]
    public class CounterStatistics : Statistics
    {
        public CounterStatistics()
        { }

        /// <summary>
        /// Deserialization is passed straight to the base constructor; this class reads nothing
        /// extra itself.
        /// </summary>
        public CounterStatistics(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        { }

        double count;
        [NodeValue]
        public double Count
        {
            get { return count; }
            set 
            {
                count = value;
                OnPropertyChanged("Count");
            }
        }

        double total;
        [NodeValue]
        public double Total
        {
            get { return total; }
            set
            {
                total = value;
                OnPropertyChanged("Total");
            }
        }

        /// <summary>
        /// Replaces the analog query. The parent node is cast to CounterLog, so under any other
        /// parent type the cast throws InvalidCastException.
        /// </summary>
        public override StatisticsData GetStatistics(DateTime startTime, DateTime endTime)
        {
            ZoomLevel detailLevel = GetZoomLevel();
            
            return ((CounterLog)Host.Parent.NodeObject).GetReportStatistics(startTime, endTime, detailLevel);
        }

        /// <summary>
        /// The base values are set first, then Count takes the summed value and Total the total
        /// value from the same result object.
        /// </summary>
        public override void SetValues(StatisticsData statistics)
        {
            base.SetValues(statistics);
            Count = statistics.SumValue;
            Total = statistics.TotalValue;
        }

        /// <summary>
        /// Maps the range settings to a detail level. In PreviousPeriod mode each period picks the
        /// zoom level of the same name, and an unlisted period keeps Day. PreviousNDays always uses
        /// Week, and any other mode falls back to Day.
        /// </summary>
        private ZoomLevel GetZoomLevel()
        {
            ZoomLevel detailLevel = ZoomLevel.Day;
            if (this.TimeRangeMode == TimeRangeMode.PreviousPeriod)
            {
                switch (this.TimePeriod)
                {
                    case TimePeriod.Day:
                        detailLevel = ZoomLevel.Day;
                        break;
                    case TimePeriod.Week:
                        detailLevel = ZoomLevel.Week;
                        break;
                    case TimePeriod.Month:
                        detailLevel = ZoomLevel.Month;
                        break;
                    case TimePeriod.Year:
                        detailLevel = ZoomLevel.Year;
                        break;
                    default:
                        break;
                }
            }
            else if (this.TimeRangeMode == TimeRangeMode.PreviousNDays)
            {
                detailLevel = ZoomLevel.Week;
            }
            
            return detailLevel;
        }
    }
}
