using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Devices.EIB;
using Config.Tests;
using Devices.Scenarios;
using ICSharpCode.SharpZipLib.Zip;
using KNXGateway.StandIn;
using RenriLia.EIB;
using RenriLia.EIB.Common;
using RenriLia.EIB.Config.Import;
using RenriLia.EIB.DPT;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.Discovery;
using RenriLia.EIB.Driver.KNXServer;
using KNXnetIPServiceTypeVersion = RenriLia.EIB.Driver.Tunneling.Enums.KNXnetIPServiceTypeVersion;
using RenriLia.EIB.Driver.Tunneling.Structures;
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
            // Port 0 lets the system pick a free port, which the test then reads from
            // `gateway.Port`.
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
            // The restart runs the node, so the tunnel opens only from here on.
            server.Restart();
            // Fetches the node and its data points again from the tree the restarted server runs.
            knx = server.Devices.GetNode("KNX", true);
            light = knx.GetNode("Light", true);
            temperature = knx.GetNode(@"Climate\Temperature", true);
            level = knx.GetNode("Level", true);
            await Wait.UntilAsync(() => (bool)knx.GetValue("Connected") && gateway.Connections > 0, 20000, "the tunnel connected");

            light.SetValue("Value", true);
            // The indexer gives null for an address not yet written, so `?.SequenceEqual` with `==
            // true` waits instead of throwing.
            await Wait.UntilAsync(() => gateway["1/1/1"]?.SequenceEqual(new byte[] { 1 }) == true, 10000, "the switch written on the bus");
            // The value is checked after the bus write, so this waits for the node to show the
            // value the bus confirmed.
            await Wait.UntilAsync(() => (bool)light.GetValue("Value"), 10000, "the confirmed value");

            // 0x80 of DPT 5.001 (scaling) is 50 %.
            level.CallFunction("ReadValueFromAddress");
            // 0x80 is 128, and 128 × 100 / 255 = 50.2, shown as 50.
            await Wait.UntilAsync(() => (int)level.GetValue("Value") == 50, 10000, "the value read back");
            // Shows the value came from a read request on the bus, not from a telegram sent
            // unasked.
            Assert.Contains("read 1/1/3", gateway.Telegrams);

            // A wall switch (or sensor) on the bus: 21.5 °C as a 2-byte float.
            gateway.Write("1/1/2", new byte[] { 0x0C, 0x33 }, false);
            // 0x0C33 has sign 0, exponent 1 and mantissa 0x433 = 1075, so 0.01 × 1075 × 2¹ = 21.5.
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == 21.5, 10000, "the temperature from the bus");
            gateway.Write("1/1/1", new byte[] { 0 }, true);
            await Wait.UntilAsync(() => !(bool)light.GetValue("Value"), 10000, "the switch from the bus");

            // The connection type's discovery (a SEARCH_REQUEST, aimed at the stand-in) finds the gateway.
            Environment.SetEnvironmentVariable("BOS_KNX_SEARCH_ADDRESS", "127.0.0.1:" + gateway.Port);
            // `Single` also asserts that discovery found exactly one gateway.
            var found = (KNXDiscoveryData)(await ((KNX)knx.NodeObject).DiscoverAsync()).Single();
            Assert.Equal(("KNX IP Stand-in", "127.0.0.1", gateway.Port), (found.Name, found.Address, found.Port));
        }

        [Fact]
        public async Task KNX_reads_the_first_of_several_status_addresses_and_decodes_RGBW_masks_and_short_telegrams()
        {
            // Every test starts its own gateway on a fresh port, so no bus state is shared between
            // tests.
            using var gateway = new KnxGateway(IPAddress.Loopback, 0);
            gateway.Start();
            // The dimmer's state on the first of its two status addresses (DPT 5.001: 0x80 is 50 %).
            gateway.Write("1/2/2", new byte[] { 0x80 }, false);

            using var server = new ServerFixture();
            var knx = server.Devices.AddSubnode("KNX", new KNX());
            knx.SetSetting("ConnectionType", ConnectionTypes.IP);
            knx.SetSetting("IPAddress1", "127.0.0.1");
            knx.SetSetting("Port1", gateway.Port);
            var dimmer = knx.AddSubnode("Dimmer", new DPT8BitUnsignedValue());
            dimmer.SetSetting("Address", "1/2/1");
            // Two status addresses, separated by a comma; the lines below show that only the
            // first, 1/2/2, is read.
            dimmer.SetSetting("StatusAddress", "1/2/2,1/2/3");
            knx.AddSubnode("Strip", new DPT6ByteColorRGBW()).SetSetting("Address", "1/2/4");
            knx.AddSubnode("Meter", new DPT4OctetSignedValue()).SetSetting("Address", "1/2/5");
            knx.AddSubnode("Speed", new DPT2Octet1OctetUnsigned()).SetSetting("Address", "1/2/6");
            server.Restart();
            knx = server.Devices.GetNode("KNX", true);
            dimmer = knx.GetNode("Dimmer", true);
            var strip = knx.GetNode("Strip", true);
            var meter = knx.GetNode("Meter", true);
            var speed = knx.GetNode("Speed", true);
            await Wait.UntilAsync(() => (bool)knx.GetValue("Connected") && gateway.Connections > 0, 20000, "the tunnel connected");

            // The status read (the node's function) and the cyclic read's poll both ask the first status address.
            dimmer.CallFunction("ReadValueFromStatusAddress");
            // Again 0x80 = 128 reads as 50 % under DPT 5.001.
            await Wait.UntilAsync(() => (int)dimmer.GetValue("Value") == 50, 10000, "the status read back");
            ((EIBDataPoint)dimmer.NodeObject).PollValueFromStatusAddress();
            // Exactly two reads of 1/2/2, one from the function and one from the poll; a read of
            // 1/2/3 would not count here.
            await Wait.UntilAsync(() => gateway.Telegrams.Count(t => t == "read 1/2/2") == 2, 10000, "the status polled");

            // DPT 251.600: the sixth byte's mask marks red by 0x08 and blue by 0x02; an unmarked channel keeps its value.
            gateway.Write("1/2/4", new byte[] { 255, 0, 0, 0, 0, 0x08 }, false);
            // 255 in the red byte scales to 100 %.
            await Wait.UntilAsync(() => (int)strip.GetValue("R") == 100, 10000, "the red channel");
            gateway.Write("1/2/4", new byte[] { 0, 0, 255, 0, 0, 0x02 }, false);
            // The second telegram carries 0 for red, but its mask marks only blue.
            await Wait.UntilAsync(() => (int)strip.GetValue("B") == 100, 10000, "the blue channel");
            // Red keeps the 100 from the first telegram, because the blue-only mask leaves it out.
            Assert.Equal(100, strip.GetValue("R"));

            // A telegram too short for DPT 13 reads as 0.
            gateway.Write("1/2/5", new byte[] { 0, 0, 1, 0 }, false);
            // The four bytes 0, 0, 1, 0 big-endian make 0x100 = 256.
            await Wait.UntilAsync(() => (long)meter.GetValue("Value") == 256, 10000, "the meter reading");
            gateway.Write("1/2/5", new byte[] { 1 }, true);
            // A one-byte telegram resets the meter from 256 to 0, proving the short data was read
            // rather than ignored.
            await Wait.UntilAsync(() => (long)meter.GetValue("Value") == 0, 10000, "the short telegram");

            // DPT 225.001 (scaling speed): 700 steps of 100 ms are 70000 ms.
            gateway.Write("1/2/6", new byte[] { 0x02, 0xBC, 0x80 }, false);
            // 0x02BC is 700 steps; the third byte, 0x80, is not part of the time.
            await Wait.UntilAsync(() => Convert.ToInt64(speed.GetValue("TimeValue")) == 70000, 10000, "the scaling speed");
        }

        [Fact]
        public async Task The_KNX_IP_server_tunnels_a_client_over_TCP_and_sends_it_the_bus_telegrams()
        {
            // Binds port 0 to learn a free port, then frees it for the KNXServer to take.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Version 2: the KNX IP driver sees tunnelling v2 in the description and moves to TCP.
            var knxServer = new KNXServer(port, 0x11FA, "Test KNX IP Server", null, KNXnetIPServiceTypeVersion.v2, null, null, false);
            // Filled on the server's event thread and read by the waits, so every access locks the
            // list.
            var requests = new List<CEMIMessage>();
            knxServer.TunnelingRequest += cemi =>
            {
                lock (requests) requests.Add(cemi);
                // The bus confirms it, as a TP-UART interface behind the server would.
                byte[] confirmation = cemi.GetBytes();
                // Sets the message code to 0x2E, which turns the node's L_Data.req into an
                // L_Data.con for the same telegram.
                confirmation[0] = 0x2E;
                knxServer.SendTunnelingRequest(confirmation);
            };
            knxServer.StartServer();
            // The `finally` stops the KNXServer even when an assertion fails, since nothing else
            // stops it.
            try
            {
                using var server = new ServerFixture();
                var knx = server.Devices.AddSubnode("KNX", new KNX());
                knx.SetSetting("ConnectionType", RenriLia.EIB.Common.ConnectionTypes.IP);
                knx.SetSetting("IPAddress1", "127.0.0.1");
                knx.SetSetting("Port1", port);
                knx.AddSubnode("Light", new DPTBoolean()).SetSetting("Address", "1/1/1");
                knx.AddSubnode("Temperature", new DPT2OctetFloatValue()).SetSetting("Address", "1/1/2");
                server.Restart();
                knx = server.Devices.GetNode("KNX", true);
                await Wait.UntilAsync(() => (bool)knx.GetValue("Connected"), 20000, "the tunnel connected");
                Assert.Equal("1.1.250", knx.CallFunction("GetKNXServerIndividualAddress"));

                knx.GetNode("Light", true).SetValue("Value", true);
                // Waits for a write to 1/1/1 carrying value 1 in the APCI byte (0x80 | 1).
                await Wait.UntilAsync(() => { lock (requests) return requests.Any(r => r.DestinationAddressText == "1/1/1" && r.APCI == 0x81); }, 10000, "the write at the server");
                // The node shows true only after the confirmation sent back from the event
                // handler.
                await Wait.UntilAsync(() => (bool)knx.GetNode("Light", true).GetValue("Value"), 10000, "the confirmed value");

                // An L_Data.ind from 1.1.10 to 1/1/2 carrying 0x0C33, which is 21.5 under DPT 9.
                knxServer.SendTunnelingRequest(new byte[] { 0x29, 0, 0xBC, 0xE0, 0x11, 0x0A, 0x09, 0x02, 3, 0, 0x80, 0x0C, 0x33 });
                await Wait.UntilAsync(() => (double)knx.GetNode("Temperature", true).GetValue("Value") == 21.5, 10000, "the telegram from the server");
            }
            finally
            {
                knxServer.StopServer();
            }
        }

        [Fact]
        public void An_ETS_project_imports_its_group_addresses_as_data_points_in_folders()
        {
            // The file is deleted in the `finally` below once the editor has read it.
            string project = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".knxproj");
            // The `using` block closes the archive and writes its central directory before the
            // parser opens the file.
            using (var zip = new ZipArchive(File.Create(project), ZipArchiveMode.Create))
            {
                Entry(zip, "P-0001/project.xml", "<KNX><Project><ProjectInformation Name=\"Test\" GroupAddressStyle=\"ThreeLevel\" /></Project></KNX>");
                // 2305 is 0x0901, which reads as 1/1/1 in three levels; 2306 is 0x0902, or 1/1/2;
                // nested GroupRanges should become folders.
                Entry(zip, "P-0001/0.xml", "<KNX><Project><Installations><Installation><GroupAddresses><GroupRanges>"
                    + "<GroupRange Name=\"Lights\"><GroupRange Name=\"Floor 1\"><GroupAddress Name=\"Kitchen\" Address=\"2305\" DatapointType=\"DPST-1-1\" /></GroupRange></GroupRange>"
                    + "<GroupRange Name=\"Climate\"><GroupAddress Name=\"Temperature\" Address=\"2306\" DatapointType=\"DPST-9-1\" /></GroupRange>"
                    + "</GroupRanges></GroupAddresses></Installation></Installations></Project></KNX>");
            }

            using var server = new TestServer();
            server.Root.GetNode("Devices").AddSubnode("KNX", new KNX());
            try
            {
                using var ui = new ConfiguratorUi();
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                // The forms are built and used inside `ui.Invoke`, and the test asserts from the
                // same place.
                ui.Invoke(() =>
                {
                    // The editor's parse of the file it picked (its file dialog left out).
                    var parse = typeof(ETSImport).GetMethod("ParseKNXProj", BindingFlags.NonPublic | BindingFlags.Static);
                    // The second argument, false, is passed to the parser as it stands.
                    var objects = (List<ImportObject>)parse.Invoke(null, new object[] { project, false });
                    using var form = new ETSImportForm(panel.Configuration.GetNode(@"Devices\KNX"), objects);
                    // Adds the parsed group addresses as data points under the KNX node of the
                    // configurator's copy of the tree.
                    form.ImportNodes();

                    // Show Values: the values window ETSImport opens next lists both points' values (and the KNX node's).
                    using var values = new ValueSettingForm(panel.Configuration.GetNode(@"Devices\KNX"));
                    values.ShowNodeValues(null);
                    // Reads the values window's non-public grid by reflection; cell 0 holds the
                    // node path and cell 6 its value.
                    var grid = (DataGridView)typeof(ValueSettingPanel).GetField("dgvObjects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(values.Controls[0]);
                    Assert.Equal(new[] { @"Devices\KNX: False", @"Devices\KNX\Climate\Temperature: 0", @"Devices\KNX\Lights\Floor 1\Kitchen: False" },
                        grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ": " + r.Cells[6].Value));
                });
            }
            finally
            {
                File.Delete(project);
            }

            // After the restart the tree the server loads must still hold the imported nodes.
            server.Restart();
            var knx = server.Root.GetNode(@"Devices\KNX");
            var kitchen = (DPTBoolean)knx.GetNode(@"Lights\Floor 1\Kitchen", true).NodeObject;
            var temperature = (DPT2OctetFloatValue)knx.GetNode(@"Climate\Temperature", true).NodeObject;
            Assert.IsType<KNXFolder>(knx.GetNode("Lights", true).NodeObject);
            Assert.Equal("1/1/1", kitchen.Address);
            Assert.Equal("1/1/2", temperature.Address);
            // DPST-9-1 in the project maps to the temperature value type.
            Assert.Equal(DPT2OctetFloatType.ValueTemp, temperature.ValueType);
        }

        private static void Entry(ZipArchive zip, string name, string text)
        {
            // Writes UTF-8 without a byte order mark, so each entry starts with the XML itself.
            using var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
            writer.Write(text);
        }

        [Fact]
        public void A_password_protected_ETS6_project_reads_only_with_its_password()
        {
            // ETS 6 (schema 21 and on): the project's inner archive is AES-encrypted with the Base64 of
            // PBKDF2-HMAC-SHA256(password as UTF-16, "21.project.ets.knx.org", 65536) as its password.
            using var inner = new MemoryStream();
            // `IsStreamOwner` false keeps `inner` open after the zip is disposed, so `ToArray`
            // below can still read it.
            using (var zip = new ZipOutputStream(inner) { IsStreamOwner = false, Password = KnxProjArchiveReader.GenerateEts6ZipPassword("secret") })
            {
                zip.PutNextEntry(new ZipEntry("0.xml") { AESKeySize = 256 });
                byte[] xml = Encoding.UTF8.GetBytes("<KNX />");
                zip.Write(xml, 0, xml.Length);
            }
            using var outer = new MemoryStream();
            // `leaveOpen` true keeps `outer` usable once the archive is disposed and its directory
            // written.
            using (var zip = new ZipArchive(outer, ZipArchiveMode.Create, true))
            {
                Entry(zip, "knx_master.xml", "<KNX xmlns=\"http://knx.org/xml/project/21\" />");
                using var entry = zip.CreateEntry("P-0001.zip").Open();
                entry.Write(inner.ToArray(), 0, (int)inner.Length);
            }

            // Rewinds to the start, as writing left the position at the end.
            outer.Position = 0;
            // Only `knx_master.xml` and the inner `P-0001.zip` are present, and the reader must
            // still report password protection.
            Assert.True(KnxProjArchiveReader.IsPasswordProtected(new ZipArchive(outer, ZipArchiveMode.Read, true)));
            Assert.Equal("<KNX />", Encoding.UTF8.GetString(KnxProjArchiveReader.ReadEntry(outer, "0.xml", "secret")));
            // A wrong password gives a different zip password, so the AES entry fails to decrypt
            // and throws.
            Assert.Throws<InvalidDataException>(() => KnxProjArchiveReader.ReadEntry(outer, "0.xml", "wrong"));
        }

        [Fact]
        public void Group_telegrams_are_framed_as_cEMI_with_short_data_in_the_APCI_byte()
        {
            // Three levels pack main << 11 | middle << 8 | sub: 0x0800 + 0x0100 + 1 = 0x0901.
            ushort group = AddressHelper.StringToGroup("1/1/1");
            Assert.Equal(0x0901, group);
            Assert.Equal(group, AddressHelper.StringToGroup(" 1 1 1 "));
            // Two levels pack main << 11 | sub: 0x0800 + 257 = 0x0901, the same as 1/1/1.
            Assert.Equal(0x0901, AddressHelper.StringToGroup("1/257"));
            Assert.Equal("1/1/1", AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, group));
            Assert.Equal("1/257", AddressHelper.GroupToString(GroupAddressesType.TwoLevel, group));
            Assert.Equal("1.1.10", AddressHelper.IndividualToString(0x110A));

            // L_Data.req, standard frame, group address, hop count 6; a switch's bit rides in the APCI byte.
            Assert.Equal(new byte[] { 0x11, 0, 0xBC, 0xE0, 0, 0, 0x09, 0x01, 1, 0, 0x81 }, CEMIMessage.GetCEMIMessage(KNXMessageType.Write, group, new byte[] { 1 }, true));
            // Two data bytes follow the APCI byte, so the length byte is 3: the APCI byte plus
            // two.
            Assert.Equal(new byte[] { 0x11, 0, 0xBC, 0xE0, 0, 0, 0x09, 0x01, 3, 0, 0x80, 0x0C, 0x33 }, CEMIMessage.GetCEMIMessage(KNXMessageType.Write, group, new byte[] { 0x0C, 0x33 }));
            Assert.Equal(new byte[] { 0x11, 0, 0xBC, 0xE0, 0, 0, 0x09, 0x01, 1, 0, 0x00 }, CEMIMessage.GetCEMIMessage(KNXMessageType.Read, group));
            // The top two APCI bits 01 (0x40) mark a GroupValueResponse.
            Assert.Equal(0x40, CEMIMessage.GetCEMIMessage(KNXMessageType.Response, group, new byte[] { 5 }, true)[10] & 0xC0);

            // An indication from 1.1.10: its data after the APCI byte; a short value from the APCI byte.
            var indication = new CEMIMessage(new byte[] { 0x29, 0, 0xBC, 0xE0, 0x11, 0x0A, 0x09, 0x02, 3, 0, 0x80, 0x0C, 0x33 });
            Assert.True(indication.IsGroupAddressed);
            Assert.Equal("1/1/2", indication.DestinationAddressText);
            Assert.Equal(new byte[] { 0x0C, 0x33 }, indication.Data);
            // With length 1 the data is the APCI byte's low bits: 0x81 gives 1.
            Assert.Equal(new byte[] { 1 }, new CEMIMessage(new byte[] { 0x29, 0, 0xBC, 0xE0, 0x11, 0x0A, 0x09, 0x01, 1, 0, 0x81 }).Data);
            // An L_Data.con with bit 0 of control field 1 set: nothing acknowledged the telegram.
            Assert.True(new CEMIMessage(new byte[] { 0x2E, 0, 0xBD, 0xE0, 0, 0, 0x09, 0x01, 1, 0, 0x81 }).IsFailedConfirmation);
            Assert.False(new CEMIMessage(new byte[] { 0x2E, 0, 0xBC, 0xE0, 0, 0, 0x09, 0x01, 1, 0, 0x81 }).IsFailedConfirmation);
            // The length byte 3 claims two data bytes that the frame does not have, so the
            // constructor throws.
            Assert.Throws<ArgumentException>(() => new CEMIMessage(new byte[] { 0x29, 0, 0xBC, 0xE0, 0, 0, 0x09, 0x01, 3, 0, 0x80 }));
        }

        [Fact]
        public void Tunnelling_requests_and_acks_carry_channel_and_sequence_number()
        {
            byte[] cemi = CEMIMessage.GetCEMIMessage(KNXMessageType.Read, 0x0901);
            byte[] request = new TunnelingRequest(5, 7, cemi).GetBytes();
            // A 6-byte header, version 0x10, service 0x0420, total length 10 plus the cEMI frame,
            // then the 4-byte connection header with channel 5 and sequence 7.
            Assert.Equal(new byte[] { 6, 0x10, 0x04, 0x20, 0, (byte)(10 + cemi.Length), 4, 5, 7, 0 }, request.Take(10).ToArray());
            var parsed = new TunnelingRequest(request);
            Assert.Equal(7, parsed.ConnectionHeader.SequenceCounter);
            Assert.Equal(cemi, parsed.CemiFrameBytes);
            // The ack is only the header and connection header, so its total length is 10 and its
            // service is 0x0421.
            Assert.Equal(new byte[] { 6, 0x10, 0x04, 0x21, 0, 10, 4, 5, 7, 0 }, new TunnelingAck(5, 7).GetBytes());
        }

        [Theory]
        [InlineData(21.5, new byte[] { 0x0C, 0x33 })]
        [InlineData(-30.0, new byte[] { 0x8A, 0x24 })]
        [InlineData(0.0, new byte[] { 0x00, 0x00 })]
        [InlineData(670760.96, new byte[] { 0x7F, 0xFF })]
        public void DPT9_values_are_two_byte_floats_with_sign_exponent_and_mantissa(double value, byte[] bytes)
        {
            var point = new DPT2OctetFloatValue();
            // -30 becomes sign 1, exponent 1 and mantissa −1500 as an 11-bit two's complement
            // (0x224). 0x7FFF is the largest value: 0.01 × 2047 × 2¹⁵ = 670760.96.
            Assert.Equal(bytes, point.GetSendData(value));
            // Decoding is checked to two decimal places, the 0.01 resolution of the mantissa.
            Assert.Equal(value, (double)point.GetReceivedValue(bytes), 2);
        }
    }
}
