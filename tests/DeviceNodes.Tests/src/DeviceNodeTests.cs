using System.Threading.Tasks;
using Devices.Scenarios;
using Xunit;

namespace DeviceNodes.Tests
{
    public class DeviceNodeTests
    {
        [Fact]
        public async Task IRTrans_sends_commands_shows_received_codes_and_reconnects()
        {
            using var device = IRTransScenario.StartDevice("127.0.0.3");
            using var tree = new TestTree();
            IRTransScenario.AddNodes(tree.Devices, "127.0.0.3");
            await tree.StartAsync();
            await IRTransScenario.RunAsync(tree.Devices, device);
        }

        [Fact]
        public async Task SBus_relay_switches_and_reads_back_its_state()
        {
            using var gateway = SBusScenario.StartGateway();
            using var tree = new TestTree();
            SBusScenario.AddNodes(tree.Devices, gateway);
            await tree.StartAsync();
            await SBusScenario.RunAsync(tree.Devices, gateway);
        }

        [Fact]
        public async Task Computer_reports_power_from_ping_and_sends_a_magic_packet()
        {
            using var scenario = new ComputerScenario();
            using var tree = new TestTree();
            ComputerScenario.AddNodes(tree.Devices);
            await tree.StartAsync();
            await scenario.RunAsync(tree.Devices);
        }
    }
}
