// Stand-in for: a Denon HEOS speaker (one player). The HEOS CLI on TCP port 1255 of its address:
// "heos://group/command?key=value&..." lines answered with {"heos":{command,result,message},payload}
// from the state the commands set (play state, volume, mute, queue position, group), change events to
// the connections that registered for them (while it plays, the song's progress every second), and an
// answer to an SSDP search for the Denon device type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace HEOS.StandIn
{
    public sealed class HeosSpeaker : IDisposable
    {
        /// <summary>HEOS's port; the driver connects to no other.</summary>
        public const int Port = 1255;

        private const string DeviceType = "urn:schemas-denon-com:device:ACT-Denon:1";

        private static readonly string[] Songs = { "Blue in Green", "So What", "Freddie Freeloader" };

        /// <summary>Length of every song, in milliseconds.</summary>
        private const int Duration = 300000;

        private readonly object mLock = new object();
        private readonly IPAddress mAddress;
        private readonly TcpListener mListener;
        private readonly UdpClient mSsdp;
        private readonly List<StreamWriter> mRegistered = new List<StreamWriter>();
        private readonly List<string> mReceived = new List<string>();
        private int mSongPosition;
        private volatile bool mDisposed;

        public HeosSpeaker(IPAddress address, int ssdpPort = 0)
        {
            mAddress = address;
            mListener = new TcpListener(address, Port);
            mSsdp = new UdpClient(new IPEndPoint(address, ssdpPort));
        }

        public int Pid { get; } = 1234567;

        public string Name { get; set; } = "Living Room";

        /// <summary>"play", "pause" or "stop".</summary>
        public string PlayState { get; private set; } = "stop";

        public int Volume { get; private set; } = 20;

        public bool Mute { get; private set; }

        /// <summary>Index of the song playing in the queue.</summary>
        public int QueuePosition { get; private set; }

        public int SsdpPort => ((IPEndPoint)mSsdp.Client.LocalEndPoint).Port;

        /// <summary>How long it waits before it answers an SSDP search, in milliseconds (a real speaker answers within the search's MX seconds).</summary>
        public int SsdpDelay { get; set; }

        /// <summary>The command lines received, in order.</summary>
        public string[] Received
        {
            get { lock (mLock) return mReceived.ToArray(); }
        }

        public void Start()
        {
            mListener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "HEOS accept" }.Start();
            new Thread(SsdpLoop) { IsBackground = true, Name = "HEOS SSDP" }.Start();
            new Thread(ProgressLoop) { IsBackground = true, Name = "HEOS progress" }.Start();
        }

        #region The speaker's own buttons

        public void SetPlayState(string state)
        {
            lock (mLock)
                PlayState = state;
            SendEvent("player_state_changed", "pid=" + Pid + "&state=" + state);
        }

        public void SetVolume(int level)
        {
            lock (mLock)
                Volume = Math.Max(0, Math.Min(100, level));
            SendVolumeEvent();
        }

        public void SetMute(bool mute)
        {
            lock (mLock)
                Mute = mute;
            SendVolumeEvent();
        }

        #endregion

        private void AcceptLoop()
        {
            while (!mDisposed)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                new Thread(() => Serve(client)) { IsBackground = true, Name = "HEOS connection" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                            Handle(line, writer);
                    }
                }
                catch (Exception)
                {
                    // The connection is gone.
                }
                finally
                {
                    lock (mLock)
                        mRegistered.Remove(writer);
                }
            }
        }

        private void Handle(string line, StreamWriter writer)
        {
            lock (mLock)
                mReceived.Add(line);

            if (!line.StartsWith("heos://", StringComparison.Ordinal))
                return;
            var query = line.IndexOf('?');
            var command = query < 0 ? line.Substring(7) : line.Substring(7, query - 7);
            var args = new Dictionary<string, string>();
            if (query >= 0)
            {
                foreach (var pair in line.Substring(query + 1).Split('&'))
                {
                    var eq = pair.IndexOf('=');
                    if (eq > 0)
                        args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            }

            // Player commands name this player.
            if (command.StartsWith("player/", StringComparison.Ordinal) && command != "player/get_players"
                && (!args.TryGetValue("pid", out var pid) || pid != Pid.ToString()))
            {
                Reply(writer, command, "fail", "eid=2&text=ID Not Valid", null);
                return;
            }

            var events = new List<Action>();
            string message;
            JToken payload = null;
            lock (mLock)
            {
                switch (command)
                {
                    case "system/register_for_change_events":
                        if (args.TryGetValue("enable", out var enable) && enable == "on")
                            mRegistered.Add(writer);
                        else
                            mRegistered.Remove(writer);
                        message = "enable=" + enable;
                        break;
                    case "system/heart_beat":
                        message = "";
                        break;
                    case "system/check_account":
                        // Always answers signed_out; a real player answers signed_in with the
                        // account name when an account is signed in.
                        message = "signed_out";
                        break;
                    case "player/get_players":
                        message = "";
                        // Lists this player alone, where a real player's get_players lists every
                        // HEOS player on the network.
                        payload = new JArray(new JObject
                        {
                            ["name"] = Name, ["pid"] = Pid, ["model"] = "HEOS 1", ["version"] = "1.583.147",
                            ["ip"] = mAddress.ToString(), ["network"] = "wired", ["lineout"] = 0, ["serial"] = "STANDIN0001",
                        });
                        break;
                    case "player/get_play_state":
                        message = "pid=" + Pid + "&state=" + PlayState;
                        break;
                    case "player/set_play_state":
                        if (!args.TryGetValue("state", out var state) || !new[] { "play", "pause", "stop" }.Contains(state))
                        {
                            Reply(writer, command, "fail", "eid=9&text=Parameter Out of Range&pid=" + Pid, null);
                            return;
                        }

                        PlayState = state;
                        message = "pid=" + Pid + "&state=" + state;
                        events.Add(() => SendEvent("player_state_changed", "pid=" + Pid + "&state=" + state));
                        break;
                    case "player/get_volume":
                        message = "pid=" + Pid + "&level=" + Volume;
                        break;
                    case "player/set_volume":
                        if (!args.TryGetValue("level", out var level) || !int.TryParse(level, out var volume) || volume < 0 || volume > 100)
                        {
                            Reply(writer, command, "fail", "eid=9&text=Parameter Out of Range&pid=" + Pid, null);
                            return;
                        }

                        Volume = volume;
                        message = "pid=" + Pid + "&level=" + volume;
                        events.Add(SendVolumeEvent);
                        break;
                    case "player/get_mute":
                        message = "pid=" + Pid + "&state=" + (Mute ? "on" : "off");
                        break;
                    case "player/set_mute":
                        Mute = args.TryGetValue("state", out var mute) && mute == "on";
                        message = "pid=" + Pid + "&state=" + (Mute ? "on" : "off");
                        events.Add(SendVolumeEvent);
                        break;
                    case "player/get_now_playing_media":
                        message = "pid=" + Pid;
                        payload = new JObject
                        {
                            ["type"] = "song", ["song"] = Songs[QueuePosition], ["album"] = "Kind of Blue", ["artist"] = "Miles Davis",
                            ["image_url"] = "", ["album_id"] = "1", ["mid"] = "m" + QueuePosition, ["qid"] = QueuePosition + 1, ["sid"] = 1024,
                        };
                        break;
                    case "player/play_next":
                    case "player/play_previous":
                        QueuePosition = (QueuePosition + (command.EndsWith("next") ? 1 : Songs.Length - 1)) % Songs.Length;
                        mSongPosition = 0;
                        message = "pid=" + Pid;
                        events.Add(() => SendEvent("player_now_playing_changed", "pid=" + Pid));
                        break;
                    case "group/get_groups":
                        // One player makes no group: set_group with its pid alone leaves it ungrouped.
                        message = "";
                        payload = new JArray();
                        break;
                    case "group/set_group":
                        if (!args.TryGetValue("pid", out var pids) || pids.Split(',').Any(x => x != Pid.ToString()))
                        {
                            Reply(writer, command, "fail", "eid=2&text=ID Not Valid", null);
                            return;
                        }

                        message = "pid=" + pids;
                        events.Add(() => SendEvent("groups_changed", ""));
                        break;
                    default:
                        Reply(writer, command, "fail", "eid=1&text=Unrecognized Command", null);
                        return;
                }
            }

            Reply(writer, command, "success", message, payload);
            foreach (var send in events)
                send();
        }

        /// <summary>While it plays, a player tells its registered connections every second where the song is.</summary>
        private void ProgressLoop()
        {
            while (!mDisposed)
            {
                Thread.Sleep(1000);
                string message = null;
                lock (mLock)
                {
                    if (PlayState == "play")
                        message = "pid=" + Pid + "&cur_pos=" + (mSongPosition = Math.Min(mSongPosition + 1000, Duration)) + "&duration=" + Duration;
                }

                if (message != null)
                    SendEvent("player_now_playing_progress", message);
            }
        }

        private void SendVolumeEvent()
        {
            string message;
            lock (mLock)
                message = "pid=" + Pid + "&level=" + Volume + "&mute=" + (Mute ? "on" : "off");
            SendEvent("player_volume_changed", message);
        }

        private void SendEvent(string name, string message)
        {
            StreamWriter[] registered;
            lock (mLock)
                registered = mRegistered.ToArray();
            var line = new JObject { ["heos"] = new JObject { ["command"] = "event/" + name, ["message"] = message } }.ToString(Newtonsoft.Json.Formatting.None);
            foreach (var writer in registered)
                Write(writer, line);
        }

        private static void Reply(StreamWriter writer, string command, string result, string message, JToken payload)
        {
            var reply = new JObject { ["heos"] = new JObject { ["command"] = command, ["result"] = result, ["message"] = message } };
            if (payload != null)
                reply["payload"] = payload;
            Write(writer, reply.ToString(Newtonsoft.Json.Formatting.None));
        }

        private static void Write(StreamWriter writer, string line)
        {
            try
            {
                lock (writer)
                    writer.WriteLine(line);
            }
            catch (Exception)
            {
                // The connection is gone.
            }
        }

        private void SsdpLoop()
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (!mDisposed)
            {
                string search;
                try
                {
                    search = Encoding.ASCII.GetString(mSsdp.Receive(ref remote));
                }
                catch (Exception)
                {
                    return;
                }

                // Only a search naming the Denon device type gets an answer; an ssdp:all search
                // gets none here, though UPnP devices answer those too.
                if (search.StartsWith("M-SEARCH", StringComparison.Ordinal) && search.Contains(DeviceType))
                {
                    // Nothing in this class listens on port 60006, so the description that
                    // LOCATION names is not served.
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=180\r\nEXT:\r\nLOCATION: http://" + mAddress +
                        ":60006/upnp/desc/aios_device/aios_device.xml\r\nST: " + DeviceType + "\r\nUSN: uuid:standin-" + Pid + "::" + DeviceType + "\r\n\r\n");
                    // The wait is fixed, not random, and the search's MX header is never read.
                    Thread.Sleep(SsdpDelay);
                    mSsdp.Send(answer, answer.Length, remote);
                }
            }
        }

        public void Dispose()
        {
            mDisposed = true;
            mListener.Stop();
            mSsdp.Close();
        }
    }
}
