/*
 * Reads and writes a SQLite log of timestamped analog values and turns it into chart series, CSV
 * text and min/max/average statistics. Callers pass a timestamp and a zoom level.
 * GetChartTimeRange turns these into a time window, and the zoom level picks a query: hour views
 * read raw rows and downsample them, while wider views group rows in SQL by minute, hour, half-day
 * or day and average each group. GetAnalogLogData is the shared step. It computes the statistics
 * first and can then add the nearest rows outside the window, so plotted lines reach the chart
 * edges. Each query opens and disposes its own context from GetDb.
 */
using BOSCommon.References;
using DorroFen;
using RenriLia.Tasks.Common.DataLogger;
using Microsoft.EntityFrameworkCore;
using System.Globalization;
using System.Text;
using System.Threading;

namespace RenriLia.Tasks.Loggers.Database;

public class AnalogLogTable : LogTableBase<AnalogLogItem>
{
    /// <summary>
    /// Standaard constructor
    /// </summary>
    public AnalogLogTable()
    {

    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="dataPath">Pad</param>
    /// <param name="inputValue">InputValue</param>
    public AnalogLogTable(string dataPath, ValueReference inputValue) : base(dataPath, inputValue)
    {

    }

    #region Data Logging

    /// <summary>
    /// Maak databasebestand aan het eerste log moment
    /// </summary>
    /// <param name="time">DateTime</param>
    /// <param name="data">double</param>
    /// <returns>bool</returns>
    public async Task<bool> LogDataAsync(DateTime time, double data)
    {
        // Any failure in AddItemAsync is caught and reported as false, so callers only see the
        // bool and never the exception.
        try
        {
            await AddItemAsync(new AnalogLogItem(time, data), CancellationToken.None);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    #endregion

    #region Csv Export

    /// <summary>
    /// Haalt grafiekdata op.
    /// </summary>
    /// <param name="time">Javascript Timestamp</param>
    /// <param name="viewType">Type weergave; 0=dag,1=week,..</param>
    public AnalogPlotDataJS GetPlotDataJS(double time, int viewType)
    {
        var periodStart = Time.JavaTimeStampToDateTime(time);
        // The window computed here only fills StartTime/EndTime. GetPlotData recomputes the same
        // window from periodStart for the actual query.
        Helper.GetChartTimeRange(periodStart, (ZoomLevel)viewType, 1, out var startTime, out var endTime);

        var plotDataNet = GetPlotData(periodStart, viewType);

        var plotData = new AnalogPlotDataJS()
        {
            EndTime = endTime.Ticks,
            StartTime = startTime.Ticks,
            AverageValue = plotDataNet.AverageValue,
            CurrentValue = plotDataNet.CurrentValue,
            MaxValue = plotDataNet.MaxValue,
            MinValue = plotDataNet.MinValue,
            StartTimeDT = startTime,
            EndTimeDT = endTime,
            ViewType = viewType
        };

        // Each measurement is split into three parallel lists that share one index: ticks, value
        // and the DateTime itself.
        foreach (var measurement in plotDataNet.MeasurementsData!)
        {
            plotData.Times.Add(measurement.Time.Ticks);
            plotData.Values.Add(measurement.Value);
            plotData.Dates.Add(measurement.Time);
        }

        return plotData;
    }

    /// <summary>
    /// Genereert de x en y-as waarden
    /// </summary>
    /// <param name="time">DateTime</param>
    /// <param name="viewType">Weergavetype</param>
    public string GetPlotDataCSV(long time, int viewType)
    {
        var periodStart = Time.JavaTimeStampToDateTime(time);
        var plotDataNet = GetPlotData(periodStart, viewType);

        // Unlike the JS variant, only the rows are exported. The statistics in plotDataNet are
        // ignored.
        return GetCSV(plotDataNet.MeasurementsData!);
    }

    /// <summary>
    /// Statistiek grafiekdata ophalen
    /// </summary>
    public string GetPlotDataStatisticsCSV(long startTimeJS, long endTimeJS, int viewType)
    {
        var startTime = Time.JavaTimeStampToDateTime(startTimeJS);
        var endTime = Time.JavaTimeStampToDateTime(endTimeJS);
        // addFirstLast is false, so the export holds only rows inside the requested range and no
        // boundary points.
        var plotData = GetAnalogLogData(startTime, endTime, viewType, false);

        return GetCSV(plotData.MeasurementsData!);
    }

    public string GetCSV(List<AnalogLogItem> measurementsData)
    {
        var result = measurementsData;

        var sb = new StringBuilder();
        sb.AppendLine("Time,Value");

        foreach (var measurement in result)
        {
            // Invariant culture keeps the decimal separator a dot, so a value never adds an extra
            // comma to the comma-separated row.
            var values = new string[] {
                    measurement.Time.ToString(CultureInfo.InvariantCulture),
                    measurement.Value.ToString(CultureInfo.InvariantCulture),
                };

            sb.AppendLine(string.Join(",", values));
        }

        return sb.ToString();
    }

    public AnalogPlotData GetPlotData(DateTime end, int viewType)
    {
        try
        {
            // The argument named end is the reference time handed to GetChartTimeRange, which
            // decides the real start and end.
            Helper.GetChartTimeRange(end, (ZoomLevel)viewType, 1, out var start, out var endTime);

            return GetAnalogLogData(start, endTime, viewType);
        }
        catch (Exception)
        {
            // Any exception in range calculation or querying yields an empty AnalogPlotData, whose
            // MeasurementsData is left at its default.
            return new AnalogPlotData();
        }
    }

    #endregion

    /// <summary>
    /// Haalt plotdata op.
    /// </summary>
    private AnalogPlotData GetAnalogLogData(DateTime startTime, DateTime endTime, int viewType, bool addFirstLast = true)
    {
        // Metadata is filled before the query, so an empty result still carries object, property,
        // unit and decimal information.
        var plotData = new AnalogPlotData
        {
            ObjectName = InputValue.ObjectName,
            PropertyName = InputValue.PropertyName,
            Units = InputValue.ValueData?.UnitDescription,
            DecimalPlaces = InputValue.ValueData?.DecimalPlaces,
        };

        var items = GetDataItems(startTime, endTime, (ZoomLevel)viewType);
        // GetDataItems returns null for an empty result, and also for a zoom level not handled by
        // its switch. Min, max, average and current value then keep their defaults.
        if (items == null)
        {
            return plotData;
        }

        // Statistics are taken before AddFirstAndLastEntry runs, so the boundary rows outside the
        // window never affect min, max or average.
        plotData.MinValue = items.Min(x => x.Value);
        plotData.MaxValue = items.Max(x => x.Value);
        plotData.AverageValue = items.Average(x => x.Value);

        var lastItem = items.LastOrDefault();
        if (lastItem != null)
        {
            // Items are ordered by time in every query branch, so the last item is the newest
            // value in the window.
            plotData.CurrentValue = lastItem.Value;
        }

        if (addFirstLast)
        {
            AddFirstAndLastEntry(items, startTime, endTime);
        }

        plotData.MeasurementsData = items;

        return plotData;
    }

    private List<AnalogLogItem>? GetDataItems(DateTime startTime, DateTime endTime, ZoomLevel zoomLevel)
    {
        var items = new List<AnalogLogItem>();
        // Hour zoom reads raw rows, and each wider zoom reads averages for coarser groups. Week
        // and Month share hourly grouping.
        switch (zoomLevel)
        {
            case ZoomLevel.Hour:
                items = GetItemsByTime(startTime, endTime);
                break;
            case ZoomLevel.Day:
                items = GetItemsByMinutes(startTime, endTime);
                break;
            case ZoomLevel.Week:
                items = GetItemsByHour(startTime, endTime);
                break;
            case ZoomLevel.Month:
                items = GetItemsByHour(startTime, endTime);
                break;
            case ZoomLevel.Year:
                items = GetItemsByHalfDay(startTime, endTime);
                break;
            case ZoomLevel.All:
                items = GetItemsByDay(startTime, endTime);
                break;
        }

        if (items.Any())
        {
            return items;
        }

        return null;
    }

    /// <summary>
    /// The before and after queries use strict &lt; and &gt;, while the range queries include both
    /// ends. A row exactly on a boundary is therefore never added twice.
    /// </summary>
    private void AddFirstAndLastEntry(List<AnalogLogItem> items, DateTime startTime, DateTime endTime)
    {
        // Haal laatste log voor eerste log
        var firstItem = GetFirstItemBefore(startTime);
        if (firstItem != null)
        {
            items.Insert(0, firstItem);
        }

        // Haal log na laatste log
        var lastItem = GetFirstItemAfter(endTime);
        if (lastItem != null)
        {
            items.Add(lastItem);
        }
    }

    #region Statistiek functions

    public AnalogPlotData GetStatData(DateTime startTime, DateTime endTime, GroupBy groupBy)
    {
        try
        {
            var plotData = new AnalogPlotData();

            var items = new List<AnalogLogItem>();
            // Any GroupBy other than Hour or Day leaves the list empty, and an empty
            // AnalogPlotData is returned.
            switch (groupBy)
            {
                case GroupBy.Hour:
                    items = GetItemsByHour(startTime, endTime);
                    break;
                case GroupBy.Day:
                    items = GetItemsByDay(startTime, endTime);
                    break;
            }

            if (!items.Any())
            {
                return plotData;
            }

            plotData.MinValue = items.Min(x => x.Value);
            plotData.MaxValue = items.Max(x => x.Value);
            plotData.AverageValue = items.Average(x => x.Value);

            // If a stored value is NaN, Average yields NaN. It is reported as 0 instead.
            if (double.IsNaN(plotData.AverageValue))
            {
                plotData.AverageValue = 0;
            }

            return plotData;
        }
        catch (Exception)
        {
            return new AnalogPlotData();
        }
    }

    /// <summary>
    /// Haalt chart data op van een specifiek gebied
    /// </summary>
    /// <param name="startTime">Start tijd</param>
    /// <param name="endTime">Eind tijd</param>
    private List<AnalogLogItem> GetItemsByTime(DateTime startTime, DateTime endTime)
    {
        using var db = GetDb();
        var items = db.Items
            .AsNoTracking()
            .Where(x => x.Time >= startTime && x.Time <= endTime)
            .OrderBy(x => x.Time)
            .ToList();

        // Performance: Downsample als er te veel data is (bijv. > 1000 punten)
        if (items.Count > 1000)
        {
            return DownsampleItems(items, 1000);
        }

        return items;
    }

    /// <summary>
    /// Downsampling algoritme om dataset te verkleinen tot target count.
    /// Gebruikt een algemene benadering (gemiddelde per bucket) om data snelheid te verbeteren.
    /// </summary>
    private List<AnalogLogItem> DownsampleItems(List<AnalogLogItem> items, int targetCount)
    {
        // Past this guard, items.Count > targetCount, so blockSize is above 1. Each bucket then
        // holds at least one item and the result has exactly targetCount entries.
        if (items.Count <= targetCount || targetCount <= 0)
        {
            return items;
        }

        var result = new List<AnalogLogItem>(targetCount);
        // Example: 2500 items and a target of 1000 give blockSize 2.5. The buckets are 0–2, 2–5
        // and 5–7, alternating between 2 and 3 items.
        double blockSize = (double)items.Count / targetCount;

        for (int i = 0; i < targetCount; i++)
        {
            int start = (int)(i * blockSize);
            int end = (int)((i + 1) * blockSize);
            if (end > items.Count) end = items.Count;

            // Bij kleinere blokken sampelen we alles gemiddeld
            if (start < end)
            {
                double sumVal = 0;
                int count = 0;
                long sumTime = 0;

                for (int j = start; j < end; j++)
                {
                    sumVal += items[j].Value;
                    // Ticks are summed as offsets from the first item in the bucket, so the long
                    // sum stays small.
                    sumTime += items[j].Time.Ticks - items[start].Time.Ticks;
                    count++;
                }

                if (count > 0)
                {
                    var avgVal = sumVal / count;
                    // The bucket's timestamp is the first item's ticks plus the mean offset. For
                    // items 10 and 30 ticks after the first, the mean offset is 20.
                    var avgTime = new DateTime(items[start].Time.Ticks + sumTime / count);
                    result.Add(new AnalogLogItem(avgTime, avgVal));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gemeenschappelijke methode om geaggregeerde data op te halen en en hun values te gemiddelden.
    /// Bij een periode langer dan 60 dagen worden alleen kwartiermetingen gebruikt.
    /// </summary>
    /// <param name="groupExpr">De SQL groepering</param>
    /// <param name="startTime">De startdatum</param>
    /// <param name="endTime">De einddatum</param>
    private List<AnalogLogItem> QueryAggregatedAnalog(string groupExpr, DateTime startTime, DateTime endTime)
    {
        using var db = GetDb();

        // The bounds are sent as text in "yyyy-MM-dd HH:mm:ss", so the SQL compares them as
        // strings. This assumes Time is stored in the same sortable layout.
        var sDate = startTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        var eDate = endTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        // In that layout, characters 15–16 are the minutes. For ranges over 60 days, only rows
        // logged at minute 00, 15, 30 or 45 are averaged.
        var isLongRange = (endTime - startTime).TotalDays > 60;
        var quarterFilter = isLongRange
            ? " AND (substr(Time, 15, 2) = '00' OR substr(Time, 15, 2) = '15' OR substr(Time, 15, 2) = '30' OR substr(Time, 15, 2) = '45')"
            : "";

        // groupExpr is inlined into the SQL text, while the range bounds go in as
        // SqliteParameters. Rows are grouped by the text label groupExpr builds, which is returned
        // as GroupTime.
        var rawResults = db.Database.SqlQueryRaw<AggregatedAnalogResult>($@"
                SELECT {groupExpr} AS GroupTime, AVG(Value) AS AvgValue
                FROM Items
                WHERE Time >= @start AND Time <= @end{quarterFilter}
                GROUP BY GroupTime
                ORDER BY GroupTime;",
            new Microsoft.Data.Sqlite.SqliteParameter("@start", sDate),
            new Microsoft.Data.Sqlite.SqliteParameter("@end", eDate)
        ).ToList();

        var mapped = new List<AnalogLogItem>();
        foreach (var r in rawResults)
        {
            // The group label comes back as text and is parsed into a DateTime. A row with a null
            // label or a label that does not parse is dropped.
            if (r.GroupTime != null && DateTime.TryParse(r.GroupTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
            {
                mapped.Add(new AnalogLogItem(dt, r.AvgValue));
            }
        }

        // Geen kwartiermetingen gevonden: zonder filter opnieuw ophalen
        if (isLongRange && mapped.Count == 0)
        {
            var fallbackResults = db.Database.SqlQueryRaw<AggregatedAnalogResult>($@"
                    SELECT {groupExpr} AS GroupTime, AVG(Value) AS AvgValue
                    FROM Items
                    WHERE Time >= @start AND Time <= @end
                    GROUP BY GroupTime
                    ORDER BY GroupTime;",
                new Microsoft.Data.Sqlite.SqliteParameter("@start", sDate),
                new Microsoft.Data.Sqlite.SqliteParameter("@end", eDate)
            ).ToList();

            foreach (var r in fallbackResults)
            {
                if (r.GroupTime != null && DateTime.TryParse(r.GroupTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
                {
                    mapped.Add(new AnalogLogItem(dt, r.AvgValue));
                }
            }
        }

        return mapped;
    }

    public List<AnalogLogItem> GetItemsByMinutes(DateTime startTime, DateTime endTime)
    {
        // Keeps "yyyy-MM-dd HH:mm" and appends ":00", so every row in the same minute shares one
        // group.
        return QueryAggregatedAnalog("substr(Time, 1, 16) || ':00'", startTime, endTime);
    }

    public List<AnalogLogItem> GetItemsByHour(DateTime startTime, DateTime endTime)
    {
        // Keeps the date and hour, then appends ":00:00". For example, 14:37:12 falls into the
        // 14:00:00 group.
        return QueryAggregatedAnalog("substr(Time, 1, 13) || ':00:00'", startTime, endTime);
    }

    public List<AnalogLogItem> GetItemsByDay(DateTime startTime, DateTime endTime)
    {
        // Keeps only the date and sets the time to midnight, giving one average per calendar day.
        return QueryAggregatedAnalog("substr(Time, 1, 10) || ' 00:00:00'", startTime, endTime);
    }

    public List<AnalogLogItem> GetItemsByHalfDay(DateTime startTime, DateTime endTime)
    {
        // Keeps the date plus the following space, then chooses 00:00:00 or 12:00:00 by hour. An
        // hour of 17 lands in the 12:00:00 group.
        return QueryAggregatedAnalog("substr(Time, 1, 11) || CASE WHEN CAST(substr(Time, 12, 2) AS INTEGER) < 12 THEN '00:00:00' ELSE '12:00:00' END", startTime, endTime);
    }

    public List<AnalogLogItem> GetItemsByWeek(DateTime startTime, DateTime endTime)
    {
        return QueryAggregatedAnalog("date(Time, 'weekstart')", startTime, endTime);
    }

    public List<AnalogLogItem> GetItemsByMonth(DateTime startTime, DateTime endTime)
    {
        // Keeps "yyyy-MM" and appends "-01 00:00:00", so each month groups under its first day.
        return QueryAggregatedAnalog("substr(Time, 1, 7) || '-01 00:00:00'", startTime, endTime);
    }

    /// <summary>
    /// Returns the earliest row strictly after endTime, or null when none exists.
    /// AddFirstAndLastEntry appends it after the window.
    /// </summary>
    private AnalogLogItem? GetFirstItemAfter(DateTime endTime)
    {
        using var db = GetDb();
        var firstAfter = db.Items
            .AsNoTracking()
            .Where(x => x.Time > endTime)
            .OrderBy(x => x.Time)
            .FirstOrDefault();

        return firstAfter;
    }

    /// <summary>
    /// Returns the newest row strictly before startTime, or null. AddFirstAndLastEntry inserts it
    /// at index 0.
    /// </summary>
    private AnalogLogItem? GetFirstItemBefore(DateTime startTime)
    {
        using var db = GetDb();
        var firstBefore = db.Items
            .AsNoTracking()
            .Where(x => x.Time < startTime)
            .OrderByDescending(x => x.Time)
            .FirstOrDefault();

        return firstBefore;
    }

    #endregion

    public AnalogStatisticsData GetStatisticsData(long startTicks, long endTicks)
    {
        var startTime = Time.JavaTimeStampToDateTime(startTicks);
        var endTime = Time.JavaTimeStampToDateTime(endTicks);

        // View type 0 is cast to ZoomLevel and selects the query granularity. With addFirstLast
        // false, only rows inside the range feed the statistics.
        var plotData = GetAnalogLogData(startTime, endTime, 0, false);

        return new AnalogStatisticsData(plotData);
    }

    public BOSCommon.Common.StatisticsData GetReportStatistics(DateTime startTime, DateTime endTime)
    {
        // Uses the same path as GetStatisticsData but takes DateTimes directly instead of
        // timestamps.
        var plotData = GetAnalogLogData(startTime, endTime, 0, false);
        return new BOSCommon.Common.StatisticsData(plotData);
    }

    /// <summary>
    /// SqlQueryRaw maps result columns to these properties by name. They must match the aliases
    /// GroupTime and AvgValue in the SQL.
    /// </summary>
    private class AggregatedAnalogResult
    {
        public string? GroupTime { get; set; }
        public double AvgValue { get; set; }
    }
}
