using System.Collections.Generic;
using System.IO;
using System.Linq;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using RenriLia.Tasks;
using RenriLia.Tasks.Common.DataLogger;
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
                logger.InputValue = RunningServer.ValueOf(temperature);
                logger.LimitDataBaseWrites = false;

                server.Reload();
                temperature = server.Tasks.GetNode("Temperature", true);
                NodeHost loggerHost = server.Tasks.GetNode("TemperatureLog", true);

                foreach (double value in new[] { 20.5, 21.0, 21.5 })
                {
                    int before = Rows(loggerHost).Count;
                    temperature.SetValue("Value", value);
                    Assert.True(RunningServer.WaitFor(() => Rows(loggerHost).Count == before + 1));
                }

                List<AnalogLogItem> rows = Rows(loggerHost);
                Assert.Equal(new[] { 21.5, 21.0, 20.5 }, rows.Select(x => x.Value).ToArray());
                Assert.True(File.Exists(Path.Combine(loggerHost.DataPath, "Measurements2.db")));

                loggerHost.CallFunction("DeleteAllData");
                Assert.Empty(Rows(loggerHost));
            }
        }

        private static List<AnalogLogItem> Rows(NodeHost loggerHost)
        {
            return (List<AnalogLogItem>)loggerHost.CallFunction("GetLogData", new LogFilter());
        }
    }
}
