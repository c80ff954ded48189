using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using Devices.Scenarios;
using Kodi.StandIn;
using Newtonsoft.Json.Linq;
using RenriLia.XBMC;
using RenriLia.XBMC.Common.Media;
using RenriLia.XBMC.Driver;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A Kodi node added under Devices against the stand-in on 127.0.0.14 (JSON-RPC on its own HTTP port,
    /// notifications on 9090, the node's default TCP port), and one with a wrong password.
    /// </summary>
    public class KodiTests
    {
        private static readonly IPAddress Address = IPAddress.Parse("127.0.0.14");

        private static KodiDevice StartKodi()
        {
            var kodi = new KodiDevice(Address, 9090, "kodi", "secret");
            kodi.Kodi.AddSong("First Song", "An Artist", "An Album", "/music/An Album/01.mp3");
            kodi.Kodi.AddSong("Second Song", "An Artist", "An Album", "/music/An Album/02.mp3");
            kodi.Start();
            return kodi;
        }

        [Fact]
        public async Task Kodi_sends_keys_and_volume_plays_a_library_song_and_shows_the_player_from_notifications()
        {
            using var kodi = StartKodi();
            using var server = new ServerFixture();
            DebugLog.DebugEnabled = true;
            foreach (var (name, password) in new[] { ("Kodi", "secret"), ("Bad", "wrong") })
            {
                var node = server.Devices.AddSubnode(name, new XBMCRemote());
                node.SetSetting("IP", Address.ToString());
                node.SetSetting("Port", kodi.HttpPort);
                node.SetSetting("Password", password);
            }

            server.Restart();
            var host = server.Devices.GetNode("Kodi", true);
            await Wait.UntilAsync(() => (bool)host.GetValue("Connected") && (int)host.GetValue("Volume") == 50, 15000, "the Kodi node to connect");

            host.CallFunction("Up");
            host.CallFunction("Ok");
            Assert.Equal(new[] { "Input.Up", "Input.Select" }, kodi.Kodi.Calls.Where(c => c.StartsWith("Input.")));

            // The volume goes to Kodi; the node's value follows Application.OnVolumeChanged.
            host.SetValue("Volume", 30);
            Assert.Equal(30, kodi.Kodi.Volume);
            await Wait.UntilAsync(() => (int)host.GetValue("Volume") == 30, 10000, "the volume notification");

            // A song from the library goes into the empty audio playlist and plays from its first item.
            var songs = (List<AudioDetailsSong>)host.CallFunction("GetSongs", -1, -1, -1);
            host.CallFunction("Add", songs[1].File, 0);
            Assert.Equal("/music/An Album/02.mp3", (string)kodi.Kodi.NowPlaying["file"]);
            await Wait.UntilAsync(() => (int)host.GetValue("PlayerState") == 1 && (string)host.GetValue("Title") == "Second Song", 10000, "Player.OnPlay");

            host.CallFunction("PlayPause");
            Assert.Equal(0, kodi.Kodi.Speed);
            await Wait.UntilAsync(() => (int)host.GetValue("PlayerState") == 2, 10000, "Player.OnPause");

            // Power (sleep, which Kodi said it can do when the node connected) and a library scan.
            host.CallFunction("PowerFunction", 1);
            host.CallFunction("LibraryFunction", 1);
            Assert.Equal(new[] { "System.Suspend", "AudioLibrary.Scan" }, kodi.Kodi.Calls.Where(c => c == "System.Suspend" || c.EndsWith(".Scan")));

            // The node with the wrong password hears the notifications (the TCP socket has no password) but
            // its requests are refused: it can't read the playing item, and its error is in the debug log.
            await Wait.UntilAsync(() => server.Main.Server.GetDebugLogMessages(new LogFilter { Limit = 100000 })
                .Any(x => x.Message.Contains(@"Devices\Bad: [HttpError] POST jsonrpc: 401 Unauthorized")), 10000, "the 401 error");
            Assert.Equal("", server.Devices.GetNode("Bad", true).GetValue("Title"));
            DebugLog.DebugEnabled = false;
        }

        [Fact]
        public async Task JsonRpc_replies_give_their_result_and_errors_give_null()
        {
            using var kodi = StartKodi();
            var device = new XBMCRemote { IP = Address.ToString(), Port = kodi.HttpPort, Username = "kodi", Password = "secret" };
            var client = new XbmcHttpClient(device, null);

            // Results come back by their JSON kind: integer, string, array, object.
            Assert.Equal(100, await client.CallAsync("Application.SetVolume", new JArray(120), false));
            Assert.Equal("OK", await client.CallAsync("Input.Home", null, false));
            Assert.Equal(3, ((JArray)await client.CallAsync("Playlist.GetPlaylists", null, false)).Count);
            Assert.Equal(2, ((JArray)((JObject)await client.CallAsync("AudioLibrary.GetSongs", new JObject(), false))["songs"]).Count);

            // An error reply (no active player, unknown method) gives null and changes nothing.
            Assert.Null(await client.CallAsync("Player.PlayPause", new JArray(0), false));
            Assert.Null(await client.CallAsync("Player.Fly", null, false));
            Assert.Equal(-1, kodi.Kodi.ActivePlaylist);
        }
    }
}
