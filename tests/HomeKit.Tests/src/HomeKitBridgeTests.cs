/*
 * Checks a HomeKit bridge end to end against the started server, using a test controller that
 * speaks HAP over TCP. The first server run builds the configuration: a Boolean variable and an
 * Integer variable, and a bridge holding a Switch and a carbon dioxide sensor that are bound to
 * those variables by path. The server then closes and starts again from the saved data. A single
 * test then walks the protocol in order, because each step needs the state the step before it
 * left. The order is Bonjour discovery, a failed and then a successful pair setup, pair verify,
 * reading the accessory database, writes, reads, events, a split request, and a tampered frame.
 */
using System;
using System.Linq;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSServer.Tests;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalraNor;
using ZalraNor.Devices;

namespace HomeKit.Tests
{
    /// <summary>
    /// A HomeKit controller pairs with the bridge of the started server and switches a
    /// variable through a Switch accessory.
    /// </summary>
    public class HomeKitBridgeTests
    {
        /// <summary>
        /// Used as the limit for each wait in the test: the mDNS browse, the wait for an event or
        /// response, and the wait for the session to close.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        [Fact]
        public void Controller_PairsVerifiesReadsAccessoriesAndSwitchesVariable()
        {
            // mDNS stays on the loopback interface.
            Environment.SetEnvironmentVariable("BOS_MDNS_ADDRESS", "127.0.0.1");
            // Disposing the folder at the end of the block removes the server's data folder, after
            // the finally below has closed the server.
            using (TestDataFolder data = new TestDataFolder())
            {
                // The configuration: a variable, and a bridge with a Switch mapped to it; saved and
                // loaded again, as the configurator leaves it.
                BOSServer.BOSServerMain main = data.Start();
                NodeHost root = main.Server.Root;
                NodeHost light = root.GetNode("Tasks").AddSubnode("Light", new RenriLia.Tasks.Variable.Boolean());
                // The HomeKit node at General\API\HomeKit is used if the tree already has one;
                // otherwise a new HomeKit node is added directly under the root.
                NodeHost homeKit = root.GetNode(@"General\API\HomeKit") ?? root.AddSubnode("HomeKit", new ZalraNor.HomeKit());
                NodeHost bridge = homeKit.AddSubnode("Bridge", new Endpoints());
                bridge.SetSetting("Enabled", true);
                NodeHost lamp = bridge.AddSubnode("Lamp", new Switch());
                // The switch's On value is bound to the variable by path, so the binding still
                // resolves after the restart, when the tree is made of new objects.
                ValueReference onReference = ((Switch)lamp.NodeObject).OnReference.ValueReference;
                onReference.ObjectName = light.Path;
                onReference.PropertyName = "Value";
                // A carbon dioxide sensor whose detected flag and level read one variable.
                NodeHost level = root.GetNode("Tasks").AddSubnode("CO2", new RenriLia.Tasks.Variable.Integer());
                NodeHost sensor = bridge.AddSubnode("CO2 Sensor", new CarbonDioxideSensor());
                // The detected flag and the level are both bound to the same Integer variable's
                // Value.
                foreach (ValueReference reference in new[] { ((CarbonDioxideSensor)sensor.NodeObject).CarbonDioxideDetectedReference.ValueReference, ((CarbonDioxideSensor)sensor.NodeObject).CarbonDioxideLevelReference.ValueReference })
                {
                    reference.ObjectName = level.Path;
                    reference.PropertyName = "Value";
                }
                // Closing here saves the tree, so the next Start loads every node from the file.
                main.Close();

                main = data.Start();
                try
                {
                    root = main.Server.Root;
                    // The old hosts belong to the closed server and are used only for their paths,
                    // which are looked up again in the new tree.
                    bridge = root.GetNode(bridge.Path);
                    light = root.GetNode(light.Path);
                    Endpoints endpoints = (Endpoints)bridge.NodeObject;
                    Switch lampSwitch = (Switch)root.GetNode(lamp.Path).NodeObject;
                    CarbonDioxideSensor co2Sensor = (CarbonDioxideSensor)root.GetNode(sensor.Path).NodeObject;
                    Assert.True(bridge.Started);
                    // A port of zero would mean the bridge never bound a listening socket.
                    Assert.NotEqual(0, endpoints.Port);

                    // Bonjour announces the unpaired bridge: its port, pairing id and status flag.
                    MdnsProbe.Service advertised = MdnsProbe.Browse(Timeout);
                    // The instance name is the bridge node's name, "Bridge".
                    Assert.Equal("Bridge._hap._tcp.local", advertised.Instance);
                    Assert.Equal(endpoints.Port, advertised.Port);
                    Assert.Equal(endpoints.AccessoryPairingID, advertised.Txt["id"]);
                    Assert.Equal("1", advertised.Txt["sf"]);

                    // Disposing the controller at the end of the block closes its connection to
                    // the bridge.
                    using (HapController controller = new HapController(endpoints.Port))
                    {
                        // A wrong setup code is refused at M4 (authentication error).
                        var refused = controller.PairSetup(() => WrongCode(endpoints.Password));
                        Assert.Equal((byte?)2, refused.Error);
                        Assert.Equal(4, refused.State);
                        Assert.False(endpoints.Paired);
                        // The refused attempt is counted exactly once, and the bridge stays
                        // unpaired.
                        Assert.Equal(1, endpoints.FailedAuthAttempts);

                        // The code the bridge shows pairs (the bridge answers Busy, 7, until it is done with the refused
                        // setup's connection: the controller tries again, as a controller does).
                        var paired = controller.PairSetup(() => endpoints.Password);
                        // The controller retries only while the answer is Busy (7), at most 50
                        // times with 100 ms between tries, so it waits about five seconds in all.
                        for (int i = 0; paired.Error == 7 && i < 50; i++)
                        {
                            System.Threading.Thread.Sleep(100);
                            paired = controller.PairSetup(() => endpoints.Password);
                        }

                        Assert.Null(paired.Error);
                        // State 6 is M6, the last pair-setup message, and it carries no error.
                        Assert.Equal(6, paired.State);
                        Assert.True(endpoints.Paired);
                        Assert.Equal(endpoints.AccessoryPairingID, controller.AccessoryPairingId);
                        // One successful pair setup stores exactly one controller as a user.
                        Assert.Single(endpoints.Users);

                        // Pair verify sets up the session that the requests and frames below
                        // travel over.
                        controller.PairVerify();

                        HapResponse accessories = controller.Send("GET", "/accessories");
                        Assert.Equal(200, accessories.Status);
                        Assert.Equal("application/hap+json", accessories.Headers["Content-Type"]);
                        JObject database = JObject.Parse(accessories.Text);
                        // aid 1 is the bridge accessory itself. The Lamp and the CO2 Sensor follow
                        // in the order they were added.
                        Assert.Equal(new uint[] { 1, lampSwitch.Aid, co2Sensor.Aid }, database["accessories"].Select(x => (uint)x["aid"]).ToArray());
                        // The sensor's level (iid 14) goes out as Carbon Dioxide Level (93), not Carbon Monoxide Level (90).
                        JToken co2Service = database["accessories"][2]["services"].Single(x => (string)x["type"] == "97");
                        // Service type "97" is the carbon dioxide sensor service, found in the
                        // third accessory of the list.
                        Assert.Equal("93", (string)co2Service["characteristics"].Single(x => (int)x["iid"] == 14)["type"]);
                        // In the Lamp accessory, service "49" is Switch and characteristic "25" is
                        // On.
                        JToken on = database["accessories"][1]["services"].Single(x => (string)x["type"] == "49")["characteristics"].Single(x => (string)x["type"] == "25");
                        // iid 9 is the On characteristic that the writes, reads and subscription
                        // below address.
                        Assert.Equal(9, (int)on["iid"]);
                        // The variable has not been set in this run, so On reads false.
                        Assert.False((bool)on["value"]);

                        HapResponse put = controller.Send("PUT", "/characteristics", "{\"characteristics\":[{\"aid\":" + lampSwitch.Aid + ",\"iid\":9,\"value\":true}]}");
                        // 204 means the write succeeded with no body, and the bound variable
                        // follows at once.
                        Assert.Equal(204, put.Status);
                        Assert.True((bool)light.GetValue("Value"));

                        // A characteristic is addressed as aid.iid, for example "<Lamp aid>.9".
                        HapResponse read = controller.Send("GET", "/characteristics?id=" + lampSwitch.Aid + ".9");
                        Assert.Equal(200, read.Status);
                        Assert.True((bool)JObject.Parse(read.Text)["characteristics"][0]["value"]);

                        // Subscribed, the controller hears the variable's changes as events.
                        HapResponse subscribe = controller.Send("PUT", "/characteristics", "{\"characteristics\":[{\"aid\":" + lampSwitch.Aid + ",\"iid\":9,\"ev\":true}]}");
                        // "ev": true subscribes to events instead of writing a value.
                        Assert.Equal(204, subscribe.Status);
                        // The change is made on the server side, so it must reach the controller
                        // as an event, not as a response.
                        light.SetValue("Value", false);
                        HapResponse notification = controller.ReadEvent(Timeout);
                        // Events use the EVENT/1.0 protocol line, not HTTP/1.1.
                        Assert.Equal("EVENT/1.0", notification.Protocol);
                        JToken changed = JObject.Parse(notification.Text)["characteristics"].Single();
                        Assert.Equal(lampSwitch.Aid, (uint)changed["aid"]);
                        Assert.Equal(9, (int)changed["iid"]);
                        Assert.False((bool)changed["value"]);

                        // A request over 1024 bytes comes, as the protocol has it, in two frames.
                        string write = "{\"aid\":" + lampSwitch.Aid + ",\"iid\":9,\"value\":false}";
                        // Forty copies of the write make the body longer than 1024 bytes, which
                        // the next assert confirms.
                        byte[] large = HapResponse.Request("PUT", "/characteristics", "application/hap+json",
                            System.Text.Encoding.UTF8.GetBytes("{\"characteristics\":[" + string.Join(",", Enumerable.Repeat(write, 40)) + "]}"));
                        Assert.True(large.Length > 1024);
                        // The first frame carries exactly 1024 bytes, and the second frame carries
                        // the rest. The bridge has to join the two before it parses the request.
                        controller.WriteFrame(large.Take(1024).ToArray());
                        controller.WriteFrame(large.Skip(1024).ToArray());
                        // The response to the split PUT is read with ReadEvent and should be 204.
                        // The variable stays false, because every write sets false.
                        Assert.Equal(204, controller.ReadEvent(Timeout).Status);
                        Assert.False((bool)light.GetValue("Value"));

                        // A frame whose tag doesn't match ends the session.
                        controller.WriteFrame(HapResponse.Request("GET", "/accessories"), frame => { frame[frame.Length - 1] ^= 0xFF; return frame; });
                        // XOR with 0xFF changes the frame's last byte, so the frame's
                        // authentication tag no longer matches, and the bridge closes the
                        // connection.
                        Assert.True(controller.SessionClosed(Timeout));
                    }
                }
                finally
                {
                    // Runs even when an assert fails. It stops the server and clears the mDNS
                    // address so that other tests do not inherit it.
                    main.Close();
                    Environment.SetEnvironmentVariable("BOS_MDNS_ADDRESS", null);
                }
            }
        }

        /// <summary>Another valid-looking code: the first digit changed.</summary>
        private static string WrongCode(string code)
        {
            // Changes the first character to the next digit, and '9' becomes '1'. For example,
            // "9xx" becomes "1xx" and "3xx" becomes "4xx". The result still looks valid but
            // differs from the real code.
            return (code[0] == '9' ? '1' : (char)(code[0] + 1)) + code.Substring(1);
        }
    }
}
