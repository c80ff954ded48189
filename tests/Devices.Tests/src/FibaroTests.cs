using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using BOSServer.Tests;
using Devices.Scenarios;
using Fibaro.StandIn;
using Newtonsoft.Json.Linq;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Values;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Fibaro node "HC" against the Home Center stand-in, which holds a wall plug (Z-Wave node 2 with
    /// its switch 3), a dimmer (node 4 with its level 5) and a remote (node 6 with two keys of scene
    /// controller 7 and its tamper sensor 8).
    /// </summary>
    public class FibaroTests
    {
        [Fact]
        public async Task Fibaro_lists_the_devices_switches_one_and_follows_the_changes()
        {
            using var hc = new HomeCenter(TestDataFolder.FreePort(), "admin", "secret", 2000);
            var zwave = new JObject { ["zwaveCompany"] = "com.Fibargroup", ["zwaveVersion"] = "3.2", ["deviceState"] = "Configured" };
            hc.AddDevice(2, "Wall plug", "com.fibaro.zwaveDevice", "", 1, zwave);
            hc.AddDevice(3, "Plug", "com.fibaro.binarySwitch", "com.fibaro.actor", 2, new JObject { ["value"] = false });
            hc.AddDevice(4, "Dimmer", "com.fibaro.zwaveDevice", "", 1, new JObject { ["zwaveCompany"] = "com.Fibargroup", ["batteryLevel"] = 80 });
            hc.AddDevice(5, "Light", "com.fibaro.FGD212", "com.fibaro.multilevelSwitch", 4, new JObject { ["value"] = 0 });
            var keys = JArray.Parse("[{\"keyId\":1,\"keyAttributes\":[\"Pressed\"]},{\"keyId\":2,\"keyAttributes\":[\"Pressed\",\"Pressed2\"]}]");
            hc.AddDevice(6, "Remote", "com.fibaro.zwaveDevice", "", 1, new JObject { ["zwaveCompany"] = "com.Fibargroup" });
            hc.AddDevice(7, "Keys", "com.fibaro.remoteController", "com.fibaro.remoteSceneController", 6, new JObject { ["centralSceneSupport"] = keys });
            // A further child of the remote that is no scene controller: its tamper sensor.
            hc.AddDevice(8, "Tamper", "com.fibaro.binarySensor", "com.fibaro.securitySensor", 6, new JObject { ["value"] = false });
            hc.Start();

            // The test servers send web requests to a closed proxy; the stand-in is reached directly.
            System.Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            using var server = new ServerFixture();
            var node = server.Devices.AddSubnode("HC", new RenriLia.Fibaro.Fibaro());
            node.SetSetting("Url", hc.Url);
            node.SetSetting("Username", "admin");
            node.SetSetting("Password", "secret");
            server.Restart();
            node = server.Devices.GetNode("HC", true);

            // Discovery on connect: each Z-Wave node becomes a Node, its devices value nodes.
            await Wait.UntilAsync(() => node.GetNode(@"Dimmer\Light", true) != null, 15000, "the devices to be listed");
            var plug = node.GetNode(@"Wall plug\Plug", true);
            Assert.IsType<Switch>(plug.NodeObject);
            Assert.Equal("Fibargroup", node.GetNode("Wall plug", true).GetSetting("ZwaveCompany"));
            Assert.Equal(80, node.GetNode(@"Dimmer\Battery", true).GetValue("Value"));
            var nodes = (List<BasicNodeInfo>)node.CallFunction("GetNodeInfo");
            Assert.Equal(new[] { 2, 4, 6 }, nodes.ConvertAll(x => x.Id).ToArray());

            // Switching sends the action; the switch follows the change the Home Center reports.
            plug.SetValue("Value", true);
            await Wait.UntilAsync(() => hc.Actions.Length == 1, 10000, "the action to arrive");
            Assert.Equal("3 turnOn [3,\"turnOn\"]", hc.Actions[0]);
            await Wait.UntilAsync(() => (bool)plug.GetValue("Value"), 10000, "the switch to follow the Home Center");

            // A dimmer operated by hand is followed through refreshStates.
            hc.Change(5, "value", 40);
            var light = node.GetNode(@"Dimmer\Light", true);
            await Wait.UntilAsync(() => (int)light.GetValue("Value") == 40, 10000, "the dimmer level to follow");
            Assert.True((bool)light.GetValue("TogglePower"));

            // A scene controller's button comes as an event: each key has its value node.
            hc.PressKey(7, 2, "Pressed2");
            var key = node.GetNode(@"Remote\Keys.2", true);
            await Wait.UntilAsync(() => (CentralController.CentralControllerEnum)key.GetValue("ButtonClicked") == CentralController.CentralControllerEnum.Pressed2, 10000, "the key press to show");

            // The remote's sensor child is listed beside its keys and reads the Home Center's JSON true.
            var tamper = node.GetNode(@"Remote\Tamper", true);
            Assert.IsType<BinarySensor>(tamper?.NodeObject);
            hc.Change(8, "value", true);
            await Wait.UntilAsync(() => (bool)tamper.GetValue("Value"), 10000, "the sensor to read true");

            // A key press and a value change in the same reply (both queued before the held request wakes): both apply.
            lock (typeof(HomeCenter).GetField("mLock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hc))
            {
                hc.PressKey(7, 1, "Pressed");
                hc.Change(8, "value", false);
            }

            var key1 = node.GetNode(@"Remote\Keys.1", true);
            await Wait.UntilAsync(() => (CentralController.CentralControllerEnum)key1.GetValue("ButtonClicked") == CentralController.CentralControllerEnum.Pressed, 10000, "the second key press to show");
            await Wait.UntilAsync(() => !(bool)tamper.GetValue("Value"), 5000, "the sensor change in the same reply");
        }
    }
}
