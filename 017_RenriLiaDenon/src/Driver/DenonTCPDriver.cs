/*
 * Drives one HEOS speaker node over the CLI socket. Commands become DenonQueueObject items through
 * Send or SendPlayer and go onto the base client's queue. OnReceiveAsync decodes each received
 * buffer as a JSON reply. Events go to OnEvent, and the matching queued command is acknowledged.
 * Successful replies are dispatched by OnReply to the Denon node's Update methods. The node's
 * PlayerID is shared state: it tags player commands, filters player events and picks input-source
 * browse replies. StartAsync must run first, because no player state is queried until the
 * get_players reply is matched and ConnectionEstablished is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenriLia.Denon.Common;

namespace RenriLia.Denon.Driver
{
    /// <summary>
    /// HEOS CLI over TCP (the speaker's Port, 1255): one command line "heos://group/command?..."
    /// at a time (DenonQueueObject), each held until its JSON reply {heos:{command,result,message},
    /// payload} arrives; lines whose command starts with "event/" are change events the speaker
    /// pushes after register_for_change_events. The player ID is learnt from get_players.
    /// </summary>
    public class DenonTCPDriver : BOSTcpClient
    {
        /// <summary>
        /// Source id that GetPlaylists browses; OnBrowse compares a browse reply's sid with it to
        /// send the items to UpdatePlaylists.
        /// </summary>
        internal const string PlaylistsSid = "1025";
        /// <summary>
        /// Source id that GetFavourites browses; a browse reply carrying this sid goes to
        /// UpdateFavourites.
        /// </summary>
        private const string FavouritesSid = "1028";

        /// <summary>
        /// The node whose PlayerID tags player commands and whose Update and On methods receive
        /// every parsed reply and event.
        /// </summary>
        private readonly Denon mDenon;
        /// <summary>
        /// Used only by OnGroups to map group members to speakers; if it is null, the group speaker
        /// list is empty.
        /// </summary>
        private readonly DenonMaster mDenonMaster;

        public DenonTCPDriver(Denon denon, DenonMaster master)
            : base(denon, denon.IPAddress, denon.Port)
        {
            mDenon = denon;
            mDenonMaster = master;
            // OnReceiveAsync treats each data buffer it is given as one whole JSON reply, so the
            // JSON parser is set here.
            Parser = new JsonObjectParser();
        }

        public override DebugType DebugEncoding => DebugType.Text;

        /// <summary>Asks for change events and the player list; the player's state follows its reply.</summary>
        public override async Task StartAsync()
        {
            // Both requests use player ID 0 because the player's ID is only matched once the
            // get_players reply arrives in OnReply.
            await base.StartAsync();
            Send("heos://system/register_for_change_events?enable=on", 0);
            Send("heos://player/get_players", 0);
        }

        #region Commands

        /// <summary>
        /// Player commands go through SendPlayer; the reply to set_play_state comes back through
        /// OnReply's default case to OnPlayerState.
        /// </summary>
        public void Play() => SendPlayer("heos://player/set_play_state?state=play");

        public void Pause() => SendPlayer("heos://player/set_play_state?state=pause");

        public void StopPlayback() => SendPlayer("heos://player/set_play_state?state=stop");

        public void Next() => SendPlayer("heos://player/play_next");

        public void Previous() => SendPlayer("heos://player/play_previous");

        /// <summary>
        /// The level string is appended as given; the reply's level= value is what updates the
        /// node, through OnPlayerState.
        /// </summary>
        public void SetVolume(string level) => SendPlayer("heos://player/set_volume?level=" + level);

        public void SetMute(bool mute) => SendPlayer("heos://player/set_mute?state=" + (mute ? "on" : "off"));

        public void ClearQueue() => SendPlayer("heos://player/clear_queue");

        public void GetQueue() => SendPlayer("heos://player/get_queue");

        /// <summary>
        /// The name is percent-encoded so spaces or '&amp;' stay inside the parameter; the
        /// player/save_queue reply calls OnPlaylistNameChanged.
        /// </summary>
        public void SaveQueueAsHeosPlaylist(string name) => SendPlayer("heos://player/save_queue?name=" + Encode(name));

        /// <summary>
        /// The browse reply reaches OnBrowse, which chooses the update by the sid echoed in the
        /// reply's message.
        /// </summary>
        public void GetPlaylists() => BrowseSource(PlaylistsSid);

        public void GetFavourites() => BrowseSource(FavouritesSid);

        /// <summary>The speaker's own inputs are the source whose sid is its player ID.</summary>
        public void GetInputSources(string pid) => BrowseSource(pid);

        /// <summary>
        /// Browse commands are queued with player ID 0, not the node's ID.
        /// </summary>
        public void BrowseSource(string sid) => Send("heos://browse/browse?sid=" + sid, 0);

        public void BrowseSourceContainer(string sid, string cid) => Send("heos://browse/browse?sid=" + sid + "&cid=" + cid, 0);

        /// <summary>
        /// Goes to the player; sid, cid and aid are appended without encoding.
        /// </summary>
        public void AddContainerToQueue(string sid, string cid, string aid) => SendPlayer("heos://browse/add_to_queue?sid=" + sid + "&cid=" + cid + "&aid=" + aid);

        public void PlayFavouritePreset(string preset) => SendPlayer("heos://browse/play_preset?preset=" + preset);

        public void PlayInputSource(string input) => SendPlayer("heos://browse/play_input?input=" + input);

        /// <summary>
        /// Both values are percent-encoded; the system/sign_in reply goes to OnUser, which reads
        /// the signed-in name.
        /// </summary>
        public void SignIn(string username, string password) => Send("heos://system/sign_in?un=" + Encode(username) + "&pw=" + Encode(password), 0);

        public void SignOut() => Send("heos://system/sign_out", 0);

        public void GetGroups() => Send("heos://group/get_groups", 0);

        /// <summary>The first player ID leads the group.</summary>
        public void CreateGroup(List<string> pids) => Send("heos://group/set_group?pid=" + string.Join(",", pids), 0);

        /// <summary>set_group with the player alone takes it out of its group.</summary>
        public void LeaveGroup(string pid) => Send("heos://group/set_group?pid=" + pid, 0);

        /// <summary>
        /// Queued with player ID 0 like the other system commands; its reply falls through
        /// OnPlayerState and changes nothing.
        /// </summary>
        public void HeartBeat() => Send("heos://system/heart_beat", 0);

        /// <summary>The artwork at the URL, base64-encoded.</summary>
        public async Task<string> GetImageAsync(string url)
        {
            // A new client is made for each call and disposed when the method returns; a failed
            // download surfaces as an exception from the await.
            using var client = new HttpClient();
            return Convert.ToBase64String(await client.GetByteArrayAsync(url));
        }

        /// <summary>
        /// Uses whatever PlayerID the node holds at send time.
        /// </summary>
        private void SendPlayer(string command) => Send(command, mDenon.PlayerID);

        private void Send(string command, int playerID)
        {
            // Name is the command text read back from the item's bytes, with trailing whitespace
            // trimmed, for display.
            var item = new DenonQueueObject(command, playerID);
            item.Name = Encoding.ASCII.GetString(item.Data).TrimEnd();
            Enqueue(item);
        }

        /// <summary>
        /// Null becomes an empty string; for example "My List" becomes "My%20List".
        /// </summary>
        private static string Encode(string value) => Uri.EscapeDataString(value ?? "");

        #endregion

        #region Replies and events

        public override async Task OnReceiveAsync(byte[] data)
        {
            // A buffer that is not a heos reply, or that has no command, is dropped here.
            var root = JsonConvert.DeserializeObject<RootObject>(Encoding.UTF8.GetString(data));
            if (root?.heos?.command == null)
                return;

            var command = root.heos.command;
            // For example "event/player_state_changed" reaches OnEvent as "player_state_changed".
            // Events never acknowledge the queued command.
            if (command.StartsWith("event/", StringComparison.Ordinal))
            {
                OnEvent(command.Substring("event/".Length), root.heos.message ?? "");
                return;
            }

            // "command under process" comes first for slow commands; the queue waits for the result.
            var message = root.heos.message ?? "";
            if (message.StartsWith("command under process", StringComparison.Ordinal))
                return;

            if (await GetLastPacketAsync() is DenonQueueObject sent && Encoding.ASCII.GetString(sent.Data).StartsWith("heos://" + command, StringComparison.Ordinal))
                await sent.OnAckAsync();

            // Runs for failed replies too, so the status shows the command before the result is
            // checked.
            mDenon.UpdateStatusStringReceivedCommand(command);
            if (root.heos.result != "success")
            {
                // For example the message "eid=2&text=Invalid%20ID" gives the error text "Invalid
                // ID" through Value.
                mDenon.OnErrorMessage(Value(message, "text="));
                return;
            }

            // The payload is null when it is missing or not a JSON token; each case below handles
            // null with an empty list or a skip.
            OnReply(command, message, root.payload as JToken);
        }

        private void OnReply(string command, string message, JToken payload)
        {
            switch (command)
            {
                case "player/get_players":
                    var players = payload?.ToObject<List<Payload>>() ?? new List<Payload>();
                    // Matching is by IP address first, then by the node's PlayerID. With no match
                    // the connection is not marked established and no state queries follow.
                    var player = players.FirstOrDefault(x => x.ip == mDenon.IPAddress) ?? players.FirstOrDefault(x => x.pid == mDenon.PlayerID);
                    if (player == null)
                        return;
                    mDenon.UpdateGetPlayers(player);
                    ConnectionEstablished();
                    // These are sent after UpdateGetPlayers, so SendPlayer uses the ID the node
                    // holds after that update.
                    SendPlayer("heos://player/get_play_state");
                    SendPlayer("heos://player/get_volume");
                    SendPlayer("heos://player/get_mute");
                    SendPlayer("heos://player/get_now_playing_media");
                    Send("heos://system/check_account", 0);
                    break;
                case "player/get_now_playing_media":
                    var media = payload?.ToObject<Payload>();
                    if (media != null)
                    {
                        // An empty image_url ("") is read as a relative URI, which has no AbsoluteUri.
                        if (media.image_url != null && !media.image_url.IsAbsoluteUri)
                            media.image_url = null;
                        mDenon.UpdateNowPlaying(media);
                    }
                    break;
                case "player/get_queue":
                    // A missing payload gives UpdateQueue an empty list.
                    mDenon.UpdateQueue((payload?.ToObject<List<Payload>>() ?? new List<Payload>())
                        .Select(x => new QueueSong(x.song, x.album, x.artist, x.image_url?.ToString(), x.qid, x.mid, x.album_id)).ToList());
                    break;
                case "browse/browse":
                    // The sid comes from the message; for example "sid=1028&returned=5" gives
                    // "1028", which OnBrowse routes to favourites.
                    OnBrowse(Value(message, "sid="), payload?.ToObject<List<Payload>>() ?? new List<Payload>());
                    break;
                case "system/check_account":
                // All three replies carry the sign-in state in the message, which OnUser reads the
                // same way.
                case "system/sign_in":
                case "system/sign_out":
                    OnUser(message);
                    break;
                case "group/get_groups":
                    OnGroups(payload?.ToObject<List<Payload>>() ?? new List<Payload>());
                    break;
                case "player/save_queue":
                    mDenon.OnPlaylistNameChanged();
                    break;
                // For example "player/get_volume" becomes "get_volume"; commands OnPlayerState
                // does not list, such as play_next or heart_beat, change nothing.
                default:
                    // get/set of play state, volume and mute answer with the state in the message.
                    OnPlayerState(command.Substring(command.IndexOf('/') + 1), message);
                    break;
            }
        }

        private void OnEvent(string name, string message)
        {
            // Group and user events name no player, so they are handled before the pid filter
            // below.
            switch (name)
            {
                case "groups_changed":
                    GetGroups();
                    return;
                case "user_changed":
                    OnUser(message);
                    return;
            }

            // Player events name their player; events of other players on the same speaker connection are not ours.
            if (Value(message, "pid=") != mDenon.PlayerID.ToString(CultureInfo.InvariantCulture))
                return;
            switch (name)
            {
                case "player_state_changed":
                    mDenon.UpdatePlayingStatus(Value(message, "state="));
                    break;
                case "player_volume_changed":
                    // One event carries both level and mute. The mute value is rewrapped as
                    // "state=..." so get_mute can read it; for example "pid=5&level=30&mute=off"
                    // gives volume 30 and mute off.
                    OnPlayerState("get_volume", message);
                    OnPlayerState("get_mute", Value(message, "mute=") == "" ? "" : "state=" + Value(message, "mute="));
                    break;
                case "player_now_playing_changed":
                    // The event carries no media details, so they are fetched with a new query.
                    SendPlayer("heos://player/get_now_playing_media");
                    break;
                case "player_now_playing_progress":
                    // Positions are milliseconds; for example "cur_pos=61000" gives 61 seconds,
                    // and a missing or non-numeric value gives 0.
                    mDenon.UpdateCurrentPosition(new PositionInfo
                    {
                        TrackCurrentTime = TimeSpan.FromMilliseconds(Number(Value(message, "cur_pos="))),
                        TrackDuration = TimeSpan.FromMilliseconds(Number(Value(message, "duration="))),
                    });
                    break;
                case "player_queue_changed":
                    mDenon.OnQueueChanged();
                    break;
            }
        }

        private void OnPlayerState(string command, string message)
        {
            switch (command)
            {
                case "get_play_state":
                case "set_play_state":
                    mDenon.UpdatePlayingStatus(Value(message, "state="));
                    break;
                case "get_volume":
                case "set_volume":
                    // A missing or non-integer level leaves the volume unchanged.
                    if (int.TryParse(Value(message, "level="), NumberStyles.Integer, CultureInfo.InvariantCulture, out var level))
                        mDenon.UpdateVolume(level);
                    break;
                case "get_mute":
                case "set_mute":
                    var state = Value(message, "state=");
                    // Any state other than "on" or "off", including an empty one, leaves mute
                    // unchanged.
                    if (state == "on" || state == "off")
                        mDenon.UpdateMuteStatus(state == "on");
                    break;
            }
        }

        private void OnBrowse(string sid, List<Payload> items)
        {
            // Checked in order: playlists, favourites, then the player's own ID (inputs); any
            // other sid is treated as a music source. For example, with PlayerID 5 a reply for sid
            // "5" updates the inputs.
            if (sid == PlaylistsSid)
                mDenon.UpdatePlaylists(items.Select(x => new Playlist(x.cid, x.artist, x.sid, x.container, x.playable, x.type, x.name, x.image_url?.ToString(), x.mid)).ToList());
            else if (sid == FavouritesSid)
                mDenon.UpdateFavourites(items.Select(x => new Favourite(x.name, x.image_url?.ToString(), null, null, x.mid, x.type)).ToList());
            else if (sid == mDenon.PlayerID.ToString(CultureInfo.InvariantCulture))
                mDenon.UpdateInputs(items.Select(x => new Input(x.name, x.mid, x.type)).ToList());
            else
                mDenon.UpdateMusicSources(items.Select(x => new Playlist(x.cid, x.artist, x.sid, x.container, x.playable, x.type, x.name, x.image_url?.ToString(), x.mid)).ToList());
        }

        /// <summary>"signed_in&amp;un=name" or "signed_out".</summary>
        private void OnUser(string message)
        {
            // Any message that does not start with "signed_in" gives an empty user name.
            mDenon.OnCurrentUser(message.StartsWith("signed_in", StringComparison.Ordinal) ? Value(message, "un=") : "");
        }

        /// <summary>The members of the group this player is in, as the speakers under the master.</summary>
        private void OnGroups(List<Payload> groups)
        {
            var pid = mDenon.PlayerID;
            // Picks the first group whose players include this PlayerID. With none, the speaker
            // list is empty and OnGetGroups is not called.
            var group = groups.FirstOrDefault(g => Members(g).Any(m => m.pid == pid));
            var members = group == null ? new List<GroupPlayerInfo>() : Members(group);
            mDenon.GroupSpeakerList = mDenonMaster?.Speakers.Where(s => members.Any(m => m.pid == s.PlayerID)).ToList() ?? new List<Denon>();
            if (group != null)
                mDenon.OnGetGroups(group.name);
        }

        private static List<GroupPlayerInfo> Members(Payload group)
        {
            // A group without a players list gives no members.
            return (group.players as JToken)?.ToObject<List<GroupPlayerInfo>>() ?? new List<GroupPlayerInfo>();
        }

        /// <summary>A value of a "key=value&amp;..." message, decoded (HEOS escapes '&amp;', '=' and '%').</summary>
        private static string Value(string message, string key)
        {
            // Both get a leading '&', so the first pair of the message has the same "&key" form as
            // the rest. A key that is not found gives "".
            var value = Helpers.MessageDataExtract("&" + message, "&" + key);
            return value == null ? "" : Uri.UnescapeDataString(value);
        }

        private static double Number(string value)
        {
            // Parsed with the invariant culture, so "1.5" reads the same on any locale; empty or
            // non-numeric text gives 0.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : 0;
        }

        #endregion
    }
}
