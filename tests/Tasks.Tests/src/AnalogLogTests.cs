/*
 * Tests data loggers on a running server. A variable node and a logger whose input points at the
 * variable's value are added, and the server reloads so both nodes run. The test then sets values
 * and polls the logger's GetLogData function until rows appear. Both nodes are looked up again
 * after Reload and used from then on. The last test writes rows into an analog table directly and
 * checks the hourly chart data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSCommon.References;
using RenriLia.Tasks;
using RenriLia.Tasks.Common.DataLogger;
using RenriLia.Tasks.Loggers.Database;
using Xunit;
using DoubleVariable = RenriLia.Tasks.Variable.Double;

namespace Tasks.Tests
{
    /// <summary>
    /// An analog logger writes each new value of its input as a row of its own SQLite file (under
    /// Mono, through Debian's libsqlite3) and returns the rows.
    /// </summary>
    public class AnalogLogTests
    {
        [Fact]
        public void InputChanges_AreWrittenAndReadBack()
        {
            using (var server = new RunningServer())
            {
                NodeHost temperature = server.Tasks.AddSubnode("Temperature", new DoubleVariable());
                var logger = (AnalogLog)server.Tasks.AddSubnode("TemperatureLog", new AnalogLog()).NodeObject;
                // The logger's input is a reference to the variable's value.
                logger.InputValue = RunningServer.ValueOf(temperature);
                logger.LimitDataBaseWrites = false;

                server.Reload();
                temperature = server.Tasks.GetNode("Temperature", true);
                NodeHost loggerHost = server.Tasks.GetNode("TemperatureLog", true);

                foreach (double value in new[] { 20.5, 21.0, 21.5 })
                {
                    // One write at a time: a value that comes while one runs is dropped.
                    System.Threading.Thread.Sleep(300);
                    int before = Rows(loggerHost).Count;
                    temperature.SetValue("Value", value);
                    // Polls until exactly one more row exists, so each value is written before the
                    // next is set.
                    Assert.True(RunningServer.WaitFor(() => Rows(loggerHost).Count == before + 1));
                }

                List<AnalogLogItem> rows = Rows(loggerHost);
                // Rows come back newest first.
                Assert.Equal(new[] { 21.5, 21.0, 20.5 }, rows.Select(x => x.Value).ToArray());
                Assert.True(File.Exists(Path.Combine(loggerHost.DataPath, "Measurements2.db")));

                // DeleteAllData is called by name as a node function and leaves no rows.
                loggerHost.CallFunction("DeleteAllData");
                Assert.Empty(Rows(loggerHost));
            }
        }

        [Fact]
        public void CounterLog_AddsDeltasIntoItsRow()
        {
            using (var server = new RunningServer())
            {
                NodeHost meter = server.Tasks.AddSubnode("Meter", new DoubleVariable());
                var logger = (CounterLog)server.Tasks.AddSubnode("MeterLog", new CounterLog()).NodeObject;
                logger.InputValue = RunningServer.ValueOf(meter);

                server.Reload();
                meter = server.Tasks.GetNode("Meter", true);
                NodeHost loggerHost = server.Tasks.GetNode("MeterLog", true);

                meter.SetValue("Value", 10.0);
                // The first reading creates the logger's single row.
                Assert.True(RunningServer.WaitFor(() => CounterRows(loggerHost).Count == 1));
                // A reading that comes while a write is still running is only counted, not written.
                System.Threading.Thread.Sleep(300);
                meter.SetValue("Value", 15.0);

                // Readings of one write interval share a row: its value is the last reading.
                Assert.True(RunningServer.WaitFor(() => CounterRows(loggerHost).Count == 1 && CounterRows(loggerHost)[0].Value == 15.0));
                Assert.Equal(15.0, CounterRows(loggerHost)[0].Total, 6);
            }
        }

        [Fact]
        public void HourChart_OfManyReadings_IsDownsampledInTimeOrder()
        {
            using (var folder = new BOSServer.Tests.TestDataFolder())
            {
                // The table lives in a folder owned by the using block and uses an empty value
                // reference, so no server is needed.
                var table = new AnalogLogTable(folder.Folder, new ValueReference());
                table.EnsureCreated();
                // 15000 readings in the hour, so each chart point averages 15 of them.
                var start = new DateTime(2024, 1, 1, 12, 0, 0);
                using (var db = table.GetDb())
                {
                    // 15000 readings, one every 200 ms, span 3000 s, which is within the hour; the
                    // values cycle from 0 to 9.
                    db.Items.AddRange(Enumerable.Range(0, 15000).Select(i => new AnalogLogItem(start.AddMilliseconds(200.0 * i), i % 10)));
                    db.SaveChanges();
                }

                // The end time is one hour after the first reading, and the zoom level is passed
                // as its integer value.
                List<AnalogLogItem> points = table.GetPlotData(start.AddHours(1), (int)ZoomLevel.Hour).MeasurementsData;

                Assert.Equal(1000, points.Count);
                // The first point carries the time of reading 7, the middle of readings 0 to 14,
                // which is 7 × 200 = 1400 ms after the start.
                Assert.Equal(start.AddMilliseconds(200.0 * 7), points[0].Time);
                // Each point must be later than the one before it.
                Assert.True(points.Zip(points.Skip(1), (a, b) => a.Time < b.Time).All(x => x));
            }
        }

        private static List<CounterLogItem> CounterRows(NodeHost loggerHost)
        {
            // CallFunction's result is cast to the logger's item list; an empty LogFilter sets no
            // paging, search or time bounds.
            return (List<CounterLogItem>)loggerHost.CallFunction("GetLogData", new LogFilter());
        }

        private static List<AnalogLogItem> Rows(NodeHost loggerHost)
        {
            return (List<AnalogLogItem>)loggerHost.CallFunction("GetLogData", new LogFilter());
        }
    }
}
