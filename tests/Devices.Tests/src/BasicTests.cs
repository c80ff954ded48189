using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using Devices.Scenarios;
using RenriLia.Basic;
using RenriLia.Basic.Commands;
using RenriLia.Basic.Common;
using Xunit;
using Connection = RenriLia.Basic.BasicDevice.IpComConnectionType;

namespace Devices.Tests
{
    /// <summary>
    /// 016's Basic node against the line server stand-in, and the integrity checks its commands append.
    /// </summary>
    public class BasicTests
    {
        private static readonly byte[] Digits = System.Text.Encoding.ASCII.GetBytes("123456789");
        private static readonly Type BooleanParser = Type.GetType("RenriLia.Tasks.Parsers.Boolean, RenriLia.Tasks", true);
        private static readonly string[] Names = { "Projector", "Amplifier", "Panel", "Screen", "Serial" };

        [Fact]
        public async Task Basic_sends_text_and_hex_with_crc_and_received_lines_set_booleans_over_each_connection()
        {
            using var device = new LineServer.StandIn.LineServer(IPAddress.Loopback);
            device.Start();
            device.AddRule("PWR ON", "POWER ON");
            using var server = new ServerFixture();
            var serverPort = FreePort(SocketType.Stream, ProtocolType.Tcp);

            var tcp = AddDevice(server.Devices, "Projector", Connection.Tcp, ("IPAddress", "127.0.0.1"), ("Port", device.TcpPort), ("EndLine", "0D0A"));
            var on = tcp.AddSubnode("on", new Command());
            on.SetSetting("TextData", new CMString("PWR ON"));
            // Basic's Boolean ("Toggle") state, switched on by the "on" command.
            var toggle = tcp.AddSubnode("Toggle", (NodeBase)Activator.CreateInstance(Type.GetType("RenriLia.Basic.Commands.Boolean, RenriLia.Basic", true), true));
            toggle.SetSetting("DescreteCommands", true);
            toggle.SetSetting("OnCommand", new NodeReference { ObjectName = on.Path });
            var hex = tcp.AddSubnode("hex", new Command());
            hex.SetSetting("DataType", DataTypeEnum.HEX);
            hex.SetSetting("HexData", new CMString("31 32 33 34 35 36 37 38 39"));
            hex.SetSetting("IntegrityCheck", IntegrityCheckEnum.CRC);
            hex.SetSetting("CRCHashSizeInBits", 16);
            hex.SetSetting("CRCPolynomial", 0x1021UL);
            hex.SetSetting("CRCInitialValue", 0xFFFFUL);
            // 008's Boolean parser is offered under the device (the configurator's Add form).
            Assert.Contains(NamespaceBrowser.GetAvailableSubObjects(tcp), x => x.NodeType == BooleanParser);
            AddDevice(server.Devices, "Amplifier", Connection.Udp, ("RemoteIP", "127.0.0.1"), ("RemotePort", device.UdpPort), ("LocalPort", FreePort(SocketType.Dgram, ProtocolType.Udp)))
                .AddSubnode("mute", new Command()).SetSetting("TextData", new CMString("MUTE"));
            AddDevice(server.Devices, "Panel", Connection.TcpServer, ("TCPServerPort", serverPort));
            AddDevice(server.Devices, "Screen", Connection.Websocket, ("WebsocketAddress", "ws://127.0.0.1:" + device.TcpPort + "/"))
                .AddSubnode("down", new Command()).SetSetting("TextData", new CMString("DOWN"));
            // Serial on the stand-in's pseudo-terminal (Mono's SerialPort refuses a pty: the driver opens it as a file).
            var serial = AddDevice(server.Devices, "Serial", Connection.Serial, ("SerialPort", device.OpenPty()), ("EndLine", "0D0A"));
            serial.AddSubnode("up", new Command()).SetSetting("TextData", new CMString("UP"));
            var hello = serial.AddSubnode("hello", new Command());
            hello.SetSetting("TextData", new CMString("HELLO"));
            serial.SetSetting("OnConnected", new NodeReference { ObjectName = hello.Path });
            // A menu of three entries: opened, stepped up or down to the wanted one, closed.
            var menu = serial.AddSubnode("Input", new MenuState());
            menu.SetSetting("States", new List<string> { "A", "B", "C" });
            menu.SetSetting("Delay", 10);
            foreach (var step in new[] { "Start", "Up", "Down", "End" })
            {
                var command = serial.AddSubnode(step, new Command());
                command.SetSetting("TextData", new CMString("M-" + step));
                menu.SetSetting(step + "Command", new NodeReference { ObjectName = command.Path });
            }
            server.Restart();

            var nodes = Names.Select(x => server.Devices.GetNode(x, true)).ToArray();
            await Wait.UntilAsync(() => nodes.All(x => ((BasicDevice)x.NodeObject).Connected), 15000, "the Basic nodes to connect");
            device.Connect(serverPort);
            // The TCP client, the WebSocket, the pty and the connection to the TCP server.
            await Wait.UntilAsync(() => device.Clients == 4, 15000, "the stand-in's peers");
            // The serial node's On Connected command.
            await Wait.UntilAsync(() => device.Lines.Contains("HELLO"), 10000, "the On Connected command");

            // Text: the data and the command's new line (0D); the stand-in answers POWER ON to every peer, which each
            // parser reads (not the UDP node's: it has sent nothing yet, so the stand-in doesn't know its address).
            nodes[0].GetNode("on", true).CallFunction("Send");
            await Wait.UntilAsync(() => nodes.Where(x => x.Name != "Amplifier").All(x => (bool)x.GetNode("Power", true).GetValue("Value")), 10000, "the reply to set the Booleans");
            Assert.Contains("PWR ON", device.Lines);
            Assert.Equal("POWER ON", nodes[0].GetValue("ReceivedString"));

            // The toggle state sends its on command and shows the state once it is sent.
            var state = nodes[0].GetNode("Toggle", true);
            state.SetValue("State", true);
            await Wait.UntilAsync(() => (bool)state.GetValue("State") && device.Lines.Count(x => x == "PWR ON") == 2, 10000, "the toggle's on command");

            // Hex with CRC-16/CCITT-FALSE appended (check value 0x29B1, low byte first).
            var sent = device.Received.Length;
            nodes[0].GetNode("hex", true).CallFunction("Send");
            await Wait.UntilAsync(() => device.Received.Length == sent + 11, 10000, "the hex command");
            Assert.Equal(Digits.Concat(new byte[] { 0xB1, 0x29 }), device.Received.Skip(sent));

            device.Send("POWER OFF");
            await Wait.UntilAsync(() => nodes.All(x => !(bool)x.GetNode("Power", true).GetValue("Value")), 10000, "the received line to clear the Booleans");

            nodes[1].GetNode("mute", true).CallFunction("Send");
            nodes[3].GetNode("down", true).CallFunction("Send");
            nodes[4].GetNode("up", true).CallFunction("Send");
            await Wait.UntilAsync(() => new[] { "MUTE", "DOWN", "UP" }.All(device.Lines.Contains), 10000, "the UDP, WebSocket and serial commands");

            nodes[4].GetNode("Input", true).SetValue("State", new BOSEnum { Mode = 2 });
            await WaitForMenuAsync(device, "M-Start", "M-Down", "M-Down", "M-End");
            // After a restart the menu goes on from the state it saved.
            server.Restart();
            var input = server.Devices.GetNode(@"Serial\Input", true);
            await Wait.UntilAsync(() => ((BasicDevice)server.Devices.GetNode("Serial", true).NodeObject).Connected, 15000, "the serial node to connect again");
            Assert.Equal(2, ((BOSEnum)input.GetValue("State")).Mode);
            input.SetValue("State", new BOSEnum { Mode = 1 });
            await WaitForMenuAsync(device, "M-Start", "M-Down", "M-Down", "M-End", "M-Start", "M-Up", "M-End");
            // An unset state (-1) moves nothing and leaves the menu free for the next move.
            input.SetValue("State", new BOSEnum { Mode = -1 });
            await Task.Delay(500);
            input.SetValue("State", new BOSEnum { Mode = 0 });
            await WaitForMenuAsync(device, "M-Start", "M-Down", "M-Down", "M-End", "M-Start", "M-Up", "M-End", "M-Start", "M-Up", "M-End");
        }

