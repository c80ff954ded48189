/*
 * Each test starts its own BridgeServer and posts Google Smart Home intents to api/google. Intent
 * builds the envelope, and Command, Execute and Query fill in the EXECUTE and QUERY payloads. The
 * tests check the answers, the Tasks variables that devices map, and the ReportState requests that
 * the cloud recorded. One test adds a "Blind" device with an OpenCloseTrait at run time to cover
 * relative moves, the upper limit of 100, and writes to a node that does not exist. The last tests
 * cover an unknown device, a missing group, malformed bodies and a wrong password.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Newtonsoft.Json.Linq;
using SollaRex;
using SollaRex.Common.References;
using SollaRex.Common.Traits;
using Xunit;

namespace Bridges.Tests
{
    /// <summary>
    /// Google Smart Home intents as the vendor cloud passes them on (POST /api/google, RPC
    /// credentials, with the device group and the linked account's e-mail), answered by the
    /// Google Smart Home node of the running server.
    /// </summary>
    public class GoogleTests
    {
        /// <summary>
        /// Wraps one input with an optional payload. It adds a fresh requestId, which the answer
        /// must echo, and the device group, which defaults to "Home".
        /// </summary>
        private static JObject Intent(string intent, JObject payload = null, string group = "Home")
        {
            var input = new JObject { ["intent"] = intent };
            if (payload != null)
            {
                input["payload"] = payload;
            }
            // The e-mail differs only in letter case from BridgeServer.Email. The Sync test still
            // expects agentUserId to equal BridgeServer.Email.
            return new JObject
            {
                ["requestId"] = Guid.NewGuid().ToString(),
                ["inputs"] = new JArray(input),
                ["GroupName"] = group,
                ["Email"] = "Owner@Example.com",
            };
        }

        /// <summary>
        /// On/off is the OnOff command with the single parameter "on".
        /// </summary>
        private static JObject Execute(string deviceId, bool on)
        {
            return Command(deviceId, "OnOff", new JObject { ["on"] = on });
        }

        /// <summary>
        /// One command for one device with one execution. The command name gets the
        /// "action.devices.commands." prefix, so "OnOff" becomes "action.devices.commands.OnOff".
        /// </summary>
        private static JObject Command(string deviceId, string command, JObject parameters)
        {
            return Intent("action.devices.EXECUTE", new JObject
            {
                ["commands"] = new JArray(new JObject
                {
                    ["devices"] = new JArray(new JObject { ["id"] = deviceId }),
                    ["execution"] = new JArray(new JObject { ["command"] = "action.devices.commands." + command, ["params"] = parameters }),
                }),
            });
        }

        /// <summary>
        /// A QUERY for a single device id.
        /// </summary>
        private static JObject Query(string deviceId)
        {
            return Intent("action.devices.QUERY", new JObject { ["devices"] = new JArray(new JObject { ["id"] = deviceId }) });
        }

        [Fact]
        public async Task Sync_ListsTheGroupsDevices()
        {
            using (var server = new BridgeServer())
            {
                // The request is kept so that its requestId can be compared with the answer's.
                JObject request = Intent("action.devices.SYNC");
                JToken answer = await server.PostJsonAsync("api/google", request);

                Assert.Equal((string)request["requestId"], (string)answer["requestId"]);
                Assert.Equal(BridgeServer.Email, (string)answer["payload"]["agentUserId"]);
                JToken device = answer["payload"]["devices"].Single();
                Assert.Equal(server.GoogleLamp.Guid.ToString(), (string)device["id"]);
                // The Lamp device has only an OnOffTrait, and the server is expected to report it
                // as a LIGHT.
                Assert.Equal("action.devices.types.LIGHT", (string)device["type"]);
                Assert.Equal("Lamp", (string)device["name"]["name"]);
                Assert.Contains("action.devices.traits.OnOff", device["traits"].Values<string>());
                Assert.Equal("Home", (string)device["customData"]["groupName"]);
            }
        }

        [Fact]
        public async Task ExecuteOnOff_SwitchesTheMappedVariable_AndQueryReturnsIt_AndTheStateIsReported()
        {
            using (var server = new BridgeServer())
            {
                // The server's answers key devices by the node's GUID.
                string id = server.GoogleLamp.Guid.ToString();
                // A SYNC links the account (the user's Google Home connection), so state reports
                // are sent for it.
                await server.PostJsonAsync("api/google", Intent("action.devices.SYNC"));

                JToken executed = await server.PostJsonAsync("api/google", Execute(id, true));

                // The answer is passed as the failure message, so a failed switch shows what the
                // server replied.
                Assert.True((bool)server.Light.GetValue("Value"), executed.ToString());
                JToken command = executed["payload"]["commands"].Single();
                Assert.Equal(id, (string)command["ids"].Single());
                Assert.Equal("SUCCESS", (string)command["status"]);
                Assert.True((bool)command["states"]["on"]);

                JToken queried = await server.PostJsonAsync("api/google", Query(id));
                Assert.True((bool)queried["payload"]["devices"][id]["on"], queried.ToString());
                // The device is online because the constructor's write to Light already made it
                // report a value.
                Assert.True((bool)queried["payload"]["devices"][id]["online"]);

                // Writing the variable directly, without an EXECUTE, must show up in the next
                // QUERY.
                server.Light.SetValue("Value", false);
                queried = await server.PostJsonAsync("api/google", Query(id));
                Assert.False((bool)queried["payload"]["devices"][id]["on"]);

                // Each change is reported to the cloud (Report State) for the linked account.
                JObject report = (await server.WaitForCloudAsync("/api/GoogleSmartHome/ReportState", TimeSpan.FromSeconds(15),
                    r => r["body"]["payload"]["devices"]["states"]?[id] != null)).FirstOrDefault();
                // The match uses ?[id] because reports for other devices have no state for this
                // id.
                Assert.NotNull(report);
                Assert.Equal(BridgeServer.Email, (string)report["body"]["agentUserId"]);
                Assert.NotNull(report["body"]["payload"]["devices"]["states"][id]["on"]);
                Assert.True((bool)report["body"]["payload"]["devices"]["states"][id]["online"]);
            }
        }

        [Fact]
        public async Task ExecuteOpenClose_MovesTheMappedValue_AndAFailedWriteIsAnError()
        {
            using (var server = new BridgeServer())
            {
                // The blind's position starts at 30 percent.
                NodeHost position = server.Root.GetNode("Tasks").AddSubnode("Position", new RenriLia.Tasks.Variable.Integer());
                position.SetValue("Value", 30);
                // The blind is added straight into the live Home group, and its trait reads and
                // writes the Position variable through its path.
                NodeHost blind = server.Root.GetNode(@"General\API\Google Smart Home\Home").AddSubnode("Blind", new Device());
                blind.SetSetting("OpenCloseTrait", new OpenCloseTrait
                {
                    OpenPercentReference = new GoogleValueInteger { ObjectName = position.Path, PropertyName = "Value" }
                });
                string id = blind.Guid.ToString();

                // A relative move of +20 from 30 should leave the position at 50.
                JToken executed = await server.PostJsonAsync("api/google", Command(id, "OpenCloseRelative", new JObject { ["openRelativePercent"] = 20 }));

                Assert.True((string)executed["payload"]["commands"].Single()["status"] == "SUCCESS", executed.ToString());
                Assert.Equal(50, (int)position.GetValue("Value"));

                // Fully open is 100: 50 + 60 stops there.
                await server.PostJsonAsync("api/google", Command(id, "OpenCloseRelative", new JObject { ["openRelativePercent"] = 60 }));
                // 50 + 60 = 110, which is held at 100.
                Assert.Equal(100, (int)position.GetValue("Value"));

                // A write to a node that is not in the tree fails, and the assistant is told so.
                blind.SetSetting("OpenCloseTrait", new OpenCloseTrait { OpenPercentReference = new GoogleValueInteger { ObjectName = @"Tasks\Gone", PropertyName = "Value" } });
                // Both the absolute and the relative command target Tasks\Gone, and each must come
                // back with status ERROR.
                foreach (JObject command in new[] { Command(id, "OpenClose", new JObject { ["openPercent"] = 40 }), Command(id, "OpenCloseRelative", new JObject { ["openRelativePercent"] = 20 }) })
                {
                    executed = await server.PostJsonAsync("api/google", command);
                    Assert.True((string)executed["payload"]["commands"].Single()["status"] == "ERROR", executed.ToString());
                }
            }
        }

        [Fact]
        public async Task UnknownDevice_IsAnError_AndIsLeftOutOfAQuery()
        {
            using (var server = new BridgeServer())
            {
                // A fresh GUID that names no device.
                string unknown = Guid.NewGuid().ToString();
                JToken executed = await server.PostJsonAsync("api/google", Execute(unknown, true));

                JToken command = executed["payload"]["commands"].Single();
                Assert.Equal(unknown, (string)command["ids"].Single());
                Assert.Equal("ERROR", (string)command["status"]);
                // The error leaves the light untouched.
                Assert.False((bool)server.Light.GetValue("Value"));

                JToken queried = await server.PostJsonAsync("api/google", Query(unknown));
                // A QUERY for an unknown id yields an empty devices object rather than an error.
                Assert.Empty(queried["payload"]["devices"]);
            }
        }

        [Fact]
        public async Task MissingGroup_HasNoAnswer()
        {
            using (var server = new BridgeServer())
            {
                // There is no "Nowhere" group, so the answer is the JSON literal null with status
                // 200.
                JToken answer = await server.PostJsonAsync("api/google", Intent("action.devices.SYNC", group: "Nowhere"));

                Assert.Equal(JTokenType.Null, answer.Type);
            }
        }

        [Fact]
        public async Task MalformedRequest_IsRefused()
        {
            using (var server = new BridgeServer())
            {
                // A truncated array is refused with 400.
                Assert.Equal(HttpStatusCode.BadRequest, (await server.PostAsync("api/google", "[1, 2")).StatusCode);
                // A well-formed object without inputs is also refused with 400.
                Assert.Equal(HttpStatusCode.BadRequest, (await server.PostAsync("api/google", "{ \"requestId\": \"1\" }")).StatusCode);
                // A well-formed SYNC with the wrong password gives 401.
                Assert.Equal(HttpStatusCode.Unauthorized, (await server.PostAsync("api/google", Intent("action.devices.SYNC").ToString(), password: "wrong")).StatusCode);
            }
        }
    }
}
