using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Log.Filters;
using Devices.Scenarios;
using RenriLia.Satel;
using RenriLia.Satel.Driver;
using RenriLia.Satel.Driver.Common;
using RenriLia.Satel.Driver.Helpers;
using SatelIntegra.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Satel node added under Devices against the INTEGRA stand-in on 127.0.0.1 (its own port).
    /// </summary>
    public class SatelTests
    {
        [Fact]
        public async Task Satel_arms_a_partition_switches_an_output_shows_a_violated_zone_and_a_wrong_code()
        {
            using var panel = new IntegraPanel(IPAddress.Loopback, 0, "1111");
            panel.Start();
            using var server = new ServerFixture();
            var satel = server.Devices.AddSubnode("Satel", new Satel());
            satel.SetSetting("IPAddress", "127.0.0.1");
            satel.SetSetting("Port", panel.Port);
            var partition = satel.GetNode("Partitions", true).AddSubnode("Partition 1", new Partition());
            var zone = satel.GetNode("Zones", true).AddSubnode("Zone 3", new Zone());
            zone.SetSetting("ZoneNumber", 3);
            var output = satel.GetNode("Outputs", true).AddSubnode("Output 2", new Output());
            output.SetSetting("OutputNumber", 2);
            server.Restart();
            satel = server.Devices.GetNode("Satel", true);
            partition = satel.GetNode(@"Partitions\Partition 1", true);
            zone = satel.GetNode(@"Zones\Zone 3", true);
            output = satel.GetNode(@"Outputs\Output 2", true);
            await Wait.UntilAsync(() => (bool)satel.GetValue("Connected") && (string)partition.GetValue("StatusName") == "Disarmed"
                && ((Output)output.NodeObject).IsConfiguredAsSwitch(), 15000, "the panel's partitions and output functions read");

            partition.CallFunction("FullArming");
            await Wait.UntilAsync(() => panel.IsArmed(1) && (bool)partition.GetValue("ArmedReally"), 10000, "the partition armed");
            output.CallFunction("ActivateOutput");
            await Wait.UntilAsync(() => panel.IsOutputOn(2) && (bool)output.GetValue("Active"), 10000, "the output on");

            // A zone violated on the armed panel shows open and raises the partition's alarm.
            panel.ViolateZone(3, true);
            await Wait.UntilAsync(() => (bool)zone.GetValue("Open") && (string)partition.GetValue("StatusName") == "InAlarm", 10000, "the violated zone");

            // The panel refuses a wrong code with 0xEF 01; the node logs that result and stays armed.
            partition.CallFunction("DisarmWithPIN", "9999");
            await Wait.UntilAsync(() => server.Main.Server.GetDeviceLogMessages(new LogFilter { Limit = 1000 })
                .Any(x => x.Device == satel.Path && x.Message == "RequestingUserCodeNotFound"), 10000, "the wrong code's error");
            Assert.True(panel.IsArmed(1));
            Assert.Equal(0x84, panel.Controls.Last());
        }

        [Fact]
        public void Frames_carry_the_panels_crc_and_escape_FE()
        {
            // A read of the armed partitions: FE FE, 09, crc D7 EB, FE 0D.
            var frame = new SatelQueueItem("Armed", [0x09]).Data;
            Assert.Equal(new byte[] { 0xFE, 0xFE, 0x09, 0xD7, 0xEB, 0xFE, 0x0D }, frame);
            Assert.Equal(new byte[] { 0x09 }, Helper.DecodeFrame(frame));
            frame[3] ^= 1;
            Assert.Null(Helper.DecodeFrame(frame));

            // An FE in the data goes out as FE F0, so an FE 0D inside a frame can't end it early.
            byte[] payload = [0x7F, 0xFE, 0x0D, 0x01];
            frame = new SatelQueueItem("Escaped", payload).Data;
            Assert.Equal(new byte[] { 0xFE, 0xFE, 0x7F, 0xFE, 0xF0, 0x0D, 0x01 }, frame.Take(7));
            var parser = new SatelParser();
            Assert.Equal(new[] { frame.Length }, Enumerable.Range(1, frame.Length).Where(n => parser.IsCommandComplete(frame, n)));
            Assert.Equal(payload, Helper.DecodeFrame(frame));
        }
    }
}
