/*
 * Exercises the BACnet driver end to end and at the byte level. BACnetFixture starts a
 * BACnetDeviceServer, aims the node's broadcasts at it through BOS_BACNET_BROADCAST, and builds a
 * server whose BACnet node discovers and imports the device's objects. The BACnetTests class
 * shares one fixture, so the device's Requests log and the imported nodes carry over between its
 * tests. BACnetImportTests builds its own fixture so it starts with nothing imported.
 * BACnetProtocolTests need no server: they check encodings against fixed octets and drive a
 * BacnetClient through a RawDevice, whose socket reads requests and writes replies by hand.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.IO.BACnet.Serialize;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using BACnetDevice.StandIn;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Devices.BACnet;
using Devices.Scenarios;
using RenriLia.BACnet.Common;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// The BACnet/IP device stand-in on 127.0.0.1 (its own UDP port, where BOS_BACNET_BROADCAST aims the node's
    /// broadcasts) and a server with a BACnet node on another free UDP port, writing at priority 8.
    /// </summary>
    public sealed class BACnetFixture : IDisposable
    {
        /// <summary>
        /// The bracketed number matches the device id 1234 asserted in the Who-Is test.
        /// </summary>
        public const string DevicePath = @"Devices\BACnet\Stand-in Controller [1234]";

        public BACnetFixture()
        {
            Device = new BACnetDeviceServer(0);
            Device.Start();
            // Set before TestServer is created, so the BACnet node added below sends its
            // broadcasts to the device's own loopback port. The value is built from Device.Port
            // after Start.
            Environment.SetEnvironmentVariable("BOS_BACNET_BROADCAST", "127.0.0.1:" + Device.Port);
            Server = new Config.Tests.TestServer();
            var node = Server.Root.GetNode("Devices").AddSubnode("BACnet", new RenriLia.BACnet.BACnet());
            // The node's port is found by binding a socket to port 0 and reading the port the
            // system assigned. That socket is released before the node binds the port.
            using (var free = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                node.SetSetting("IPPort", ((IPEndPoint)free.Client.LocalEndPoint).Port);
            }

            // Writes go out at priority 8. The binary-output test looks for them in slot 7 of the
            // zero-based priority array.
            node.SetSetting("WritePriority", 8u);
            // Restarted only after both settings are in place, so the node starts with its port
            // and its priority.
            Server.Restart();
        }

        public BACnetDeviceServer Device { get; }

        public Config.Tests.TestServer Server { get; }

        /// <summary>The device node the node's Who-Is made from the stand-in's I-Am.</summary>
        public async Task<NodeHost> DiscoveredAsync()
        {
            // GetNode with true is paired with a null pattern, so polling continues while the node
            // is absent. The wait ends only once the node exists and reports Online, within a
            // limit of 20000.
            await Wait.UntilAsync(() => Server.Root.GetNode(DevicePath, true) is { } device && (bool)device.GetValue("Online"), 20000, "the device to be discovered");
            return Server.Root.GetNode(DevicePath);
        }

        /// <summary>Imports every object of the device with the node functions the configurator's import form calls.</summary>
        public async Task<NodeHost> ImportedAsync()
        {
            NodeHost device = await DiscoveredAsync();
            // Each object id arrives boxed in a BacnetValue, and the device object itself is left
            // out. Every remaining object gets its property list from GetBACnetObjectProperties.
            // The query is lazy, so those property reads all run at ToList, before
            // AddBACnetObjects.
            var objects = ((IList<BacnetValue>)device.CallFunction("GetBACnetObjects")).Select(x => (BacnetObjectId)x.Value)
                .Where(x => x.type != BacnetObjectTypes.OBJECT_DEVICE)
                .Select(x => new BACnetObjectDetails(x) { ObjectProperties = (List<BacnetPropertyValue>)device.CallFunction("GetBACnetObjectProperties", x.type, x.instance) });
            device.CallFunction("AddBACnetObjects", objects.ToList());
            return device;
        }

        /// <summary>
        /// The server is disposed first, then the device; the environment variable is cleared last.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
            Device.Dispose();
            Environment.SetEnvironmentVariable("BOS_BACNET_BROADCAST", null);
        }
    }

    /// <summary>
    /// xUnit builds one BACnetFixture for every test in this class, so the device, the server and
    /// the device's Requests log are shared. Tests therefore count or skip earlier requests instead
    /// of assuming an empty log.
    /// </summary>
    public class BACnetTests : IClassFixture<BACnetFixture>
    {
        private readonly BACnetFixture mFixture;

        public BACnetTests(BACnetFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public async Task Who_Is_finds_the_device_which_becomes_a_node_with_its_address_and_services()
        {
            NodeHost device = await mFixture.DiscoveredAsync();
            var node = (RenriLia.BACnet.Common.BACnetDevice)device.NodeObject;
            Assert.Equal(1234, node.DeviceId);
            Assert.Equal((int)BACnetDeviceServer.Vendor, node.VendorId);
            Assert.Equal(1476, node.MaxAPDU);
            Assert.Equal(BacnetSegmentations.SEGMENTATION_NONE, node.Segmentation);
            Assert.Equal("127.0.0.1:" + mFixture.Device.Port, node.DeviceBacnetAddress.ToString());
            Assert.True(node.SupportsReadPropertyMultiple && node.SupportsWriteProperty && node.SupportsCOVSubscription);
            Assert.Contains("ReadProperty OBJECT_DEVICE:1234 PROP_PROTOCOL_SERVICES_SUPPORTED", mFixture.Device.Requests);

            // Who-Is requests already logged, by discovery or by earlier tests, are counted first,
            // so the wait below looks only for a new one.
            int whoIs = mFixture.Device.Requests.Count(x => x == "WhoIs -1--1");
            NodeHost bacnet = mFixture.Server.Root.GetNode(@"Devices\BACnet");
            bacnet.CallFunction("SendWhoIs");
            await Wait.UntilAsync(() => mFixture.Device.Requests.Count(x => x == "WhoIs -1--1") > whoIs, 10000, "a second Who-Is");
            // The delay leaves time for the answer to the new Who-Is to be handled. The device
            // must still appear as a single child, not as a second node.
            await Task.Delay(1500);
            Assert.Single(bacnet.GetChildren().Where(x => x.NodeObject is RenriLia.BACnet.Common.BACnetDevice));
        }

        [Fact]
        public async Task Read_takes_the_analog_values_present_value_and_its_properties()
        {
            NodeHost device = await mFixture.ImportedAsync();
            NodeHost setpoint = device.GetNode("Setpoint");
            Assert.Equal(20.0, setpoint.GetValue("Value"));
            Assert.Equal((BacnetUnitsId)62, setpoint.GetSetting("Units"));
            Assert.Equal(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, setpoint.GetSetting("ValueTag"));

            // Instance 2 is the analog value behind Setpoint. The node sees the change only after
            // Read, which asks the device for all of that object's properties in one request.
            mFixture.Device.SetPresentValue(2, 22.5);
            setpoint.CallFunction("Read");
            await Wait.UntilAsync(() => (double)setpoint.GetValue("Value") == 22.5, 10000, "the value read");
            Assert.Contains(mFixture.Device.Requests, x => x.StartsWith("ReadPropertyMultiple OBJECT_ANALOG_VALUE:2 (PROP_ALL)"));
        }

        [Fact]
        public async Task Binary_output_is_written_at_the_nodes_priority_and_cleared_by_relinquishing_it()
        {
            NodeHost device = await mFixture.ImportedAsync();
            NodeHost pump = device.GetNode("Pump");
            Assert.False((bool)pump.GetValue("Value"));

            pump.SetValue("Value", true);
            await Wait.UntilAsync(() => (bool)pump.GetValue("Value"), 10000, "the acknowledged write");
            Assert.Equal(1u, mFixture.Device.GetPresentValue(3));
            // BACnet priorities 1 to 16 sit at indexes 0 to 15, so priority 8 is slot 7. That slot
            // holds the written 1.
            Assert.Equal(1u, mFixture.Device.GetPriorityArray(3)[7]?.Value);
            Assert.Contains("WriteProperty OBJECT_BINARY_OUTPUT:3 PROP_PRESENT_VALUE 1 priority 8", mFixture.Device.Requests);

            // Clear Value writes NULL at the same priority: the device falls back to its relinquish default.
            pump.CallFunction("ClearValue");
            await Wait.UntilAsync(() => !(bool)pump.GetValue("Value"), 10000, "the relinquished value read back");
            // Relinquishing empties slot 7 rather than writing 0 into it. The test therefore ends
            // with the pump back at its default on the shared fixture.
            Assert.Null(mFixture.Device.GetPriorityArray(3)[7]);
            Assert.Contains("WriteProperty OBJECT_BINARY_OUTPUT:3 PROP_PRESENT_VALUE NULL priority 8", mFixture.Device.Requests);
        }

        [Fact]
        public async Task Subscribe_COV_follows_the_notifications_of_the_analog_input()
        {
            NodeHost device = await mFixture.ImportedAsync();
            NodeHost temperature = device.GetNode("Room Temperature");
            // Switching ReadType to SubscribeCOV makes the node subscribe. The wait ends once the
            // node has stored a subscription id above zero.
            temperature.SetSetting("ReadType", BACnetReadType.SubscribeCOV);
            await Wait.UntilAsync(() => (int)temperature.GetSetting("COVSubscriptionId") > 0, 10000, "the subscription");
            // Only the start and the end of the request are matched, since the process id between
            // them is not fixed by the test.
            Assert.Contains(mFixture.Device.Requests, x => x.StartsWith("SubscribeCOV OBJECT_ANALOG_INPUT:1 process ") && x.EndsWith(" lifetime 28800"));

            // Requests sent so far are counted, so the check below covers only those sent after
            // the value changes.
            int reads = mFixture.Device.Requests.Length;
            mFixture.Device.SetPresentValue(1, 19.25);
            await Wait.UntilAsync(() => (double)temperature.GetValue("Value") == 19.25, 10000, "the notified value");
            // The new value must arrive without any new request naming the input, which shows it
            // came by notification rather than by reading.
            Assert.DoesNotContain(mFixture.Device.Requests.Skip(reads), x => x.Contains("OBJECT_ANALOG_INPUT:1"));
        }
    }

    /// <summary>The object import the Import BACnet Objects setting opens in the configurator, run against the stand-in.</summary>
    public class BACnetImportTests
    {
        [Fact]
        public async Task The_import_form_lists_the_devices_objects_and_adds_the_chosen_ones()
        {
            // A fixture of its own rather than the shared one, so the device has no imported
            // objects when the form opens.
            using var fixture = new BACnetFixture();
            await fixture.DiscoveredAsync();
            using var ui = new Config.Tests.ConfiguratorUi();
            var panel = ui.ConnectAsAdmin(fixture.Server);
            // Node and setting lookups use the configurator's copy of the tree in
            // panel.Configuration and run through ui.Invoke.
            ui.Invoke(() =>
            {
                var host = panel.Configuration.GetNode(BACnetFixture.DevicePath);
                var setting = host.NodeObject.NodeSettings.First(d => d.Name == "ImportBACnetObjects");
                var editor = Assert.IsType<BACnetImportEditor>(setting.GetEditor());
                // The form is modal: it runs after this call returns, and the test works it from outside.
                Config.Tests.SettingsGridUi.OpenEditor(ui, panel, host.Path, setting.Name);
            });
            // The grid is filled after the form appears, so the wait is for its DataSource and not
            // merely for the form.
            ui.WaitUntil(() => Application.OpenForms.OfType<BACnetImportForm>().Any(f => f.Controls.OfType<DataGridView>().Single().DataSource != null), "the device's objects");
            ui.Invoke(() =>
            {
                var form = Application.OpenForms.OfType<BACnetImportForm>().Single();
                var rows = (IList<BACnetObjectDetails>)form.Controls.OfType<DataGridView>().Single().DataSource;
                Assert.Equal(new[] { "OBJECT_ANALOG_INPUT:1", "OBJECT_ANALOG_VALUE:2", "OBJECT_BINARY_OUTPUT:3" }, rows.Select(x => x.ObjectId.ToString()));
                // Id 2, the analog value, is left unchecked, so only the pump and the room
                // temperature are imported. The name check at the end depends on this choice.
                foreach (var row in rows.Where(x => x.Id != 2))
                {
                    row.Import = true;
                }

                // The Import button sits in the form's only Panel and is found by its text.
                form.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(x => x.Text == "Import").PerformClick();
            });
            ui.WaitUntil(() => !Application.OpenForms.OfType<BACnetImportForm>().Any(), "the import");

            // The Address setting's editor shows the address the I-Am came from; Cancel keeps it.
            object address = null;
            ui.Invoke(() =>
            {
                var host = panel.Configuration.GetNode(BACnetFixture.DevicePath);
                var setting = host.NodeObject.NodeSettings.First(d => d.Name == "DeviceBacnetAddress");
                var editor = Assert.IsType<BACnetAddressEditor>(setting.GetEditor());
                // EditValue shows a modal form, so it is queued with BeginInvoke. This lets the
                // surrounding Invoke return and the test reach the form. The result lands in
                // address when the form closes.
                ui.Form.BeginInvoke(new Action(() => address = editor.EditValue(Config.Tests.SettingsGridUi.Select(panel, host.Path, setting.Name) as System.ComponentModel.ITypeDescriptorContext, null, setting.Value)));
            });
            ui.WaitUntil(() => Application.OpenForms.OfType<BACnetAddressEditorForm>().Any(), "the address editor");
            ui.Invoke(() =>
            {
                var form = Application.OpenForms.OfType<BACnetAddressEditorForm>().Single();
                Assert.Equal("BACnet/IP", form.Controls.Find("_addressTypeComboBox", true).Single().Text);
                Assert.Equal("127.0.0.1", form.Controls.Find("_ipAddressTextBox", true).Single().Text);
                Assert.Equal(fixture.Device.Port, (int)((NumericUpDown)form.Controls.Find("_portInput", true).Single()).Value);
                form.Close();
            });
            // address stays null until EditValue returns, so this waits for the queued call to
            // finish.
            ui.WaitUntil(() => address != null, "the address editor to return");
            Assert.Equal("127.0.0.1:" + fixture.Device.Port, address.ToString());

            NodeHost device = fixture.Server.Root.GetNode(BACnetFixture.DevicePath);
            // Only the two rows checked in the grid became child nodes.
            Assert.Equal(new[] { "Pump", "Room Temperature" }, device.GetChildren().Select(x => x.Name).OrderBy(x => x));
            Assert.IsType<RenriLia.BACnet.Values.BinaryOutput>(device.GetNode("Pump").NodeObject);
            // The value and the description are read from the device's analog input during import.
            Assert.Equal(21.5, device.GetNode("Room Temperature").GetValue("Value"));
            Assert.Equal("Room Temperature of the stand-in", device.GetNode("Room Temperature").GetSetting("Description"));
        }
    }

    /// <summary>The BACnet encoding the driver rests on, checked against the standard's examples and a device on a raw UDP socket.</summary>
    public class BACnetProtocolTests
    {
        /// <summary>
        /// Turns space-separated hex pairs into bytes. Two spaces in a row would leave an empty
        /// piece, which Convert.ToByte refuses.
        /// </summary>
        private static byte[] Hex(string hex)
        {
            return hex.Split(' ').Select(x => Convert.ToByte(x, 16)).ToArray();
        }

        /// <summary>
        /// Runs an encoder that appends to a list and returns what it wrote, so encoders taking a
        /// List&lt;byte&gt; can be compared with Hex output.
        /// </summary>
        private static byte[] Encode(Action<List<byte>> encode)
        {
            var b = new List<byte>();
            encode(b);
            return b.ToArray();
        }

        [Fact]
        public void Tags_carry_number_class_and_length_and_values_encode_as_the_standards_examples()
        {
            // Each pair is one application-tagged value and the octets expected for it.
            var examples = new (string Hex, BacnetValue Value)[]
            {
                ("00", new BacnetValue(null)),
                ("10", new BacnetValue(false)),
                ("11", new BacnetValue(true)),
                ("21 48", new BacnetValue(72u)),
                ("23 01 00 00", new BacnetValue(65536u)),
                ("31 48", new BacnetValue(72)),
                ("32 FE D4", new BacnetValue(-300)),
                ("44 42 90 99 9A", new BacnetValue(72.3f)),
                ("55 08 40 52 00 00 00 00 00 00", new BacnetValue(72.0)),
                ("63 12 34 FF", new BacnetValue(new byte[] { 0x12, 0x34, 0xFF })),
                ("74 00 41 42 43", new BacnetValue("ABC")),
                ("82 03 A8", new BacnetValue(BacnetBitString.Parse("10101"))),
                ("91 00", new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0u)),
                ("A4 5B 01 18 04", new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE, new DateTime(1991, 1, 24))),
                ("B4 11 23 2D 11", new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME, new DateTime(1, 1, 1, 17, 35, 45, 170))),
                ("C4 00 C0 00 0F", new BacnetValue(new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_INPUT, 15))),
            };
            foreach (var (hex, value) in examples)
            {
                // Each value must encode to exactly its octets and decode back to the same tag.
                // Values are compared through ToString, so the check does not depend on the type
                // the decoder boxes them in.
                byte[] bytes = Encode(b => Asn1.EncodeApplicationValue(b, value));
                Assert.Equal(Hex(hex), bytes);
                BacnetValue read = new Decoder(bytes, 0, bytes.Length).ApplicationValue();
                Assert.Equal(value.Tag, read.Tag);
                Assert.Equal(value.Value?.ToString(), read.Value?.ToString());
            }

            // Lengths above 4 follow the tag (254 and two octets above 253); tag numbers above 14 follow it too.
            byte[] octets = Encode(b => Asn1.EncodeApplicationValue(b, new BacnetValue(new byte[300])));
            Assert.Equal(Hex("65 FE 01 2C"), octets.Take(4));
            // Four header octets plus the 300 data octets make 304.
            Assert.Equal(304, octets.Length);
            Assert.Equal(Hex("F9 14 01"), Encode(b => Asn1.EncodeContextUnsigned(b, 20, 1)));

            // ReadProperty of analog input 5's present value and its acknowledgement (72.3), context-tagged, the value between opening and closing tag 3.
            var analogInput = new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 5);
            var presentValue = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_PRESENT_VALUE, uint.MaxValue);
            Assert.Equal(Hex("0C 00 00 00 05 19 55"), Encode(b => Services.EncodeReadProperty(b, analogInput, presentValue)));
            byte[] ack = Hex("0C 00 00 00 05 19 55 3E 44 42 90 99 9A 3F");
            Assert.Equal(ack, Encode(b => Services.EncodeReadPropertyAcknowledge(b, analogInput, presentValue, new[] { new BacnetValue(72.3f) })));
            Assert.Equal(72.3f, Services.DecodeReadPropertyAcknowledge(new Decoder(ack, 0, ack.Length)).Single().Value);
            // With the last octet cut off, decoding must throw FormatException rather than return
            // a partial value.
            Assert.Throws<FormatException>(() => Services.DecodeReadPropertyAcknowledge(new Decoder(ack, 0, ack.Length - 1)));

            // An alarm of analog input 2 from device 1: its date-and-time stamp and states.
            byte[] alarm = Hex("09 01 1C 02 00 00 01 2C 00 00 00 02 3E 2E A4 5B 01 18 04 B4 11 23 2D 11 2F 3F 49 04 59 64 69 05 89 00 99 01 A9 00 B9 03");
            var data = Services.DecodeEventNotify(new Decoder(alarm, 0, alarm.Length));
            Assert.Equal((1u, 2u), (data.initiatingObjectIdentifier.Instance, data.eventObjectIdentifier.Instance));
            // The stamp's octets are the same date and time octets as in the tag examples above,
            // so the decoded stamp combines those two values.
            Assert.Equal(new DateTime(1991, 1, 24, 17, 35, 45, 170), data.timeStamp);
            Assert.Equal((BacnetNotifyTypes.NOTIFY_ALARM, BacnetEventStates.EVENT_STATE_NORMAL, BacnetEventStates.EVENT_STATE_HIGH_LIMIT), (data.notifyType, data.fromState, data.toState));
        }

        [Fact]
        public void Segmented_acknowledgement_is_taken_segment_by_segment_and_one_out_of_order_is_refused()
        {
            using var device = new RawDevice();
            // Begin sends the request without waiting for the reply. The test answers it through
            // Receive and Send before End collects the result.
            var result = device.Client.BeginReadPropertyRequest(device.Address, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 5), BacnetPropertyIds.PROP_PRESENT_VALUE);
            byte[] request = device.Receive();
            // BVLC unicast, NPDU expecting a reply, Confirmed-Request accepting segmented replies (0x02) of more than 64 segments (0x70) of 1476 octets (5).
            Assert.Equal(Hex("81 0A 00 11 01 04 02 75"), request.Take(8));
            // The invoke id follows the eight head octets. Every reply below repeats it so the
            // client matches the reply to this request.
            byte id = request[8];
            Assert.Equal(Hex("0C 0C 00 00 00 05 19 55"), request.Skip(9));

            // Segment 0 of the ComplexACK (segmented, more follow, window 2), then segment 2: acknowledged, then refused naming segment 0.
            device.Send(new byte[] { 0x3C, id, 0, 2, 0x0C }.Concat(Hex("0C 00 00 00 05 19 55 3E")).ToArray());
            // Skip(6) drops the BVLC and NPDU head, the same six octets Send writes, so only the
            // APDU is compared.
            Assert.Equal(new byte[] { 0x40, id, 0, 1 }, device.Receive().Skip(6));
            device.Send(new byte[] { 0x3C, id, 2, 2, 0x0C, 0x44 });
            Assert.Equal(new byte[] { 0x42, id, 0, 1 }, device.Receive().Skip(6));
            // Segment 1 is sent last, after the refusal, and is accepted, which completes the
            // reply.
            device.Send(new byte[] { 0x38, id, 1, 2, 0x0C }.Concat(Hex("44 42 90 99 9A 3F")).ToArray());
            Assert.Equal(new byte[] { 0x40, id, 1, 1 }, device.Receive().Skip(6));

            device.Client.EndReadPropertyRequest(result, out var values, out var error);
            Assert.Null(error);
            Assert.Equal(72.3f, values.Single().Value);
        }

        [Fact]
        public void Error_reject_and_abort_replies_fail_a_request_and_a_service_without_handler_is_rejected()
        {
            using var device = new RawDevice();
            var binaryOutput = new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_OUTPUT, 3);
            // Each reply template takes the request's invoke id in {0}, written as two hex digits.
            // Each is paired with the message End must report.
            foreach (var (reply, message) in new[]
            {
                ("50 {0} 0F 91 02 91 28", "Error from device: ERROR_CLASS_PROPERTY - ERROR_CODE_WRITE_ACCESS_DENIED"),
                ("60 {0} 09", "Reject from device: UNRECOGNIZED_SERVICE"),
                ("71 {0} 04", "Abort from device: SEGMENTATION_NOT_SUPPORTED"),
            })
            {
                // Every round sends a fresh write, so each reply answers a new invoke id read from
                // its request.
                var result = device.Client.BeginWritePropertyRequest(device.Address, binaryOutput, BacnetPropertyIds.PROP_PRESENT_VALUE, new[] { new BacnetValue(null) });
                byte id = device.Receive()[8];
                device.Send(Hex(string.Format(reply, id.ToString("X2"))));
                device.Client.EndWritePropertyRequest(result, out var error);
                Assert.Equal(message, error?.Message);
            }

            // No reply: the request is sent once more (Retries 2), then times out.
            var unanswered = device.Client.BeginSubscribeCOVRequest(device.Address, binaryOutput, 1, true, false, 0);
            // End reports the timeout only after the client has given up, using the 500 timeout
            // and 2 tries set in RawDevice. Both sent copies are then waiting on the socket.
            device.Client.EndSubscribeCOVRequest(unanswered, out var timeout);
            Assert.Contains("timeout", timeout.Message, StringComparison.OrdinalIgnoreCase);
            byte[] subscribe = device.Receive();
            // The repeat must match the first send octet for octet, invoke id included.
            Assert.Equal(subscribe, device.Receive());
            // The cancellation carries only the process id and the object.
            Assert.Equal(Hex("09 01 1C 01 00 00 03"), subscribe.Skip(10));

            // A ReadRange (26) to the client, which has no handler for it, and a ReadProperty answered with an error.
            device.Send(Hex("00 05 07 1A 0C 00 00 00 05"));
            Assert.Equal(Hex("60 07 09"), device.Receive().Skip(6));
            // The handler is added only after the ReadRange test. It answers every ReadProperty
            // with an unknown-object error.
            device.Client.OnReadPropertyRequest += (sender, adr, invokeId, objectId, property, maxSegments, maxApdu) =>
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
            device.Send(Hex("00 05 08 0C 0C 00 00 00 05 19 55"));
            Assert.Equal(Hex("50 08 0C 91 01 91 1F"), device.Receive().Skip(6));
            // Its data cut short: rejected as an invalid tag.
            device.Send(Hex("00 05 09 0C 0C 00 00 00"));
            Assert.Equal(Hex("60 09 04"), device.Receive().Skip(6));
        }

        [Fact]
        public void MSTP_frames_carry_the_annex_G_header_and_data_CRCs()
        {
            // Annex G: a token from 5 to 0x10 has the header CRC 0x73, sent complemented; the data 01 22 30 the CRC 0x42EF, sent complemented, low octet first.
            Assert.Equal(Hex("55 FF 00 10 05 00 00 8C"), BacnetMstpProtocolTransport.EncodeFrame(0, 0x10, 5, new byte[0]));
            // The arguments follow the token's description above: frame type, destination, source,
            // then data.
            byte[] frame = BacnetMstpProtocolTransport.EncodeFrame(6, 0x10, 5, Hex("01 22 30"));
            // The first eight octets are the preamble and the header, as in the token frame above,
            // so what follows is the data and its two CRC octets.
            Assert.Equal(Hex("01 22 30 10 BD"), frame.Skip(8));
            // The receiver's CRC over a header with its CRC leaves 0x55; over data with their CRC 0xF0B8.
            Assert.Equal(0x55, frame.Skip(2).Take(6).Aggregate((byte)0xFF, BacnetMstpProtocolTransport.HeaderCrc));
            Assert.Equal(0xF0B8, frame.Skip(8).Aggregate((ushort)0xFFFF, BacnetMstpProtocolTransport.DataCrc));
        }

        /// <summary>A BACnet/IP peer on a raw UDP socket of 127.0.0.1 and a client (timeout 500 ms, 2 tries) that talks to it.</summary>
        private sealed class RawDevice : IDisposable
        {
            /// <summary>
            /// The receive timeout of 5000 makes Receive throw instead of hanging when the client
            /// sends nothing.
            /// </summary>
            private readonly UdpClient mSocket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { Client = { ReceiveTimeout = 5000 } };
            /// <summary>
            /// The client's own endpoint, where Send delivers the frames that come from the device.
            /// </summary>
            private IPEndPoint mClient;

            public RawDevice()
            {
                // MaxSegments is what the client's requests advertise as the number of segments
                // they accept, as the request check in the segmentation test shows.
                Client = new BacnetClient(new BacnetIpUdpProtocolTransport(0, "127.0.0.1"), 500, 2) { MaxSegments = BacnetMaxSegments.MAX_SEG65 };
                Client.Start();
                // Requests from the client go to this address, the raw socket's port.
                Address = new BacnetAddress(BacnetAddressTypes.IP, "127.0.0.1:" + ((IPEndPoint)mSocket.Client.LocalEndPoint).Port);
                mClient = new IPEndPoint(IPAddress.Loopback, ((BacnetIpUdpProtocolTransport)Client.Transport).LocalPort);
            }

            public BacnetClient Client { get; }

            public BacnetAddress Address { get; }

            public byte[] Receive()
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                return mSocket.Receive(ref from);
            }

            /// <summary>Sends the APDU in a BVLC unicast and an NPDU expecting no reply.</summary>
            public void Send(byte[] apdu)
            {
                // Only the low octet of the BVLC length is set, so the APDU plus the six head
                // octets must fit in 255.
                byte[] frame = new byte[] { 0x81, 0x0A, 0, (byte)(apdu.Length + 6), 1, 0 }.Concat(apdu).ToArray();
                mSocket.Send(frame, frame.Length, mClient);
            }

            public void Dispose()
            {
                Client.Dispose();
                mSocket.Close();
            }
        }
    }
}
