/*
 * Builds one server with two MQTT nodes: one runs the internal broker with authentication on a
 * free loopback port, and the other connects to it through the client nodes Sub, Pub and Will. The
 * fixture constructor blocks until the broker is up, both Sub and Pub are connected and both
 * subscriptions are acknowledged, so every test starts from a working setup. xUnit creates that
 * fixture once and shares it across MQTTTests, so retained messages, the Door variable and the
 * subscriptions added by tests carry over from one test to the next. MQTTProtocolTests needs no
 * server: it checks packet framing and topic matching in MqttCodec, and the bytes an MQTTnet
 * managed client sends to a bare TcpListener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using Devices.Scenarios;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Internal;
using MQTTnet.Protocol;
using RenriLia.MQTT;
using RenriLia.MQTT.Helpers;
using RenriLia.Tasks.TaskTriggers;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// One MQTT node runs the internal broker on a free loopback port (user "bos", password "secret");
    /// Client nodes "Sub", "Pub" and "Will" under a second MQTT node (external broker 127.0.0.1) publish and
    /// subscribe through it.
    /// </summary>
    public sealed class MQTTFixture : IDisposable
    {
        public MQTTFixture()
        {
            // Binding to port 0 makes the OS pick a free port. The listener is stopped right after
            // its port is read, so the broker node can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Server = new ServerFixture();
            var broker = Server.Devices.AddSubnode("Broker", new MQTT());
            broker.SetSetting("UseInternalBroker", true);
            broker.SetSetting("BrokerEnabled", true);
            broker.SetSetting("BrokerPort", Port);
            // With authentication on, the plain client that connects with password "bad" is
            // refused with CONNACK return code 4.
            broker.SetSetting("EnabledAuthentication", true);
            broker.SetSetting("BrokerUsername", "bos");
            broker.SetSetting("BrokerPassword", "secret");

            var clients = Server.Devices.AddSubnode("Clients", new MQTT());
            clients.SetSetting("HostAddress", "127.0.0.1");
            clients.SetSetting("Port", Port);
            clients.SetSetting("Username", "bos");
            clients.SetSetting("Password", "secret");
            var subscriptions = AddClient(clients, "Sub").GetNode("Subscriptions", true);
            // The Double value takes the "temp" field of a JSON payload. The filter "home/+/temp"
            // matches exactly one middle level, so both home/kitchen/temp and the plain client's
            // home/hall/temp feed it.
            AddValue(AddSubscription(subscriptions, "Temp", "home/+/temp"), "Double", "JsonTokenName", "temp");
            // A text payload "door=open temp=19.5": the values take what their regex matches.
            var status = AddSubscription(subscriptions, "Status", "home/kitchen/status");
            // The Text parser hands the raw payload to the regexes below instead of reading it as
            // JSON.
            status.SetSetting("ParserType2", BOSCommon.Helpers.ParserTypeEnum.Text);
            // The lookbehind matches "open" in "door=open temp=19.5". Because TrueText is "open",
            // that match makes the Boolean true.
            AddValue(status, "Boolean", "Regex", @"(?<=door=)\w+").SetSetting("TrueText", "open");
            AddValue(status, "Double", "Regex", @"(?<=temp=)[\d.]+");

            var messages = AddClient(clients, "Pub").GetNode("Publish Messages", true);
            // Retain makes the broker keep this payload and deliver it to any later subscriber
            // whose filter matches, such as the "home/#" subscription added in the first test.
            AddMessage(messages, "Kitchen", "home/kitchen/temp", "{\"temp\": 21.5}").SetSetting("RetainMessage", true);
            // Published when the Tasks variable "Door" changes.
            var door = Server.Main.Server.Root.GetNode("Tasks").AddSubnode("Door", new RenriLia.Tasks.Variable.Integer());
            var message = (PublishMessage)AddMessage(messages, "Status", "home/kitchen/status", "door=open temp=19.5").NodeObject;
            // ValueChanged fires when Door's Value changes, which the trigger test does by setting
            // it to 1.
            message.Triggers.TriggerList.Add(new IfTrigger { Reference = new ValueReference { ObjectName = door.Path, PropertyName = "Value" }, Condition = IfTrigger.ConditionTypes.ValueChanged });
            // Last will and birth message on, their payloads left empty.
            var will = AddClient(clients, "Will");
            will.SetSetting("UseLastWillMessage", true);
            will.SetSetting("LastWillTopic", "home/will/gone");
            will.SetSetting("UseBirthMessage", true);
            will.SetSetting("BirthMessageTopic", "home/will/born");
            Server.Restart();

            var brokerNode = (MQTT)Server.Devices.GetNode("Broker", true).NodeObject;
            // The constructor cannot await, so it blocks on each wait in turn: the broker first,
            // then the clients, then the subscriptions.
            Wait.UntilAsync(() => brokerNode.Connected, 10000, "the broker to start").Wait();
            // A client whose first connect attempt came before the broker was listening only
            // retries after its 30 s reconnect delay, hence the 45 s limit.
            Wait.UntilAsync(() => Node("Clients/Sub").Connected && Node("Clients/Pub").Connected, 45000, "the clients to connect (a try before the broker started waits the 30 s reconnect delay)").Wait();
            // Waiting for the SUBACK of both subscriptions stops a test's first publish from
            // arriving before the broker has registered the filter.
            Wait.UntilAsync(() => (bool)Server.Devices.GetNode("Clients/Sub/Subscriptions/Temp", true).GetValue("Subscribed") && (bool)Server.Devices.GetNode("Clients/Sub/Subscriptions/Status", true).GetValue("Subscribed"), 10000, "the subscriptions' SUBACK").Wait();
        }

        public ServerFixture Server { get; }

        public int Port { get; }

        private Client Node(string path) => (Client)Server.Devices.GetNode(path, true).NodeObject;

        private static NodeHost AddClient(NodeHost mqtt, string name)
        {
            var client = mqtt.AddSubnode(name, new Client());
            // The broker lists clients by this id, so the Will client appears as "Will-client",
            // the id the last test looks for.
            client.SetSetting("ClientId", name + "-client");
            client.SetSetting("MQTTVersion", RenriLia.MQTT.Common.MQTTVersionEnum.V311);
            return client;
        }

        private static NodeHost AddSubscription(NodeHost subscriptions, string name, string topic)
        {
            var sub = subscriptions.AddSubnode(name, new Subscription());
            sub.SetSetting("UseNodeName", false);
            sub.SetSetting("Topic", topic);
            sub.SetSetting("Subscribe", true);
            return sub;
        }

        private static NodeHost AddValue(NodeHost subscription, string type, string setting, string text)
        {
            // The value nodes are internal to the part; the configurator adds them by type name.
            var node = (NodeBase)Activator.CreateInstance(typeof(Subscription).Assembly.GetType("RenriLia.MQTT.Values." + type), true);
            // The node is added under its type name, which is why tests reach it by paths such as
            // "Subscriptions/Temp/Double".
            var added = subscription.AddSubnode(type, node);
            added.SetSetting(setting, new CMString(text));
            return added;
        }

        private static NodeHost AddMessage(NodeHost messages, string name, string topic, string payload)
        {
            var message = messages.AddSubnode(name, new PublishMessage());
            message.SetSetting("UseNodeName", false);
            message.SetSetting("Topic", topic);
            message.SetSetting("Payload", new CMString(payload));
            return message;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// Tests in one class share the fixture and run one after another, so nodes added here (Late,
    /// Porch) stay under Subscriptions for the tests that follow.
    /// </summary>
    public class MQTTTests : IClassFixture<MQTTFixture>
    {
        private readonly MQTTFixture mFixture;

        public MQTTTests(MQTTFixture fixture)
        {
            mFixture = fixture;
        }

        private NodeHost Devices => mFixture.Server.Devices;

        [Fact]
        public async Task A_client_nodes_publish_reaches_a_subscriptions_json_value_and_stays_retained_for_a_later_subscription()
        {
            // The Kitchen message publishes {"temp": 21.5} on home/kitchen/temp, which matches the
            // Temp subscription's "home/+/temp".
            Devices.GetNode("Clients/Pub/Publish Messages/Kitchen", true).CallFunction("Publish");
            var value = Devices.GetNode("Clients/Sub/Subscriptions/Temp/Double", true);
            await Wait.UntilAsync(() => Convert.ToDouble(value.GetValue("Value")) == 21.5, 10000, "the published value");

            var late = Devices.GetNode("Clients/Sub/Subscriptions", true).AddSubnode("Late", new Subscription());
            late.SetSetting("UseNodeName", false);
            // "home/#" covers home/kitchen/temp. The broker hands this new subscriber the retained
            // Kitchen payload without anything being published again.
            late.SetSetting("Topic", "home/#");
            late.SetSetting("Subscribe", true);
            await Wait.UntilAsync(() => (string)late.GetValue("LastMessage") == "{\"temp\": 21.5}", 10000, "the retained message");
        }

        [Fact]
        public async Task A_publish_message_publishes_on_its_trigger_and_the_subscriptions_regex_values_follow()
        {
            // Changing Door from its previous value fires the Status message's trigger, which
            // publishes "door=open temp=19.5" on home/kitchen/status.
            mFixture.Server.Main.Server.Root.GetNode("Tasks").GetNode("Door", true).SetValue("Value", 1);

            var status = Devices.GetNode("Clients/Sub/Subscriptions/Status", true);
            await Wait.UntilAsync(() => (bool)status.GetNode("Boolean", true).GetValue("Value"), 10000, "the Boolean to follow \"door=open\"");
            // The second regex picked "19.5" out of the text payload, and the Double value parsed
            // it.
            Assert.Equal(19.5, Convert.ToDouble(status.GetNode("Double", true).GetValue("Value")));
            Assert.Equal("door=open temp=19.5", status.GetValue("LastMessage"));
        }

        [Fact]
        public async Task A_plain_client_is_refused_with_a_wrong_password_and_else_listed_by_the_broker_node_and_heard()
        {
            var broker = Devices.GetNode("Broker", true);
            using (var wrong = new PlainMqttClient(mFixture.Port))
            {
                Assert.Equal(4, wrong.Connect("plain-wrong", "bos", "bad")); // bad user name or password
                // After refusing a CONNECT, the broker closes the connection.
                Assert.True(wrong.Closed());
            }

            using var plain = new PlainMqttClient(mFixture.Port);
            Assert.Equal(0, plain.Connect("plain-client", "bos", "secret"));
            // The Clients panel reads GetClientIds and follows ClientConnected.
            await Wait.UntilAsync(() => (string)broker.GetValue("ClientConnected") == "plain-client", 10000, "the broker node to see the client");
            var ids = ((List<RenriLia.MQTT.Common.Client>)broker.CallFunction("GetClientIds")).Select(c => c.ClientId).ToList();
            Assert.Contains("plain-client", ids);
            // The refused client never appears among the connected client ids.
            Assert.DoesNotContain("plain-wrong", ids);

            plain.Publish("home/hall/temp", "{\"temp\": 18.25}");
            var value = Devices.GetNode("Clients/Sub/Subscriptions/Temp/Double", true);
            await Wait.UntilAsync(() => Convert.ToDouble(value.GetValue("Value")) == 18.25, 10000, "the plain client's value");
            // LastMessageInfo records the topic of the last message the broker received, here the
            // plain client's publish.
            Assert.Equal("home/hall/temp", ((RenriLia.MQTT.Common.Client)broker.GetValue("LastMessageInfo")).LastTopic);
        }

        [Fact]
        public async Task A_subscription_named_by_its_node_follows_a_rename_to_the_new_topic()
        {
            // With neither UseNodeName false nor a Topic set, the subscription takes its topic
            // from its node name, "Porch".
            var sub = Devices.GetNode("Clients/Sub/Subscriptions", true).AddSubnode("Porch", new Subscription());
            sub.SetSetting("Subscribe", true);
            await Wait.UntilAsync(() => (bool)sub.GetValue("Subscribed"), 10000, "the subscription's SUBACK");

            sub.Rename("Garden");
            await Wait.UntilAsync(() => (bool)sub.GetValue("Subscribed"), 10000, "the renamed subscription's SUBACK");
            using var plain = new PlainMqttClient(mFixture.Port);
            Assert.Equal(0, plain.Connect("plain-rename", "bos", "secret"));
            // The publish goes to "Garden", so the message arriving shows the subscription moved
            // to the new name's topic.
            plain.Publish("Garden", "open");
            await Wait.UntilAsync(() => (string)sub.GetValue("LastMessage") == "open", 10000, "the message on the new topic");
        }

        [Fact]
        public async Task A_client_with_its_last_will_and_birth_payloads_left_empty_connects_and_sends_its_birth_message()
        {
            var broker = Devices.GetNode("Broker", true);
            // The birth message on home/will/born becomes the client's LastTopic. The 45 s limit
            // covers a 30 s reconnect delay.
            await Wait.UntilAsync(() => ((List<RenriLia.MQTT.Common.Client>)broker.CallFunction("GetClientIds")).Any(c => c.ClientId == "Will-client" && c.LastTopic == "home/will/born"),
                45000, "the client to connect and send its birth message");
        }
    }

    /// <summary>The MQTT 3.1.1 rules the part rests on: packet framing and topic filters.</summary>
    public class MQTTProtocolTests
    {
        [Fact]
        public async Task Remaining_length_takes_seven_bits_a_byte_and_at_most_four_bytes()
        {
            // Each case maps a body length to its remaining-length bytes: seven value bits per
            // byte, low group first, with 0x80 set while more bytes follow. For example, 128 is
            // 0x80 (low bits 0, more to come) then 0x01. 16384 = 128² needs three bytes, and
            // 2097152 = 128³ needs four.
            var cases = new Dictionary<int, byte[]>
            {
                [0] = new byte[] { 0x00 }, [127] = new byte[] { 0x7F }, [128] = new byte[] { 0x80, 0x01 },
                [16383] = new byte[] { 0xFF, 0x7F }, [16384] = new byte[] { 0x80, 0x80, 0x01 }, [2097152] = new byte[] { 0x80, 0x80, 0x80, 0x01 },
            };
            foreach (var c in cases)
            {
                // 0x30 is a PUBLISH header, and the body is c.Key zero bytes.
                byte[] packet = MqttCodec.Encode(0x30, new byte[c.Key]);
                Assert.Equal(c.Value, packet.Skip(1).Take(c.Value.Length).ToArray());
                // The total length is one header byte, plus the length bytes, plus the body.
                Assert.Equal(1 + c.Value.Length + c.Key, packet.Length);
                var read = await MqttCodec.ReadAsync(new MemoryStream(packet), CancellationToken.None);
                Assert.Equal(c.Key, read.Body.Length);
            }

            // Here all four allowed length bytes carry the continuation bit, so the fifth byte
            // breaks the four-byte limit.
            await Assert.ThrowsAsync<InvalidDataException>(() => MqttCodec.ReadAsync(new MemoryStream(new byte[] { 0x30, 0x80, 0x80, 0x80, 0x80, 0x01 }), CancellationToken.None));
            // A packet cut short is the end of the stream.
            Assert.Null(await MqttCodec.ReadAsync(new MemoryStream(new byte[] { 0x30, 0x05, 0x00 }), CancellationToken.None));
        }

        [Fact]
        public async Task The_client_frames_connect_subscribe_and_publish_and_connects_again_after_a_refusal()
        {
            var broker = new TcpListener(IPAddress.Loopback, 0);
            broker.Start();
            // The 100 ms auto-reconnect delay makes the second connection follow soon after the
            // refused one.
            var client = new MqttFactory().CreateManagedMqttClient();
            var failed = new TaskCompletionSource<Exception>();
            var subscribed = new TaskCompletionSource<int>();
            client.ConnectingFailedAsync += e => { failed.TrySetResult(e.Exception); return Task.CompletedTask; };
            client.SubscriptionsChangedAsync += e => { subscribed.TrySetResult(e.SubscribeResult[0].Items[0].ResultCode); return Task.CompletedTask; };
            var options = new MqttClientOptionsBuilder().WithClientId("c1").WithCredentials("u", "p").WithCleanSession()
                .WithTcpServer("127.0.0.1", ((IPEndPoint)broker.LocalEndpoint).Port).WithKeepAlivePeriod(TimeSpan.FromSeconds(30))
                .WithWillTopic("w").WithWillPayload(new byte[] { 0x67 }).WithWillRetain().WithWillQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce).Build();
            await client.StartAsync(new ManagedMqttClientOptionsBuilder().WithClientOptions(options).WithAutoReconnectDelay(TimeSpan.FromMilliseconds(100)).Build());
            // Kept until connected, then sent in this order.
            await client.SubscribeAsync("a/+", MqttQualityOfServiceLevel.AtLeastOnce);
            await client.EnqueueAsync(new MqttApplicationMessageBuilder().WithTopic("a/b").WithPayload("hi").WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce).WithRetainFlag(true).Build());

            // CONNECT: "MQTT", level 4, flags user|password|will retain|will QoS 1|will|clean session, keep alive 30, then the payload.
            byte[] connect = { 0x10, 26, 0, 4, (byte)'M', (byte)'Q', (byte)'T', (byte)'T', 4, 0xEE, 0, 30, 0, 2, (byte)'c', (byte)'1', 0, 1, (byte)'w', 0, 1, 0x67, 0, 1, (byte)'u', 0, 1, (byte)'p' };
            using (var refused = broker.AcceptTcpClient())
            {
                Assert.Equal(connect, ReadBytes(refused.GetStream(), connect.Length));
                // CONNACK: type 0x20, remaining length 2, session-present 0, then the return code.
                refused.GetStream().Write(new byte[] { 0x20, 2, 0, 5 }, 0, 4); // not authorized
                Assert.Contains("return code 5", (await failed.Task).Message);
            }

            using var accepted = broker.AcceptTcpClient();
            var stream = accepted.GetStream();
            Assert.Equal(connect, ReadBytes(stream, connect.Length));
            // Return code 0 accepts the connection, which releases the queued subscription and
            // publish.
            stream.Write(new byte[] { 0x20, 2, 0, 0 }, 0, 4);

            // SUBSCRIBE: fixed header 0x82 (reserved flags 0010), packet id, filter, requested QoS.
            byte[] subscribe = ReadBytes(stream, 10);
            Assert.Equal(new byte[] { 0x82, 8 }, subscribe.Take(2));
            // Skip(4) passes over the header and the packet id, since the client chooses the id.
            Assert.Equal(new byte[] { 0, 3, (byte)'a', (byte)'/', (byte)'+', 1 }, subscribe.Skip(4));

            // PUBLISH at QoS 1 with retain: header 0x33, topic, packet id, payload.
            byte[] publish = ReadBytes(stream, 11);
            Assert.Equal(new byte[] { 0x33, 9, 0, 3, (byte)'a', (byte)'/', (byte)'b' }, publish.Take(7));
            // A QoS 1 publish must carry a nonzero packet id.
            Assert.NotEqual(0, (publish[7] << 8) | publish[8]);
            Assert.Equal(new byte[] { (byte)'h', (byte)'i' }, publish.Skip(9));

            // The SUBACK with the same packet id grants QoS 1.
            stream.Write(new byte[] { 0x90, 3, subscribe[2], subscribe[3], 1 }, 0, 5);
            Assert.Equal(1, await subscribed.Task);
            await client.StopAsync();
            broker.Stop();
        }

        /// <summary>
        /// Read can return fewer bytes than asked, so it loops until count bytes are in. A zero
        /// return means the peer closed and fails the test. The timeout makes a missing packet
        /// throw after 10 s instead of hanging.
        /// </summary>
        private static byte[] ReadBytes(NetworkStream stream, int count)
        {
            stream.ReadTimeout = 10000;
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                Assert.NotEqual(0, n);
                read += n;
            }

            return data;
        }

        [Fact]
        public void Topic_filters_match_with_plus_and_hash_wildcards()
        {
            // The node's routing of received messages to its subscriptions, and the broker's to its clients, agree.
            var cases = new (string Topic, string Filter, bool Match)[]
            {
                ("home/kitchen/temp", "home/+/temp", true), ("home/kitchen/hall/temp", "home/+/temp", false), ("home/kitchen", "home/+/temp", false),
                ("home/kitchen/temp", "home/#", true), ("home/kitchen/temp", "#", true), ("home/kitchen/temp", "+/kitchen/#", true),
                ("office/kitchen/temp", "home/#", false), ("home", "home/#", true), ("home/", "home/+", true), ("home", "home/+", false),
            };
            foreach (var c in cases)
            {
                // The two functions take their arguments in opposite order: CompareTopics takes
                // the topic first, TopicMatches takes the filter first.
                Assert.True(c.Match == MessageHelper.CompareTopics(c.Topic, c.Filter), $"node: {c.Topic} against {c.Filter}");
                Assert.True(c.Match == MqttCodec.TopicMatches(c.Filter, c.Topic), $"broker: {c.Topic} against {c.Filter}");
            }
        }
    }
}
