using System.Threading.Tasks;
using BOSCommon.Client.Actions;
using BOSCommon.References;
using Devices.Scenarios;
using DorroFen.ClientDevices;
using RenriLia.Tasks.TaskCommands;
using RenriLia.Tasks.TaskTriggers;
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
        public async Task IRTrans_command_sent_fires_a_program()
        {
            using var device = IRTransScenario.StartDevice("127.0.0.1");
            using var server = new ServerFixture();
            IRTransScenario.AddNodes(server.Devices, "127.0.0.1");
            // A program triggered by the command's Command Sent = true sets a variable.
            var tasks = server.Main.Server.Root.GetNode("Tasks");
            var fired = tasks.AddSubnode("Fired", new RenriLia.Tasks.Variable.Boolean());
            var program = (RenriLia.Tasks.Program)tasks.AddSubnode("On sent", new RenriLia.Tasks.Program()).NodeObject;
            program.Triggers.TriggerList.Add(new IfTrigger { Reference = new ValueReference { ObjectName = server.Devices.Path + @"\IR\tv\power", PropertyName = "CommandSent" }, Value = true });
            program.Commands.CommandList.Add(new SetValue { Reference = new ValueReference { ObjectName = fired.Path, PropertyName = "Value" }, Value = true });
            server.Restart();

            var irTrans = (RenriLia.IRTrans.IRTrans)server.Devices.GetNode("IR", true).NodeObject;
            await Wait.UntilAsync(() => irTrans.Connected, 15000, "the IRTrans node to connect");
            server.Devices.GetNode(@"IR\tv\power", true).CallFunction("Run");
            await Wait.UntilAsync(() => (bool)server.Main.Server.Root.GetNode(@"Tasks\Fired").GetValue("Value"), 10000, "the program to run on Command Sent");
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
