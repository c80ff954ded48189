/*
 * Drives a TV over a WebSocket control connection. On start it queues a registration message. Once
 * a reply carries a client key, it stores the key, marks the device connected and powered, sends
 * the first status queries and starts a five-second poll. After registration, requests on this
 * socket go through SendCommand, which uses the CommandsEnum name as the id. OnReceiveAsync routes
 * replies by comparing their id with those same names and passes the results to the LGTV device
 * object. Navigation and number keys go over a second socket whose address arrives in the
 * MouseSocket reply.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;
using RenriLia.LGTV.Common;
using RenriLia.LGTV.Driver.Common;
using RenriLia.LGTV.Driver.Json.JsonAuthentication;
using RenriLia.LGTV.Driver.Json.JsonChannel;
using RenriLia.LGTV.Driver.Json.JsonCommand;
using RenriLia.LGTV.Driver.Json.JsonHello;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Timers;
using BOSCommon.Log.Data;

namespace RenriLia.LGTV.Driver
{
    public class LGTVDriver : BOSWebSocketClient
    {
        /// <summary>
        /// Device model that receives the parsed results and supplies the stored client key and the
        /// debug log.
        /// </summary>
        private readonly LGTV mDevice;
        /// <summary>
        /// Second socket for key presses. It stays null until a MouseSocket reply arrives, so the
        /// key methods send nothing before then.
        /// </summary>
        private LGTVKeyboardMouseDriver mMouseSocket;
        /// <summary>
        /// True only after a non-empty channel list has arrived since the last client key reply; it
        /// gates the channel query in each poll.
        /// </summary>
        private bool mHasChannels;

        /// <summary>
        /// Fixed registration message with the requested permissions and a PROMPT pairing type; it
        /// is sent unchanged when no client key is stored.
        /// </summary>
        private const string mHelloString =
"{\n    \"id\": \"register_0\",\n    \"payload\": {\n        \"forcePairing\": false,\n        \"manifest\": {\n            \"appVersion\": \"1.1\",\n            \"manifestVersion\": 1,\n            \"permissions\": [\n                \"LAUNCH\",\n                \"LAUNCH_WEBAPP\",\n                \"APP_TO_APP\",\n                \"CLOSE\",\n                \"TEST_OPEN\",\n                \"TEST_PROTECTED\",\n                \"CONTROL_AUDIO\",\n                \"CONTROL_DISPLAY\",\n                \"CONTROL_INPUT_JOYSTICK\",\n                \"CONTROL_INPUT_MEDIA_RECORDING\",\n                \"CONTROL_INPUT_MEDIA_PLAYBACK\",\n                \"CONTROL_INPUT_TV\",\n                \"CONTROL_POWER\",\n                \"READ_APP_STATUS\",\n                \"READ_CURRENT_CHANNEL\",\n                \"READ_INPUT_DEVICE_LIST\",\n                \"READ_NETWORK_STATE\",\n                \"READ_RUNNING_APPS\",\n                \"READ_TV_CHANNEL_LIST\",\n                \"WRITE_NOTIFICATION_TOAST\",\n                \"READ_POWER_STATE\",\n                \"READ_COUNTRY_INFO\",\n                \"CONTROL_MOUSE_AND_KEYBOARD\"\n            ],\n            \"signatures\": [\n                {\n                    \"signature\": \"eyJhbGdvcml0aG0iOiJSU0EtU0hBMjU2Iiwia2V5SWQiOiJ0ZXN0LXNpZ25pbmctY2VydCIsInNpZ25hdHVyZVZlcnNpb24iOjF9.hrVRgjCwXVvE2OOSpDZ58hR+59aFNwYDyjQgKk3auukd7pcegmE2CzPCa0bJ0ZsRAcKkCTJrWo5iDzNhMBWRyaMOv5zWSrthlf7G128qvIlpMT0YNY+n/FaOHE73uLrS/g7swl3/qH/BGFG2Hu4RlL48eb3lLKqTt2xKHdCs6Cd4RMfJPYnzgvI4BNrFUKsjkcu+WD4OO2A27Pq1n50cMchmcaXadJhGrOqH5YmHdOCj5NSHzJYrsW0HPlpuAx/ECMeIZYDh6RMqaFM2DXzdKX9NmmyqzJ3o/0lkk/N97gfVRLW5hA29yeAwaCViZNCP8iC9aO0q9fQojoa7NQnAtw==\",\n                    \"signatureVersion\": 1\n                }\n            ],\n            \"signed\": {\n                \"appId\": \"com.lge.test\",\n                \"created\": \"20140509\",\n                \"localizedAppNames\": {\n                    \"\": \"LG Remote App\",\n                    \"ko-KR\": \"리모컨 앱\",\n                    \"zxx-XX\": \"ЛГ Rэмotэ AПП\"\n                },\n                \"localizedVendorNames\": {\n                    \"\": \"LG Electronics\"\n                },\n                \"permissions\": [\n                    \"TEST_SECURE\",\n                    \"CONTROL_INPUT_TEXT\",\n                    \"CONTROL_MOUSE_AND_KEYBOARD\",\n                    \"READ_INSTALLED_APPS\",\n                    \"READ_LGE_SDX\",\n                    \"READ_NOTIFICATIONS\",\n                    \"SEARCH\",\n                    \"WRITE_SETTINGS\",\n                    \"WRITE_NOTIFICATION_ALERT\",\n                    \"CONTROL_POWER\",\n                    \"READ_CURRENT_CHANNEL\",\n                    \"READ_RUNNING_APPS\",\n                    \"READ_UPDATE_INFO\",\n                    \"UPDATE_FROM_REMOTE_APP\",\n                    \"READ_LGE_TV_INPUT_EVENTS\",\n                    \"READ_TV_CURRENT_TIME\"\n                ],\n                \"serial\": \"2f930e2d2cfe083771f68e4fe7bb07\",\n                \"vendorId\": \"com.lge\"\n                    }\n                },\n                \"pairingType\": \"PROMPT\"\n            },\n            \"type\": \"register\"\n        }";

        private System.Timers.Timer mPollTimer;
        public override int ConnectTimeout => 10000;

        public LGTVDriver(LGTV device) : base(device, device.Url)
        {
            mDevice = device;
        }

        /// <summary>
        /// Only queues the registration message. The timer is created here but not started until
        /// the client key reply is handled.
        /// </summary>
        public override Task StartAsync()
        {
            // With AutoReset false the timer fires once, and PollTimerOnElapsed starts it again at
            // its end. The next poll therefore comes 5000 ms after the previous handler restarted
            // it, and handlers cannot overlap.
            mPollTimer = new System.Timers.Timer
            {
                Interval = 5000,
                AutoReset = false
            };
            mPollTimer.Elapsed += PollTimerOnElapsed;

            var clientCommand = mHelloString;

            // With a stored key, the text is parsed into HelloData, the key is inserted and the
            // object is re-serialized. Without a key, the raw text goes out with no client-key
            // member.
            if (!string.IsNullOrEmpty(mDevice.ClientKey))
            {
                var hello = JsonConvert.DeserializeObject<HelloData>(clientCommand);
                hello.Payload.ClientKey = mDevice.ClientKey;
                clientCommand = JsonConvert.SerializeObject(hello);
            }

            // Queued as an ack item under the id Authenticate, so its acknowledgement comes from
            // the reply handling in OnReceiveAsync.
            Enqueue(new LGTVQueueItemAck("Authenticate", Encoding.ASCII.GetBytes(clientCommand)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops and disposes the poll timer before reporting power off, then disconnects the key
        /// socket if one was created.
        /// </summary>
        public override async Task StopAsync()
        {
            mPollTimer?.Stop();
            mPollTimer?.Dispose();
            mPollTimer = null;

            mDevice.OnPower(false);

            if (mMouseSocket != null) await mMouseSocket.DisconnectAsync();
        }

        public override async Task OnReceiveAsync(byte[] data)
        {
            // Decoded as UTF-8. Every received message is logged before any parsing.
            var cmd = Encoding.UTF8.GetString(data, 0, data.Length);
            mDevice.WriteDebug(DebugLogSourceType.Recv, "Received: " + cmd);

            JObject obj;
            string id;

            // Text that is not a JSON object throws from JObject.Parse. A missing id or type makes
            // the indexer return null, so ToString throws. Either case goes to Reconnect with the
            // exception text and 3000, and the message is not acknowledged.
            try
            {
                obj = JObject.Parse(cmd);
                id = obj["id"].ToString();
                // An error reply acknowledges the last packet and returns early, skipping every
                // branch below.
                if (obj["type"].ToString() == "error")
                {
                    var t = await GetLastPacketAsync() as LGTVQueueItemAck;
                    if (t != null) await t.OnAckAsync();
                    return;
                }
            }
            catch (Exception ex)
            {
                Reconnect(ex.ToString(), 3000);
                return;
            }

            // Matched on the exact compact text, so a space after the colon would not match. This
            // branch only logs, and the message still falls through to the acknowledgement at the
            // end.
            if (cmd.Contains("\"pairingType\":\"PROMPT\""))
                mDevice.WriteDebug(DebugLogSourceType.Recv, "Accept the pairing request on your LG TV.");

            else if (cmd.Contains("\"client-key\":"))
            {
                // Detected before any id comparison. The key is handed to OnClientKey, and later
                // calls to StartAsync read mDevice.ClientKey when building the registration.
                var response = JsonConvert.DeserializeObject<ResponseKey>(cmd);
                var clientKey = response.Payload.ClientKey;
                mDevice.OnClientKey(clientKey);

                mDevice.WriteDebug(DebugLogSourceType.Recv, "Received client key: " + clientKey + ".");

                mDevice.ConnectionEstablished();
                mDevice.OnPower(true);

                // Reset before the channel list is requested, so polling skips GetChannel until a
                // non-empty list arrives.
                mHasChannels = false;

                // Mute and volume are sent as subscriptions, inputs and the key socket as acked
                // requests, and the channel list as a request without ack.
                GetMute();
                GetVolume();
                GetInputs();
                GetMouseSocket();
                GetChannelList();

                // Polling starts only here, so a connection that never receives a key is never
                // polled.
                mPollTimer.Start();
            }
            else if (id == CommandsEnum.GetInputs.ToString())
            {
                // Each entry of payload.devices contributes its id string; an empty array reports
                // an empty list to OnInputs.
                var inputs = new List<string>();

                foreach (var j in obj["payload"]["devices"])
                    inputs.Add(j["id"].ToString());

                mDevice.OnInputs(inputs);
            }
            else if (id == CommandsEnum.GetVolume.ToString())
            {
                var volume = 0;
                bool mute;
                var payload = (JObject)obj["payload"];

                // Two payload shapes are read. The nested form {volumeStatus:{volume:12,
                // muteStatus:true}} and the flat form {volume:12, muted:true} both end as
                // OnAudioStatus(12, true).
                if (payload.ContainsKey("volumeStatus"))
                {
                    volume = payload["volumeStatus"]["volume"].ToObject<int>();
                    mute = payload["volumeStatus"]["muteStatus"].ToObject<bool>();
                }
                else
                {
                    volume = payload["volume"].ToObject<int>();
                    mute = payload["muted"].ToObject<bool>();
                }

                mDevice.OnAudioStatus(volume, mute);
            }
            else if (id == CommandsEnum.MouseSocket.ToString())
            {
                // The reply's socketPath is the key socket address. Connecting is awaited before
                // this message is acknowledged below.
                var addr = obj["payload"]["socketPath"].ToString();
                mMouseSocket = new LGTVKeyboardMouseDriver(mDevice, addr);
                await mMouseSocket.ConnectAsync();
            }
            else if (id == CommandsEnum.ListChannels.ToString())
            {
                // The channelList token is re-serialized to text and read as a list of Channel.
                var channels =
                    JsonConvert.DeserializeObject<List<Channel>>(obj["payload"]["channelList"].ToString());

                mDevice.OnChannelList(channels);

                // An empty list leaves mHasChannels false, so no current channel is requested now
                // or in later polls.
                if (channels.Count > 0)
                {
                    mHasChannels = true;
                    GetChannel();
                }
            }
            else if (id == CommandsEnum.GetChannel.ToString())
            {
                // The whole payload is read as one Channel.
                var channel = JsonConvert.DeserializeObject<Channel>(obj["payload"].ToString());
                mDevice.OnGetChannel(channel);
            }
            else if (id == CommandsEnum.PowerOff.ToString())
            {
                // The PowerOff reply closes this connection; the acknowledgement below still runs.
                await DisconnectAsync();
            }

            // Reached by every message that parses, is not an error and completes its branch,
            // including the pairing prompt.
            var item = await GetLastPacketAsync() as LGTVQueueItemAck;
            if (item != null) await item.OnAckAsync();
        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread. It queries inputs on every
        /// cycle and the current channel only when a non-empty list was seen, then re-arms the
        /// one-shot timer.
        /// </summary>
        private void PollTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            GetInputs();
            if (mHasChannels)
                GetChannel();

            mPollTimer.Start();
        }

        public void PowerOff()
        {
            // The reply carrying this id makes OnReceiveAsync call DisconnectAsync.
            SendCommand(CommandsEnum.PowerOff.ToString(), MessageType.Request, "ssap://system/turnOff");
        }

        public void SetMute(bool isMute)
        {
            var payload = new Dictionary<object, object> { { "mute", isMute } };

            SendCommand(CommandsEnum.Mute.ToString(), MessageType.Request, "ssap://audio/setMute", true, payload);
        }

        public void SetVolume(int volume)
        {
            // The volume is passed through as given; no range is enforced here.
            var payload = new Dictionary<object, object> { { "volume", volume } };

            SendCommand(CommandsEnum.SetVolume.ToString(), MessageType.Request, "ssap://audio/setVolume", true, payload);
        }

        public void VolumeUp()
        {
            SendCommand(CommandsEnum.VolumeUp.ToString(), MessageType.Request, "ssap://audio/volumeUp");
        }

        public void VolumeDown()
        {
            SendCommand(CommandsEnum.VolumeDown.ToString(), MessageType.Request, "ssap://audio/volumeDown");
        }

        public void SetInput(string id)
        {
            // Input ids reach OnInputs from the devices list in the GetInputs reply; one of them
            // is sent back here as inputId.
            var payload = new Dictionary<object, object> { { "inputId", id } };

            SendCommand(CommandsEnum.SetInput.ToString(), MessageType.Request, "ssap://tv/switchInput", true, payload);
        }

        public void SetChannel(string channelId)
        {
            var payload = new Dictionary<object, object> { { "channelId", channelId } };

            SendCommand(CommandsEnum.SetChannel.ToString(), MessageType.Request, "ssap://tv/openChannel", true, payload);
        }

        public void ChannelUp()
        {
            SendCommand(CommandsEnum.ChannelUp.ToString(), MessageType.Request, "ssap://tv/channelUp");
        }

        public void ChannelDown()
        {
            SendCommand(CommandsEnum.ChannelDown.ToString(), MessageType.Request, "ssap://tv/channelDown");
        }

        public void LaunchBrowser(string url)
        {
            var payload = new Dictionary<object, object> { { "target", url } };

            SendCommand(CommandsEnum.LaunchBrowser.ToString(), MessageType.Request, "ssap://system.launcher/open", true, payload);
        }

        public void LaunchYoutube(string url)
        {
            var params1 = new Dictionary<object, object> { { "contentTarget", url } };

            // Launch requests nest app arguments under params beside a fixed app id; here url goes
            // in as contentTarget.
            var payload = new Dictionary<object, object> { { "id", "youtube.leanback.v4" }, { "params", params1 } };

            SendCommand(CommandsEnum.LaunchYoutube.ToString(), MessageType.Request, "ssap://system.launcher/launch", true, payload);
        }

        public void LaunchNetflix(string contentId)
        {
            // contentId is appended unencoded between a fixed percent-encoded prefix and a
            // source_type suffix, so 123 gives a value ending in %2F123&source_type=4.
            var params1 = new Dictionary<object, object> { { "contentId", "m=http%3A%2F%2Fapi.netflix.com%2Fcatalog%2Ftitles%2Fmovies%2F" + contentId + "&source_type=4" } };

            var payload = new Dictionary<object, object> { { "id", "netflix" }, { "params", params1 } };

            SendCommand(CommandsEnum.LaunchNetflix.ToString(), MessageType.Request, "ssap://system.launcher/launch", true, payload);
        }

        public void LaunchHulu(string contentId)
        {
            var params1 = new Dictionary<object, object> { { "contentId", contentId } };

            var payload = new Dictionary<object, object> { { "id", "hulu" }, { "params", params1 } };

            SendCommand(CommandsEnum.LaunchHulu.ToString(), MessageType.Request, "ssap://system.launcher/launch", true, payload);
        }

        /// <summary>
        /// Member names are sent as key text through SendKey, so renaming a member changes what the
        /// TV receives.
        /// </summary>
        private enum MouseCommands
        {
            HOME,
            BACK,
            UP,
            DOWN,
            LEFT,
            RIGHT,
            ENTER
        }

        public void Home()
        {
            // The null-conditional call makes each key method do nothing until the key socket
            // exists.
            mMouseSocket?.SendKey(MouseCommands.HOME.ToString());
        }

        public void Back()
        {
            mMouseSocket?.SendKey(MouseCommands.BACK.ToString());
        }

        public void Up()
        {
            mMouseSocket?.SendKey(MouseCommands.UP.ToString());
        }

        public void Down()
        {
            mMouseSocket?.SendKey(MouseCommands.DOWN.ToString());
        }

        public void Left()
        {
            mMouseSocket?.SendKey(MouseCommands.LEFT.ToString());
        }

        public void Right()
        {
            mMouseSocket?.SendKey(MouseCommands.RIGHT.ToString());
        }

        public void Ok()
        {
            mMouseSocket?.SendKey(MouseCommands.ENTER.ToString());
        }

        public void GetChannel()
        {
            // Sent without ack as a plain queue item; the poll sends it on every cycle once
            // channels are known.
            SendCommand(CommandsEnum.GetChannel.ToString(), MessageType.Request, "ssap://tv/getCurrentChannel", false);
        }

        public void GetChannelList()
        {
            // Also sent without ack; its reply decides whether channel polling is enabled.
            SendCommand(CommandsEnum.ListChannels.ToString(), MessageType.Request, "ssap://tv/getChannelList", false);
        }

        public void GetInputs()
        {
            // Sent both at pairing and on every poll cycle.
            SendCommand(CommandsEnum.GetInputs.ToString(), MessageType.Request, "ssap://tv/getExternalInputList");
        }

        public void SendNotification(string msg)
        {
            var payload = new Dictionary<object, object> { { "message", msg } };

            // The text is passed unchanged as the message field of the toast request.
            SendCommand(CommandsEnum.SendNotification.ToString(), MessageType.Request, "ssap://system.notifications/createToast", true, payload);
        }

        #region Command Helpers

        private void GetMute()
        {
            SendCommand(CommandsEnum.GetMute.ToString(), MessageType.Subscribe, "ssap://audio/getMute");
        }

        private void GetVolume()
        {
            // Sent as a subscription; its replies go through the volume branch of OnReceiveAsync.
            SendCommand(CommandsEnum.GetVolume.ToString(), MessageType.Subscribe, "ssap://audio/getVolume");
        }

        private void GetMouseSocket()
        {
            SendCommand(CommandsEnum.MouseSocket.ToString(), MessageType.Request, "ssap://com.webos.service.networkinput/getPointerInputSocket");
        }

        /// <summary>
        /// Builds and queues one message. Any msgType other than Request becomes subscribe, and ack
        /// chooses LGTVQueueItemAck over LGTVQueueItem. The id is also the key that OnReceiveAsync
        /// uses to route the reply.
        /// </summary>
        private void SendCommand(string id, MessageType msgType, string uri, bool ack = true,
            Dictionary<object, object> payload = null)
        {
            var commandData = new CommandData
            {
                Id = id,
                Type = msgType == MessageType.Request ? "request" : "subscribe",
                Uri = uri
            };

            // Without a payload the property stays null, and Json.NET writes payload as null.
            if (payload != null) commandData.CommandPayload = payload;

            var cmd = JsonConvert.SerializeObject(commandData);

            // Encoded as UTF-8 here, while the registration message in StartAsync is encoded as
            // ASCII.
            if (ack) Enqueue(new LGTVQueueItemAck(id, Encoding.UTF8.GetBytes(cmd)));
            else Enqueue(new LGTVQueueItem(id, Encoding.UTF8.GetBytes(cmd)));
        }
        #endregion

        public void SendNumberKey(LGTV.NumberKey numberKey)
        {
            var key = "";
            // DASH and ENTER are sent by name. Any other key is sent as its enum integer value in
            // decimal, so a member whose value is 7 sends the text 7.
            if (numberKey == LGTV.NumberKey.DASH)
            {
                key = "DASH";
            }
            else if (numberKey == LGTV.NumberKey.ENTER)
            {
                key = "ENTER";
            }
            else
            {
                key = ((int)numberKey).ToString();
            }
            mMouseSocket?.SendKey(key);
        }
    }
}