        /// <summary>Catalogued CRCs over "123456789" (no reflection, no final XOR), appended low byte first.</summary>
        [Theory]
        [InlineData(8, 0x07UL, 0x00UL, new byte[] { 0xF4 })]
        [InlineData(16, 0x8005UL, 0x0000UL, new byte[] { 0xE8, 0xFE })]
        [InlineData(16, 0x1021UL, 0xFFFFUL, new byte[] { 0xB1, 0x29 })]
        [InlineData(32, 0x04C11DB7UL, 0xFFFFFFFFUL, new byte[] { 0xE7, 0xE6, 0x76, 0x03 })]
        public void Command_appends_the_crc_of_its_data(int bits, ulong polynomial, ulong initial, byte[] crc)
        {
            var command = new Command
            {
                DataType = DataTypeEnum.HEX,
                HexData = new CMString("313233343536373839"),
                IntegrityCheck = IntegrityCheckEnum.CRC,
                CRCHashSizeInBits = bits,
                CRCPolynomial = polynomial,
                CRCInitialValue = initial,
            };
            Assert.Equal(Digits.Concat(crc), command.GetByteArray());
        }

        /// <summary>Over "AB" and the new line 0D: sum 0x90, XOR 0x0E.</summary>
        [Theory]
        [InlineData(ChecksumEnum.Checksum8Xor, 0x0E)]
        [InlineData(ChecksumEnum.Checksum8Modulo256, 0x90)]
        [InlineData(ChecksumEnum.Checksum8_2sComplement, 0x70)]
        public void Command_appends_one_checksum_byte_after_the_text_and_new_line(ChecksumEnum type, byte checksum)
        {
            var command = new Command
            {
                TextData = new CMString("AB"),
                TextEncoding = RenriLia.Basic.Common.TextEncodingEnum.ASCII,
                NewLine = "0D",
                IntegrityCheck = IntegrityCheckEnum.Checksum,
                ChecksumType = type,
            };
            Assert.Equal(new byte[] { 0x41, 0x42, 0x0D, checksum }, command.GetByteArray());
        }

