/*
 * Drives an analog logger from end to end. A Double variable on a fresh TestServer feeds a logger
 * node, and two values are written and waited for one at a time. The configurator's LogPanel is
 * then checked to list them, newest first. The logger's database file is copied out through the
 * configurator's node copy. The panel's Clear button must then empty both the grid and the
 * server's rows, and writing the saved file back must restore the two values. Rows reads the
 * server's log directly, so every wait compares the panel against the server's own data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig;
using BOSConfig.Editors.Tasks.Config.DataLoggerEditors;
using RenriLia.Tasks.Common.DataLogger;
using Xunit;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>008's data logger panel (DataPanel with its LogPanel) opened from the grid against a started server.</summary>
    public class DataLoggerEditorTests
    {
        [Fact]
        public void AnalogLog_DataShowsInItsPanel_IsClearedThere_AndItsBackupRestoresIt()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost temperature = server.Root.GetNode("Tasks").AddSubnode("Temperature", new RenriLia.Tasks.Variable.Double());
                NodeHost log = server.Root.GetNode("Tasks").AddSubnode("TemperatureLog", new RenriLia.Tasks.AnalogLog());
                // Each change of the input must produce its own row, because the loop below waits
                // for exactly one more row per value.
                log.SetSetting("LimitDataBaseWrites", false);
                log.SetSetting("InputValue", new ValueReference { ObjectName = temperature.Path, PropertyName = "Value" });
                // The logger follows its input once started with it (a restart after the setting runs in the background).
                server.Restart();
                // Both hosts are fetched again by path after the restart, so later calls go to the
                // nodes of the running tree.
                temperature = server.Root.GetNode(temperature.Path);
                log = server.Root.GetNode(log.Path);
                foreach (double value in new[] { 20.5, 21.0 })
                {
                    // The count is taken before each write and the wait is for exactly one more
                    // row, which keeps the order fixed: 20.5 is stored before 21.0 is set.
                    int before = Rows(log).Count;
                    temperature.SetValue("Value", value);
                    ui.WaitUntil(() => Rows(log).Count == before + 1, "the logger to write " + value);
                }

                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ShowPanels(ui, panel, log.Path);
                // The panel may not be open yet when first polled, so the null-conditional keeps
                // the wait polling instead of throwing.
                ui.WaitUntil(() => OpenPanel<LogPanel>()?.Grid.Rows.Count == 2, "the logged data in the panel");
                // The grid lists newest first: 21.0 was written last, so it is the first row.
                Assert.Equal(new object[] { 21.0, 20.5 }, ui.Invoke(() => OpenPanel<LogPanel>().Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Value"].Value).ToArray()));

                // The panel's backup (the logger's database from the server), its Clear, and the backup restored.
                NodeHost copy = panel.Configuration.GetNode(log.Path);
                // A fresh temporary file receives the copy; it is deleted once the restore is
                // checked.
                string backup = Path.GetTempFileName();
                using (Stream file = copy.GetDataFile("Measurements2.db"))
                using (Stream saved = File.Create(backup))
                {
                    file.CopyTo(saved);
                }

                // A SQLite database file begins with the 15 ASCII characters "SQLite format 3", so
                // this checks that the copy is a real database file and not something else.
                Assert.StartsWith("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(backup), 0, 15));
                // Clear is found by its text among the items of every ToolStrip under the panel;
                // Single fails the test if no item or more than one matches.
                ui.Invoke(() => Descendants(OpenPanel<LogPanel>()).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Text == "Clear").PerformClick());
                ui.WaitUntil(() => OpenPanel<LogPanel>().Grid.Rows.Count == 0 && Rows(log).Count == 0, "the data cleared");
                // Wait blocks until the upload through the copy node finishes, so the read below
                // sees the restored rows.
                copy.SetDataFileAsync(backup, "Measurements2.db").Wait();
                // The server returns the restored rows newest first, the same order the grid
                // showed before the Clear.
                Assert.Equal(new[] { 21.0, 20.5 }, Rows(server.Root.GetNode(log.Path)).Select(x => x.Value));
                File.Delete(backup);
            }
        }

        private static List<AnalogLogItem> Rows(NodeHost log)
        {
            // Every call asks the server anew through the node's GetLogData function with an empty
            // LogFilter, so each wait sees the current rows.
            return (List<AnalogLogItem>)log.CallFunction("GetLogData", new LogFilter());
        }
    }
}
