using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Devices.Denon;
using BOSServer.Tests;
using Config.Tests;
using Devices.Scenarios;
using HEOS.StandIn;
using RenriLia.Denon;
using RenriLia.Denon.Common;
using RenriLia.Denon.TypeEditors;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Denon master under Devices finds a HEOS speaker stand-in on 127.0.0.17 by SSDP (aimed at its
    /// UDP port by BOS_SSDP_ADDRESS) and works it over the HEOS CLI on port 1255.
    /// </summary>
    public class DenonTests
    {
        [Fact]
        public async Task Master_finds_the_speaker_which_plays_pauses_sets_volume_and_mute_and_follows_its_events()
        {
            using var speaker = new HeosSpeaker(IPAddress.Parse("127.0.0.17"));
            speaker.Start();
            // This environment variable is process-wide and is read when the master discovers. It
            // must be set before `GetDevices` and is cleared in the `finally` so that other tests
            // discover normally.
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", "127.0.0.17:" + speaker.SsdpPort);
            // Debug logging is switched on so that the log scan after the restart has messages to
            // search; the `finally` switches it back off.
            DebugLog.DebugEnabled = true;
            try
            {
                using var server = new TestServer();
                var master = server.Root.GetNode("Devices").AddSubnode("Denon", new DenonMaster());
                master.GetNode("Groups", true).AddSubnode("Group", new DenonGroup());
                // Discovery runs asynchronously, so the waits below poll for its results instead
                // of expecting them on return.
                master.CallFunction("GetDevices");

                // The player list names the speaker and gives its player ID.
                NodeHost node = null;
                // The lambda assigns `node` as a side effect, so once the wait succeeds `node`
                // holds the speaker node that was found. A null lookup keeps the wait polling
                // until the subnode appears.
                await Wait.UntilAsync(() => (node = master.GetNode(@"Speakers\Living Room", true)) != null && ((Denon)node.NodeObject).Connected, 15000, "the speaker to be found");
                var denon = (Denon)node.NodeObject;
                await Wait.UntilAsync(() => denon.Title == "Blue in Green" && denon.PlayingStatus == "stop" && denon.Volume == 20, 10000, "the speaker's state");
                Assert.Equal("127.0.0.17", denon.IPAddress);
                Assert.Equal(speaker.Pid, denon.PlayerID);

                node.CallFunction("Play");
                await Wait.UntilAsync(() => speaker.PlayState == "play" && denon.PlayingStatus == "play", 10000, "play");
                node.CallFunction("Pause");
                await Wait.UntilAsync(() => speaker.PlayState == "pause" && denon.PlayingStatus == "pause", 10000, "pause");
                node.SetValue("Volume", 35);
                await Wait.UntilAsync(() => speaker.Volume == 35, 10000, "the volume");
                node.SetValue("Mute", true);
                await Wait.UntilAsync(() => speaker.Mute, 10000, "mute");
                // Beyond reaching the target value, the volume must have been sent as this exact
                // command line, with the player ID and the level.
                Assert.Contains("heos://player/set_volume?pid=" + speaker.Pid + "&level=35", speaker.Received);

                // Changes made on the speaker itself arrive as events.
                speaker.SetVolume(50);
                speaker.SetPlayState("play");
                await Wait.UntilAsync(() => (int)node.GetValue("Volume") == 50 && (string)node.GetValue("PlayingStatus") == "play", 10000, "the events");
                speaker.SetMute(false);
                await Wait.UntilAsync(() => !(bool)node.GetValue("Mute"), 10000, "the mute event");

                // The group's Speakers editor in the configurator lists the speaker by its path.
                using var ui = new ConfiguratorUi();
                // The configurator connects to the same `TestServer`, so the group node below
                // comes from the configuration view rather than from `master`.
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                // The editor and its form are WinForms objects, so all of this runs on the UI
                // thread through `ui.Invoke`, which returns the edited value.
                var chosen = ui.Invoke(() =>
                {
                    NodeHost group = panel.Configuration.GetNode(@"Devices\Denon\Groups\Group");
                    NodeSettingData speakers = group.NodeObject.NodeSettings.First(d => d.Name == "Speakers");
                    var editor = Assert.IsType<SpeakersTypeEditor>(speakers.GetEditor());
                    // This is a WinForms timer, so its ticks run on the UI thread. It is started
                    // before `EditValue` so that it can find the `SpeakersForm` once the editor
                    // opens it, and it stops itself at the first tick that finds one.
                    var timer = new Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        var form = Application.OpenForms.OfType<SpeakersForm>().FirstOrDefault();
                        if (form == null)
                            return;
                        timer.Stop();
                        var list = (CheckedListBox)form.Controls.Find("checkedListBoxAddressBook", true)[0];
                        // The list items are full node paths, so the speaker is looked up by its
                        // path under the master.
                        list.SelectedIndex = list.Items.IndexOf(@"Devices\Denon\Speakers\Living Room");
                        list.SetItemChecked(list.SelectedIndex, true);
                        form.Close();
                    };
                    timer.Start();
                    // `SettingsGridUi.Select` supplies the grid context for the group's Speakers
                    // setting. Its result and the current setting value are passed to the editor,
                    // and the returned `SpeakersGroup` is what gets applied to the server-side
                    // group.
                    return (SpeakersGroup)editor.EditValue((System.ComponentModel.ITypeDescriptorContext)SettingsGridUi.Select(panel, group.Path, "Speakers"), null, speakers.Value);
                });
                Assert.Equal(@"Devices\Denon\Speakers\Living Room", chosen.Speakers.Single().ObjectName);

                // The group with that speaker: it is grouped on the speaker, then paused and its volume set.
                var group = master.GetNode(@"Groups\Group", true);
                // The `chosen` value from the configurator is applied to the group node on the
                // server.
                group.SetSetting("Speakers", chosen);
                // The group takes its title from its speaker, so this shows the group has picked
                // the speaker up.
                await Wait.UntilAsync(() => (string)group.GetValue("Title") == "Blue in Green", 10000, "the group to follow its speaker");
                group.CallFunction("Pause");
                group.SetValue("Volume", 15);
                await Wait.UntilAsync(() => speaker.PlayState == "pause" && speaker.Volume == 15, 10000, "the group's pause and volume");
                Assert.Contains("heos://group/set_group?pid=" + speaker.Pid, speaker.Received);

                // Saved with the tree: the server started again connects to the speaker and reads its state.
                server.Restart();
                // `Restart` rebuilds the tree, so the `Denon` object is looked up again; the old
                // `denon` reference no longer applies.
                denon = (Denon)server.Root.GetNode(@"Devices\Denon\Speakers\Living Room").NodeObject;
                // The speaker must come back with the volume and pause state the group left on it,
                // which shows the saved tree reconnects and rereads state.
                await Wait.UntilAsync(() => denon.Connected && denon.Volume == 15 && denon.PlayingStatus == "pause" && denon.User == "", 15000, "the speaker after a restart");
                // Any error logged by the Denon subtree during the whole run fails the test. The
                // limit of 10000 messages keeps earlier entries in the scan.
                Assert.DoesNotContain(server.Main.Server.GetDebugLogMessages(new LogFilter { Limit = 10000 }), x => x.Message.StartsWith(@"[Error] Devices\Denon"));
            }
            finally
            {
                // This runs even when a wait times out, so a failing test leaves neither the
                // discovery override nor debug logging behind.
                Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", null);
                DebugLog.DebugEnabled = false;
            }
        }

        [Fact]
        public async Task Next_and_Previous_skip_on_the_playing_speaker()
        {
            using var speaker = new HeosSpeaker(IPAddress.Parse("127.0.0.17"));
            speaker.Start();
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", "127.0.0.17:" + speaker.SsdpPort);
            try
            {
                using var server = new TestServer();
                var master = server.Root.GetNode("Devices").AddSubnode("Denon", new DenonMaster());
                master.CallFunction("GetDevices");
                NodeHost node = null;
                await Wait.UntilAsync(() => (node = master.GetNode(@"Speakers\Living Room", true)) != null && ((Denon)node.NodeObject).Connected, 15000, "the speaker to be found");
                var denon = (Denon)node.NodeObject;

                // Playing, the speaker reports the song's progress, which gives the node the duration skipping needs.
                node.CallFunction("Play");
                // This waits for a progress event to set `TrackDuration`, because skipping needs
                // the duration (see the comment above).
                await Wait.UntilAsync(() => denon.TrackDuration > 0, 10000, "the progress events");
                node.CallFunction("Next");
                await Wait.UntilAsync(() => speaker.QueuePosition == 1 && denon.Title == "So What", 10000, "the next song");
                node.CallFunction("Previous");
                await Wait.UntilAsync(() => speaker.QueuePosition == 0 && denon.Title == "Blue in Green", 10000, "the previous song");
            }
            finally
            {
                Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", null);
            }
        }
    }

    /// <summary>
    /// The HEOS replies and events the driver rests on, from a plain socket on 127.0.0.18:1255 to a
    /// speaker node on its own master.
    /// </summary>
    public sealed class DenonProtocolTests : IDisposable
    {
        /// <summary>
        /// The player ID the fake speaker reports for the node's own address; the other player in
        /// the list uses 5.
        /// </summary>
        private const int Pid = 77;
        /// <summary>
        /// The node connects to its speaker at `IPAddress` on this fixed port. xUnit makes a new
        /// instance per test, and `Dispose` stops the listener so the next instance can bind it
        /// again.
        /// </summary>
        private readonly TcpListener mListener = new TcpListener(IPAddress.Parse("127.0.0.18"), 1255);
        private readonly NodeHost mRoot = NodeHost.CreateRoot("Denon", new DenonMaster(), null, null);
        /// <summary>
        /// The address must match the listener, and it is what the `get_players` reply is matched
        /// against to choose the node's player.
        /// </summary>
        private readonly Denon mDenon = new Denon { IPAddress = "127.0.0.18" };
        private StreamReader mReader;
        private StreamWriter mWriter;

        public DenonProtocolTests()
        {
            mListener.Start();
        }

        /// <summary>
        /// The order matters: the tree is started and the speaker node added, and only then is the
        /// connection accepted, because the node opens it. After that come exactly two lines, the
        /// event registration and then the player list request. Each test answers `get_players`
        /// itself.
        /// </summary>
        private async Task<NodeHost> ConnectAsync()
        {
            mRoot.InitTree();
            await mRoot.StartTreeAsync();
            var node = mRoot.GetNode("Speakers", true).AddSubnode("Player", mDenon);
            var socket = await mListener.AcceptTcpClientAsync();
            mReader = new StreamReader(socket.GetStream(), Encoding.ASCII);
            // `AutoFlush` sends each reply at once, and the CRLF line ends match the lines
            // `ReadAsync` splits on.
            mWriter = new StreamWriter(socket.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            Assert.Equal("heos://system/register_for_change_events?enable=on", await ReadAsync());
            Reply("system/register_for_change_events", "enable=on");
            Assert.Equal("heos://player/get_players", await ReadAsync());
            return node;
        }

        [Fact]
        public async Task Replies_pick_the_player_by_address_wait_past_command_under_process_and_report_failures()
        {
            // The `get_players` request is left unanswered here so that the test can choose the
            // player list.
            var node = await ConnectAsync();
            // Two players; the node's is the one at its address.
            Reply("player/get_players", "", "[{\"name\":\"Kitchen\",\"pid\":5,\"ip\":\"127.0.0.99\"},{\"name\":\"Den\",\"pid\":" + Pid + ",\"ip\":\"127.0.0.18\",\"model\":\"HEOS 3\"}]");
            Assert.Equal("heos://player/get_play_state?pid=" + Pid, await ReadAsync());
            Assert.Equal(Pid, mDenon.PlayerID);
            // The node takes its name from the chosen player's `name`.
            Assert.Equal("Den", node.Name);
            Assert.True(mDenon.Connected);

            // "command under process" is not the answer: the next command waits for the real one.
            Reply("player/get_play_state", "command under process&pid=" + Pid);
            // After the "command under process" reply, the node must not send its next command.
            // The read stays pending, and `Wait(700)` expects it not to finish in 700 ms.
            var next = ReadAsync();
            Assert.False(next.Wait(700));
            // The real reply releases the node, which moves on to `get_volume`.
            Reply("player/get_play_state", "pid=" + Pid + "&state=pause");
            Assert.Equal("heos://player/get_volume?pid=" + Pid, await next);
            await Wait.UntilAsync(() => mDenon.PlayingStatus == "pause", 5000, "the play state");

            // A failure gives its decoded text; the state stays.
            Reply("player/get_volume", "eid=2&text=ID%20Not%20Valid&pid=" + Pid, null, "fail");
            Assert.Equal("heos://player/get_mute?pid=" + Pid, await ReadAsync());
            await Wait.UntilAsync(() => mDenon.ErrorMessage == "ID Not Valid", 5000, "the error text");
            Reply("player/get_mute", "pid=" + Pid + "&state=on");
            Assert.Equal("heos://player/get_now_playing_media?pid=" + Pid, await ReadAsync());

            // An empty image_url leaves no thumbnail.
            Reply("player/get_now_playing_media", "pid=" + Pid, "{\"type\":\"station\",\"song\":\"News\",\"station\":\"Radio 1\",\"image_url\":\"\"}");
            Assert.Equal("heos://system/check_account", await ReadAsync());
            // The user name in `un` is URL-decoded, so %26 and %40 become & and @ in `User`.
            Reply("system/check_account", "signed_in&un=anna%26bo%40example.com");
            await Wait.UntilAsync(() => mDenon.User == "anna&bo@example.com", 5000, "the user");
            // The mute state is still on from the earlier `get_mute` reply, after the volume query
            // failed.
            Assert.True(mDenon.Mute);
            Assert.Equal("News", mDenon.Title);
            Assert.Equal("Radio 1", mDenon.StationName);
            Assert.Equal("", mDenon.Thumbnail);
        }

        [Fact]
        public async Task Events_of_the_player_change_its_values_and_events_of_other_players_do_not()
        {
            await ConnectAsync();
            Reply("player/get_players", "", "[{\"name\":\"Den\",\"pid\":" + Pid + ",\"ip\":\"127.0.0.18\"}]");
            // One message serves all three queries, since each reply carries `state` and `level`
            // together. The node reads the parameter each query needs.
            foreach (var query in new[] { "get_play_state", "get_volume", "get_mute" })
            {
                Assert.Equal("heos://player/" + query + "?pid=" + Pid, await ReadAsync());
                Reply("player/" + query, "pid=" + Pid + "&state=stop&level=10");
            }

            Assert.Equal("heos://player/get_now_playing_media?pid=" + Pid, await ReadAsync());
            Reply("player/get_now_playing_media", "pid=" + Pid, "{}");
            Assert.Equal("heos://system/check_account", await ReadAsync());
            Reply("system/check_account", "signed_out");

            // These events are for pid 5, another player. Each is followed by a pid 77 event of
            // the same kind.
            Event("player_volume_changed", "pid=5&level=90&mute=on");
            Event("player_volume_changed", "pid=" + Pid + "&level=42&mute=on");
            Event("player_state_changed", "pid=5&state=stop");
            Event("player_state_changed", "pid=" + Pid + "&state=play");
            // Positions arrive in milliseconds and are read in whole seconds: 61500 gives
            // `CurrentPosition` 61 and 240000 gives `TrackDuration` 240.
            Event("player_now_playing_progress", "pid=" + Pid + "&cur_pos=61500&duration=240000");
            // The test waits only on the last event sent, then checks the earlier ones directly.
            await Wait.UntilAsync(() => mDenon.TrackDuration == 240, 5000, "the progress event");
            Assert.Equal(42, mDenon.Volume);
            Assert.True(mDenon.Mute);
            Assert.Equal("play", mDenon.PlayingStatus);
            Assert.Equal(61, mDenon.CurrentPosition);

            // A change of what plays is fetched.
            Event("player_now_playing_changed", "pid=" + Pid);
            // The node answers this event by fetching now-playing media again.
            Assert.Equal("heos://player/get_now_playing_media?pid=" + Pid, await ReadAsync());
        }

        /// <summary>The next command line; the node's heartbeats (every 10 s from its start) are answered on the way.</summary>
        private async Task<string> ReadAsync()
        {
            while (true)
            {
                // `ReadLineAsync` returns null at the end of the stream. Null is not the heartbeat
                // line, so it is returned to the caller as is.
                var line = await mReader.ReadLineAsync();
                if (line != "heos://system/heart_beat")
                    return line;
                // Each heartbeat gets a success reply, and the loop goes on to the next line, so
                // tests see only the lines they expect.
                Reply("system/heart_beat", "");
            }
        }

        private void Reply(string command, string message, string payload = null, string result = "success")
        {
            // This builds the speaker's reply envelope by string concatenation. `message` is
            // inserted unescaped into a JSON string and so must not contain quotes, while
            // `payload` is inserted as raw JSON. A null payload leaves the field out.
            mWriter.WriteLine("{\"heos\":{\"command\":\"" + command + "\",\"result\":\"" + result + "\",\"message\":\"" + message + "\"}" + (payload == null ? "" : ",\"payload\":" + payload) + "}");
        }

        private void Event(string name, string message)
        {
            // Events use the `event/` command prefix and have no `result` field.
            mWriter.WriteLine("{\"heos\":{\"command\":\"event/" + name + "\",\"message\":\"" + message + "\"}}");
        }

        public void Dispose()
        {
            // The tree gets at most 5 s to stop, so a hung driver cannot block disposal forever,
            // and the listener is freed for the next test.
            mRoot.StopTreeAsync().Wait(5000);
            mListener.Stop();
        }
    }
}
