using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Devices.Scenarios;
using KNXGateway.StandIn;
using RenriLia.EIB;
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A KNX node under Devices tunnelling to the KNXnet/IP gateway stand-in on 127.0.0.1 (its port the
    /// node's setting), through its own KNX IP driver and through the Falcon library's KnxBus; then the
    /// cEMI, address and DPT encoding rules the drivers rest on.
    /// </summary>
    public class EIBTests
    {
        [Theory]
        [InlineData(ConnectionTypes.IP)]
        [InlineData(ConnectionTypes.IPTunneling)]
        public async Task KNX_writes_a_switch_reads_a_value_back_and_follows_a_telegram_from_the_bus(ConnectionTypes connectionType)
        {
            using var gateway = new KnxGateway(IPAddress.Loopback, 0);
            gateway.Start();
            // A value already on the bus before the node connects: read back through the node's function.
            gateway.Write("1/1/3", new byte[] { 0x80 }, false);

            using var server = new ServerFixture();
            var knx = server.Devices.AddSubnode("KNX", new KNX());
            knx.SetSetting("ConnectionType", connectionType);
            knx.SetSetting(connectionType == ConnectionTypes.IP ? "IPAddress1" : "IPAddress2", "127.0.0.1");
            knx.SetSetting(connectionType == ConnectionTypes.IP ? "Port1" : "Port2", gateway.Port);
            var light = knx.AddSubnode("Light", new DPTBoolean());
            light.SetSetting("Address", "1/1/1");
            var folder = knx.AddSubnode("Climate", new KNXFolder());
            var temperature = folder.AddSubnode("Temperature", new DPT2OctetFloatValue());
            temperature.SetSetting("Address", "1/1/2");
            var level = knx.AddSubnode("Level", new DPT8BitUnsignedValue());
            level.SetSetting("Address", "1/1/3");
            server.Restart();
            knx = server.Devices.GetNode("KNX", true);
            light = knx.GetNode("Light", true);
            temperature = knx.GetNode(@"Climate\Temperature", true);
            level = knx.GetNode("Level", true);
            // One tunnel: the node instances before the restart closed theirs.
            await Wait.UntilAsync(() => (bool)knx.GetValue("Connected") && gateway.Connections == 1, 20000, "the tunnel connected");

            light.SetValue("Value", true);
            await Wait.UntilAsync(() => gateway["1/1/1"]?.SequenceEqual(new byte[] { 1 }) == true, 10000, "the switch written on the bus");
            await Wait.UntilAsync(() => (bool)light.GetValue("Value"), 10000, "the confirmed value");

            // 0x80 of DPT 5.001 (scaling) is 50 %.
            level.CallFunction("ReadValueFromAddress");
            await Wait.UntilAsync(() => (int)level.GetValue("Value") == 50, 10000, "the value read back");
            Assert.Contains("read 1/1/3", gateway.Telegrams);

            // A wall switch (or sensor) on the bus: 21.5 °C as a 2-byte float.
            gateway.Write("1/1/2", new byte[] { 0x0C, 0x33 }, false);
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == 21.5, 10000, "the temperature from the bus");
            gateway.Write("1/1/1", new byte[] { 0 }, true);
            await Wait.UntilAsync(() => !(bool)light.GetValue("Value"), 10000, "the switch from the bus");
        }
    }
}
