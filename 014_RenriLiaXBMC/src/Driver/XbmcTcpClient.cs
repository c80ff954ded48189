/*
 * Keeps a TCP connection to the device for incoming JSON-RPC messages, with a JsonObjectParser
 * assigned as the parser at start. Starting also reports the connection as established and has the
 * driver load its initial state. Each received buffer is decoded as UTF-8 and parsed. Error
 * members are logged. A message whose result is an object, array, number or string is dropped. A
 * message with a method name is routed as a notification to the driver's Player, Playlist or
 * application object.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Log.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.XBMC.Driver
{
    public class XbmcTcpClient : BOSTcpClient
    {
        private readonly XBMCRemote mDevice;
        private readonly XbmcDriver mDriver;
        private const string JsonResponseError = "error";
        private const string JsonResponseResult = "result";

        public override DebugType DebugEncoding => DebugType.Text;

        public XbmcTcpClient(XBMCRemote device, XbmcDriver driver) : base(device, device.IP, device.TCPPort)
        {
            mDevice = device;
            mDriver = driver;
        }

        public override async Task StartAsync()
        {
            // The parser is assigned before the connection is reported established and before the
            // initial state is requested.
            Parser = new JsonObjectParser();

            ConnectionEstablished();

            // StartAsync completes only after OnConnectedAsync finishes, so an exception from the
            // initial state requests propagates out of StartAsync.
            await mDriver.OnConnectedAsync();
        }

        public override Task StopAsync()
        {
            return Task.CompletedTask;
        }

        public override async Task OnReceiveAsync(byte[] data)
        {
            // The whole buffer is decoded and parsed as one JSON object.
            string response = Encoding.UTF8.GetString(data);
            await ParseResponseAsync(response);       
        }

        private async Task ParseResponseAsync(string response)
        {
            // Only the exact empty string is skipped. Whitespace or malformed text reaches
            // JObject.Parse, which throws, and nothing here catches it.
            if (response == "")
            {
                return;
            }

            var parsed = JObject.Parse(response);
            // An error member is logged and the loop continues. A result member of object, array,
            // number or string type ends handling, so request replies are not processed on this
            // connection. A boolean or null result does not return and falls through to the method
            // check.
            foreach (var property in parsed.Properties())
            {
                if (string.CompareOrdinal(property.Name, JsonResponseError) == 0)
                {
                    ParseError(property.Value as JObject);
                }

                if (string.CompareOrdinal(property.Name, JsonResponseResult) == 0)
                {
                    if (property.Value is JObject)
                    {
                        return;
                    }

                    if (property.Value is JArray)
                    {
                        return;
                    }

                    if (property.Value.Type == JTokenType.Integer)
                    {
                        return;
                    }

                    if (property.Value.Type == JTokenType.Float)
                    {
                        return;
                    }

                    if (property.Value.Type == JTokenType.String)
                    {
                        return;
                    }
                }
            }

            // Messages with a method member are notifications, and a method name not listed below
            // is ignored.
            if (parsed["method"] != null)
            {
                string method = (string) parsed["method"];

                if (string.CompareOrdinal(method, "Player.OnPause") == 0)
                {
                    mDriver.Player.OnPause();
                }
                else if (string.CompareOrdinal(method, "Player.OnPlay") == 0)
                {
                    await mDriver.Player.OnPlayAsync((JObject) parsed["params"]["data"]);
                }
                else if (string.CompareOrdinal(method, "Player.OnAVStart") == 0)
                {
                    await mDriver.Player.UpdatePlayerStateAsync();
                }
                else if (string.CompareOrdinal(method, "Player.OnSeek") == 0)
                {
                    // For a time of {hours:1, minutes:2, seconds:3}, the total is 3 + 2*60 +
                    // 1*3600 = 3723 seconds. Other fields of time are not read.
                    var time = (JObject) parsed["params"]["data"]["player"]["time"];
                    int hours = (int) time["hours"];
                    int minutes = (int) time["minutes"];
                    int totalSeconds = (int) time["seconds"] + minutes *60 + hours * 60 *60;

                    mDriver.Player.OnPlaybackSeek(totalSeconds);
                }
                else if (string.CompareOrdinal(method, "Player.OnSpeedChanged") == 0)
                {
                    // The speed is cast to double, so integer speeds such as 0 or 1 convert as
                    // well.
                    mDriver.Player.OnPlaybackSpeedChanged( (double) parsed["params"]["data"]["player"]["speed"]);
                }
                else if (string.CompareOrdinal(method, "Player.OnStop") == 0)
                {
                    mDriver.Player.OnPlaybackStopped();
                }
                else if (string.CompareOrdinal(method, "Player.OnPropertyChanged") == 0)
                {
                    mDriver.Player.OnPropertyChanged((JObject)parsed["params"]["data"]["property"]);
                }
                else if (string.CompareOrdinal(method, "Playlist.OnAdd") == 0)
                {
                    // The add, clear and remove events all refresh only the playlist whose id is
                    // in params.data.playlistid.
                    int playlistId = (int) parsed["params"]["data"]["playlistid"];
                    mDriver.Playlist.RefreshPlaylist(playlistId);
                }
                else if (string.CompareOrdinal(method, "Playlist.OnClear") == 0)
                {
                    int playlistId = (int) parsed["params"]["data"]["playlistid"];
                    mDriver.Playlist.RefreshPlaylist(playlistId);
                }
                else if (string.CompareOrdinal(method, "Playlist.OnRemove") == 0)
                {
                    int playlistId = (int) parsed["params"]["data"]["playlistid"];
                    mDriver.Playlist.RefreshPlaylist(playlistId);
                }
                else if (string.CompareOrdinal(method, "Application.OnVolumeChanged") == 0)
                {
                    // Passes the whole data object to the application object unchanged.
                    mDriver.Xbmc.OnVolumeChanged((JObject)parsed["params"]["data"]);
                }
            }
        }

        private void ParseError(JObject error)
        {
            if (error == null)
            {
                mDevice.WriteDebug(DebugLogSourceType.Error, "ParseError", "Unknown Json Rpc Error");
                return;
            }

            // Logs the message field, or null when it is missing or cannot be converted.
            mDevice.WriteDebug(DebugLogSourceType.Error, "ParseError", GetField<string>(error, "message"));
        }

        public static TType GetField<TType>(JObject obj, string field)
        {
            return GetField<TType>(obj, field, default(TType));
        }

        /// <summary>
        /// Behaves the same as XbmcHttpClient.GetField: any lookup or conversion failure returns
        /// defaultValue.
        /// </summary>
        public static TType GetField<TType>(JObject obj, string field, TType defaultValue)
        {
            try
            {
                return (TType)Convert.ChangeType(obj[field].Value<JValue>().Value, typeof(TType));
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }
    }
}
