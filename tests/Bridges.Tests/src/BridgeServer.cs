using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BOSCloudStub;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSServer;
using BOSServer.Tests;
using DorroFen;
using Newtonsoft.Json.Linq;
using ObdaLio;
using ObdaLio.Common.Interfaces;
using ObdaLio.Common.Properties;
using SollaRex;
using SollaRex.Common.References;
using SollaRex.Common.Traits;

namespace Bridges.Tests
{
    /// <summary>
    /// The started server (BOSServerMain on a temporary data folder, loopback ports) with the cloud
    /// stand-in on 127.0.0.1 (BOS_CLOUD_URL). The server's API node (General\API) made RPC, Alexa
    /// and Google Smart Home; the test sets what a configurator would: RPC enabled ("RPC"/"secret"),
    /// a Boolean variable Tasks\Light (RenriLia.Tasks), under Alexa the endpoint group "Home"
    /// holding endpoint "Lamp" (power = Light.Value), under Google Smart Home the device group
    /// "Home" holding device "Lamp" (OnOff = Light.Value). The administrator has an e-mail and
    /// Google Home access to the device group.
    /// </summary>
    public sealed class BridgeServer : IDisposable
    {
        public const string RpcPassword = "secret";
        public const string Email = "owner@example.com";

        private readonly TestDataFolder mData;
        private readonly CloudStubServer mCloud;
        private readonly BOSServerMain mMain;
        private readonly HttpClient mClient;

        public BridgeServer()
        {
            mData = new TestDataFolder();
            // On Win/Linux hardware General first adds the Jigsaw node (015, not in the build yet)
            // and its OnInit stops there, before it adds the API node; a controller type without
            // Jigsaw lets General add API (RPC, Alexa, Google Smart Home, HomeKit).
            Environment.SetEnvironmentVariable("BOS_HARDWARE", "BaOSServer");
            // The nodes' own requests (reports to the cloud) reach the stand-in directly.
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
            OutboxPath = Path.Combine(mData.Folder, "cloud-outbox.jsonl");
            mCloud = new CloudStubServer("http://127.0.0.1:" + FreePort() + "/", OutboxPath);
            mCloud.Start();
            Environment.SetEnvironmentVariable("BOS_CLOUD_URL", mCloud.Prefix);

            BOSServerMain first = mData.Start();
            BuildTree(first.Server.Root);
            first.Close();

            mMain = mData.Start();
            mClient = mData.CreateClient();
            Root = mMain.Server.Root;

            // A Google device's online state is not stored: it comes online when one of its values
            // reports, as the variable does here.
            Light.SetValue("Value", false);
        }

        public NodeHost Root { get; }

        public string OutboxPath { get; }

        public NodeHost Light => Root.GetNode(@"Tasks\Light");

        public NodeHost AlexaLamp => Root.GetNode(@"General\API\Alexa\Home\Lamp");

        public NodeHost GoogleLamp => Root.GetNode(@"General\API\Google Smart Home\Home\Lamp");

        /// <summary>Posts the body to the server's address with the RPC credentials (or the ones given).</summary>
        public async Task<HttpResponseMessage> PostAsync(string path, string body, string password = RpcPassword)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, mData.BaseUrl + path.TrimStart('/'))
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("RPC:" + password)));
            return await mClient.SendAsync(request);
        }

        /// <summary>Posts and reads the JSON answer (null for a "null" answer); the status must be 200.</summary>
        public async Task<JToken> PostJsonAsync(string path, object body)
        {
            HttpResponseMessage response = await PostAsync(path, body is string text ? text : JToken.FromObject(body).ToString());
            string answer = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new InvalidOperationException(response.StatusCode + ": " + answer);
            }
            return JToken.Parse(answer);
        }

        /// <summary>
        /// The requests the cloud stand-in recorded for the path ("/api/Alexa/ChangeReport") that
        /// match, waiting up to the timeout for the first.
        /// </summary>
        public async Task<List<JObject>> WaitForCloudAsync(string path, TimeSpan timeout, Func<JObject, bool> match = null)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (true)
            {
                List<JObject> found = mCloud.ReadOutbox().Split('\n').Where(l => l.Trim().Length > 0).Select(JObject.Parse).Where(j => (string)j["path"] == path && (match == null || match(j))).ToList();
                if (found.Count > 0 || DateTime.UtcNow > end)
                {
                    return found;
                }
                await Task.Delay(200);
            }
        }

        public void Dispose()
        {
            mClient.Dispose();
            mMain.Close();
            mCloud.Dispose();
            Environment.SetEnvironmentVariable("BOS_CLOUD_URL", null);
            Environment.SetEnvironmentVariable("no_proxy", null);
            Environment.SetEnvironmentVariable("BOS_HARDWARE", null);
            mData.Dispose();
        }

        /// <summary>
        /// Adds the nodes as the configurator does (add, then set settings), then restarts the
        /// server so that they are loaded from the saved configuration like any stored node.
        /// </summary>
        private static void BuildTree(NodeHost root)
        {
            NodeHost api = root.GetNode(@"General\API");
            NodeHost rpc = api.GetNode("RPC", true);
            rpc.SetSetting("Enabled", true);
            rpc.SetSetting("Password", RpcPassword);

            root.GetNode("Tasks").AddSubnode("Light", new RenriLia.Tasks.Variable.Boolean());

            NodeHost alexaLamp = api.GetNode("Alexa", true)
                .AddSubnode("Home", new Endpoints())
                .AddSubnode("Lamp", new Endpoint());
            alexaLamp.SetSetting("DisplayName", "Lamp");
            alexaLamp.SetSetting("PowerController", new AlexaPowerController
            {
                PowerReference = new AlexaPowerStateProperty { ObjectName = @"Tasks\Light", PropertyName = "Value" },
                ProactivelyReported = true
            });

            NodeHost googleLamp = api.GetNode("Google Smart Home", true)
                .AddSubnode("Home", new SollaRex.Devices())
                .AddSubnode("Lamp", new Device());
            googleLamp.SetSetting("DisplayName", "Lamp");
            googleLamp.SetSetting("OnOffTrait", new OnOffTrait
            {
                OnOffReference = new GoogleValueBoolean { ObjectName = @"Tasks\Light", PropertyName = "Value" }
            });

            NodeHost admin = root.UsersHost.GetChildren().First();
            admin.SetSetting("EmailAddress", Email);
            admin.SetSetting("AccessGoogleHome", new NodeReference { ObjectName = @"General\API\Google Smart Home\Home" });
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