        /// <summary>A Basic node with its connection settings and a Boolean parser "Power" reading POWER ON/OFF.</summary>
        private static NodeHost AddDevice(NodeHost devices, string name, Connection connection, params (string Name, object Value)[] settings)
        {
            var host = devices.AddSubnode(name, new BasicDevice());
            host.SetSetting("ConnectionType", connection);
            foreach (var setting in settings)
                host.SetSetting(setting.Name, setting.Value);
            var power = host.AddSubnode("Power", (NodeBase)Activator.CreateInstance(BooleanParser, true));
            power.SetSetting("Regex", new CMString("POWER (ON|OFF)"));
            power.SetSetting("TrueText", "POWER ON");
            power.SetSetting("FalseText", "POWER OFF");
            return host;
        }

        private static async Task WaitForMenuAsync(LineServer.StandIn.LineServer device, params string[] lines)
        {
            Func<string[]> sent = () => device.Lines.Where(x => x.StartsWith("M-")).ToArray();
            await Wait.UntilAsync(() => sent().Length >= lines.Length, 10000, "the menu's commands");
            Assert.Equal(lines, sent());
        }

        private static int FreePort(SocketType type, ProtocolType protocol)
        {
            using var socket = new Socket(AddressFamily.InterNetwork, type, protocol);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)socket.LocalEndPoint).Port;
        }
    }
}
