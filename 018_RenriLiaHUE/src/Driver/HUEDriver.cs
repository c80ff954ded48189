/*
 * Drives a Hue bridge over its REST API for one HUE device, with IP, username and scheme fixed in
 * the constructor. When no usable scheme is stored, the constructor probes https and then http.
 * StartAsync checks the settings, reads the bridge config into the device's NetworkSettings, and
 * polls lights and groups on a one-shot 15-second timer that is restarted from its own handler.
 * Polling adds nodes for unknown ids and forwards every state to the device. The command methods
 * send PUT or POST requests through the base class helpers without awaiting them.
 */
using BOSCommon.Drivers;
using BOSCommon.Object.Attributes;
using RenriLia.HUE.Common;
using RenriLia.HUE.Lights;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Timers;

namespace RenriLia.HUE.Driver;

public class HUEDriver : BOSHttpClientJson
{
    #region Constructor / Destructor

    public HUEDriver(HUE device) : base(device)
    {
        mDevice = device;

        mUsername = device.Username;
        mIp = device.RemoteIP;
        string scheme = device.Scheme;

        // Without an IP there is nothing to probe, so http is only a placeholder here; StartAsync
        // later reports the empty IP and stops.
        if (string.IsNullOrEmpty(mIp))
        {
            mScheme = HttpScheme;
        }
        else if (string.Equals(scheme, HttpsScheme, StringComparison.OrdinalIgnoreCase)
                 || string.Equals(scheme, HttpScheme, StringComparison.OrdinalIgnoreCase))
        {
            mScheme = scheme.ToLowerInvariant();
        }
        else
        {
            // Any other stored value, including null or empty, triggers probing. This blocks the
            // constructor for up to the probe timeout per attempt, about four seconds when both
            // attempts fail.
            mScheme = DetectScheme(mIp);
        }
    }

    private static string DetectScheme(string ip)
    {
        if (TryProbe("https://" + ip + "/api/config"))
            return HttpsScheme;
        if (TryProbe("http://" + ip + "/api/config"))
            return HttpScheme;
        // Neither scheme responded to the probe; fall back to https.
        return HttpsScheme;
    }

