using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using BOSCommon.Client.Data;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using Newtonsoft.Json;

namespace BOSCommon.Client
{
    /// <summary>
    /// The configurator's HTTP client of one server (the profile's CurrentUrl): version, login
    /// (its session cookie is kept for every later call) and the configuration tree calls of
    /// /api/config. A refused call throws InvalidOperationException with the server's message.
    /// </summary>
    public partial class WebClient : IDisposable
    {
        /// <summary>Name of the server's session cookie.</summary>
        public const string SessionCookieName = "BOSSession";

        private readonly CookieContainer mCookies = new CookieContainer();
        private readonly HttpClient mClient;
        private readonly Uri mBaseUri;

        public WebClient(ConnectionProfile profile)
        {
            mBaseUri = new Uri(profile.CurrentUrl ?? profile.GetServerAddress());
            mClient = new HttpClient(new HttpClientHandler { CookieContainer = mCookies, UseCookies = true }) { BaseAddress = mBaseUri, Timeout = TimeSpan.FromSeconds(60) };
        }

        /// <summary>The session cookie of the login, or null before it.</summary>
        public Cookie Cookie => mCookies.GetCookies(mBaseUri)[SessionCookieName];

        /// <summary>The server's bOS version ("4.12.2").</summary>
        public string GetServerVersion()
        {
            return JsonConvert.DeserializeObject<string>(Send(HttpMethod.Get, "api/config/version", null));
        }

        /// <summary>Logs in as configurator; the session cookie is kept when Status is "OK".</summary>
        public LoginResult LoginConfig(LoginParams par)
        {
            return JsonConvert.DeserializeObject<LoginResult>(Send(HttpMethod.Post, "api/config/login", JsonConvert.SerializeObject(par)));
        }

        /// <summary>Downloads an installer the server offers (e.g. "BOSConfigSetup.msi").</summary>
        public Stream Install(string fileName)
        {
            HttpResponseMessage response = mClient.GetAsync("api/config/install/" + Uri.EscapeDataString(fileName), HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false).GetAwaiter().GetResult();
            Check(response);
            return response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>The whole configuration tree of the server: settings and last values, its nodes not initialised (no OnInit), their references resolved.</summary>
        public NodeHost GetConfiguration()
        {
            NodeHost root = BosSerializer.Deserialize<NodeHost>(Send(HttpMethod.Get, "api/config/tree", null));
            root.InitReferences();
            return root;
        }

        /// <summary>A copy of the node at path with its subtree, as the server has it now.</summary>
        public NodeHost GetNode(string path)
        {
            return BosSerializer.Deserialize<NodeHost>(Send(HttpMethod.Get, "api/config/node?path=" + Uri.EscapeDataString(path), null));
        }

        /// <summary>The file of a media node (image, sound) at path; null when it has none.</summary>
        public byte[] GetMedia(string path)
        {
            using (HttpResponseMessage response = mClient.GetAsync("api/config/node/media?path=" + Uri.EscapeDataString(path)).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return response.IsSuccessStatusCode ? response.Content.ReadAsByteArrayAsync().ConfigureAwait(false).GetAwaiter().GetResult() : null;
            }
        }

        /// <summary>The current values ([NodeValue]) of the node at path, with the hidden settings the server changed since it started, by name.</summary>
        public Dictionary<string, object> GetValues(string path)
        {
            return GetValues(path, 0).Values.ToDictionary(x => x.Key, x => x.Value?.Value);
        }

        /// <summary>The current values of the node at path with its hidden settings changed after the server's change numbered since (the LastChange of the look before), and which changed.</summary>
        public ConfigValuesResult GetValues(string path, long since)
        {
            return BosSerializer.Deserialize<ConfigValuesResult>(Send(HttpMethod.Get, "api/config/node/values?path=" + Uri.EscapeDataString(path) + "&since=" + since, null));
        }

        /// <summary>Adds the host (with its subtree) under the node at parentPath; returns the new node's path.</summary>
        public string AddNode(string parentPath, NodeHost host, int index = -1)
        {
            return Change("add", new ConfigNodeParams { Path = parentPath, Index = index, Data = BosSerializer.Serialize(host) });
        }

        public void RemoveNode(string path)
        {
            Change("remove", new ConfigNodeParams { Path = path });
        }

        /// <summary>Renames the node; returns its new path.</summary>
        public string RenameNode(string path, string name)
        {
            return Change("rename", new ConfigNodeParams { Path = path, Name = name });
        }

        public string MoveNode(string path, string parentPath, int index)
        {
            return Change("move", new ConfigNodeParams { Path = path, ParentPath = parentPath, Index = index });
        }

        public void SetSetting(string path, string name, object value)
        {
            Change("setting", new ConfigNodeParams { Path = path, Name = name, Data = BosSerializer.Serialize(new ConfigValue { Value = value }) });
        }

        public void SetValue(string path, string name, object value)
        {
            Change("value", new ConfigNodeParams { Path = path, Name = name, Data = BosSerializer.Serialize(new ConfigValue { Value = value }) });
        }

        /// <summary>Sets display settings of a value of the node (NodeHost.SetValueSetting), by setting name.</summary>
        public void SetValueSettings(string path, string valueName, Dictionary<string, object> settings)
        {
            Change("valuesettings", new ConfigNodeParams { Path = path, Name = valueName, Data = BosSerializer.Serialize(new ConfigValue { Value = settings }) });
        }

        /// <summary>Calls a [NodeFunction] of the node at path on the server (NodeHost.CallFunction there) and returns its result.</summary>
        public object CallFunction(string path, string name, object[] args)
        {
            ConfigNodeResult result = ChangeResult("function", new ConfigNodeParams { Path = path, Name = name, Data = BosSerializer.Serialize(new ConfigValue { Value = args }) });
            return result?.Data == null ? null : BosSerializer.Deserialize<ConfigValue>(result.Data)?.Value;
        }

        /// <summary>Stores the file of the media node (image, sound) at path on the server.</summary>
        public void SetMedia(string path, byte[] file)
        {
            Change("mediafile", new ConfigNodeParams { Path = path, Data = Convert.ToBase64String(file) });
        }

        private string Change(string action, ConfigNodeParams par)
        {
            return ChangeResult(action, par)?.Path;
        }

        private ConfigNodeResult ChangeResult(string action, ConfigNodeParams par)
        {
            ConfigNodeResult result = JsonConvert.DeserializeObject<ConfigNodeResult>(Send(HttpMethod.Post, "api/config/node/" + action, JsonConvert.SerializeObject(par)));
            if (result?.Error != null)
            {
                throw new InvalidOperationException(result.Error);
            }

            return result;
        }

        private string Send(HttpMethod method, string address, string json)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(method, address))
            {
                if (json != null)
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }

                using (HttpResponseMessage response = mClient.SendAsync(request).ConfigureAwait(false).GetAwaiter().GetResult())
                {
                    Check(response);
                    return response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                }
            }
        }

        private static void Check(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                string text = response.Content?.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                throw new InvalidOperationException(string.IsNullOrEmpty(text) ? "The server answered " + (int)response.StatusCode + " " + response.ReasonPhrase + "." : text);
            }
        }

        public void Dispose()
        {
            mClient.Dispose();
        }
    }
}
