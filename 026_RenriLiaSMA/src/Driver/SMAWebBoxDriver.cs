using BOSCommon.Drivers;
using RenriLia.SMA.Common;
using RenriLia.SMA.JsonRpc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace RenriLia.SMA.Driver;

/// <summary>
/// HTTP/JSON transport for the gateway's RPC endpoint, with its own one-shot refresh timer.
/// </summary>
public class SMAWebBoxDriver : BOSHttpClientJson {
    private Timer mRefreshTimer;

    const string JsonResponseResult = "result";

    /// <summary>
    /// URL
    /// </summary>
    internal string URL { get; set; }

    #region public properties
    /// <summary>
    /// Password.
    /// </summary>
    internal string Password { get; set; }

    /// <summary>
    /// Gets or sets the JSON-RPC client for SMA WebBox communication.
    /// </summary>
    /// <remarks>
    /// This property provides access to the underlying JSON-RPC protocol implementation,
    /// allowing direct interaction with SMA WebBox devices using the JSON-RPC standard.
    /// </remarks>
    public JsonRpc.SMAWebBoxJsonRpc JsonRpc { get; set; }
    #endregion
    public readonly SMAWebBox SMAWebBoxDevice;

    /// <summary>
    /// Requests are posted relative to this base, to the "rpc" path; the URL property is set but
    /// not used by the calls shown.
    /// </summary>
    public override string BaseUri => "http://" + SMAWebBoxDevice.IP + @"/";

    public SMAWebBoxDriver(SMAWebBox device, string ip, string password = "") : base(device) {
        SMAWebBoxDevice = device;
        URL = "http://" + ip + "/rpc";
        Password = password;
        JsonRpc = new SMAWebBoxJsonRpc(this);
    }

    public override async Task StartAsync() {
        await base.StartAsync();
        // AutoReset is false, so the timer fires once per Start; the elapsed handler restarts it
        // after each refresh so refreshes never overlap.
        mRefreshTimer = new Timer {
            AutoReset = false,
            Interval = SMAWebBoxDevice.RefreshTime
        };
        mRefreshTimer.Elapsed += OnRefreshTimerElapsedAsync;
        mRefreshTimer.Start();
        // The plant overview is requested once at start and is not part of the timer cycle, so
        // Power and the yields are not refreshed on the timer.
        JsonRpc.RequestPlantOverviewAsync();
        await SMAWebBoxDevice.RefreshAsync();
    }

    public override async Task StopAsync() {
        await base.StopAsync();
        if (mRefreshTimer != null) {
            mRefreshTimer.Elapsed -= OnRefreshTimerElapsedAsync;
            mRefreshTimer.Stop();
            mRefreshTimer.Dispose();
            mRefreshTimer = null;
        }
    }

    /// <summary>
    /// Returns null on any transport or parse error, after logging, instead of throwing.
    /// </summary>
    public virtual async Task<object> CallAsync(string function, object param = null, string pass = "") {
        if (string.IsNullOrEmpty(function)) {
            throw new ArgumentException();
        }
        try {
            // The id is a random value from 0 to 1023 and is not checked against the reply.
            var random = new Random();
            JObject request = new JObject {
                new JProperty("version", "1.0"),
                new JProperty("proc", function),
                new JProperty("id", $"{random.Next(1024)}"),
                new JProperty("format", "JSON"),
            };
            // An empty password sends no "passwd" field; otherwise the MD5 hex of the password is
            // sent.
            if(pass != ""){
                request.Add(new JProperty("passwd", Common.Helpers.GetMD5Hash(pass)));
            }
            if(param != null){
                request.Add(new JProperty("params", param));
            }
            // The JSON request is posted as a form-style "RPC=" body.
            string response = await PostJsonAsync("rpc", "RPC=" + request?.ToString());
            return ParseResponse(response);
        }
        catch (Exception ex) {
            SMAWebBoxDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Application, ex.ToString());
            return null;
        }
    }

    /// <summary>
    /// Parses a JSON response and returns the corresponding object.
    /// </summary>
    /// <param name="response">The JSON string to be parsed.</param>
    /// <returns>
    /// Returns an object based on the content of the JSON response:
    /// - A <see cref="JObject"/> if the response contains a JSON object.
    /// - A <see cref="JArray"/> if the response contains a JSON array.
    /// - An integer, float, or string depending on the type of data in the "result" field.
    /// - Returns <c>null</c> if the response is empty or cannot be parsed.
    /// </returns>
    public object ParseResponse(string response) {
        try {
            if (string.IsNullOrEmpty(response)) {
                return null;
            }

            JObject responseJson = JObject.Parse(response);

            // Returns the "result" value as a JObject, a JArray, an int, a float or a string.
            foreach (var value in responseJson.Properties()) {
                if (value.Value != null && string.CompareOrdinal(value.Name, JsonResponseResult) == 0) {
                    var jsonObject = value.Value as JObject;
                    if (jsonObject != null) {
                        return jsonObject;
                    }
                    var jsonArr = value.Value as JArray;
                    if (jsonArr != null) {
                        return jsonArr;
                    }
                    if (value.Value.Type == JTokenType.Integer) {
                        return value.Value.Value<int>();
                    }
                    if (value.Value.Type == JTokenType.Float) {
                        return value.Value.Value<float>();
                    }
                    if (value.Value.Type == JTokenType.String) {
                        return value.Value.Value<string>().ToString();
                    }
                }
            }

            // Other token types, such as booleans, fall through the loop above and are returned as
            // a raw JValue here.
            if (responseJson[JsonResponseResult] != null) {
                if (responseJson[JsonResponseResult] is JObject) {
                    return responseJson[JsonResponseResult] as JObject;
                }
                if (responseJson[JsonResponseResult] is JArray) {
                    return responseJson[JsonResponseResult] as JArray;
                }
                return responseJson[JsonResponseResult] as JValue;
            }

            return null;
        }
        catch (Exception) {
            return null;
        }
    }

    #region timer callbacks
    /// <summary>
    /// This handler is async void, so the try/catch is what keeps exceptions from being lost; the
    /// timer is restarted after each refresh, whether or not it threw.
    /// </summary>
    async void OnRefreshTimerElapsedAsync(object sender, ElapsedEventArgs e) {
        try {
            mRefreshTimer.Stop();
            await SMAWebBoxDevice.RefreshAsync();
        }
        catch (Exception ex) {
            SMAWebBoxDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Application, ex.ToString());
        }
        finally {
            mRefreshTimer?.Start();
        }
    }
    #endregion
}
