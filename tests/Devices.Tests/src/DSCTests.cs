using System;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using Devices.Scenarios;
using DSC.StandIn;
using RenriLia.DSC.Common;
using RenriLia.DSC.Driver.Common;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A DSC node under Devices against the IT100 stand-in on a pseudo-terminal (its COM Port): the panel's
    /// labels add the partition and zones, a partition is armed and disarmed (a wrong code refused, a
    /// zone alarm pushed by the panel shown until the disarm ends it), the fire panic key raises the fire
    /// alarm, an opened zone shows, and a line with a bad checksum is dropped.
    /// </summary>
    public class DSCTests
    {
        [Fact]
        public async Task DSC_lists_partitions_and_zones_arms_disarms_and_shows_an_open_zone()
        {
            using var panel = new IT100("1234");
            using var server = new ServerFixture();
            NodeHost dsc = server.Devices.AddSubnode("Panel", new RenriLia.DSC.DSC());
            dsc.SetSetting("COMPort", panel.SlavePath);

            // The status report (650) follows the labels on the same thread: a ready partition has been added and initialized.
            await Wait.UntilAsync(() => dsc.GetNode(@"Partitions\House", true)?.GetValue("Ready") is true, 20000, "the panel's labels and status");
            NodeHost house = dsc.GetNode(@"Partitions\House", true);
            Assert.True((bool)dsc.GetValue("Connected"));
            Assert.Equal(1, house.GetSetting("PartitionNumber"));
            Assert.Equal(3, dsc.GetNode(@"Zones\Kitchen Window", true).GetSetting("ZoneNumber"));

            house.CallFunction("Away");
            await Wait.UntilAsync(() => (bool)house.GetValue("ArmedAway"), 10000, "armed away");
            Assert.Equal(0, panel.Armed[1]);

            house.CallFunction("DisarmWithPIN", "9999");
            await Wait.UntilAsync(() => (PartitionState)house.GetValue("Status") == PartitionState.InvalidAccessCode, 10000, "the wrong code refused");
            Assert.True(panel.Armed.ContainsKey(1));
            // A zone alarm (601, 654) shows on the zone and the partition until the disarm ends it (655, 602).
            panel.Alarm(2);
            NodeHost hall = dsc.GetNode(@"Zones\Hall Motion", true);
            await Wait.UntilAsync(() => (bool)house.GetValue("InAlarm") && (bool)hall.GetValue("ZoneAlarm"), 10000, "the zone alarm");
            house.CallFunction("DisarmWithPIN", "1234");
            await Wait.UntilAsync(() => (PartitionState)house.GetValue("Status") == PartitionState.Disarmed, 10000, "disarmed");
            Assert.False(panel.Armed.ContainsKey(1));
            Assert.False((bool)house.GetValue("InAlarm") || (bool)hall.GetValue("ZoneAlarm"));

            // The fire panic key (060 1) raises the panel's fire key alarm (621).
            dsc.CallFunction("FirePanicAlarm");
            await Wait.UntilAsync(() => (bool)dsc.GetValue("FireKeyAlarm"), 10000, "the fire key alarm");

            // A zone-open line with a wrong checksum is dropped; the good one after it is taken.
            panel.SendRaw("6090030A");
            panel.SetZone(2, true);
            await Wait.UntilAsync(() => (bool)hall.GetValue("Value"), 10000, "the hall zone open");
            Assert.False((bool)dsc.GetNode(@"Zones\Kitchen Window", true).GetValue("Value"));

            // The baud-rate editor the setting names (038's Devices.DSC.BaudRateSelector) opens on the panel's rates;
            // dismissed without a pick, it keeps the current rate (the list's first).
            var baud = dsc.NodeObject.NodeSettings.First(d => d.Name == "BaudRate");
            var dropDown = new DropDown();
            Assert.Equal(9600, ((UITypeEditor)baud.GetEditor()).EditValue(Config.Tests.SettingsGridUi.Context(dsc, "BaudRate"), dropDown, 9600));
            Assert.Equal(new[] { 9600, 19200, 38400, 57600, 115200 }, dropDown.Items);
        }

        [Fact]
        public void Command_is_framed_with_the_byte_sum_checksum_and_CRLF()
        {
            Assert.Equal("00090\r\n", Encoding.ASCII.GetString(new DSCQueueItem("Ping", "000").Data));
            // The sum wraps at 256: 495 is 0xEF.
            Assert.Equal("0401123400EF\r\n", Encoding.ASCII.GetString(new DSCQueueItem("PartitionDisarm", "0401123400").Data));
        }

        internal sealed class DropDown : IServiceProvider, IWindowsFormsEditorService
        {
            public int[] Items { get; private set; }

            public object GetService(Type serviceType) => this;

            public void DropDownControl(Control control) => Items = ((ListBox)control).Items.Cast<int>().ToArray();

            public void CloseDropDown()
            {
            }

            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
        }
    }
}
