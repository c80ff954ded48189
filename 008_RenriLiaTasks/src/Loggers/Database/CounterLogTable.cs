/*
 * Keeps a log table of counter samples, where each row holds a raw reading (Value), the increment
 * since the previous sample (Delta) and a running sum (Total), and serves charts, CSV exports and
 * statistics from it. New samples go through WriteCounterValueToLoggerDatabaseAsync, which either
 * merges into an existing row or appends one whose Total continues the chain. FilterCounterResets,
 * SetInitialTotalValue and MeterChange rewrite Delta and Total across stored rows and share the
 * _block flag. Every read goes through Calculate, which picks a bucket size from the ZoomLevel,
 * groups rows with raw SQLite SQL, computes statistics on those buckets and can then pad empty
 * buckets with zero deltas.
 */
using BOSCommon.Common;
using BOSCommon.Log.Common;
using BOSCommon.References;
using DorroFen;
using RenriLia.Tasks.Common.DataLogger;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace RenriLia.Tasks.Loggers.Database
{
    /// <summary>
    /// Table storage, item access and the InputValue metadata come from LogTableBase; this class
    /// adds counter arithmetic and bucketed reads.
    /// </summary>
    public class CounterLogTable : LogTableBase<CounterLogItem>
    {
        public CounterLogTable() : base()
        {

        }

        public CounterLogTable(string dataPath, ValueReference valueReference) : base(dataPath, valueReference)
        {

        }

        /// <summary>
        /// Takes one of three paths. A row with exactly this time absorbs the sample. If the time
        /// is at or before the newest row, the newest row absorbs it. Otherwise a new row is
        /// appended. On both merge paths the caller's lastEntry is returned with only Total
        /// updated, so it must not be null there. The append path returns a fresh entry.
        /// </summary>
        public async Task<LastCounterEntry> WriteCounterValueToLoggerDatabaseAsync(DateTime time, double value, double delta, bool isActualValue, double kValue, LastCounterEntry lastEntry)
        {
            // EF Core 3.1 runs synchronously here: its async calls fail under Mono (another ValueTask type).
            using (var db = GetDb())
            {

                CounterLogItem updatedItem = db.Items.FirstOrDefault((CounterLogItem x) => x.Time == time);
                if (updatedItem != null)
                {
                    updatedItem.Value = value;
                    // Delta and Total are both incremented rather than replaced, so repeated
                    // samples for one timestamp add up while Value keeps the latest reading.
                    updatedItem.Delta += delta;
                    updatedItem.Total += delta;
                    db.SaveChanges();

                    lastEntry.Total = updatedItem.Total;
                }
                else
                {

                    CounterLogItem existingItem = db.Items.OrderByDescending(x => x.Time).FirstOrDefault();
                    if (existingItem != null)
                    {
                        // A late or equal timestamp is folded into the newest row instead of being
                        // inserted, so row times only ever increase.
                        if (time <= existingItem.Time)
                        {
                            existingItem.Value = value;
                            existingItem.Delta += delta;
                            existingItem.Total += delta;
                            db.SaveChanges();

                            lastEntry.Total = existingItem.Total;
                            return lastEntry;
                        }
                    }

                    // Start value for a table with no rows: delta, or value times kValue for an
                    // actual reading. For example, value 200 with kValue 0.5 gives 100.
                    double totalValue = delta;
                    if (isActualValue)
                    {
                        totalValue = value * kValue;
                    }

                    // When a newest row exists, the chain continues from it and the starting value
                    // from the lines above is discarded. For example, a previous Total of 100 with
                    // delta 3 gives 103.
                    if (existingItem?.Total != null)
                    {
                        totalValue = existingItem.Total + delta;
                    }

                    var newItem = new CounterLogItem(time, value, delta, totalValue);
                    await base.AddItemAsync(newItem);
                    // newItem.ID is read after AddItemAsync so the returned entry carries the key
                    // the insert assigned.
                    lastEntry = new LastCounterEntry()
                    {
                        Time = time,
                        Total = totalValue,
                        ID = newItem.ID
                    };
                }
             }

            return lastEntry;
        }

        /// <summary>
        /// Returns the row with the highest ID. If the table is empty, it returns a new
        /// LastCounterEntry with default fields.
        /// </summary>
        public LastCounterEntry GetLastCounterEntry()
        {
            LastCounterEntry entry = new LastCounterEntry();
            using (DataLogDatabase<CounterLogItem> db = GetDb())
            {
                CounterLogItem item = db.Set<CounterLogItem>().OrderBy(x => x.ID).LastOrDefault();
                if (item != null)
                {
                    entry.ID = item.ID;
                    entry.Time = item.Time;
                    entry.Total = item.Total;
                }

                return entry;
            }
        }

        /// <summary>
        /// A re-entry flag for the correction methods below; a second call while one runs simply
        /// returns and does nothing. It is a plain field, not a lock. The flag is cleared even if
        /// SaveChanges throws.
        /// </summary>
        private bool _block;

        /// <summary>
        /// Removes jumps from the chain. Each delta beyond the threshold is set to 0, and the sum
        /// of removed deltas so far is subtracted from the Total of that row and every row after
        /// it. Rows are walked in the order ToList returns them.
        /// </summary>
        public void FilterCounterResets(double  filterThresholdValue) 
        {
            if(_block)
            {
                return;
            }

            _block = true;
            try
            {

            using (DataLogDatabase<CounterLogItem> db = GetDb())
            {

                List<CounterLogItem> items = db.Items.ToList();

                if (items.Count == 0)
                {
                    _block = false;
                    return;
                }

                double diff = 0;
                // Example with threshold 100, deltas 5, 500, 3 and totals 10, 510, 513. The first
                // row is unchanged. The second gets Delta 0 and diff 500, so its Total becomes 10.
                // The third gets 513 − 500 = 13.
                foreach (CounterLogItem item in items)
                {
                    double delta = item.Delta;
                    if (IsOutOfThreshold(delta, filterThresholdValue))
                    {
                        // Removed deltas accumulate, so every later row carries the combined
                        // correction. Negative removed deltas make diff negative and raise later
                        // totals.
                        diff = delta + diff;
                        item.Delta = 0;
                    }

                    item.Total -= diff;
                }

                db.SaveChanges();
            }
            }
            finally
            {
                _block = false;
            }
        }

        /// <summary>
        /// The sign of the threshold picks the direction. A negative threshold flags drops below
        /// it, such as −1000 with threshold −50. Zero or a positive value flags rises above it, so
        /// with 0 every positive delta counts as out.
        /// </summary>
        private bool IsOutOfThreshold(double deltaValue, double filterThresholdValue)
        {
            bool negativeChange = false;
            if (filterThresholdValue < 0)
            {
                negativeChange = true;
            }

            if (negativeChange)
            {
                return deltaValue < filterThresholdValue;
            }
            else
            {
                return deltaValue > filterThresholdValue;
            }
        }

        /// <summary>
        /// Shifts every Total by the same amount so the first row in the list ends up at
        /// initialTotalValue. Deltas and values are left unchanged.
        /// </summary>
        public void SetInitialTotalValue(double initialTotalValue)
        {
            if(_block)
            {
                return;
            }

            _block = true;
            try
            {

            using (DataLogDatabase<CounterLogItem> db = GetDb())
            {
                
                List<CounterLogItem> items = db.Items.ToList();

                if (items.Count <= 0)
                {
                    _block = false;
                    return;
                }

                CounterLogItem first = items.First();
                // Example: a first Total of 40 with an initial value of 100 gives diff 60, and
                // every row's Total rises by 60.
                var diff = initialTotalValue - first.Total;
                foreach (CounterLogItem item in items)
                {
                    item.Total += diff;
                }
                db.SaveChanges();
            }
            }
            finally
            {
                _block = false;
            }
        }

        /// <summary>
        /// Handles a replaced meter. The first row at or after the given day and hour has its Delta
        /// recomputed against the new meter's initialValue, and the resulting correction is applied
        /// to the Total of all rows up to now.
        /// </summary>
        public void MeterChange(DateTime date, int hourInt, double initialValue)
        {
            if(_block)
            {
                return;
            }

            _block = true;
            try
            {

            using (DataLogDatabase<CounterLogItem> db = GetDb())
            {

                // hourInt must be 0–23. Otherwise the DateTime constructor throws
                // ArgumentOutOfRangeException, which leaves the method after finally clears
                // _block.
                DateTime startTime = new DateTime(date.Year, date.Month, date.Day, hourInt, 0, 0);

                // Ordering by Time ensures First() below is the earliest row in the window.
                List<CounterLogItem> items = db.Items.Where(x => x.Time >= startTime && x.Time <= DateTime.Now).OrderBy(x => x.Time).ToList();
                if (items.Count == 0)
                {
                    _block = false;
                    return;
                }

                CounterLogItem item = items.First();

                // Example: Value 1005 with initialValue 1000 gives newDelta 5. A stored Delta of
                // 300 then gives diff 295, so each Total in the window, including the first row's,
                // drops by 295.
                double newDelta = item.Value - initialValue;
                double diff = item.Delta - newDelta;

                item.Delta = newDelta;

                foreach (CounterLogItem x in items)
                {
                    x.Total -= diff;
                }

                db.SaveChanges();
            }
            }
            finally
            {
                _block = false;
            }
        }

        /// <summary>
        /// Builds the chart payload. The time range is computed here with the same arguments
        /// GetPlotData uses, so StartTime and EndTime match the buckets returned. Times are sent as
        /// .NET ticks, and each point's y value is the bucket's Delta.
        /// </summary>
        public CounterPlotDataJS GetPlotDataJS(double time, int viewType, int writeInterval = 1)
        {
            DateTime endTime = Time.JavaTimeStampToDateTime(time);

            Helper.GetChartTimeRange(endTime, (ZoomLevel)viewType, writeInterval, out DateTime startTime, out DateTime endTimeNew);

            var data = GetPlotData(endTime, viewType, writeInterval);
            CounterPlotDataJS plotData = new CounterPlotDataJS()
            {
                EndTime = endTimeNew.Ticks,
                StartTime = startTime.Ticks,
                StartTimeDT = startTime,
                EndTimeDT = endTimeNew,
                ViewType = viewType,
                AvgValue = data.AverageValue,
                SumValue = data.SumValue,
                MaxValue = data.MaxValue,
                MinValue = data.MinValue,
                TotalValue = data.TotalValue,
                WriteInterval = writeInterval,
            };

            foreach (CounterLogItem item in data.MeasurementsData)
            {
                plotData.Times.Add(item.Time.Ticks);
                plotData.Values.Add(item.Delta);
                plotData.Dates.Add(item.Time);
            }

            return plotData;
        }

        /// <summary>
        /// CSV of the chart series for the default write interval of 1, including zero-padded
        /// buckets.
        /// </summary>
        public string GetPlotDataCSV(long time, int viewType)
        {

            DateTime endTime = Time.JavaTimeStampToDateTime(time);

            CounterPlotData plotData = GetPlotData(endTime, viewType);

            return GetCSV(plotData.MeasurementsData);
        }

        /// <summary>
        /// Calls Calculate with calculate = false, so only buckets that contain rows appear in the
        /// CSV.
        /// </summary>
        public string GetPlotDataStatisticsCSV(long startTimeJS, long endTimeJS, int viewType)
        {
            DateTime startTime = Time.JavaTimeStampToDateTime(startTimeJS);
            DateTime endTime = Time.JavaTimeStampToDateTime(endTimeJS);

            CounterPlotData plotData = Calculate(startTime, endTime, (ZoomLevel)viewType, false, 1);

            return GetCSV(plotData.MeasurementsData);
        }

        /// <summary>
        /// Fields use InvariantCulture, so decimals use '.' and never add commas that would shift
        /// columns. Fields are not quoted.
        /// </summary>
        public string GetCSV(List<CounterLogItem> measurementsData)
        {
            List<CounterLogItem> list = measurementsData;

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Time,Delta,Total,Value");
            foreach (CounterLogItem item in list)
            {
                string[] fields = new string[] {
                item.Time.ToString(CultureInfo.InvariantCulture),
                item.Delta.ToString(CultureInfo.InvariantCulture),
                item.Total.ToString(CultureInfo.InvariantCulture),
                item.Value.ToString(CultureInfo.InvariantCulture),
            };

                builder.AppendLine(string.Join(",", fields));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Any exception, including one from the range helper, is written to the console and an
        /// empty CounterPlotData is returned instead.
        /// </summary>
        private CounterPlotData GetPlotData(DateTime end, int viewType, int writeInterval = 1)
        {
            try
            {
                Helper.GetChartTimeRange(end, (ZoomLevel)viewType, writeInterval, out DateTime startTime, out DateTime endTime);

                 return Calculate(startTime, endTime, (ZoomLevel)viewType, true, writeInterval);
            }
            catch(Exception e)
            {
                Console.WriteLine($"{DateTime.Now} CounterLog GetPlotData: Error getting plot data." + e?.ToString());
            }
            return new CounterPlotData();
        }

        /// <summary>
        /// Min, Max, Sum and Average are taken over the grouped buckets before zero padding, so
        /// padded empty buckets never lower Min or Average. TotalValue is the Total of the last
        /// bucket in time order, or 0 when the range has no rows.
        /// </summary>
        public CounterPlotData Calculate(DateTime startTime, DateTime endTime, ZoomLevel zoomLevel, bool calculate = true, int writeInterval = 1)
        {
            try
            {
                var plotData = new CounterPlotData()
                {
                    ObjectName = InputValue.ObjectName,
                    PropertyName = InputValue.PropertyName,
                    Units = InputValue.ValueData?.UnitDescription
                };

                List<CounterLogItem> dataItems = GetDataItems(startTime, endTime, zoomLevel);

                if (dataItems.Any())
                {
                    plotData.TotalValue = dataItems.Last().Total;
                }
                else
                {
                    plotData.TotalValue = 0;
                }

                if (dataItems.Any())
                {
                    plotData.MinValue = dataItems.Min(x => x.Delta);
                    plotData.MaxValue = dataItems.Max(x => x.Delta);
                    plotData.SumValue = dataItems.Sum(x => x.Delta);
                    plotData.AverageValue = dataItems.Average(x => x.Delta);
                }
                else
                {
                    plotData.MinValue = 0;
                    plotData.MaxValue = 0;
                    plotData.SumValue = 0;
                    plotData.AverageValue = 0;
                }

                if(calculate)
                {
                    // Padding fills every step from the trimmed start to endTime, so the chart
                    // shows gaps as zero deltas.
                    dataItems = AddZeroesToCounterValueAverageGraph(dataItems, startTime, endTime, zoomLevel, writeInterval);
                }

                plotData.MeasurementsData = dataItems;

                return plotData;
            }
            catch (Exception e)
            {
                Console.WriteLine($"{DateTime.Now} CounterLog Calculate: Error getting plot data. " + e.Message);
            }
            // On failure the caller still gets zeroed statistics. MeasurementsData keeps whatever
            // default CounterPlotData gives it.
            return new CounterPlotData()
            {
                MinValue = 0,
                MaxValue = 0,
                SumValue = 0,
                AverageValue = 0
            };
        }

        private List<CounterLogItem> GetDataItems(DateTime startTime, DateTime endTime, ZoomLevel zoomLevel)
        {
            List<CounterLogItem> items = new List<CounterLogItem>();

            // Bucket size per zoom: minutes for Hour, hours for Day, days for Week and Month,
            // months for Year, years for All. Any other value yields an empty list.
            switch (zoomLevel)
            {
                case ZoomLevel.Hour:
                    items = GetItemsByMinutes(startTime, endTime);
                    break;
                case ZoomLevel.Day:
                    items = GetItemsByHour(startTime, endTime);
                    break;
                case ZoomLevel.Week:
                case ZoomLevel.Month:
                    items = GetItemsByDay(startTime, endTime);
                    break;
                case ZoomLevel.Year:
                    items = GetItemsByMonth(startTime, endTime);
                    break;
                case ZoomLevel.All:
                    items = GetItemsByYear(startTime, endTime);
                    break;
            }

            return items;
        }

        /// <summary>
        /// Row shape for the raw SQL result. The columns are nullable because the aggregates can
        /// come back as SQL NULL.
        /// </summary>
        private class AggregatedCounterResult
        {
            public string GroupTime { get; set; }
            public double? TotalDelta { get; set; }
            public double? LastTotal { get; set; }
            public double? LastValue { get; set; }
        }

        /// <summary>
        /// groupExpr is spliced into the SQL text, while the range bounds are bound as parameters.
        /// Time is compared and cut as text, so the stored format must begin with 'yyyy-MM-dd
        /// HH:mm:ss' for both the comparisons and substr to line up.
        /// </summary>
        private List<CounterLogItem> QueryAggregatedCounter(
            string groupExpr,
            DateTime startTime,
            DateTime endTime)
        {
            using (var db = GetDb())
            {
                var startStr = startTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                var endStr = endTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                // The lower bound is inclusive and the upper bound exclusive. Each bucket gets the
                // sum of its deltas and the largest Total and Value among its rows.
                var sql = $@"
                SELECT {groupExpr} AS GroupTime,
                       SUM(Delta) AS TotalDelta,
                       MAX(Total) AS LastTotal,
                       MAX(Value) AS LastValue
                FROM Items
                WHERE Time >= @start AND Time < @end
                GROUP BY GroupTime
                ORDER BY GroupTime;";

                var results = db.Database
                    .SqlQueryRaw<AggregatedCounterResult>(sql,
                        new Microsoft.Data.Sqlite.SqliteParameter("@start", startStr),
                        new Microsoft.Data.Sqlite.SqliteParameter("@end", endStr))
                    .ToList();

                var items = new List<CounterLogItem>();
                foreach (var r in results)
                {
                    // Buckets whose key is null or does not parse as a date are dropped. Null
                    // aggregates become 0.
                    if (r.GroupTime != null && DateTime.TryParse(r.GroupTime,
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out var t))
                    {
                        items.Add(new CounterLogItem
                        {
                            Time = t,
                            Delta = r.TotalDelta ?? 0,
                            Total = r.LastTotal ?? 0,
                            Value = r.LastValue ?? 0
                        });
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Keeps the first 16 characters ('yyyy-MM-dd HH:mm') and appends ':00', so all samples in
        /// one minute share a key.
        /// </summary>
        public List<CounterLogItem> GetItemsByMinutes(DateTime startTime, DateTime endTime)
        {
            return QueryAggregatedCounter(
                "substr(Time, 1, 16) || ':00'",
                startTime, endTime);
        }

        /// <summary>
        /// Keeps 'yyyy-MM-dd HH' and appends ':00:00', one bucket per hour.
        /// </summary>
        public List<CounterLogItem> GetItemsByHour(DateTime startTime, DateTime endTime)
        {
            return QueryAggregatedCounter(
                "substr(Time, 1, 13) || ':00:00'",
                startTime, endTime);
        }

        /// <summary>
        /// Keeps 'yyyy-MM-dd' and appends midnight, one bucket per day.
        /// </summary>
        private List<CounterLogItem> GetItemsByDay(DateTime startTime, DateTime endTime)
        {
            return QueryAggregatedCounter(
                "substr(Time, 1, 10) || ' 00:00:00'",
                startTime, endTime);
        }

        /// <summary>
        /// Keeps 'yyyy-MM' and appends day 01 at midnight, one bucket per month.
        /// </summary>
        private List<CounterLogItem> GetItemsByMonth(DateTime startTime, DateTime endTime)
        {
            return QueryAggregatedCounter(
                "substr(Time, 1, 7) || '-01 00:00:00'",
                startTime, endTime);
        }

        /// <summary>
        /// Keeps 'yyyy' and appends January 1st at midnight, one bucket per year.
        /// </summary>
        private List<CounterLogItem> GetItemsByYear(DateTime startTime, DateTime endTime)
        {
            return QueryAggregatedCounter(
                "substr(Time, 1, 4) || '-01-01 00:00:00'",
                startTime, endTime);
        }

        /// <summary>
        /// Walks from the trimmed start to endTime (exclusive) in one step per bucket. It copies
        /// any bucket whose time matches exactly and emits Delta 0 for the others.
        /// </summary>
        private List<CounterLogItem> AddZeroesToCounterValueAverageGraph(List<CounterLogItem> inputData, DateTime startTime, DateTime endTime, ZoomLevel zoomLevel, int writeInterval = 1)
        {
            // GroupBy keeps the first item for each time, so duplicate times cannot make
            // ToDictionary throw.
            var inputDataDictionary = inputData
                .GroupBy(x => x.Time)
                .ToDictionary(g => g.Key, g => g.First());

            // The start is trimmed to a bucket boundary so the stepped times equal the keys parsed
            // from the SQL buckets. Otherwise no lookup would match.
            startTime = Helper.TrimDateTime(startTime, zoomLevel, writeInterval);

            List<CounterLogItem> result = new List<CounterLogItem>();

            while (startTime < endTime)
            {
                var newItem = new CounterLogItem() { Time = startTime, Delta = 0 };
                if (inputDataDictionary.TryGetValue(startTime, out var existingItem))
                {
                    newItem.Delta = existingItem.Delta;
                    newItem.Total = existingItem.Total;
                    newItem.Value = existingItem.Value;
                }

                result.Add(newItem);

                switch (zoomLevel)
                {
                    case ZoomLevel.All:
                        startTime = startTime.AddYears(1);
                        break;
                    case ZoomLevel.Year:
                        startTime = startTime.AddMonths(1);
                        break;
                    case ZoomLevel.Month:
                        startTime = startTime.AddDays(1);
                        break;
                    case ZoomLevel.Week:
                        startTime = startTime.AddDays(1);
                        break;
                    case ZoomLevel.Day:
                        startTime = startTime.AddHours(1);
                        break;
                    case ZoomLevel.Hour:
                        // The step in minutes is writeInterval, clamped to at least 1 so the loop
                        // always advances.
                        int interval = writeInterval < 1 ? 1 : writeInterval;
                        startTime = startTime.AddMinutes(interval);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Statistics only, without zero padding. The start and end arrive as JavaScript timestamps
        /// and are converted before calling Calculate.
        /// </summary>
        public StatisticsData GetStatisticsData(double startTicks, double endTicks, int zoomLevel)
        {
            DateTime start = Time.JavaTimeStampToDateTime(startTicks);
            DateTime end = Time.JavaTimeStampToDateTime(endTicks);
            return new CounterStatisticsData(Calculate(start, end, (ZoomLevel)zoomLevel, false));
        }

        /// <summary>
        /// Same as above but takes DateTime bounds directly and wraps the result in the base
        /// StatisticsData type.
        /// </summary>
        public StatisticsData GetReportStatistics(DateTime startTime, DateTime endTime, ZoomLevel zoomLevel)
        {
            return new StatisticsData(Calculate(startTime, endTime, zoomLevel, false));
        }
    }
}
