using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Devices.Scenarios;
using LW14.StandIn;
using RenriLia.Dali.Common;
using RenriLia.Dali.Devices;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// The Dali node in the running server, its bus path pointed at the LW14 stand-in (lamps at short
    /// addresses 3 and 10); then the DALI frame encoding and the reply rules the driver rests on.
    /// </summary>
    public class DaliTests
    {
        [Fact]
        public async Task Dali_discovers_lamps_switches_one_and_reads_back_status_and_level()
        {
            var path = Path.Combine(Path.GetTempPath(), "lw14-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".sock");
            using var lw14 = new LW14Interface(path, new byte[] { 3, 10 });
            lw14.Start();
            using var server = new ServerFixture();
            server.Devices.AddSubnode("Dali", new RenriLia.Dali.Dali()).SetSetting("BusFileName", path);
            server.Restart();

            var dali = server.Devices.GetNode("Dali", true);
            await Wait.UntilAsync(() => (bool)dali.GetValue("Connected"), 30000, "the Dali node to connect");
            dali.CallFunction("DiscoverLamps");
            // Waits for `Lamp10` rather than `Lamp3`, since Lamp3 is switched next and needs only
            // to exist.
            await Wait.UntilAsync(() => dali.GetNode("Lamp10") != null, 30000, "discovery to add Lamp10");

            // Queued after the last discovery query, so the read back also ends discovery.
            var lamp = dali.GetNode("Lamp3", true);
            lamp.CallFunction("TurnOn");
            // 254 is the top DALI arc level, so a lamp switched on reads back 254.
            await Wait.UntilAsync(() => (byte)lamp.GetValue("ActualLevel") == 254 && (bool)lamp.GetValue("LampPowerOn"), 10000, "Lamp3 to read back on");
            // Ordinal order puts "Lamp10" before "Lamp3", because '1' sorts below '3'; exactly
            // these two children show that discovery added nothing else.
            Assert.Equal(new[] { "Lamp10", "Lamp3" }, dali.GetChildren().Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
            // Lamp 10 stays at 0, so `TurnOn` reached only Lamp3's short address.
            Assert.Equal(0, lw14.GetLamp(10).Level);

            dali.CallFunction("SendDirectPowerLevelBroadcast", 100);
            await Wait.UntilAsync(() => (byte)dali.GetNode("Lamp10", true).GetValue("ActualLevel") == 100, 10000, "Lamp10 to read back the broadcast level");
            Assert.Equal(100, lw14.GetLamp(3).Level);

            lamp.CallFunction("TurnOff");
            await Wait.UntilAsync(() => !(bool)lamp.GetValue("LampPowerOn"), 10000, "Lamp3 to read back off");
            Assert.Equal(0, lw14.GetLamp(3).Level);
        }

        [Fact]
        public async Task A_lamp_read_while_it_is_being_added_does_not_end_the_cyclical_read_of_the_others()
        {
            var path = Path.Combine(Path.GetTempPath(), "lw14-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".sock");
            using var lw14 = new LW14Interface(path, new byte[] { 3 });
            lw14.Start();
            using var server = new ServerFixture();
            var dali = server.Devices.AddSubnode("Dali", new RenriLia.Dali.Dali());
            dali.SetSetting("BusFileName", path);
            // Lamp3 is in the saved tree before the restart, so it is read cyclically from the
            // start without discovery.
            dali.AddSubnode("Lamp3", new OnOffLamp { Address = 3 });
            server.Restart();
            dali = server.Devices.GetNode("Dali", true);
            var lamp = dali.GetNode("Lamp3", true);
            await Wait.UntilAsync(() => (bool)dali.GetValue("Connected"), 30000, "the Dali node to connect");

            // The new lamp is in the tree, not yet initialised, for longer than a read pass.
            dali.AddSubnode("Lamp5", new SlowLamp { Address = 5 });
            lw14.GetLamp(3).Level = 77;
            await Wait.UntilAsync(() => (byte)lamp.GetValue("ActualLevel") == 77, 10000, "Lamp3's level read cyclically");
        }

        /// <summary>A lamp whose creation takes a while, as one added while the server is busy.</summary>
        public class SlowLamp : OnOffLamp
        {
            protected override void OnCreate()
            {
                base.OnCreate();
                // Sleeps after the base creation, holding the new lamp half-initialised for 1.5 s.
                System.Threading.Thread.Sleep(1500);
            }
        }

        [Fact]
        public void Address_byte_carries_short_or_group_address_and_command_bit()
        {
            // Short address 5 shifted left gives 0x0A; the command selection bit sets bit 0,
            // making 0x0B.
            Assert.Equal(0x0B, new DaliAddress(DeviceAddressType.Short, 5).GetAddress(SelectionBit.Command));
            // With the direct lamp power selection bit, bit 0 stays clear: 5 shifted left is 0x0A.
            Assert.Equal(0x0A, new DaliAddress(DeviceAddressType.Short, 5).GetAddress(SelectionBit.DirectLampPower));
            // Group addresses set bit 7: 0x80 | (3 << 1) | 1 = 0x87.
            Assert.Equal(0x87, new DaliAddress(DeviceAddressType.Group, 3).GetAddress(SelectionBit.Command));
            // Group 63 is the broadcast address; larger addresses are cut to 63.
            Assert.Equal(0xFF, new DaliAddress(DeviceAddressType.Group, 63).GetAddress(SelectionBit.Command));
            // Short address 70 is cut to 63, and 63 shifted left is 0x7E.
            Assert.Equal(0x7E, new DaliAddress(DeviceAddressType.Short, 70).GetAddress(SelectionBit.DirectLampPower));
        }

        [Fact]
        public void Replies_set_the_flags_of_a_status_query_and_the_level_of_a_level_query_for_their_lamp_only()
        {
            var lamp = new OnOffLamp { Address = 3 };
            // 0x85 sets bits 0, 2 and 7, which the assertions below read as ballast failure, lamp
            // power on and power failure.
            lamp.UpdateStatus(0x85, (byte)QueryCommand.QueryStatus, 3);
            // 0x40 answers for address 4, so the lamp at address 3 ignores it and
            // `MissingShortAddress` stays false.
            lamp.UpdateStatus(0x40, (byte)QueryCommand.QueryStatus, 4);
            // A level query's reply sets `ActualLevel` to the reply value, here 200.
            lamp.UpdateStatus(200, (byte)QueryCommand.QueryActualLevel, 3);

            Assert.True(lamp.BallastFailure && lamp.LampPowerOn && lamp.PowerFailure);
            Assert.False(lamp.LampFailure || lamp.LimitError || lamp.TerminateFading || lamp.ResetState || lamp.MissingShortAddress);
            Assert.Equal(200, lamp.ActualLevel);
        }
    }
}
