using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using Devices.Scenarios;
using RenriLia.MQTT;
using RenriLia.MQTT.Helpers;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// One MQTT node runs the internal broker on a free loopback port; Client nodes under a second
    /// MQTT node (external broker 127.0.0.1) publish and subscribe through it.
    /// </summary>
    public class MQTTTests
    {
        private static NodeHost AddValue(NodeHost subscription, string type, string token)
        {
            // The value nodes are internal to the part; the configurator adds them by type name.
            var node = (NodeBase)Activator.CreateInstance(typeof(Subscription).Assembly.GetType("RenriLia.MQTT.Values." + type), true);
            var added = subscription.AddSubnode(type, node);
            added.SetSetting("JsonTokenName", new CMString(token));
            return added;
        }

        private static NodeHost AddClient(NodeHost mqtt, string name)
        {
            var client = mqtt.AddSubnode(name, new Client());
            client.SetSetting("ClientId", name + "-client");
            client.SetSetting("MQTTVersion", RenriLia.MQTT.Common.MQTTVersionEnum.V311);
            return client;
        }

        private static NodeHost AddBrokerClient(NodeHost devices, string name, int port, string password)
        {
            var mqtt = devices.AddSubnode(name, new MQTT());
            mqtt.SetSetting("HostAddress", "127.0.0.1");
            mqtt.SetSetting("Port", port);
            mqtt.SetSetting("Username", "bos");
            mqtt.SetSetting("Password", password);
            return mqtt;
        }

        [Fact]
        public async Task Broker_node_routes_a_client_nodes_publish_to_a_subscribers_values_and_keeps_it_retained()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using var server = new ServerFixture();
            var broker = server.Devices.AddSubnode("Broker", new MQTT());
            broker.SetSetting("UseInternalBroker", true);
            broker.SetSetting("BrokerEnabled", true);
            broker.SetSetting("BrokerPort", port);
            broker.SetSetting("EnabledAuthentication", true);
            broker.SetSetting("BrokerUsername", "bos");
            broker.SetSetting("BrokerPassword", "secret");

            var clients = AddBrokerClient(server.Devices, "Clients", port, "secret");
            var subscriber = AddClient(clients, "Sub");
            var sub = subscriber.GetNode("Subscriptions", true).AddSubnode("Temp", new Subscription());
            sub.SetSetting("UseNodeName", false);
            sub.SetSetting("Topic", "home/+/temp");
            sub.SetSetting("Subscribe", true);
            AddValue(sub, "Double", "temp");
            var publisher = AddClient(clients, "Pub");
            var message = publisher.GetNode("Publish Messages", true).AddSubnode("Kitchen", new PublishMessage());
            message.SetSetting("UseNodeName", false);
            message.SetSetting("Topic", "home/kitchen/temp");
            message.SetSetting("Payload", new CMString("{\"temp\": 21.5}"));
            message.SetSetting("RetainMessage", true);
            var wrong = AddClient(AddBrokerClient(server.Devices, "Wrong", port, "bad"), "Bad");
            server.Restart();

            var brokerNode = (MQTT)server.Devices.GetNode("Broker", true).NodeObject;
            var sClient = server.Devices.GetNode("Clients/Sub", true);
            var pClient = server.Devices.GetNode("Clients/Pub", true);
            await Wait.UntilAsync(() => brokerNode.Connected, 10000, "the broker to start");
            await Wait.UntilAsync(() => ((Client)sClient.NodeObject).Connected && ((Client)pClient.NodeObject).Connected, 45000, "the clients to connect (a try before the broker started waits the 30 s reconnect delay)");
            var temp = server.Devices.GetNode("Clients/Sub/Subscriptions/Temp", true);
            await Wait.UntilAsync(() => (bool)temp.GetValue("Subscribed"), 10000, "the subscription's SUBACK");

            // The broker lists its clients (Clients panel); the wrong password is refused.
            var ids = ((List<RenriLia.MQTT.Common.Client>)server.Devices.GetNode("Broker", true).CallFunction("GetClientIds")).Select(c => c.ClientId).ToList();
            Assert.Contains("Sub-client", ids);
            Assert.DoesNotContain("Bad-client", ids);
            Assert.False(((Client)server.Devices.GetNode("Wrong/Bad", true).NodeObject).Connected);

            // Publish on one client; the subscriber's Double follows the JSON payload.
            server.Devices.GetNode("Clients/Pub/Publish Messages/Kitchen", true).CallFunction("Publish");
            var value = server.Devices.GetNode("Clients/Sub/Subscriptions/Temp/Double", true);
            await Wait.UntilAsync(() => Convert.ToDouble(value.GetValue("Value")) == 21.5, 10000, "the published value");

            // A subscription added later gets the retained message at once.
            var late = sClient.GetNode("Subscriptions", true).AddSubnode("Late", new Subscription());
            late.SetSetting("UseNodeName", false);
            late.SetSetting("Topic", "home/#");
            late.SetSetting("Subscribe", true);
            await Wait.UntilAsync(() => (string)late.GetValue("LastMessage") == "{\"temp\": 21.5}", 10000, "the retained message");
        }

        [Fact]
        public void Topic_filters_match_with_plus_and_hash_wildcards()
        {
            Assert.True(MessageHelper.CompareTopics("home/kitchen/temp", "home/+/temp"));
            Assert.False(MessageHelper.CompareTopics("home/kitchen/hall/temp", "home/+/temp"));
            Assert.False(MessageHelper.CompareTopics("home/kitchen", "home/+/temp"));
            Assert.True(MessageHelper.CompareTopics("home/kitchen/temp", "home/#"));
            Assert.True(MessageHelper.CompareTopics("home/kitchen/temp", "#"));
            Assert.True(MessageHelper.CompareTopics("home/kitchen/temp", "+/kitchen/#"));
            Assert.False(MessageHelper.CompareTopics("office/kitchen/temp", "home/#"));
        }
    }
}
