using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.Matter;
using BOSConfig.Editors.General.Settings;
using Config.Tests;
using Devices.Scenarios;
using MatterServer.StandIn;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;
using RenriLia.Matter.Common;
using RenriLia.Matter.Docker;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.LevelControl.Request;
using RenriLia.Matter.Models.MatterMessageModels;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Matter Server node (host type IP) against the Matter server stand-in on 127.0.0.1 (its port is the node's
    /// Matter Server Port): the fabric's sensor, a light commissioned by its setup code and switched through the
    /// server, a wrong code, the commission panel and multi-admin form, an endpoint's bindings panel; then the message
    /// rules the driver rests on.
    /// </summary>
    public class MatterTests
    {
        private const string LightCode = "34970112332";
        /// <summary>
        /// Tree name of the commissioned light under the Matter Server node; endpoint and cluster
        /// names are appended to it to reach child nodes, and the binding panel describes the
        /// endpoint as this name plus " / [1] OnOffLight".
        /// </summary>
        private const string LightPath = @"[2] Test Vendor - On/Off Light";
        /// <summary>
        /// Path of a cluster on the fabric's existing sensor; AddServerAsync treats its appearance
        /// as the sign that the fabric has loaded.
        /// </summary>
        private const string SensorPath = @"[1] Test Vendor - Temperature Sensor\[1] TemperatureSensor\Temperature Measurement";

        [Fact]
        public async Task A_light_commissioned_by_code_is_switched_through_the_server_the_sensor_follows_its_reports_and_a_wrong_code_fails()
        {
            using var matter = new MatterServerStandIn();
            matter.Start();
            using var server = new TestServer();
            NodeHost node = await AddServerAsync(server, matter);

            // start_listening brings the fabric's sensor into the tree; an attribute report moves its value.
            NodeHost sensor = node.GetNode(SensorPath, true);
            // The sensor first reads 21.5 and is read as a nullable float, so a missing value
            // compares unequal and polling continues instead of throwing.
            await Wait.UntilAsync(() => (float?)sensor.GetValue("MeasuredValue") == 21.5f, 10000, "the sensor's temperature");
            // Sets node 1's attribute at endpoint 1, cluster 1026, attribute 0 to 2345; the next
            // wait expects 23.45, so the reported integer is read in hundredths.
            matter.SetAttribute(1, "1/1026/0", 2345);
            await Wait.UntilAsync(() => (float?)sensor.GetValue("MeasuredValue") == 23.45f, 10000, "the reported temperature");

            await CommissionLightAsync(node);

            // The commissioned node is kept with the tree (a restart loads it again) and switched through the server.
            server.Restart();
            node = server.Root.GetNode(@"Devices\Matter Server");
            NodeHost light = node.GetNode(LightPath + @"\[1] OnOffLight\On/Off", true);
            // The reloaded child node must again be backed by an OnOffCluster, which shows the
            // commissioned node was restored with its clusters.
            Assert.IsType<RenriLia.Matter.Clusters.Application.General.OnOffCluster>(light.NodeObject);
            // Functions are called only after the restarted node has reconnected; otherwise On
            // would have no server to reach.
            await Wait.UntilAsync(() => (bool)node.GetValue("Connected"), 20000, "the server to connect again");
            light.CallFunction("On");
            await Wait.UntilAsync(() => (bool)light.GetValue("OnOff"), 10000, "the light's On/Off value on");
            Assert.True((bool)matter.GetAttribute(2, "1/6/0"));
            light.CallFunction("Off");
            await Wait.UntilAsync(() => !(bool)light.GetValue("OnOff"), 10000, "the light's On/Off value off");
            Assert.False((bool)matter.GetAttribute(2, "1/6/0"));

            // CodeCommission returns an attempt id, and Job uses that id to pick this attempt out
            // of the node's job list.
            int wrong = (int)node.CallFunction("CodeCommission", "11111111111", false);
            await Wait.UntilAsync(() => Job(node, wrong).Status == CommissionJobStatus.Failed, 10000, "the wrong code's job to fail");
            // The failure is written to the device log with the server's error text embedded after
            // "Error: ".
            Assert.Contains(server.Main.Server.GetDeviceLogMessages(new LogFilter()), x => x.Message ==
                "Commissioning with code failed. Error: Commissioning failed: no device in commissioning mode answers code 11111111111.");
            // Only the sensor and the light exist on the fabric, so the failed code added no node.
            Assert.Equal(2, matter.Nodes.Count);
        }

        [Fact]
        public async Task The_commission_panel_lists_the_servers_jobs_and_the_multi_admin_form_opens_a_window_on_the_node()
        {
            using var matter = new MatterServerStandIn();
            using var server = new TestServer();
            using var ui = new ConfiguratorUi();
            var (node, panel) = await ConnectWithLightAsync(matter, server, ui);
            ui.Invoke(() => Config.Tests.SettingsGridUi.ShowSettings(panel, node.Path));
            ui.WaitUntil(() => Open<CommissionPanel>() != null, "the commission panel");
            // The light is the only commission in this test, so row 0 of the panel's single grid
            // is its job; Single throws if the panel holds more than one grid.
            var job = ui.Invoke(() => (CommissionJobInfo)Descendants(Open<CommissionPanel>()).OfType<DataGridView>().Single().Rows[0].DataBoundItem);
            Assert.Equal(LightCode, job.Code);
            Assert.Equal(CommissionJobStatus.Success, job.Status);

            // The node's Multi Admin setting opens the form; Start asks the server for a commissioning window.
            Config.Tests.SettingsGridUi.OpenEditor(ui, panel, node.Path + @"\" + LightPath, "MultiAdminManager");
            ui.WaitUntil(() => Open<MultiAdminManagerForm>() != null, "the multi-admin form");
            ui.Invoke(() => Descendants(Open<MultiAdminManagerForm>()).OfType<Button>().Single(b => b.Name == "StartButton").PerformClick());
            // The label is read inside Invoke because controls belong to the UI thread; polling
            // continues until the form reports the window as "Open".
            ui.WaitUntil(() => ui.Invoke(() => Descendants(Open<MultiAdminManagerForm>()).Single(c => c.Name == "labelStatus").Text) == "Open", "the open window");
            Assert.Contains("open_commissioning_window", matter.Commands);
            // The form is closed so that Open<T> in later UI lookups does not find a leftover
            // window.
            ui.Invoke(() => Open<MultiAdminManagerForm>().Close());
        }

        [Fact]
        public async Task A_struct_setting_shows_its_members_in_the_settings_grid_with_the_editor_its_type_names()
        {
            using var matter = new MatterServerStandIn();
            matter.Start();
            using var server = new TestServer();
            NodeHost node = await AddServerAsync(server, matter);
            // Before any commissioning, only the sensor has a BasicInformationCluster, so First
            // returns the sensor's cluster.
            NodeHost basic = node.GetDescendantsNodeObjectsOfType<BasicInformationCluster>().First().Host;
            // Reports a struct at endpoint 0, cluster 40, attribute 19 with members keyed "0" and
            // "1".
            matter.SetAttribute(1, "0/40/19", new JObject { ["0"] = 3, ["1"] = 4 });
            // The setting's text is built from both members: {"0":3,"1":4} becomes "CASE sessions
            // 3 / subscriptions 4"; ?. keeps the poll going while the setting is still null.
            await Wait.UntilAsync(() => basic.GetSetting("CapabilityMinima")?.ToString() == "CASE sessions 3 / subscriptions 4", 10000, "the sensor's capability minima");

            // The struct type names NoButtonEditor; its row expands to the struct's members.
            using var ui = new ConfiguratorUi();
            // The configurator logs in only after the value has arrived, so the grid shows the
            // reported struct.
            var panel = ui.ConnectAsAdmin(server);
            ui.Invoke(() =>
            {
                GridItem row = Config.Tests.SettingsGridUi.Select(panel, basic.Path, "CapabilityMinima");
                // The struct's type names NoButtonEditor, so the row has no edit button even
                // though it can be expanded.
                Assert.IsType<BOSConfig.Editors.TypeEditors.NoButtonEditor>(row.PropertyDescriptor.GetEditor(typeof(UITypeEditor)));
                row.Expanded = true;
                // Each member row is flattened to "Label: Value" so the assertions can match label
                // and value together.
                string[] members = row.GridItems.Cast<GridItem>().Select(i => i.Label + ": " + i.Value).ToArray();
                Assert.Contains("Case Sessions Per Fabric: 3", members);
                Assert.Contains("Subscriptions Per Fabric: 4", members);
            });
        }

        [Fact]
        public async Task The_binding_panel_binds_the_sensor_to_the_light_and_the_light_lets_the_sensor_operate_it()
        {
            using var matter = new MatterServerStandIn();
            using var server = new TestServer();
            using var ui = new ConfiguratorUi();
            var (node, panel) = await ConnectWithLightAsync(matter, server, ui);

            // The sensor's Binding cluster's panel: the light's endpoint picked and added.
            ui.Invoke(() => Config.Tests.SettingsGridUi.ShowSettings(panel, node.Path + @"\[1] Test Vendor - Temperature Sensor\[1] TemperatureSensor\Binding"));
            ToolStrip strip = ui.Invoke(() => Descendants(Config.Tests.SettingsGridUi.ConfigControl<BindingPanel>(panel)).OfType<ToolStrip>().Single());
            ui.Invoke(() =>
            {
                var targets = (ToolStripComboBox)strip.Items["comboTargets"];
                // The target is chosen by its description; Single throws if the light's endpoint
                // is missing from the combo box or listed twice.
                targets.SelectedItem = targets.Items.Cast<BindingInfo>().Single(t => t.NodeDescription == LightPath + @" / [1] OnOffLight");
                strip.Items["buttonAdd"].PerformClick();
            });

            // The sensor's endpoint binds the light's endpoint 1; the light's ACL lets node 1 operate endpoint 1.
            await Wait.UntilAsync(() => (ulong?)matter.GetAttribute(1, "1/30/0")?.FirstOrDefault()?["1"] == 2 && (ushort?)matter.GetAttribute(1, "1/30/0")[0]["3"] == 1, 10000, "the sensor's binding");
            // The light's ACL at endpoint 0, cluster 31, attribute 0 must hold an entry with field
            // "1" equal to 3, subjects exactly [1], and a first target whose field "1" is 1.
            Assert.Contains(matter.GetAttribute(2, "0/31/0"), e => (int)e["1"] == 3 && e["3"].Values<ulong>().SequenceEqual(new[] { 1UL }) && (int)e["4"][0]["1"] == 1);
            // The panel's list shows exactly one binding, described like the combo box entry that
            // was picked.
            Assert.Equal(new[] { LightPath + " / [1] OnOffLight" }, ui.Invoke(() => Descendants(Config.Tests.SettingsGridUi.ConfigControl<BindingPanel>(panel)).OfType<ListBox>().Single().Items.Cast<BindingInfo>().Select(b => b.NodeDescription)));
        }

        [Fact]
        public void Commands_carry_message_id_command_and_args_and_a_reply_finds_its_request_once()
        {
            var mapper = new RequestResponseMapper();
            string id = mapper.GenerateRequestId();
            // Every call yields a new id, so two requests in flight never share a reply slot.
            Assert.NotEqual(id, mapper.GenerateRequestId());
            var command = new CommandMessage(id, "device_command", new Dictionary<string, object>
            {
                ["node_id"] = 2UL,
                ["endpoint_id"] = (ushort)1,
                ["cluster_id"] = ClusterId.LevelControl,
                ["command_name"] = "MoveToLevel",
                ["payload"] = MatterJsonHelper.ObjectToDictionary(new MoveToLevelCommand(127, 5)),
            });
            // The request is registered under its id, which is what lets a reply carrying that id
            // find it later.
            mapper.AddRequest(id, command);

            // The cluster goes out as its number, the payload's fields under their Matter (camelCase) names.
            JObject json = JObject.Parse(MatterJsonHelper.AssembleJsonPackage(command));
            Assert.Equal(id, (string)json["message_id"]);
            Assert.Equal("device_command", (string)json["command"]);
            // ClusterId.LevelControl is serialized as the number 8, not as its name.
            Assert.Equal(8, (int)json["args"]["cluster_id"]);
            Assert.Equal(127, (int)json["args"]["payload"]["level"]);
            Assert.Equal(5, (int)json["args"]["payload"]["transitionTime"]);

            // A reply's id finds its request once; an id never sent finds none.
            Assert.Null(mapper.GetRequestFromResponse("999"));
            Assert.Same(command, mapper.GetRequestFromResponse(id));
            // A second lookup with the same id returns null, so a request is removed once its
            // reply has found it.
            Assert.Null(mapper.GetRequestFromResponse(id));

            // Arguments are read back in the type asked for; a missing one is the default, a wrong one throws.
            Assert.Equal(ClusterId.LevelControl, command.GetArgument<ClusterId>("cluster_id"));
            // The endpoint was stored as a ushort, yet it reads back as a ulong because
            // GetArgument converts to the type asked for.
            Assert.Equal(1UL, command.GetArgument<ulong>("endpoint_id"));
            // A key that is absent gives default(T), here null.
            Assert.Null(command.GetArgument<string>("console_loglevel"));
            // "MoveToLevel" cannot become an int, so GetArgument throws its own exception type
            // instead of returning a default.
            Assert.Throws<CommandMessageArgumentReadException>(() => command.GetArgument<int>("command_name"));
        }

        [Fact]
        public void Frames_are_told_apart_by_their_keys_and_attribute_paths_give_endpoints_and_clusters()
        {
            // The frame type depends only on which keys are present: schema_version marks server
            // info and event marks an event.
            Assert.Equal(WebsocketMessageType.ServerInfo, JObject.Parse("{\"schema_version\":13,\"sdk_version\":\"1\"}").GetMessageType());
            Assert.Equal(WebsocketMessageType.Event, JObject.Parse("{\"event\":\"node_removed\",\"data\":2}").GetMessageType());
            // message_id together with result counts as success even when the result is null.
            Assert.Equal(WebsocketMessageType.SuccessResult, JObject.Parse("{\"message_id\":\"3\",\"result\":null}").GetMessageType());
            var error = JObject.Parse("{\"message_id\":\"4\",\"error_code\":1,\"details\":\"failed\"}");
            Assert.Equal(WebsocketMessageType.ErrorResult, error.GetMessageType());
            // A message_id with neither result nor error_code matches no rule and is Unknown.
            Assert.Equal(WebsocketMessageType.Unknown, JObject.Parse("{\"message_id\":\"5\"}").GetMessageType());
            var errorResult = error.To<ErrorResultMessage>();
            Assert.Equal(("4", 1, "failed"), (errorResult.MessageId, errorResult.ErrorCode, errorResult.Details));
            // To<T> turns a token that does not fit the target type, here an array, into
            // MatterObjectSerializationException.
            Assert.Throws<MatterObjectSerializationException>(() => JToken.Parse("[1]").To<ServerInfoMessage>());

            // "endpoint/cluster/attribute": the attributes of a node give its endpoints, each with its clusters.
            var attributes = new Dictionary<string, object>
            {
                ["0/40/3"] = "Light",
                ["1/29/0"] = JArray.Parse("[{\"0\":256,\"1\":1}]"),
                ["1/6/0"] = true,
            };
            // Each key is split into endpoint, cluster and attribute, and the attributes are
            // grouped by endpoint.
            var endpoints = ClusterParserHelper.ParseAttributesToEndpoints(attributes, 2);
            // Endpoints 0 and 1 come from the first segment of the keys and are returned in
            // ascending id order.
            Assert.Equal(new ushort[] { 0, 1 }, endpoints.Select(e => e.Id));
            // Endpoint 1's name is taken from the list at its cluster 29, the only thing on that
            // endpoint that can name it.
            Assert.Equal("OnOffLight", endpoints[1].EndpointName);
            // Clusters 29 and 6 appear as Descriptor then OnOff, so snapshots follow cluster order
            // rather than the order of the keys.
            Assert.Equal(new[] { "Descriptor", "OnOff" }, endpoints[1].InitialClusterSnapshots.Select(s => s.Id.ToString()));
            // A key with only two segments has no attribute part, and parsing it throws
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => ClusterParserHelper.ParseAttributesToEndpoints(new Dictionary<string, object> { ["1/6"] = true }, 2));
        }

        [Fact]
        public void A_success_reply_to_a_command_a_cluster_sends_is_taken_under_the_name_it_was_sent_with()
        {
            // The clusters are built without attributes; only reply handling is exercised here.
            var none = new List<AttributeValueObject>();
            // The command names the clusters' node functions send, each with the reply a device gives to it.
            var sent = new (ClusterBase Cluster, string Command, string Result)[]
            {
                (new RenriLia.Matter.Clusters.Application.General.GroupsCluster(none), "RemoveAllGroups", "null"),
                (new RenriLia.Matter.Clusters.Application.General.GroupsCluster(none), "AddGroupIfIdentifying", "null"),
                (new RenriLia.Matter.Clusters.Application.General.ScenesManagementCluster(none), "RecallScene", "null"),
                (new RenriLia.Matter.Clusters.Application.Media.MediaPlaybackCluster(none), "Play", "{\"status\":0,\"data\":\"\"}"),
                (new RenriLia.Matter.Clusters.Application.Media.MediaPlaybackCluster(none), "Seek", "{\"status\":0,\"data\":\"\"}"),
                (new RenriLia.Matter.Clusters.Application.Media.ApplicationLauncherCluster(none), "LaunchApp", "{\"status\":0,\"data\":\"\"}"),
                (new DiagnosticLogsCluster(none), "RetrieveLogsRequest", "{\"status\":0,\"logContent\":\"\",\"timeSinceBoot\":12}"),
                (new GeneralDiagnosticsCluster(none), "PayloadTestRequest", "{\"payload\":\"AAAA\"}"),
                (new JointFabricPKICluster(none), "ICACSRRequest", "{\"statusCode\":0,\"icac\":\"\"}"),
                (new JointFabricPKICluster(none), "TransferAnchorRequest", "{\"statusCode\":0}"),
                (new RenriLia.Matter.Clusters.Utility.SystemModel.ICDManagementCluster(none), "StayActiveRequest", "{\"promisedActiveDuration\":30000}"),
            };
            // Record.Exception returns null when the handler accepts the reply, so refused
            // collects every command name a cluster throws on; message_id "7" matches the
            // request's id.
            var refused = sent.Where(s => Record.Exception(() => s.Cluster.HandleSuccessResponse(
                JObject.Parse("{\"message_id\":\"7\",\"result\":" + s.Result + "}").To<SuccessResultMessage>(),
                new CommandMessage("7", "device_command", new Dictionary<string, object> { ["command_name"] = s.Command }))) != null);
            // Asserting on names makes a failure list each cluster and command that refused its
            // reply.
            Assert.Empty(refused.Select(s => s.Cluster.GetType().Name + " " + s.Command));
        }

        [Fact]
        public void A_null_field_of_a_reported_struct_stays_unknown_and_is_not_read_as_zero()
        {
            // Playback position (updatedAt, position), message (id, priority, control, start, duration, text), DST offset (offset, start, until).
            var position = new RenriLia.Matter.Models.Structs.MediaPlayback.PlaybackPositionStruct(JObject.Parse("{\"0\":1000000,\"1\":null}"));
            var message = new RenriLia.Matter.Models.Structs.Messages.MessageStruct(JObject.Parse("{\"0\":\"AQI=\",\"1\":1,\"2\":0,\"3\":null,\"4\":null,\"5\":\"Hello\"}"));
            var offset = new RenriLia.Matter.Models.Structs.TimeSync.DSTOffsetStruct(JObject.Parse("{\"0\":3600,\"1\":1000000,\"2\":null}"));
            // Nullable members stay null for every explicit null in the three structs.
            Assert.Equal(new object[] { null, null, null, null }, new object[] { position.Position, message.StartTimeRaw, message.Duration, offset.ValidUntilRaw });
            Assert.Equal(("Hello", 3600), (message.MessageText, offset.Offset));

            // A number given is kept, zero included.
            Assert.Equal(0UL, new RenriLia.Matter.Models.Structs.MediaPlayback.PlaybackPositionStruct(JObject.Parse("{\"0\":1000000,\"1\":0}")).Position);
            // Members missing from the JSON leave the rest readable; the duration in member "4" is
            // still 60000.
            Assert.Equal(60000UL, new RenriLia.Matter.Models.Structs.Messages.MessageStruct(JObject.Parse("{\"0\":\"AQI=\",\"4\":60000}")).Duration);
        }

        [Fact]
        public async Task A_node_that_answers_a_ping_on_any_of_its_addresses_is_available()
        {
            using var matter = new MatterServerStandIn();
            matter.Start();
            using var server = new TestServer();
            // The node object is the driver's MatterServer, whose MatterNodes hold the fabric as
            // the driver sees it.
            var matterServer = (RenriLia.Matter.MatterServer)(await AddServerAsync(server, matter)).NodeObject;
            RenriLia.Matter.MatterNode sensor = matterServer.MatterNodes.Single(n => n.Id == 1);
            // The handler is called directly with a built request, so no socket round trip is
            // involved.
            var handler = new RenriLia.Matter.Driver.ResultHandlers.SuccessResultHandler(matterServer);
            var ping = new CommandMessage("9", "ping_node", new Dictionary<string, object> { ["node_id"] = 1UL });

            // ping_node answers each of the node's addresses; one that answers is enough.
            handler.HandleMessage(JObject.Parse("{\"message_id\":\"9\",\"result\":{\"fe80::1\":false,\"192.168.1.20\":false}}").To<SuccessResultMessage>(), ping);
            Assert.False(sensor.Available);
            // A single address that answers makes the node available again, even though the other
            // address still fails.
            handler.HandleMessage(JObject.Parse("{\"message_id\":\"9\",\"result\":{\"fe80::1\":false,\"192.168.1.20\":true}}").To<SuccessResultMessage>(), ping);
            Assert.True(sensor.Available);
        }

        /// <summary>A Matter Server node under Devices reaching the stand-in (host type IP), connected.</summary>
        private static async Task<NodeHost> AddServerAsync(TestServer server, MatterServerStandIn matter)
        {
            var matterServer = new RenriLia.Matter.MatterServer { MatterServerHostType = MatterServerHostType.IP, MatterServerPort = matter.Port };
            NodeHost node = server.Root.GetNode("Devices").AddSubnode("Matter Server", matterServer);
            // The sensor path is awaited together with Connected, because the connection can come
            // up before the fabric's nodes are in the tree.
            await Wait.UntilAsync(() => (bool)node.GetValue("Connected") && node.GetNode(SensorPath, true) != null, 20000, "the connected server's fabric");
            return node;
        }

        /// <summary>The stand-in started, its light commissioned through a Matter Server node, and the configurator logged in.</summary>
        private static async Task<(NodeHost Node, ConfigPanel Panel)> ConnectWithLightAsync(MatterServerStandIn matter, TestServer server, ConfiguratorUi ui)
        {
            matter.Start();
            NodeHost node = await AddServerAsync(server, matter);
            // The light is commissioned before the configurator connects, so the UI shows it and
            // its job from the start.
            await CommissionLightAsync(node);
            return (node, ui.ConnectAsAdmin(server));
        }

        /// <summary>Commissions the stand-in's light by its setup code; its On/Off cluster.</summary>
        private static async Task<NodeHost> CommissionLightAsync(NodeHost node)
        {
            int attempt = (int)node.CallFunction("CodeCommission", LightCode, false);
            NodeHost light = null;
            // The assignment inside the lambda keeps the node found on the last poll, and that
            // node is returned.
            await Wait.UntilAsync(() => (light = node.GetNode(LightPath + @"\[1] OnOffLight\On/Off", true)) != null, 10000, "the commissioned light's On/Off cluster");
            // The job status is checked separately from the node appearing, since each is updated
            // on its own.
            await Wait.UntilAsync(() => Job(node, attempt).Status == CommissionJobStatus.Success, 10000, "the commission job's success");
            return light;
        }

        private static CommissionJobInfo Job(NodeHost node, int attempt)
        {
            // Single throws when no job, or more than one, has this attempt id.
            return ((List<CommissionJobInfo>)node.CallFunction("GetCommissionJobInfos")).Single(j => j.CommissionAttemptId == attempt);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Walks the control tree depth-first, yielding each child before that child's own
            // descendants.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        private static T Open<T>() where T : Control
        {
            // Searches every open form and its controls and returns null when nothing matches,
            // which lets WaitUntil poll until the control appears.
            return Application.OpenForms.Cast<Form>().SelectMany(f => new Control[] { f }.Concat(Descendants(f))).OfType<T>().FirstOrDefault();
        }
    }
}