    /// <summary>
    /// Probes a URL for any HTTP response. Uses its own HttpClient with a permissive
    /// SSL callback so self-signed certificates on HTTPS probes do not look like a
    /// failure. Returns false only when the request fails outright (timeout, refused,
    /// DNS).
    /// </summary>
    private static bool TryProbe(string url)
    {
        try
        {
            using var handler = new System.Net.Http.HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (_, _, _, _) => true
            };
            using var probe = new System.Net.Http.HttpClient(handler)
            {
                Timeout = ProbeTimeout
            };
            // The request is waited on synchronously because DetectScheme runs from the
            // constructor. Any status code, even 404, counts as reachable.
            using var response = probe.GetAsync(url).GetAwaiter().GetResult();
            return response is not null;
        }
        catch
        {
            return false;
        }
    }

    #endregion

    #region Public methods

    public override async System.Threading.Tasks.Task StartAsync()
    {
        await base.StartAsync();
        
        // A missing IP or username is reported through the device and leaves the driver without a
        // timer, so polling never starts.
        if (string.IsNullOrEmpty(mIp))
        {
            Device.DeviceException("IP can not be empty.");
            return;
        }

        if (string.IsNullOrEmpty(mUsername))
        {
            Device.DeviceException("Username can not be empty.");
            return;
        }

        // AutoReset is off, so the timer fires once and StatusTimerElapsed restarts it. Each poll
        // therefore starts 15 seconds after the previous poll started, not after it finished.
        mStatusTimer = new Timer
        {
            AutoReset = false,
            Interval = 15000,
        };

        mStatusTimer.Elapsed += StatusTimerElapsed;

        // Neither call is awaited, so the config read and the first status poll overlap; each one
        // catches and reports its own exceptions.
        GetConfigAsync();
        UpdateStatusAsync();

        mStatusTimer?.Start();
    }

    public override async System.Threading.Tasks.Task StopAsync()
    {
        await base.StopAsync();
        
        if(mStatusTimer is not null)
        {
            // Detaching the handler and nulling the field also makes an Elapsed handler that is
            // already running skip its restart, because it calls Start through mStatusTimer?.
            mStatusTimer.Elapsed -= StatusTimerElapsed;

            mStatusTimer.Stop();
            mStatusTimer.Dispose();
            mStatusTimer = null;
        }
    }
    
    public async System.Threading.Tasks.Task GetConfigAsync()
    {
        try
        {
            if (string.IsNullOrEmpty(mUsername))
                return;

            var json = await GetJsonAsync("config");
            
            // An empty reply is skipped here, and ParseNetworkSettings itself also ignores the
            // "error" and "success" markers.
            if (!string.IsNullOrEmpty(json))
            {
                mDevice.NetworkSettings.ParseNetworkSettings(json);
            }
        }
        catch (Exception ex)
        {
            Device.DeviceException("GetConfig", ex);
        }
    }

    public void SetConfig(NetworkSettings ns)
    {
        if (string.IsNullOrEmpty(mUsername))
            return;

        // The returned task is not awaited, so this method returns before the bridge answers.
        PostJsonAsync("config", ns.GetSendData());
    }

    public void RunDiscovery()
    {
        if (string.IsNullOrEmpty(mUsername) || string.IsNullOrEmpty(mIp))
            return;

        // Posts an empty JSON object to the lights resource, which on the Hue API starts a search
        // for new lights; the result is not awaited.
        var data = new { };
        
        PostObjectAsync("lights", data);
    }

    public async System.Threading.Tasks.Task CreateUserAsync()
    {
        var param = new { devicetype = "RenriLia bOS" };
        
        // The URL is built by hand without a username, because none exists yet, and bypasses
        // BaseUri, which contains one.
        var result = await PostUnauthenticatedAsync(mScheme + "://" + mIp + "/api", param);
        
        // A reply such as [{"success":{"username":"abc"}}] takes this branch. A null reply from a
        // failed request makes both checks return false, so nothing further is reported here.
        if (JsonContainsProperty(result, "success"))
        {
            try
            {
                var array = JArray.Parse(result);
                var username = array.First["success"]["username"].ToString();
                mDevice.UpdateUsername(username);
            }
            catch (Exception ex)
            {
                mDevice.DebugException("Error parsing username.", ex);
            }
        }
        else if (JsonContainsProperty(result, "error"))
        {
            try
            {
                var array = JArray.Parse(result);
                var description = array.First["error"]["description"];
                // The bridge's error description is shown to the user as an error message, for
                // example when registration is refused.
                mDevice.Host.Message(BOSCommon.Log.Common.MessageType.Error, description.ToString());
            }
            catch (Exception ex)
            {
                mDevice.DebugException("Error parsing error description.", ex);
            }
        }
    }

    async System.Threading.Tasks.Task<string> PostUnauthenticatedAsync(string url, Object param)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                // Any server certificate is accepted, as in TryProbe, so a self-signed certificate
                // does not fail the request.
                handler.ServerCertificateCustomValidationCallback = (httpRequestMessage, x509Certificate2, x509Chain, sslPolicyErrors) =>
                {
                    return true;
                };

                using (var httpClient = new System.Net.Http.HttpClient(handler))
                {
                    httpClient.Timeout = new TimeSpan (0, 0, 0, 5);

                    var content = new System.Net.Http.StringContent(BOSCommon.Helpers.Serialization.BosSerializer.Serialize(param), System.Text.Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(url, content);

                    // A non-success status falls through to the null return just like an
                    // exception, so callers cannot tell the two cases apart.
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            mDevice.DebugException("CreateUser request failed.", ex);
        }

        return null;
    }

    public void RenameLight(int lightNumber, string newName)
    {
        if (string.IsNullOrEmpty(mUsername))
            return;

        var data = new { name = newName };

        PutObjectAsync($"lights/{lightNumber}", data);
    }
    
    public void ChangeLightState(OnOffLight lamp, string json)
    {
        if (string.IsNullOrEmpty(mUsername))
            return;

        PutJsonStringAsync($"lights/{lamp.HueLightNumber}/state", json);
        // The device is told the change is complete as soon as the PUT has been started, without
        // waiting for the bridge to accept it.
        mDevice.SetLampStateComplete(lamp, json);
    }

    public void ChangeGroupState(Group group, string json)
    {
        if (string.IsNullOrEmpty(mUsername))
            return;

        PutJsonStringAsync($"groups/{group.HueGroupNumber}/action", json);
        mDevice.SetGroupStateComplete(group, json);
    }

    #endregion

    #region Private methods

    private void StatusTimerElapsed(object sender, ElapsedEventArgs e)
    {
        // This call is not awaited: UpdateStatusAsync handles its own exceptions, and the restart
        // below runs as soon as the poll reaches its first await.
        UpdateStatusAsync();

        mStatusTimer?.Start();
    }

    private async System.Threading.Tasks.Task UpdateStatusAsync()
    {
        try
        {
            var lightsJson = await GetJsonAsync("lights");
            if (!string.IsNullOrEmpty(lightsJson))
            {
                ParseLightInfo(lightsJson);
            }

            var groupsJson = await GetJsonAsync("groups");
            if (!string.IsNullOrEmpty(groupsJson))
            {
                ParseGroupInfo(groupsJson);
            }
        }
        catch (Exception ex)
        {
            Device.DeviceException("UpdateStatus", ex);
        }
    }

    private void ParseLightInfo(string jsonString)
    {
        // The reply is an object keyed by light id, such as {"1":{...},"2":{...}}. A non-numeric
        // key makes int.Parse throw, and UpdateStatusAsync catches it, which skips the remaining
        // lights and the group fetch.
        var jResult = JObject.Parse(jsonString);

        foreach (var c in jResult)
        {
            var content = c.Value.ToObject<JObject>();
            int lightId = int.Parse(c.Key);

            var deviceTypesNode = mDevice.Host.GetNode("Lamps", true);
            if (deviceTypesNode != null)
            {
                // Lamps are matched by bridge light number anywhere below the Lamps node, so an
                // existing id never gets a second node. A name changed on the bridge does not
                // rename an existing node.
                var existingLamp = deviceTypesNode.GetDescendantsNodeObjectsOfType<OnOffLight>().FirstOrDefault(existingLamp => existingLamp.HueLightNumber == lightId);

                if (existingLamp is null)
                {
                    string modelType = content["type"].ToObject<string>();
                    string lightName = content["name"].ToObject<string>();

                    OnOffLight lamp;

                    // Type names are compared ignoring case, so "Extended color light" gives an
                    // ExtendedLight; any type not listed here becomes a plain OnOffLight.
                    if (string.Equals(modelType, "Extended color light", StringComparison.OrdinalIgnoreCase))
                    {
                        lamp = new ExtendedLight();
                    }
                    else if (string.Equals(modelType, "Color Light", StringComparison.OrdinalIgnoreCase))
                    {
                        lamp = new ColorLight();
                    }
                    else if (string.Equals(modelType, "Dimmable Light", StringComparison.OrdinalIgnoreCase))
                    {
                        lamp = new DimmableLight();
                    }
                    else if (string.Equals(modelType, "Color Temperature Light", StringComparison.OrdinalIgnoreCase))
                    {
                        lamp = new ColorTemperatureLight();
                    }
                    else
                    {
                        lamp = new OnOffLight();
                    }

                    lamp.HueLightNumber = lightId;

                    deviceTypesNode.AddSubnode(lightName, lamp);
                }
            }

            // The JObject indexer yields null for a missing key, so lights without hue, sat or ct
            // pass null tokens on.
            var s_on = content["state"]["on"];
            var s_hue = content["state"]["hue"];
            var s_bri = content["state"]["bri"];
            var s_sat = content["state"]["sat"];
            var s_reachable = content["state"]["reachable"];
            var s_ct = content["state"]["ct"];

            bool lampOn = s_on.ToObject<bool>();

            // For a lamp that is off, hue, brightness and saturation are reported as 0, while ct
            // and reachable keep the bridge's values.
            if (!lampOn)
            {
                s_hue = 0;
                s_bri = 0;
                s_sat = 0;
            }

            mDevice.OnStatusReceived(lightId, s_on, s_hue, s_sat, s_bri, s_ct, s_reachable);
        }
    }

    private void ParseGroupInfo(string jsonString)
    {
        var jResult = JObject.Parse(jsonString);

        foreach (var c in jResult)
        {
            var content = c.Value.ToObject<JObject>();
            int groupId = int.Parse(c.Key);

            var groupTypesNode = mDevice.Host.GetNode("Groups", true);
            if (groupTypesNode != null)
            {
                var existingGroup = groupTypesNode.GetDescendantsNodeObjectsOfType<Group>().FirstOrDefault(existingGroup => existingGroup.HueGroupNumber == groupId);

                if (existingGroup is null)
                {
                    var groupName = content["name"].ToObject<string>();
                    var group = new Group { HueGroupNumber = groupId };

                    groupTypesNode.AddSubnode(groupName, group);
                }
            }

            // Group states come from the action object and carry no reachable flag; a group that
            // is off is zeroed the same way as a lamp.
            var s_on = content["action"]["on"];
            var s_hue = content["action"]["hue"];
            var s_bri = content["action"]["bri"];
            var s_sat = content["action"]["sat"];
            var s_ct = content["action"]["ct"];

            bool groupOn = s_on.ToObject<bool>();

            if (!groupOn)
            {
                s_hue = 0;
                s_bri = 0;
                s_sat = 0;
            }

            mDevice.OnGroupStatusReceived(groupId, s_on, s_hue, s_sat, s_bri, s_ct);
        }
    }

    private bool JsonContainsProperty(string jsonString, string propertyName)
    {
        try
        {
            var json = JToken.Parse(jsonString);

            if (json is JArray)
            {
                // For an array, the result is true when any object in it has a top-level property
                // with the given name.
                return json.Children<JObject>().SelectMany(content => content.Properties()).Any(prop => prop.Name == propertyName);
            }
            else if (json is JObject jObject)
            {
                // For a single object, the result depends only on a "whitelist" property, and
                // propertyName is not used.
                return jObject["whitelist"] is not null;
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    #endregion

    #region Properties

    public override string BaseUri
    {
        get => $"{mScheme}://{mIp}/api/{mUsername}/lights";
    }

    #endregion

    #region Fields

    private readonly HUE mDevice;
    
    private readonly string mIp;
    private readonly string mUsername;
    private readonly string mScheme;

    private const string HttpsScheme = "https";
    private const string HttpScheme = "http";

    private static readonly TimeSpan ProbeTimeout = TimeSpan.FromSeconds(2);

    /// <summary>
    /// The timer is null before StartAsync succeeds and after StopAsync; the handlers check for
    /// null before restarting it.
    /// </summary>
    private Timer mStatusTimer;

    #endregion
}
