using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using Devices.Scenarios;
using RenriLia.Basic;
using RenriLia.Basic.Commands;
using RenriLia.Basic.Common;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// 016's Basic node against the line server stand-in, and the integrity checks its commands append.
    /// </summary>
    public class BasicTests
    {
        private static readonly byte[] Digits = System.Text.Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public async Task Basic_sends_text_and_hex_with_crc_and_a_received_line_sets_a_boolean()
        {
            using var device = new LineServer.StandIn.LineServer(IPAddress.Loopback);
            device.Start();
            device.AddRule("PWR ON", "POWER ON");
            using var server = new ServerFixture();

            var tcp = server.Devices.AddSubnode("Projector", new BasicDevice());
            tcp.SetSetting("ConnectionType", BasicDevice.IpComConnectionType.Tcp);
            tcp.SetSetting("IPAddress", "127.0.0.1");
            tcp.SetSetting("Port", device.TcpPort);
            tcp.SetSetting("EndLine", "0D0A");
            var on = tcp.AddSubnode("on", new Command());
            on.SetSetting("TextData", new CMString("PWR ON"));
            var hex = tcp.AddSubnode("hex", new Command());
            hex.SetSetting("DataType", DataTypeEnum.HEX);
            hex.SetSetting("HexData", new CMString("31 32 33 34 35 36 37 38 39"));
            hex.SetSetting("IntegrityCheck", IntegrityCheckEnum.CRC);
            hex.SetSetting("CRCHashSizeInBits", 16);
            hex.SetSetting("CRCPolynomial", 0x1021UL);
            hex.SetSetting("CRCInitialValue", 0xFFFFUL);
            // 008's Boolean parser under the device, as the configurator's Add form offers it.
            var parserType = Type.GetType("RenriLia.Tasks.Parsers.Boolean, RenriLia.Tasks", true);
            Assert.Contains(BOSCommon.Helpers.Namespace.NamespaceBrowser.GetAvailableSubObjects(tcp), x => x.NodeType == parserType);
            var power = tcp.AddSubnode("Power", (NodeBase)Activator.CreateInstance(parserType, true));
            power.SetSetting("Regex", new CMString("POWER (ON|OFF)"));
            power.SetSetting("TrueText", "POWER ON");
            power.SetSetting("FalseText", "POWER OFF");

            var udp = server.Devices.AddSubnode("Amplifier", new BasicDevice());
            udp.SetSetting("ConnectionType", BasicDevice.IpComConnectionType.Udp);
            udp.SetSetting("RemoteIP", "127.0.0.1");
            udp.SetSetting("RemotePort", device.UdpPort);
            udp.SetSetting("LocalPort", FreeUdpPort());
            udp.AddSubnode("mute", new Command()).SetSetting("TextData", new CMString("MUTE"));
            server.Restart();

            tcp = server.Devices.GetNode("Projector", true);
            await Wait.UntilAsync(() => device.Clients == 1 && ((BasicDevice)tcp.NodeObject).Connected, 15000, "the Basic node to connect");

            // Text: the data and the command's new line (0D); the stand-in answers POWER ON, which the parser reads.
            tcp.GetNode("on", true).CallFunction("Send");
            await Wait.UntilAsync(() => (bool)tcp.GetNode("Power", true).GetValue("Value"), 10000, "the reply to set the Boolean");
            Assert.Equal("PWR ON", device.Lines[0]);
            Assert.Equal("POWER ON", tcp.GetValue("ReceivedString"));

            // Hex with CRC-16/CCITT-FALSE appended (check value 0x29B1, low byte first).
            var sent = device.Received.Length;
            tcp.GetNode("hex", true).CallFunction("Send");
            await Wait.UntilAsync(() => device.Received.Length == sent + 11, 10000, "the hex command");
            Assert.Equal(Digits.Concat(new byte[] { 0xB1, 0x29 }), device.Received.Skip(sent));

            device.Send("POWER OFF");
            await Wait.UntilAsync(() => !(bool)tcp.GetNode("Power", true).GetValue("Value"), 10000, "the received line to clear the Boolean");

            udp = server.Devices.GetNode("Amplifier", true);
            await Wait.UntilAsync(() => ((BasicDevice)udp.NodeObject).Connected, 10000, "the UDP node to start");
            udp.GetNode("mute", true).CallFunction("Send");
            await Wait.UntilAsync(() => device.Lines.Contains("MUTE"), 10000, "the UDP command");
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
            // 0x41 + 0x42 + 0x0D = 0x90; 0x41 ^ 0x42 ^ 0x0D = 0x0E.
            Assert.Equal(new byte[] { 0x41, 0x42, 0x0D, checksum }, command.GetByteArray());
        }

        private static int FreeUdpPort()
        {
            using var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
        }
    }
}
