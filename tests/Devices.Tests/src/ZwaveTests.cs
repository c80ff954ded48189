using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Devices.Scenarios;
using RenriLia.Zwave.Common;
using Xunit;
using ZwaveController.StandIn;

namespace Devices.Tests
{
    /// <summary>
    /// A Z-Wave node under Devices against the controller stand-in on a pseudo-terminal (its COM
    /// Port): discovery finds the thermometer already in the network and its report reaches the
    /// value; inclusion adds a binary switch and a dimmer with their command-class children, which
    /// are switched and set through the server and read back; exclusion removes the switch.
    /// </summary>
    public class ZwaveTests
    {
        [Fact]
        public async Task Zwave_discovers_includes_switches_dims_reads_and_excludes_nodes()
        {
            using var controller = new Controller(new[] { Device.Thermometer(2) }, new[] { Device.BinarySwitch(3), Device.Dimmer(4) });
            using var server = new ServerFixture();
            NodeHost zwave = server.Devices.AddSubnode("Z-Wave", new RenriLia.Zwave.Zwave());
            zwave.SetSetting("COMPort", controller.SlavePath);
            await Wait.UntilAsync(() => (bool)zwave.GetValue("Connected"), 15000, "the controller");

            // Discovery: the init data's node list, protocol info, node information, then the thermometer's configuration.
            Assert.True((bool)zwave.CallFunction("StartProcedure", "Discovery"));
            await Wait.UntilAsync(() => Status(zwave.GetNode("Multilevel Sensor 2", true)) == NodeStatus.Ready, 30000, "the thermometer configured");
            Assert.NotNull(zwave.GetNode("Controller 1", true));
            NodeHost temperature = zwave.GetNode(@"Multilevel Sensor 2\Temperature", true);
            Assert.Equal(21.5, temperature.GetValue("Value"));
            controller.Nodes[2].Temperature = -55;
            controller.Report(2, controller.Nodes[2].TemperatureReport());
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == -5.5, 10000, "the thermometer's report");

            // Inclusion: add mode, the switch's button, the new node's protocol info and configuration.
            Assert.True((bool)zwave.CallFunction("StartProcedure", "Inclusion"));
            await Wait.UntilAsync(() => controller.Mode == 0x4A, 10000, "add mode");
            controller.Press();
            await Wait.UntilAsync(() => Status(zwave.GetNode("Binary Switch 3", true)) == NodeStatus.Ready, 30000, "the switch configured");
            Assert.Equal("", zwave.GetValue("Procedure"));
            NodeHost binary = zwave.GetNode(@"Binary Switch 3\Switch", true);
            Assert.NotNull(zwave.GetNode(@"Binary Switch 3\Basic", true));
            Assert.Equal(new byte[] { 3 }, ((RenriLia.Zwave.Zwave)zwave.NodeObject).GetNodeInfos().Where(n => n.ClassName == "Binary Switch").Select(n => n.Id));

            binary.SetValue("Value", true);
            await Wait.UntilAsync(() => controller.Nodes[3].Level == 0xFF, 10000, "the switch on");
            await Wait.UntilAsync(() => (bool)binary.GetValue("Value"), 10000, "the switch's value");
            controller.Nodes[3].Level = 0;
            binary.CallFunction("Get");
            await Wait.UntilAsync(() => !(bool)binary.GetValue("Value"), 10000, "the switch's report");

            zwave.CallFunction("StartProcedure", "Inclusion");
            await Wait.UntilAsync(() => controller.Mode == 0x4A, 10000, "add mode");
            controller.Press();
            await Wait.UntilAsync(() => Status(zwave.GetNode("Multilevel Switch 4", true)) == NodeStatus.Ready, 30000, "the dimmer configured");
            NodeHost dimmer = zwave.GetNode(@"Multilevel Switch 4\Multilevel Switch", true);
            dimmer.SetValue("Value", 40);
            await Wait.UntilAsync(() => controller.Nodes[4].Level == 40, 10000, "the dimmer at 40");
            await Wait.UntilAsync(() => (int)dimmer.GetValue("Value") == 40 && (bool)dimmer.GetValue("Power"), 10000, "the dimmer's value");

            // Exclusion: remove mode, the switch's button; its node goes.
            Assert.True((bool)zwave.CallFunction("StartProcedure", "Exclusion"));
            await Wait.UntilAsync(() => controller.Mode == 0x4B, 10000, "remove mode");
            controller.Press(3);
            await Wait.UntilAsync(() => zwave.GetNode("Binary Switch 3", true) == null, 10000, "the switch removed");
            await Wait.UntilAsync(() => (string)zwave.GetValue("Procedure") == "", 10000, "the exclusion finished");
            Assert.NotNull(zwave.GetNode("Multilevel Switch 4", true));
        }

        private static NodeStatus? Status(NodeHost node) => (NodeStatus?)node?.GetSetting("Status");
    }
}
