/*
 * Tests the log store, each test using its own folder under the temp path. Dispose deletes that
 * folder and its contents afterwards. The tests cover paging, column search, reopening a folder,
 * clearing a table, exclusive time bounds, the debug switch, and how search text is split into
 * column filters. Some tests open a second LogStore on the same folder to show that the rows live
 * in the folder and not in the object.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using Xunit;

namespace Services.Tests
{
    public class LogStoreTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets a new GUID and never sees another
        /// test's logs.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "bos-logs-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(mFolder))
            {
                Directory.Delete(mFolder, true);
            }
        }

        [Fact]
        public void DeviceMessagesComeBackNewestFirstInPages()
        {
            var store = new LogStore(mFolder);
            for (int i = 1; i <= 5; i++)
            {
                store.LogDeviceMessage(MessageType.Warning, "DorroFen", "General\\Lamp" + i, "message " + i);
            }

            // With five messages newest first and two per page, page 1 holds messages 5 and 4,
            // page 2 holds 3 and 2, and page 3 holds only message 1.
            var page1 = store.Devices.Get(new LogFilter { CurrentPage = 1, Limit = 2 });
            var page3 = store.Devices.Get(new LogFilter { CurrentPage = 3, Limit = 2 });

            Assert.Equal(new[] { "message 5", "message 4" }, page1.Select(m => m.Message));
            Assert.Equal("message 1", Assert.Single(page3).Message);
        }

        [Fact]
        public void SearchTextMatchesNamedColumns()
        {
            var store = new LogStore(mFolder);
            store.LogDeviceMessage(MessageType.Error, "DorroFen", "Kitchen\\Light", "timeout");
            store.LogDeviceMessage(MessageType.Error, "DorroFen", "Garage\\Door", "kitchen sensor missing");

            // The device: prefix limits the word to the Device column, so only Kitchen\Light
            // matches. Without a prefix the word also matches the other row's message text,
            // regardless of case.
            var byDevice = store.Devices.Get(new LogFilter { SearchText = "device:kitchen" });
            var byAnyColumn = store.Devices.Get(new LogFilter { SearchText = "kitchen" });

            Assert.Equal("Kitchen\\Light", Assert.Single(byDevice).Device);
            Assert.Equal(2, byAnyColumn.Count);
        }

        [Fact]
        public async Task LogsSurviveARestartAndClearEmptiesThem()
        {
            var store = new LogStore(mFolder);
            store.LogDeviceMessage(MessageType.Information, "DorroFen", "General\\Users", "synchronised");
            store.Admin.Add(new AdminLog { User = "admin", SourceType = "Configuration", Message = "saved" });

            var reopened = new LogStore(mFolder);
            Assert.Equal("synchronised", Assert.Single(reopened.Devices.Get(new LogFilter())).Message);
            var next = reopened.LogDeviceMessage(MessageType.Information, "DorroFen", "General", "second");
            // IDs continue from the rows already stored, so the second message gets ID 2.
            Assert.Equal(2, next.ID);

            await reopened.ClearAsync(AdminLog.TableName);
            Assert.Empty(new LogStore(mFolder).Admin.Get(new LogFilter()));
        }

        [Fact]
        public void TimeBoundsAreExclusive()
        {
            var store = new LogStore(mFolder);
            var row = store.LogDeviceMessage(MessageType.Information, "DorroFen", "General", "now");

            // An end time equal to the row's own time leaves the row out. A start time one second
            // earlier keeps it.
            Assert.Empty(store.Devices.Get(new LogFilter { EndTime = row.Time }));
            Assert.Single(store.Devices.Get(new LogFilter { StartTime = row.Time.AddSeconds(-1) }));
        }

        [Fact]
        public void DebugAndMonitorLinesFollowTheirSwitches()
        {
            var store = new LogStore(mFolder);
            DebugLog.DebugEnabled = false;
            store.WriteDebug(DebugLogSourceType.Server, "", "hidden");
            DebugLog.DebugEnabled = true;
            store.WriteDebug(DebugLogSourceType.Server, "", "shown");
            // DebugEnabled is static, so it is reset here and later tests start with debug off.
            DebugLog.DebugEnabled = false;

            Assert.Equal("shown", Assert.Single(store.Debug.Get(new LogFilter())).Message);
        }

        [Fact]
        public void SearchFilterKeepsUnknownPrefixesAsPlainWords()
        {
            var filter = new SearchFilter();
            filter.SetSearchCriteria("device:lamp 12:30 \"two words\"", new[] { "device", "message" });

            // 12 is not a known column, so "12:30" stays a plain word with an empty column name.
            // The quotes keep "two words" as one value.
            Assert.Equal(new[] { "device", "", "" }, filter.ColumnFilters.Select(c => c.ColumnName));
            Assert.Equal(new[] { "lamp", "12:30", "two words" }, filter.ColumnFilters.Select(c => c.ColumnValue));
        }
    }
}
