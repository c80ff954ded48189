using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Devices.Scenarios;
using RenriLia.Sonos;
using RenriLia.Sonos.Common;
using RenriLia.Sonos.Driver;
using Sonos.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// A speaker stand-in on 127.0.0.1:1400 (SSDP searches go to its UDP port) and a server. 127.0.0.1, as the other HTTP
    /// stand-ins: Mono keeps the proxy bypass list (no_proxy) it read first for the whole process.
    /// </summary>
    public sealed class SonosFixture : IDisposable
    {
        public SonosFixture()
        {
            Speaker = new SonosSpeaker(IPAddress.Parse("127.0.0.1"));
            Speaker.Start();
            // Set before ServerFixture is built at the end of this constructor.
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", "127.0.0.1:" + Speaker.SsdpPort);
            // The speaker's HTTP goes past the tests' closed proxy.
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            Server = new ServerFixture();
        }

        public SonosSpeaker Speaker { get; }

        public ServerFixture Server { get; }

        public void Dispose()
        {
            // The server goes down before the speaker it talks to, and the variables are cleared
            // last so no later test in the process inherits them.
            Server.Dispose();
            Speaker.Dispose();
            Environment.SetEnvironmentVariable("BOS_SSDP_ADDRESS", null);
            Environment.SetEnvironmentVariable("no_proxy", null);
        }
    }

    public class SonosTests : IClassFixture<SonosFixture>
    {
        /// <summary>
        /// One fixture instance, built before the first test of this class and disposed after the
        /// last.
        /// </summary>
        private readonly SonosFixture mFixture;

        public SonosTests(SonosFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public async Task Master_discovers_the_speaker_which_plays_pauses_sets_volume_and_mute_and_follows_its_events()
        {
            var device = mFixture.Speaker;
            var master = mFixture.Server.Devices.AddSubnode("Sonos", new SonosMaster());
            master.CallFunction("GetDevices");
            // The Speakers node may not exist yet. The null-conditional call then compares null
            // with 1, which is false, so the wait goes on.
            await Wait.UntilAsync(() => master.GetNode("Speakers", true)?.GetChildrenCount() == 1, 20000, "the speaker to be found");
            var node = master.GetNode("Speakers", true).GetNode("Speaker", true);
            var speaker = (RenriLia.Sonos.Sonos)node.NodeObject;
            Assert.Equal("127.0.0.1", speaker.IPAddress);
            await Wait.UntilAsync(() => speaker.Connected && device.Subscriptions == 2, 20000, "the speaker to connect and subscribe");
            Assert.Equal("Living Room", node.GetValue("RoomName"));

            // Without a source the speaker refuses to play (UPnP error 701); with one it plays and its event sets Status.
            node.CallFunction("Play");
            await Wait.UntilAsync(() => device.Actions.Contains("Play"), 20000, "the refused play");
            node.CallFunction("PlayFileUrl", "http://127.0.0.1/music/song.mp3");
            await Wait.UntilAsync(() => device.TransportState == "PLAYING", 20000, "the file to play");
            await Wait.UntilAsync(() => (string)node.GetValue("Status") == "PLAYING", 20000, "the playing state's event");
            Assert.Equal("http://127.0.0.1/music/song.mp3", device.TransportUri);
            // Filtering to Play and SetAVTransportURI and taking three pins the order: the refused
            // Play, the new source, then its Play. A later Play sent for EnforcePlay would be a
            // fourth and is ignored.
            Assert.Equal(new[] { "Play", "SetAVTransportURI", "Play" }, device.Actions.Where(x => x == "Play" || x == "SetAVTransportURI").Take(3));
            await Wait.UntilAsync(() => (string)node.GetValue("Title") == "song.mp3", 20000, "the track's title");
            // The node sends Play once more when the new source's event finds it not yet playing (EnforcePlay): let it land.
            await Wait.UntilAsync(() => DateTime.UtcNow - device.LastRequest > TimeSpan.FromSeconds(1), 20000, "the speaker to be left alone");
            node.CallFunction("Pause");
            await Wait.UntilAsync(() => device.TransportState == "PAUSED_PLAYBACK" && (string)node.GetValue("Status") == "PAUSED_PLAYBACK", 20000, "the speaker to pause");
            master.CallFunction("PlayAll");
            // PlayAll on the master has to resume the speaker paused just above.
            await Wait.UntilAsync(() => device.TransportState == "PLAYING", 20000, "the master to play all");

            node.SetValue("Volume", 35);
            await Wait.UntilAsync(() => device.Volume == 35, 20000, "the volume");
            master.CallFunction("MuteAll");
            await Wait.UntilAsync(() => device.Mute && (bool)node.GetValue("Mute"), 20000, "the speaker to mute");

            // Changes made on the speaker itself arrive as events.
            device.SetVolume(12);
            device.SetTransportState("STOPPED");
            await Wait.UntilAsync(() => (int)node.GetValue("Volume") == 12 && (string)node.GetValue("Status") == "STOPPED", 20000, "the node to follow the events");
        }
    }

    public class SonosGroupEditorTests
    {
        [Fact]
        public void The_configurators_speakers_editor_lists_the_masters_speakers_and_the_choice_is_saved()
        {
            using var server = new Config.Tests.TestServer();
            var master = server.Root.GetNode("Devices").AddSubnode("Sonos", new SonosMaster());
            // The Kitchen speaker is disabled, yet the editor below must still list it.
            master.GetNode("Speakers", true).AddSubnode("Kitchen", new RenriLia.Sonos.Sonos { IPAddress = "127.0.0.34" }).SetSetting("Enabled", false);
            master.GetNode("Groups", true).AddSubnode("Downstairs", new SonosGroup());
            server.Restart();

            using var ui = new Config.Tests.ConfiguratorUi();
            // Everything that touches the configurator's controls goes through ui.Invoke.
            var panel = ui.ConnectAsAdmin(server);
            SpeakersGroup chosen = null;
            ui.Invoke(() =>
            {
                var host = panel.Configuration.GetNode(@"Devices\Sonos\Groups\Downstairs");
                // Picks the Speakers setting of the Downstairs group and checks that its editor is
                // the speakers type editor.
                var setting = host.NodeObject.NodeSettings.First(d => d.Name == "Speakers");
                var editor = Assert.IsType<BOSConfig.Editors.Devices.Sonos.SpeakersTypeEditor>(setting.GetEditor());
                // The form is modal: it runs after this call returns, and the test works it from outside.
                ui.Form.BeginInvoke(new Action(() => chosen = (SpeakersGroup)editor.EditValue(Config.Tests.SettingsGridUi.Select(panel, host.Path, setting.Name) as System.ComponentModel.ITypeDescriptorContext, null, setting.Value)));
            });
            // EditValue is now blocked in the modal form. The test waits for that form to be open
            // before working it.
            ui.WaitUntil(() => System.Windows.Forms.Application.OpenForms.OfType<RenriLia.Denon.TypeEditors.SpeakersForm>().Any(), "the speakers editor");
            ui.Invoke(() =>
            {
                var form = System.Windows.Forms.Application.OpenForms.OfType<RenriLia.Denon.TypeEditors.SpeakersForm>().First();
                var list = form.Controls.Cast<System.Windows.Forms.Control>().OfType<System.Windows.Forms.CheckedListBox>().Single();
                // The list must hold exactly the master's one speaker path.
                Assert.Equal(new[] { @"Devices\Sonos\Speakers\Kitchen" }, list.Items.Cast<string>());
                list.SelectedIndex = 0;
                // Checking item 0 and closing the form lets EditValue return the chosen group,
                // which the BeginInvoke callback stores in chosen.
                list.SetItemChecked(0, true);
                form.Close();
            });
            ui.WaitUntil(() => chosen != null, "the editor to return");
            // Applied through the configurator, then read on the server side to prove the choice
            // was saved there.
            ui.Invoke(() => panel.Configuration.GetNode(@"Devices\Sonos\Groups\Downstairs").SetSetting("Speakers", chosen));

            var group = (SonosGroup)server.Root.GetNode(@"Devices\Sonos\Groups\Downstairs").NodeObject;
            Assert.Equal(@"Devices\Sonos\Speakers\Kitchen", Assert.Single(group.Speakers.Speakers).ObjectName);
        }
    }

    public class SonosProtocolTests
    {
        /// <summary>
        /// UPnP event envelope whose LastChange element takes the escaped event XML through {0}.
        /// </summary>
        private const string Notify = "<e:propertyset xmlns:e=\"urn:schemas-upnp-org:event-1-0\"><e:property><LastChange>{0}</LastChange></e:property></e:propertyset>";

        [Fact]
        public void An_events_LastChange_gives_rendering_and_transport_state()
        {
            // SecurityElement.Escape turns the event into text content of LastChange, so the
            // parser has to read XML that is held as text.
            var rendering = new SonosMessage(string.Format(Notify, System.Security.SecurityElement.Escape(
                "<Event xmlns=\"urn:schemas-upnp-org:metadata-1-0/RCS/\"><InstanceID val=\"0\"><Volume channel=\"Master\" val=\"42\"/><Volume channel=\"LF\" val=\"100\"/>" +
                "<Mute channel=\"Master\" val=\"1\"/><Bass val=\"-3\"/></InstanceID></Event>")));
            // Only the Master channel's volume counts: 42, not the LF channel's 100.
            Assert.Equal(42, rendering.SonosStatus.Volume);
            Assert.True(rendering.SonosStatus.Mute);
            Assert.Equal(-3, rendering.SonosStatus.Bass);
            // No Treble in the event leaves it null, and a rendering event carries no transport
            // state.
            Assert.Null(rendering.SonosStatus.Treble);
            Assert.Null(rendering.TransportState);

            // The track's metadata is a DIDL-Lite document inside an attribute of the escaped event.
            var didl = "<DIDL-Lite xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:upnp=\"urn:schemas-upnp-org:metadata-1-0/upnp/\">" +
                       "<item><dc:title>A &amp; B</dc:title><upnp:albumArtURI>/getaa?u=x</upnp:albumArtURI></item></DIDL-Lite>";
            // The DIDL text is escaped once into the attribute and the whole event is escaped
            // again. With the entity already in the DIDL, "A &amp; B" is unescaped three times
            // before it reads "A & B".
            var transport = new SonosMessage(string.Format(Notify, System.Security.SecurityElement.Escape(
                "<Event xmlns=\"urn:schemas-upnp-org:metadata-1-0/AVT/\"><InstanceID val=\"0\"><TransportState val=\"PLAYING\"/><CurrentTrack val=\"2\"/>" +
                "<CurrentTrackMetaData val=\"" + System.Security.SecurityElement.Escape(didl) + "\"/><AVTransportURI val=\"x-rincon:RINCON_000E58\"/></InstanceID></Event>")));
            Assert.Equal("PLAYING", transport.TransportState);
            Assert.Equal("2", transport.QueueCurrentPosition);
            Assert.Equal("A & B", transport.CurrentTrackMetaData.Title);
            Assert.Equal("/getaa?u=x", transport.CurrentTrackMetaData.AlbumArtURI);
            // With the x-rincon: prefix given, StringExtract yields the rest of the URI,
            // RINCON_000E58.
            Assert.Equal("RINCON_000E58", Helpers.StringExtract(transport.AvTransportURI, "x-rincon:"));

            // A reply with no event in it gives no status at all, not an empty one.
            Assert.Null(new SonosMessage("HTTP/1.1 200 OK").SonosStatus);
        }

        [Fact]
        public void Position_replies_read_times_and_UPnP_faults_give_their_error()
        {
            // {0} takes the duration and {1} the current position, both as H:MM:SS.
            const string reply = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><u:GetPositionInfoResponse xmlns:u=\"urn:schemas-upnp-org:service:AVTransport:1\">" +
                                 "<Track>3</Track><TrackDuration>{0}</TrackDuration><TrackURI>x-file-cifs://nas/a.mp3</TrackURI><RelTime>{1}</RelTime></u:GetPositionInfoResponse></s:Body></s:Envelope>";
            var track = SonosHttpDriver.ParsePositionInfo(string.Format(reply, "0:03:25", "0:01:02"));
            // 0:03:25 is 3 × 60 + 25 = 205 seconds, and 0:01:02 is 62.
            Assert.Equal(205, track.TrackDuration.TotalSeconds);
            Assert.Equal(62, track.TrackCurrentTime.TotalSeconds);
            Assert.Equal("3", track.TrackNumber);
            // A RelTime of NOT_IMPLEMENTED must come out as zero instead of failing the parse.
            var stream = SonosHttpDriver.ParsePositionInfo(string.Format(reply, "0:00:00", "NOT_IMPLEMENTED"));
            Assert.Equal(TimeSpan.Zero, stream.TrackCurrentTime);

            // The fault's errorCode and errorDescription are joined with a space. A normal reply
            // with no fault gives null.
            Assert.Equal("701 Transition not available", SonosHttpDriver.ParseUpnpError(
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault><faultcode>s:Client</faultcode><faultstring>UPnPError</faultstring>" +
                "<detail><UPnPError xmlns=\"urn:schemas-upnp-org:control-1-0\"><errorCode>701</errorCode><errorDescription>Transition not available</errorDescription></UPnPError></detail></s:Fault></s:Body></s:Envelope>"));
            Assert.Null(SonosHttpDriver.ParseUpnpError(string.Format(reply, "0:03:25", "0:01:02")));
        }
    }
}
