using System.Net;
using System.Threading.Tasks;
using Devices.Scenarios;
using IRTrans.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// As the configurator does: the nodes are added and set in the running server, which saves the
    /// tree, and the server started again runs them against the stand-ins.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public async Task IRTrans_sends_a_command_and_shows_a_received_code()
        {
            using var device = new IRTransDevice(IPAddress.Loopback, 21000);
            device.Start();
            using var server = new ServerFixture();
            IRTransScenario.AddNodes(server.Devices);
            server.Restart();
            await IRTransScenario.RunAsync(server.Devices, device);
        }

        [Fact]
        public async Task SBus_relay_switches_and_reads_back_its_state()
        {
            using var gateway = SBusScenario.StartGateway();
            using var server = new ServerFixture();
            SBusScenario.AddNodes(server.Devices, gateway);
            server.Restart();
            await SBusScenario.RunAsync(server.Devices, gateway);
        }

        [Fact]
        public async Task Computer_reports_power_from_ping_and_sends_a_magic_packet()
        {
            using var scenario = new ComputerScenario();
            using var server = new ServerFixture();
            ComputerScenario.AddNodes(server.Devices);
            server.Restart();
            await scenario.RunAsync(server.Devices);
        }
    }
}
