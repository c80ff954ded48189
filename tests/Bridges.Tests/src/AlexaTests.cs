/*
 * Each test starts its own BridgeServer in a using block, so it is disposed at the end, and posts
 * Alexa directives built by Directive to api/alexa. The tests then check the JSON answer, the
 * Tasks\Light variable that the Lamp endpoint maps, and the ChangeReport requests that the cloud
 * recorded, which WaitForCloudAsync polls for. ImportEndpoint adds more endpoints under the "Home"
 * group while the server runs, for the motion sensor and security panel cases. The last tests
 * cover an unknown endpoint, a missing group, malformed bodies and a wrong RPC password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using Newtonsoft.Json.Linq;
using ObdaLio;
using ObdaLio.Common.Common;
using ObdaLio.Common.Interfaces;
using ObdaLio.Common.Properties;
using Xunit;

namespace Bridges.Tests
{
    /// <summary>
    /// Alexa directives as the vendor cloud passes them on (POST /api/alexa, RPC credentials),
    /// answered by the Alexa node of the running server.
    /// </summary>
    public class AlexaTests
    {
        /// <summary>
        /// Builds {"directive": {header, payload, endpoint?}} with an empty payload. The
        /// correlation token is always "token-1", so a test can check that the answer echoes it.
        /// The message id is a new GUID on each call.
        /// </summary>
        private static JObject Directive(string nameSpace, string name, string endpointId = null, string group = null)
        {
            var header = new JObject
            {
                ["namespace"] = nameSpace,
                ["name"] = name,
                ["payloadVersion"] = "3",
                ["messageId"] = Guid.NewGuid().ToString(),
                ["correlationToken"] = "token-1",
            };
            // Only Discover directives pass a group. Directives aimed at an endpoint leave it out
            // and name the endpoint instead.
            if (group != null)
            {
                // This is the endpoint group that Discover lists. A name with no group behind it
                // makes the server answer null (see DiscoverOfAMissingGroup_HasNoAnswer).
                header["applianceGroup"] = group;
            }
            var directive = new JObject { ["header"] = header, ["payload"] = new JObject() };
            // The endpoint block, with its bearer-token scope and empty cookie, is added only when
            // an endpoint id is given.
            if (endpointId != null)
            {
                directive["endpoint"] = new JObject
                {
                    ["scope"] = new JObject { ["type"] = "BearerToken", ["token"] = "access-token" },
                    ["endpointId"] = endpointId,
                    ["cookie"] = new JObject(),
                };
            }
            return new JObject { ["directive"] = directive };
        }

        [Fact]
        public async Task Discover_ListsTheGroupsEndpoints()
        {
            using (var server = new BridgeServer())
            {
                // BuildTree put only the "Lamp" endpoint under "Home", which is why the test
                // expects exactly one endpoint below.
                JToken answer = await server.PostJsonAsync("api/alexa", Directive("Alexa.Discovery", "Discover", group: "Home"));

                Assert.Equal("Discover.Response", (string)answer["event"]["header"]["name"]);
                // Single fails if the group lists more or fewer than one endpoint.
                JToken endpoint = answer["event"]["payload"]["endpoints"].Single();
                Assert.Equal(server.AlexaLamp.Guid.ToString(), (string)endpoint["endpointId"]);
                Assert.Equal("Lamp", (string)endpoint["friendlyName"]);
                Assert.Equal("OTHER", (string)endpoint["displayCategories"].Single());
                Assert.Contains(endpoint["capabilities"], c => (string)c["interface"] == "Alexa.PowerController"
                    && (string)c["properties"]["supported"][0]["name"] == "powerState");
                // Only the presence of AccessId in the cookie is checked, not its value.
                Assert.True(endpoint["cookie"]["AccessId"] != null);
            }
        }

        [Fact]
        public async Task TurnOn_SwitchesTheMappedVariable_AndReportsTheChangeToTheCloud()
        {
            using (var server = new BridgeServer())
            {
                // The BridgeServer constructor sets Light to false, so TurnOn has a real change to
                // make.
                Assert.False((bool)server.Light.GetValue("Value"));
                string id = server.AlexaLamp.Guid.ToString();

                JToken answer = await server.PostJsonAsync("api/alexa", Directive("Alexa.PowerController", "TurnOn", id));

                Assert.True((bool)server.Light.GetValue("Value"));
                Assert.Equal("Response", (string)answer["event"]["header"]["name"]);
                Assert.Equal("token-1", (string)answer["event"]["header"]["correlationToken"]);
                Assert.Equal(id, (string)answer["event"]["endpoint"]["endpointId"]);
                // The answer's context carries the endpoint's power state after the switch.
                JToken power = answer["context"]["properties"].Single(p => (string)p["name"] == "powerState");
                Assert.Equal("ON", (string)power["value"]);

                // The endpoint's power is proactively reported: the change goes to the cloud as a
                // ChangeReport (after the 2 s that gather changes into one report).
                JObject report = (await server.WaitForCloudAsync("/api/Alexa/ChangeReport", TimeSpan.FromSeconds(15),
                    r => (string)r["body"]["report"]["event"]["payload"]["change"]["properties"][0]["value"] == "ON")).FirstOrDefault();
                // WaitForCloudAsync returns an empty list after 15 s without a match, so
                // FirstOrDefault gives null and this assertion fails.
                Assert.NotNull(report);
                JToken change = report["body"]["report"]["event"];
                Assert.Equal("ChangeReport", (string)change["header"]["name"]);
                Assert.Equal(id, (string)change["endpoint"]["endpointId"]);
                JToken changed = change["payload"]["change"]["properties"].Single();
                Assert.Equal("Alexa.PowerController", (string)changed["namespace"]);
                Assert.Equal("powerState", (string)changed["name"]);

                // The answer to TurnOff is not checked; only the variable going back to false is.
                await server.PostJsonAsync("api/alexa", Directive("Alexa.PowerController", "TurnOff", id));
                Assert.False((bool)server.Light.GetValue("Value"));
            }
        }

        /// <summary>
        /// Adds endpoint Home\{name} with the controller set as the configurator's import does it
        /// (settings first, then attached, initialised and started).
        /// </summary>
        private static NodeHost ImportEndpoint(BridgeServer server, string name, string setting, AlexaCapabilityInterface controller)
        {
            // Wraps one Endpoint, carrying the single controller setting, in an "Import" host of
            // type Endpoints, imports it into Home, and then looks the new node up by its path.
            var import = new NodeHost("Import", new Endpoints());
            import.AddSubnode(name, new Endpoint()).SetSetting(setting, controller);
            server.Root.GetNode(@"General\API\Alexa\Home").ImportNode(import);
            return server.Root.GetNode(@"General\API\Alexa\Home\" + name);
        }

        [Fact]
        public async Task Discover_MotionSensorListsDetectionState_AndAPanelWithNoArmStateIsLeftOut()
        {
            using (var server = new BridgeServer())
            {
                // The motion sensor reads Tasks\Light, so the Boolean variable doubles as its
                // detection source.
                ImportEndpoint(server, "Motion", "MotionSensor", new AlexaMotionSensor { MotionDetectedReference = new AlexaEventDetectionProperty { ObjectName = @"Tasks\Light", PropertyName = "Value" } });
                ImportEndpoint(server, "Panel", "SecurityPanelController", new AlexaSecurityPanelController { AlarmReference = new AlexaBooleanProperty { ObjectName = @"Tasks\Light", PropertyName = "Value" } });
                // Tasks\Gone is never added to the tree, so this panel's arm state points at no
                // node.
                ImportEndpoint(server, "Gone", "SecurityPanelController", new AlexaSecurityPanelController { ArmStateReference = new AlexaBOSEnumProperty { ObjectName = @"Tasks\Gone", PropertyName = "Value" } });

                JToken answer = await server.PostJsonAsync("api/alexa", Directive("Alexa.Discovery", "Discover", group: "Home"));

                JToken motion = answer["event"]["payload"]["endpoints"].Single(e => (string)e["friendlyName"] == "Motion");
                // The MotionSensor capability must support exactly one property, detectionState.
                Assert.Equal("detectionState", (string)motion["capabilities"].Single(c => (string)c["interface"] == "Alexa.MotionSensor")["properties"]["supported"].Single()["name"]);
                // A panel with only an alarm, or whose arm state's node is gone, is left out.
                Assert.Empty(answer["event"]["payload"]["endpoints"].Single(e => (string)e["friendlyName"] == "Panel")["capabilities"]);
                Assert.Empty(answer["event"]["payload"]["endpoints"].Single(e => (string)e["friendlyName"] == "Gone")["capabilities"]);
            }
        }

        [Fact]
        public async Task SecurityPanel_ReportsAnArmChangeAsArmState_AndAnAlarmAsTheAlarm()
        {
            using (var server = new BridgeServer())
            {
                // A Mode variable whose enum holds two entries, DISARMED and ARMED_AWAY.
                NodeHost armState = server.Root.GetNode("Tasks").AddSubnode("ArmState", new RenriLia.Tasks.Variable.Mode { Value = new BOSEnum(new List<string> { "DISARMED", "ARMED_AWAY" }) });
                string id = ImportEndpoint(server, "Panel", "SecurityPanelController", new AlexaSecurityPanelController
                {
                    ArmStateReference = new AlexaBOSEnumProperty { ObjectName = @"Tasks\ArmState", PropertyName = "Value" },
                    AlarmReference = new AlexaBooleanProperty { ObjectName = @"Tasks\Light", PropertyName = "Value" },
                    ProactivelyReported = true
                }).Guid.ToString();

                // Builds a predicate for a property name. It matches recorded reports for this
                // panel's endpoint whose change includes that property, so reports from the Lamp
                // endpoint are ignored.
                Func<string, Func<JObject, bool>> changeOf = name => r => (string)r["body"]["report"]["event"]["endpoint"]["endpointId"] == id
                    && r["body"]["report"]["event"]["payload"]["change"]["properties"].Any(p => (string)p["name"] == name);
                // Mode 1 selects the second entry of the list, so the report should carry
                // "ARMED_AWAY".
                armState.SetValue("Value", new BOSEnum { Mode = 1 });
                JObject armed = (await server.WaitForCloudAsync("/api/Alexa/ChangeReport", TimeSpan.FromSeconds(15), changeOf("armState"))).FirstOrDefault();
                // The ?. turns a missing report into a null value, so the assertion fails with a
                // message instead of throwing on a null reference.
                Assert.Equal("ARMED_AWAY", (string)armed?["body"]["report"]["event"]["payload"]["change"]["properties"].Single()["value"]);

                // Switching Light to true raises the panel's alarm reference, which is expected as
                // a burglaryAlarm change whose nested value is "ALARM".
                server.Light.SetValue("Value", true);
                JObject alarm = (await server.WaitForCloudAsync("/api/Alexa/ChangeReport", TimeSpan.FromSeconds(15), changeOf("burglaryAlarm"))).FirstOrDefault();
                Assert.Equal("ALARM", (string)alarm?["body"]["report"]["event"]["payload"]["change"]["properties"].Single()["value"]["value"]);
            }
        }

        [Fact]
        public async Task UnknownEndpoint_IsAnErrorResponse()
        {
            using (var server = new BridgeServer())
            {
                // A fresh GUID matches no endpoint in the tree.
                JToken answer = await server.PostJsonAsync("api/alexa", Directive("Alexa.PowerController", "TurnOn", Guid.NewGuid().ToString()));

                Assert.Equal("ErrorResponse", (string)answer["event"]["header"]["name"]);
                Assert.Equal("NO_SUCH_ENDPOINT", (string)answer["event"]["payload"]["type"]);
                // The light stays off, so nothing was written for the unknown endpoint.
                Assert.False((bool)server.Light.GetValue("Value"));
            }
        }

        [Fact]
        public async Task DiscoverOfAMissingGroup_HasNoAnswer()
        {
            using (var server = new BridgeServer())
            {
                // The server still answers 200, since PostJsonAsync throws otherwise, but the body
                // is the JSON literal null.
                JToken answer = await server.PostJsonAsync("api/alexa", Directive("Alexa.Discovery", "Discover", group: "Nowhere"));

                Assert.Equal(JTokenType.Null, answer.Type);
            }
        }

        [Fact]
        public async Task MalformedRequest_IsRefused_AndWrongCredentialsAreUnauthorized()
        {
            using (var server = new BridgeServer())
            {
                // Truncated JSON is refused with 400.
                Assert.Equal(HttpStatusCode.BadRequest, (await server.PostAsync("api/alexa", "{ \"directive\": ")).StatusCode);
                // Valid JSON without a "directive" member is also refused with 400.
                Assert.Equal(HttpStatusCode.BadRequest, (await server.PostAsync("api/alexa", "{ \"something\": 1 }")).StatusCode);

                string turnOn = Directive("Alexa.PowerController", "TurnOn", server.AlexaLamp.Guid.ToString()).ToString();
                // Wrong credentials give 401, and the light stays off, so the directive was not
                // carried out.
                Assert.Equal(HttpStatusCode.Unauthorized, (await server.PostAsync("api/alexa", turnOn, password: "wrong")).StatusCode);
                Assert.False((bool)server.Light.GetValue("Value"));
            }
        }
    }
}
