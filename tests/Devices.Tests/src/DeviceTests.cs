using System.Threading.Tasks;
using BOSCommon.Client.Actions;
using BOSCommon.References;
using Devices.Scenarios;
using DorroFen.ClientDevices;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// As the configurator does: the nodes are added and set in the running server, which runs them
    /// against the stand-ins at once (a setting takes effect on the running node), or saves the
    /// tree and runs them after a restart.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public async Task IRTrans_sends_a_command_and_shows_a_received_code()
        {
            using var device = IRTransScenario.StartDevice("127.0.0.1");
            using var server = new ServerFixture();
            // The address is set after the node was added and started, as the configurator does.
            IRTransScenario.AddNodes(server.Devices, "127.0.0.1");
            await IRTransScenario.RunAsync(server.Devices, device);
        }

        [Fact]
        public async Task SBus_relay_switches_and_reads_back_its_state()
        {
            using var gateway = SBusScenario.StartGateway();
            using var server = new ServerFixture();
            SBusScenario.AddNodes(server.Devices, gateway);
            await SBusScenario.RunAsync(server.Devices, gateway);
        }

        [Fact]
        public async Task Computer_reports_power_from_ping_sends_a_magic_packet_and_sleeps_through_its_client()
        {
            using var scenario = new ComputerScenario();
            using var server = new ServerFixture();
            ComputerScenario.AddNodes(server.Devices);
            // The remote computer's bOS Client, reached through a Windows client node of the user.
            var client = server.Main.Server.Root.UsersHost.GetNode("Admin", true).AddSubnode("Laptop", new WindowsClient());
            var reference = new NodeReference { ObjectName = client.Path };
            server.Devices.GetNode("PC", true).SetSetting("WindowsClient", reference);
            server.Restart();
            await scenario.RunAsync(server.Devices);

            // Power off in sleep mode (the default) queues a sleep action for the client.
            server.Devices.GetNode("PC", true).SetValue("Power", false);
            var laptop = (WindowsClient)server.Main.Server.Root.UsersHost.GetNode(@"Admin\Laptop", true).NodeObject;
            Assert.Contains(laptop.ClientActions, x => x.Action is SleepMode);
        }
    }
}
