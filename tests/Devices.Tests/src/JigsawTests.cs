using System;
using System.Drawing.Design;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSServer.Tests;
using Devices.Scenarios;
using RenriLia.EIB;
using RenriLia.EIB.DPT;
using RenriLia.EIB.Driver.TPUART;
using RenriLia.Jigsaw;
using RenriLia.Jigsaw.Drivers;
using TPUART.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// The Jigsaw node (015) General adds on plain Win/Linux hardware: the plain start has it and the API nodes; a
    /// KNX node tunnels to its KNX IP server and reaches the KNX bus through its TP-UART on the stand-in's
    /// pseudo-terminal; Modbus, BACnet and Basic nodes on the Jigsaw connection take its RS485 port; then the
    /// TP-UART framing the driver rests on.
    /// </summary>
    public class JigsawTests
    {
        [Fact]
        public async Task A_plain_start_has_the_Jigsaw_and_the_API_and_a_KNX_IP_client_reaches_the_bus_through_it()
        {
            using var chip = new TpUart();
            using var server = new ServerFixture();
            NodeHost general = server.Main.Server.Root.GetNode("General");
            NodeHost jigsaw = general.GetNode("Jigsaw", true);
            var node = Assert.IsType<KNXJigsaw>(jigsaw.NodeObject);
            Assert.Equal(new[] { "RPC", "Alexa", "Google Smart Home", "HomeKit" }, general.GetNode("API", true).GetChildren().Select(x => x.Name));

            // The KNX IP server on a free port (3671 is the default), the TP-UART on the stand-in.
            int port = TestDataFolder.FreePort();
            jigsaw.SetSetting("COMPortTPUART", chip.SlavePath, false);
            jigsaw.SetSetting("KNXServerPort", port);
            // The node restarts on its new port; a client that finds nothing there tries again only a minute later.
            await Wait.UntilAsync(() =>
            {
                try
                {
                    using var probe = new System.Net.Sockets.TcpClient("127.0.0.1", port);
                    return true;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    return false;
                }
            }, 20000, "the Jigsaw's KNX IP server on its port");
            var knx = server.Devices.AddSubnode("KNX", new KNX());
            knx.SetSetting("ConnectionType", RenriLia.EIB.Common.ConnectionTypes.IP, false);
            knx.SetSetting("IPAddress1", "127.0.0.1", false);
            knx.SetSetting("Port1", port);
            var light = knx.AddSubnode("Light", new DPTBoolean());
            light.SetSetting("Address", "1/1/1");
            var temperature = knx.AddSubnode("Temperature", new DPT2OctetFloatValue());
            temperature.SetSetting("Address", "1/1/2");
            await Wait.UntilAsync(() => (bool)knx.GetValue("Connected"), 20000, "the KNX node tunnelled to the Jigsaw's server");

            // The TP-UART is not connected on this hardware: the server confirms the client's telegram negatively.
            light.SetValue("Value", true);
            await Wait.UntilAsync(() => server.Main.Server.GetDeviceLogMessages(new LogFilter())
                .Any(x => x.Device == knx.Path && x.Message.StartsWith("Nothing acknowledged the telegram to address 1/1/1")), 10000, "the negative confirmation");

            // On a Jigsaw controller (version 2 or later) the node's start connects the TP-UART; General keeps the node
            // only on Win/Linux hardware, so the test connects it as that start does. Reset, state, address and CRC follow.
            await node.ConnectAsync();
            await Wait.UntilAsync(() => (bool)jigsaw.GetValue("Connected") && chip.Crc && chip.Address == 0xFFFF, 10000, "the TP-UART connected");

            light.SetValue("Value", false);
            await Wait.UntilAsync(() => chip["1/1/1"]?.SequenceEqual(new byte[] { 0 }) == true, 10000, "the switch written on the bus");
            Assert.Equal(new[] { "write 1/1/1 00" }, chip.Telegrams);

            // A sensor on the bus: 21.5 °C as a 2-byte float, passed on to the KNX IP client.
            chip.Write("1/1/2", new byte[] { 0x0C, 0x33 }, false);
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == 21.5, 10000, "the temperature from the bus");
        }

        [Fact]
        public void Modbus_BACnet_and_Basic_nodes_on_the_Jigsaw_connection_take_its_RS485_port()
        {
            using var server = new ServerFixture();
            NodeHost jigsaw = server.Main.Server.Root.GetNode(@"General\Jigsaw");
            var node = (KNXJigsaw)jigsaw.NodeObject;
            jigsaw.SetSetting("BaudRate", 19200, false);
            jigsaw.SetSetting("Parity", Parity.Even, false);

            // Each controller lends its RS485 port to one protocol. General keeps the Jigsaw only on Win/Linux
            // hardware, so the test changes the server's hardware reading after the start.
            NodeHost modbus = AddOnJigsaw(server, node, "UVR1611", new RenriLia.Modbus.Modbus { ConnectionType = RenriLia.Modbus.Common.ModbusConnectionType.Jigsaw });
            Assert.IsType<RenriLia.Modbus.Driver.ModbusDriver>(node.SerialDriver);
            Assert.Equal(("/dev/ttyAMA1", 19200, Parity.Even), ((string)modbus.GetSetting("SerialPort"), (int)modbus.GetSetting("BaudRate"), (Parity)modbus.GetSetting("Parity")));

            NodeHost bacnet = AddOnJigsaw(server, node, "Datalog Jigsaw", new RenriLia.BACnet.BACnet { ConnectionType = RenriLia.BACnet.Common.BACnetConnectionType.JigsawPro });
            Assert.IsType<RenriLia.BACnet.Driver.BACnetDriver>(node.SerialDriver);
            Assert.Equal(("/dev/ttyAMA1", 19200), ((string)bacnet.GetSetting("SerialPortMSTP"), (int)bacnet.GetSetting("BaudMSTP")));

            NodeHost basic = AddOnJigsaw(server, node, "BaOS Server", new RenriLia.Basic.BasicDevice { ConnectionType = RenriLia.Basic.BasicDevice.IpComConnectionType.JigsawPro });
            Assert.IsType<RenriLia.Basic.Driver.BasicSerialDriver>(node.SerialDriver);
            Assert.Equal(("/dev/ttyAMA1", 19200, Parity.Even), ((string)basic.GetSetting("SerialPort"), (int)basic.GetSetting("BaudRate"), (Parity)basic.GetSetting("Parity")));

            // The baud-rate editor the setting names (038's Common.Config.Editors.BaudRateSelector) opens on the rates,
            // on the configurator's window thread.
            var baud = node.NodeSettings.First(d => d.Name == "BaudRate");
            // The grid shows the RS485 settings where the board has the port.
            jigsaw.SetSetting("ShowRS485Settings", true, false);
            var dropDown = new DSCTests.DropDown();
            using var ui = new Config.Tests.ConfiguratorUi();
            ui.Invoke(() => ((UITypeEditor)baud.GetEditor()).EditValue(Config.Tests.SettingsGridUi.Context(jigsaw, "BaudRate"), dropDown, 19200));
            Assert.Equal(new[] { 9600, 19200, 38400, 57600, 115200 }, dropDown.Items);
        }

        [Fact]
        public void TP_UART_frames_carry_index_prefixes_out_and_are_told_apart_by_control_byte_or_CRC_16_and_checksum_in()
        {
            // A group write 1/1/2 = 0C 33 from 1.1.10 with its checksum (0E) and CRC-16 (9BD3, polynomial 0x1021, initial 0x1D0F).
            byte[] frame = { 0xBC, 0x11, 0x0A, 0x08, 0x02, 0xE3, 0x00, 0x80, 0x0C, 0x33, 0x0E };
            byte[] received = frame.Concat(new byte[] { 0x9B, 0xD3 }).ToArray();

            // Out: each byte but the last after 0x80 + its index, the last after 0x40 + its index.
            var send = typeof(KNXTPUARTDriver).GetMethod("GetTPUART2Bytes", BindingFlags.Instance | BindingFlags.NonPublic);
            var sent = (byte[])send.Invoke(new KNXTPUARTDriver(new KNXJigsaw()), new object[] { frame });
            Assert.Equal(frame.Take(10).SelectMany((b, i) => new[] { (byte)(0x80 + i), b }).Concat(new byte[] { 0x4A, 0x0E }), sent);

            // In: one byte (or a zero and one byte) is a control service; a frame ends in its checksum and CRC.
            Assert.Equal(TPUARTControlServicesEnum.ResetIndication, TPUARTControlServices.GetControlService(0x03));
            Assert.Equal(TPUARTControlServicesEnum.DataConfirmSuccess, TPUARTControlServices.GetControlService(0x8B));
            Assert.Equal(TPUARTControlServicesEnum.DataConfirmFail, TPUARTControlServices.GetControlService(0x0B));
            Assert.Equal(TPUARTControlServicesEnum.StateIndication, TPUARTControlServices.GetControlService(0x17));
            Assert.True(new TPUARTStateIndication(0x17).ProtocolError && !new TPUARTStateIndication(0x17).SlaveCollision);
            Assert.Equal(TPUARTControlServicesEnum.None, TPUARTControlServices.GetControlService(0x55));

            var parser = new TPUARTPacketParser();
            Assert.True(parser.IsCommandComplete(new byte[] { 0x00, 0x8B }, 2));
            Assert.False(parser.IsCommandComplete(new byte[] { 0x55 }, 1));
            // A stray byte before the frame is cut off.
            byte[] stray = new byte[] { 0x55 }.Concat(received).ToArray();
            Assert.True(parser.IsCommandComplete(stray, stray.Length));
            Assert.Equal(received, parser.GetLastValidCommandBytes());
            // A wrong CRC, or a right CRC over a wrong checksum, is not a frame (yet).
            byte[] badCrc = received.ToArray();
            badCrc[12] ^= 1;
            Assert.False(parser.IsCommandComplete(badCrc, badCrc.Length));
            byte[] badChecksum = { 0xBC, 0x11, 0x0A, 0x08, 0x02, 0xE3, 0x00, 0x80, 0x0C, 0x33, 0x0F };
            ushort crc = TpUart.Crc16(badChecksum);
            badChecksum = badChecksum.Concat(new[] { (byte)(crc >> 8), (byte)crc }).ToArray();
            Assert.False(parser.IsCommandComplete(badChecksum, badChecksum.Length));
        }

        /// <summary>
        /// Adds the node, its connection already the Jigsaw's (so it never starts on its default one), under Devices
        /// on the hardware named; its start registers it on the Jigsaw, which then holds a new serial driver.
        /// </summary>
        private static NodeHost AddOnJigsaw(ServerFixture server, KNXJigsaw jigsaw, string hardware, NodeBase device)
        {
            typeof(BOSServer.Server).GetField("mHardwareInfo", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(server.Main.Server, new HardwareInfo(true, hardware, null, null, null));
            var before = jigsaw.SerialDriver;
            NodeHost host = server.Devices.AddSubnode(device.GetType().Name, device);
            Assert.NotSame(before, jigsaw.SerialDriver);
            return host;
        }
    }
}
