using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Log.Filters;
using BOSCommon.Parsing;
using BOSConfig;
using BOSConfig.Editors.Devices.Modbus;
using Config.Tests;
using Devices.Scenarios;
using Modbus.StandIn;
using RenriLia.Modbus;
using RenriLia.Modbus.Common;
using RenriLia.Modbus.DPT;
using RenriLia.Modbus.Driver;
using RenriLia.Modbus.Sys;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Modbus node (TCP) with slaves and data points imported from a CSV file, against the Modbus TCP stand-in on 127.0.0.1
    /// (its port is the node's Port setting); then the packet rules the driver rests on.
    /// </summary>
    public class ModbusTests
    {
        [Fact]
        public async Task Modbus_points_imported_from_CSV_read_and_write_a_register_and_a_coil_and_an_exception_is_logged()
        {
            using var device = new ModbusServer(IPAddress.Loopback, 0, 1, 2);
            device.Start();
            lock (device)
            {
                device[2].HoldingRegisters[5] = 1234;
                device[2].Coils[3] = true;
            }

            using var server = new TestServer();
            var node = server.Root.GetNode("Devices").AddSubnode("Modbus", new RenriLia.Modbus.Modbus());
            node.SetSetting("IP", "127.0.0.1");
            node.SetSetting("Port", device.Port);
            node.SetSetting("ReadType", ModbusReadType.ReadSingle);

            // The CSV import (the editor of the CSV Import setting) makes slaves, folders and points from the file's rows;
            // unit 1 has no register 150, so the stand-in answers illegal data address.
            string csv = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            File.WriteAllLines(csv, new[]
            {
                "SlaveId,Path,NodeName,BosNodeType,Address,ModbusTable,DataFormat,StatusAddress",
                "2,,Register,Integer,5,Holding Registers,Int16,",
                "2,Pumps,Coil,Boolean,3,Coils,Boolean,",
                "1,,Missing,Integer,150,Holding Registers,,",
            });
            try
            {
                using var ui = new ConfiguratorUi();
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() =>
                {
                    var rows = new CsvParser<ImportObject> { Delimiter = ',' }.Parse(csv);
                    using var form = new CsvImportForm(panel.Configuration.GetNode(@"Devices\Modbus"), rows);
                    form.ImportNodes();
                });
            }
            finally
            {
                File.Delete(csv);
            }

            server.Restart();
            node = server.Root.GetNode(@"Devices\Modbus");
            var register = node.GetNode(@"Slave 2\Register", true);
            var coil = node.GetNode(@"Slave 2\Pumps\Coil", true);
            Assert.Equal(IntegerTableEnum.HoldingRegisters, ((DPTInteger)register.NodeObject).ModbusTable);
            Assert.Equal((byte)1, ((ModbusSlave)node.GetNode("Slave 1", true).NodeObject).SlaveAddress);
            await Wait.UntilAsync(() => (bool)node.GetValue("Connected"), 15000, "the Modbus node to connect");
            await Wait.UntilAsync(() => (int)register.GetValue("Value") == 1234, 10000, "the holding register's value");
            await Wait.UntilAsync(() => (bool)coil.GetValue("Value"), 10000, "the coil's value");

            register.SetValue("Value", 4321);
            coil.SetValue("Value", false);
            await Wait.UntilAsync(() => { lock (device) return device[2].HoldingRegisters[5] == 4321 && !device[2].Coils[3]; }, 10000, "the writes");
            Assert.Contains("2:6:5", device.Requests);
            Assert.Contains("2:5:3", device.Requests);

            await Wait.UntilAsync(() => server.Main.Server.GetDeviceLogMessages(new LogFilter())
                .Any(x => x.Device == node.Path && x.Message == "Package error 150: Illegal data address"), 10000, "the exception reply in the device log");
            Assert.True((bool)node.GetNode("Slave 1", true).GetValue("CommunicationError"));
            // A reply that came late under load marks its slave until the next good answer clears it.
            await Wait.UntilAsync(() => !(bool)node.GetNode("Slave 2", true).GetValue("CommunicationError"), 10000, "slave 2 without a communication error");
        }

        [Fact]
        public void Packets_carry_the_MBAP_header_and_the_CRC_and_replies_are_read_by_function()
        {
            // Read 3 holding registers from 0x6B of unit 0x11, address offset 1: the MBAP length covers unit id and PDU.
            var packet = ModbusPacket.CreateSinglePacket(0x6C, 1, 3, 0x11, 3);
            Assert.Equal(new byte[] { 0, 0, 0, 6, 0x11, 3, 0, 0x6B, 0, 3 }, packet.Skip(2).Take(10).ToArray());
            // CRC-16/Modbus of 11 03 00 6B 00 03 is 0x8776, sent low byte first.
            Assert.Equal(new byte[] { 0x76, 0x87 }, packet.Skip(12).ToArray());
            Assert.Equal(0x4B37, ModbusPacket.CalculateCRC(System.Text.Encoding.ASCII.GetBytes("123456789"), 0, 9));

            // Write coils 1,0,1 at 0x13: one byte of bits, low bit first.
            var coils = ModbusPacket.CreateMultiplePacket(0x13, 0, new[] { true, false, true }, 1, 1, System.BitConverter.GetBytes(8), 15, 16);
            Assert.Equal(new byte[] { 0, 8, 1, 15, 0, 0x13, 0, 3, 1, 5 }, coils.Skip(4).Take(10).ToArray());

            Assert.True(ModbusPacket.ParsePacket(new byte[] { 0, 0, 0, 0, 0, 7, 1, 3, 4, 0x12, 0x34, 0xFF, 0xFE }, 3, out var isException, out var words, out _));
            Assert.False(isException);
            Assert.Equal(new[] { 0x1234, 0xFFFE }, (int[])words);
            Assert.True(ModbusPacket.ParsePacket(new byte[] { 0, 0, 0, 0, 0, 4, 1, 1, 1, 0b101 }, 1, out _, out var bits, out _));
            Assert.Equal(new[] { true, false, true, false }, ((bool[])bits).Take(4));
            // An exception reply names its code; a reply to another function is not this request's.
            Assert.True(ModbusPacket.ParsePacket(new byte[] { 0, 0, 0, 0, 0, 3, 1, 0x83, 2 }, 3, out isException, out _, out var error));
            Assert.True(isException);
            Assert.Equal("Illegal data address", error);
            Assert.False(ModbusPacket.ParsePacket(new byte[] { 0, 0, 0, 0, 0, 3, 1, 0x84, 2 }, 3, out _, out _, out _));
        }

        [Fact]
        public void A_big_endian_device_reads_and_writes_whole_bytes_and_odd_length_text_fills_its_last_word()
        {
            // Big endian, high byte and high word first in the registers as sent: 123456 is 0x0001E240, 4660 is 0x1234.
            var device = new RenriLia.Modbus.Modbus { DataFormat = RenriLia.Modbus.Modbus.DataFormatType.BigEndian, LowByteFirst = true, LowWordFirst = true };
            Assert.Equal(123456u, ModbusWord.GetValueFromWords(device, new[] { 0x0001, 0xE240 }, ModbusDataFormatEnum.Unsigned32Bit));
            Assert.Equal((ushort)4660, ModbusWord.GetValueFromWords(device, new[] { 0x1234 }, ModbusDataFormatEnum.Unsigned16Bit));
            Assert.Equal(new ushort[] { 0x0001, 0xE240 }, ModbusWord.GetWordFromValue(device, 123456, ModbusTableEnum.HoldingRegisters, ModbusDataFormatEnum.Unsigned32Bit));

            // Three characters take two registers.
            Assert.Equal(2, ModbusWord.GetWordFromValue(new RenriLia.Modbus.Modbus(), "ABC".ToCharArray(), ModbusTableEnum.HoldingRegisters, ModbusDataFormatEnum.ASCII).Count);

            // Text written reads back the same in every data, word and byte order.
            for (int i = 0; i < 8; i++)
            {
                var order = new RenriLia.Modbus.Modbus { DataFormat = (RenriLia.Modbus.Modbus.DataFormatType)(i & 1), LowWordFirst = (i & 2) != 0, LowByteFirst = (i & 4) != 0 };
                var words = ModbusWord.GetWordFromValue(order, "ABCDEF".ToCharArray(), ModbusTableEnum.HoldingRegisters, ModbusDataFormatEnum.ASCII);
                Assert.Equal("ABCDEF", ModbusWord.GetValueFromWords(order, words.Select(w => (int)w).ToArray(), ModbusDataFormatEnum.ASCII));
            }
        }

        [Fact]
        public void Each_transport_sends_its_own_frame_of_the_packet()
        {
            var packet = ModbusPacket.CreateSinglePacket(0x6B, 0, 3, 0x11, 3);
            var tcp = new ModbusDriver(new RenriLia.Modbus.Modbus { ConnectionType = ModbusConnectionType.TCP });
            Assert.Equal(packet.Take(12).ToArray(), tcp.GetBytes(packet));
            var rtu = new ModbusDriver(new RenriLia.Modbus.Modbus { ConnectionType = ModbusConnectionType.Serial });
            Assert.Equal(new byte[] { 0x11, 3, 0, 0x6B, 0, 3, 0x76, 0x87 }, rtu.GetBytes(packet));
            // ASCII: hex of unit id and PDU, then the LRC (two's complement of their sum, 0x82), between ':' and CR LF.
            var ascii = new ModbusDriver(new RenriLia.Modbus.Modbus { ConnectionType = ModbusConnectionType.Jigsaw, SerialTransmissionMode = SerialTransmissionModes.ASCII });
            Assert.Equal(":1103006B00037E\r\n", System.Text.Encoding.ASCII.GetString(ascii.GetBytes(packet)));
        }
    }
}
