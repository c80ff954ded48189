using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using BOSServer.Tests;
using Devices.Scenarios;
using HttpServer.StandIn;
using RenriLia.Http;
using RenriLia.Http.Commands;
using RenriLia.Http.Common;
using RenriLia.Http.Driver;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// 020 RenriLia.Http: a BasicHttp node under Devices posts a command to the HTTP stand-in with
    /// Basic authentication; a 008 parser under the command reads the JSON reply.
    /// </summary>
    public class HttpTests
    {
        /// <summary>
        /// Assembly-qualified name of the parser type. It is used both to create the parser in
        /// AddNodes and to find it among the subobjects the browser offers.
        /// </summary>
        private const string ParserType = "RenriLia.Tasks.Parsers.Double, RenriLia.Tasks";

        [Fact]
        public async Task Http_command_posts_with_basic_auth_and_its_json_reply_fills_a_parser_value()
        {
            // The test data folder points http_proxy at a closed port; the stand-in is reached directly.
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            int port = TestDataFolder.FreePort();
            using var device = new HttpDevice(port, "user", "secret");
            device.Start();
            try
            {
                // The fixture is disposed inside the try, before no_proxy is cleared in finally.
                using var server = new ServerFixture();
                AddNodes(server.Devices, "Http", port, "secret");
                AddNodes(server.Devices, "Wrong", port, "wrong");
                server.Restart();

                // The configurator offers 008's parsers under the command.
                var command = server.Devices.GetNode(@"Http\thermostat", true);
                Assert.Contains(NamespaceBrowser.GetAvailableSubObjects(command), t => t.Type == ParserType);

                command.CallFunction("Send");
                await Wait.UntilAsync(() => (string)command.GetValue("StatusCode") == "OK", 15000, "the command's reply");
                // Single fails if more than one request carried Authorization. At this point only
                // the Http command has been sent; the Wrong one is sent later.
                var posted = device.Requests.Single(r => r.Headers.ContainsKey("Authorization"));
                // The command text "api/thermostat" is appended to the URL ending in "/", which
                // gives the path "/api/thermostat".
                Assert.Equal(("POST", "/api/thermostat", "{\"setpoint\":21.5}"), (posted.Method, posted.Path, posted.Body));
                // Basic credentials are "user:password" taken as UTF-8 and then Base64-encoded.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:secret")), posted.Headers["Authorization"]);
                Assert.Equal("bos", posted.Headers["X-Client"]);
                // StartsWith leaves room for a charset parameter after the media type.
                Assert.StartsWith("application/json", posted.Headers["Content-Type"]);
                Assert.Equal(21.5, (double)device.GetState("/api/thermostat")["setpoint"]);
                await Wait.UntilAsync(() => (double)command.GetNode("setpoint", true).GetValue("Value") == 21.5, 10000, "the parser value");

                // A wrong password: the device refuses, the command shows the status and parses nothing.
                var wrong = server.Devices.GetNode(@"Wrong\thermostat", true);
                wrong.CallFunction("Send");
                await Wait.UntilAsync(() => (string)wrong.GetValue("StatusCode") == "Unauthorized", 15000, "the refused reply");
                // A refused reply leaves ResponseData empty and the parser at 0.0, and the
                // BasicHttp node is not Connected.
                Assert.Equal("", wrong.GetValue("ResponseData"));
                Assert.Equal(0.0, (double)wrong.GetNode("setpoint", true).GetValue("Value"));
                Assert.False((bool)server.Devices.GetNode("Wrong", true).GetValue("Connected"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("no_proxy", null);
            }
        }

        /// <summary>
        /// Builds name → thermostat → setpoint: a BasicHttp node with URL and Basic credentials,
        /// one POST command with a JSON body and an extra header, and a Double parser bound to the
        /// JSON token "setpoint". Text settings are given as CMString.
        /// </summary>
        private static void AddNodes(NodeHost devices, string name, int port, string password)
        {
            var http = devices.AddSubnode(name, new BasicHttp());
            http.SetSetting("URL", "http://127.0.0.1:" + port + "/");
            http.SetSetting("Username", "user");
            http.SetSetting("Password", password);
            var command = http.AddSubnode("thermostat", new HttpCommand());
            command.SetSetting("Command", new CMString { Text = "api/thermostat" });
            command.SetSetting("MethodType", HttpCommand.MethodTypeEnum.POST);
            command.SetSetting("PostData", new CMString { Text = "{\"setpoint\":21.5}" });
            command.SetSetting("Headers", new CMString { Text = "X-Client: bos" });
            // nonPublic true lets Activator use a non-public constructor of the parser type.
            var parser = command.AddSubnode("setpoint", (NodeBase)Activator.CreateInstance(Type.GetType(ParserType, true), true));
            parser.SetSetting("JsonTokenName", new CMString { Text = "setpoint" });
        }

        [Fact]
        public void Headers_split_at_their_first_colon_and_replies_decode_in_the_device_encoding()
        {
            // Each line splits at its first colon and both sides are trimmed. "Accept :
            // text/plain" gives Accept, "Host: a:80" keeps "a:80" as its value, and "no colon" is
            // dropped. CRLF and LF both end a line.
            var headers = HttpDriver.StringToHeaders("Accept : text/plain\r\nno colon\nHost: a:80");
            Assert.Equal(new Dictionary<string, string> { ["Accept"] = "text/plain", ["Host"] = "a:80" }, headers);

            var command = new HttpCommand();
            // 0xE9 is é in ISO-8859-1; in UTF-8 the same é takes the two bytes C3 A9.
            Assert.Equal("é", command.BytesToString(new byte[] { 0xE9 }, TextEncodingEnum.Iso88591));
            Assert.Equal("é", command.BytesToString(new byte[] { 0xC3, 0xA9 }, TextEncodingEnum.UTF8));
        }
    }
}
