using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;
using Devices.Scenarios;
using EnOceanGateway.StandIn;
using RenriLia.EnOcean;
using RenriLia.EnOcean.Common;
using RenriLia.EnOcean.Driver;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// An EnOcean gateway node with a four value sensor and a dimmer under it, against the gateway
    /// stand-in on 127.0.0.1 (its port is the node's Port setting); then the driver's line rules.
    /// </summary>
    public class EnOceanTests
    {
        [Fact]
        public async Task EnOcean_sensor_telegram_updates_values_and_dimmer_command_reaches_the_gateway()
        {
            using var gateway = new EnOceanGateway.StandIn.EnOceanGateway(IPAddress.Loopback, 0);
            gateway.Start();
            using var server = new ServerFixture();
            // As the configurator's add form does: the device nodes are internal types named by their type name.
            var node = server.Devices.AddSubnode("EnOcean", new EnOceanBBIPGateway());
            node.SetSetting("IP", "127.0.0.1");
            node.SetSetting("Port", gateway.Port);
            // Only Value1 and Value4 get a range. The assertions expect a linear map of the byte
            // 0..255 onto Min..Max: Value1 = 51 / 255 × 100 = 20, and Value4 = −40 + 255 / 255 ×
            // (0 − (−40)) = 0.
            var sensor = node.AddSubnode("Sensor", Create("RenriLia.EnOcean.Devices.FourValueSensor"));
            sensor.SetSetting("SensorID", "0180A1B2");
            sensor.SetSetting("Bit1Max", 100.0);
            sensor.SetSetting("Bit4Min", -40.0);
            sensor.SetSetting("Bit4Max", 0.0);
            node.AddSubnode("Dimmer", Create("RenriLia.EnOcean.Devices.Dimmer")).SetSetting("VirtualSwitchID", "FF800001");
            // The node handles taken before Restart are not used after it: node, sensor and dimmer
            // are looked up again by name below.
            server.Restart();

            node = server.Devices.GetNode("EnOcean", true);
            // No telegram is sent until the gateway node reports Connected, waiting up to 15 s.
            await Wait.UntilAsync(() => (bool)node.GetValue("Connected"), 15000, "the gateway node to connect");

            // A four-byte telegram of the sensor (ID in other case) is scaled by each value's Min and Max.
            gateway.Receive("0180a1b2:4=51,7,0,255");
            sensor = node.GetNode("Sensor", true);
            // Only Value1 is polled; the other values come from the same telegram and are read
            // directly once it has arrived.
            await Wait.UntilAsync(() => (double)sensor.GetValue("Value1") == 20.0, 10000, "the sensor's values");
            Assert.Equal(7.0, sensor.GetValue("Value2"));
            // Value4 is compared to six decimal places, since the scaled result is a double from a
            // division.
            Assert.Equal(0.0, (double)sensor.GetValue("Value4"), 6);

            // Full on presses and releases the dimmer's virtual button; the dimmer takes its level from that tap.
            var dimmer = node.GetNode("Dimmer", true);
            dimmer.SetValue("Value", 100);
            await Wait.UntilAsync(() => gateway.Commands.Length == 2, 10000, "the dimmer's commands");
            Assert.Equal(new[] { "WFF800001:P=AI", "WFF800001:P=0" }, gateway.Commands);
            Assert.True(gateway.Position("FF800001", 'A'));
            Assert.Null(gateway.Pressed("FF800001"));
            // Value is waited for rather than asserted, as the dimmer's level comes back from the
            // tap and does not come from the SetValue above.
            await Wait.UntilAsync(() => (int)dimmer.GetValue("Value") == 100, 10000, "the dimmer's level");
        }

        [Fact]
        public void Telegram_lines_become_the_tables_the_devices_read()
        {
            // A P= line with a button letter and a state letter gives a Switch table. Here B with
            // O reads as button B, value false, and not the end of a transmission.
            var press = EnOceanDriver.ParseTelegram("FEF00001:P=BO");
            Assert.Equal("Switch", press["Device Type"]);
            Assert.Equal("FEF00001", press["Switch ID"]);
            Assert.Equal(SwitchButtonEnum.B, press["Switch Button"]);
            Assert.Equal(false, press["Switch Value"]);
            Assert.Equal(false, press["End Transmition"]);

            // P=0 is the release: End Transmition is true and the table has no Switch Button key.
            var release = EnOceanDriver.ParseTelegram("FEF00001:P=0");
            Assert.Equal(true, release["End Transmition"]);
            Assert.False(release.ContainsKey("Switch Button"));

            // A 4= line with four comma-separated values gives a FourValueSensor table. The values
            // stay raw bytes (255 here), and scaling is left to the device node.
            var sensor = EnOceanDriver.ParseTelegram("0180A1B2:4=1,2,3,255");
            Assert.Equal("FourValueSensor", sensor["Device Type"]);
            Assert.Equal("0180A1B2", sensor["Sensor ID"]);
            Assert.Equal(255, sensor["Value 4"]);

            // Null marks a rejected line: a button part that does not parse, a value over 255,
            // fewer than four values, or no colon between ID and type.
            Assert.Null(EnOceanDriver.ParseTelegram("FEF00001:P=1I"));
            Assert.Null(EnOceanDriver.ParseTelegram("0180A1B2:4=1,2,3,256"));
            Assert.Null(EnOceanDriver.ParseTelegram("0180A1B2:4=1,2,3"));
            Assert.Null(EnOceanDriver.ParseTelegram("0180A1B2=4"));
        }

        [Fact]
        public void Commands_are_written_as_ascii_lines()
        {
            // Data is the ASCII line W, ID, ':', type, '=', payload and CRLF. An int array payload
            // is joined with commas.
            Assert.Equal("WFF800001:P=AI\r\n", Text(new EnOceanCommand("Level", "FF800001", "P", "AI")));
            Assert.Equal("WFF800001:4=1,2,3,4\r\n", Text(new EnOceanCommand("Level", "FF800001", "4", new[] { 1, 2, 3, 4 })));
            // With a null ID, only the type letter and CRLF are written.
            Assert.Equal("R\r\n", Text(new EnOceanCommand("Read", null, "R", null)));
            // An empty ID yields null Data instead of a line.
            Assert.Null(new EnOceanCommand("Level", "", "P", "AI").Data);
        }

        private static NodeBase Create(string type)
        {
            // The assembly-qualified name loads the type from the RenriLia.EnOcean assembly.
            // throwOnError true makes a misspelt name fail the test at once.
            return (NodeBase)Reflector.CreateInstance(Type.GetType(type + ", RenriLia.EnOcean", true));
        }

        private static string Text(EnOceanCommand command)
        {
            // Decodes Data as ASCII so that whole lines, CRLF included, are compared.
            return Encoding.ASCII.GetString(command.Data);
        }
    }
}
