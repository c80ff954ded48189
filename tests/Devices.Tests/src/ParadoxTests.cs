using System;
using System.Drawing.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSConfig.Editors.Common.Config.Helpers;
using Devices.Scenarios;
using ParadoxPRT3.StandIn;
using RenriLia.Paradox;
using RenriLia.Paradox.Common;
using RenriLia.Paradox.Driver.Data;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Paradox node under Devices against the PRT3 stand-in on a pseudo-terminal: a partition is
    /// armed and disarmed with the panel's code (a wrong code is refused), an opened zone and an alarm
    /// pushed by the panel show in the nodes' values.
    /// </summary>
    public class ParadoxTests
    {
        [Fact]
        public async Task Paradox_arms_and_disarms_a_partition_and_shows_zone_events()
        {
            using var panel = new PRT3StandIn("1234");
            using var server = new ServerFixture();
            var added = server.Devices.AddSubnode("Paradox", new Paradox());
            added.SetSetting("COMPort", panel.SlavePath);
            added.GetNode("Partitions", true).AddSubnode("Area 1", new Partition());
            added.GetNode("Zones", true).AddSubnode("Door", new Zone()).SetSetting("ZoneNumber", 5);
            server.Restart();

            var paradox = server.Devices.GetNode("Paradox", true);
            var area = paradox.GetNode(@"Partitions\Area 1", true);
            var zone = paradox.GetNode(@"Zones\Door", true);
            await Wait.UntilAsync(() => (bool)area.GetValue("Ready"), 15000, "the area's status poll");

            area.CallFunction("ArmRegular");
            await Wait.UntilAsync(() => (PartitionState)area.GetValue("Status") == PartitionState.Armed, 10000, "the area to arm");
            Assert.Equal('A', panel.ArmState(1));

            // A wrong code: the panel answers &fail and stays armed.
            area.CallFunction("DisarmWithPIN", "9999");
            await Wait.UntilAsync(() => panel.Commands.Contains("AD0019999"), 10000, "the disarm with the wrong code");
            int sent = panel.Commands.Count;
            await Wait.UntilAsync(() => panel.Commands.Count > sent, 10000, "the next poll after the refusal");
            Assert.Equal('A', panel.ArmState(1));
            area.CallFunction("Disarm");
            await Wait.UntilAsync(() => panel.ArmState(1) == 'D', 10000, "the panel to disarm");
            Assert.Contains("AD0011234", panel.Commands);

            panel.SetZone(5, 1, true);
            await Wait.UntilAsync(() => (bool)zone.GetValue("Open"), 10000, "the zone open event");
            panel.Alarm(5, 1);
            await Wait.UntilAsync(() => (bool)zone.GetValue("InAlarm") && (bool)area.GetValue("Alarm"), 10000, "the alarm");

            // The baud-rate editor the setting names (038's Devices.Paradox.Editors.BaudRateSelector) lists the PRT3's rates.
            var baud = paradox.NodeObject.NodeSettings.First(d => d.Name == "BaudRate");
            var list = new RatePicker();
            Assert.Equal(57600, ((UITypeEditor)baud.GetEditor()).EditValue(Config.Tests.SettingsGridUi.Context(paradox, "BaudRate"), list, 9600));
            Assert.Equal(new[] { 1200, 2400, 4800, 9600, 19200, 57600 }, list.Rates);
        }

        [Fact]
        public void Status_replies_are_read_by_position()
        {
            // RA: arm letter, zone in memory, trouble, not ready (O = ready), in programming, alarm, strobe.
            var area = new Partition { PartitionNumber = 1 };
            area.OnStatusRequest(2, "AOOOOOO");
            Assert.Equal(PartitionState.Unknown, area.Status);
            area.OnStatusRequest(1, "SOONOOO");
            Assert.Equal(PartitionState.StayArmed, area.Status);
            Assert.True(area.Armed && area.StayArmed && !area.Ready);
            area.OnStatusRequest(1, "SOTOOAO");
            Assert.Equal(PartitionState.InAlarm, area.Status);
            Assert.True(area.Trouble && area.Alarm && area.Ready);
            area.OnStatusRequest(1, "DOOOOOO");
            Assert.Equal(PartitionState.Disarmed, area.Status);
            Assert.False(area.Armed || area.StayArmed || area.Alarm);
        }

        [Fact]
        public void Arming_cancelled_with_a_user_code_during_the_exit_delay_shows_disarmed()
        {
            // The panel's events: exit delay (G065N001), then the user's code disarms (G014); its status stays 'D'.
            var area = new Partition { PartitionNumber = 1 };
            area.OnSystemEventReceived(EventGroup.Status2, (int)Status2.ExitDelay, 1);
            Assert.Equal(PartitionState.ExitDelay, area.Status);
            area.OnSystemEventReceived(EventGroup.DisarmWithUserCode, 1, 1);
            area.OnStatusRequest(1, "DOOOOOO");
            Assert.Equal(PartitionState.Disarmed, area.Status);
            Assert.False(area.ExitDelay);
        }

        /// <summary>The settings grid's drop-down: picks the highest rate of the list it is shown.</summary>
        private sealed class RatePicker : IServiceProvider, IWindowsFormsEditorService
        {
            public int[] Rates { get; private set; }

            public object GetService(Type serviceType) => this;

            public void DropDownControl(Control control)
            {
                var list = (ListBox)control;
                Rates = list.Items.Cast<int>().ToArray();
                list.SelectedItem = Rates.Max();
            }

            public void CloseDropDown()
            {
            }

            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
        }
    }
}
