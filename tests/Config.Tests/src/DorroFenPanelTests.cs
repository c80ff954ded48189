/*
 * Checks two DorroFen panels in the configurator against a shared TestServer. The time test swaps
 * OS.Current for a RecordingOS whose canned outputs answer the timedatectl queries. It then reads
 * the zone and network-time state the TimePanel shows, picks another zone and checks the command
 * that results, putting the real OS back in finally. The messaging test points the Messaging node
 * at a GSM modem server and sends and receives one SMS. It then reads Last Messages from the
 * settings grid and waits for a third SMS to appear while the panel is shown.
 */
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.General.Config;
using DorroFen.Helpers;
using GSMModemStub;
using Services.Tests;
using Xunit;

namespace Config.Tests
{
    /// <summary>
    /// DorroFen's panels as the configurator shows them: the Time node's in its Panel tab (against an OS that
    /// records the commands the node runs), Messaging's Last Messages below its settings while GSM is on (the GSM
    /// modem stand-in).
    /// </summary>
    public class DorroFenPanelTests : IClassFixture<TestServer>
    {
        /// <summary>
        /// Shared by both tests through IClassFixture, so nodes and settings changed by one test
        /// remain for the other.
        /// </summary>
        private readonly TestServer mServer;

        public DorroFenPanelTests(TestServer server)
        {
            mServer = server;
        }

        [Fact]
        public void The_time_panel_shows_the_machines_time_zone_and_sets_the_one_picked()
        {
            // Kept so that the finally block can put the real OS back; without it, later tests in
            // the process would run against the recorder.
            IOS system = OS.Current;
            var os = new RecordingOS();
            // The keys must match the command text the node runs exactly, including the trailing
            // space of the status query below.
            os.Outputs["timedatectl list-timezones"] = "Europe/Ljubljana\nEurope/Vienna";
            // This output names Europe/Ljubljana as the current zone with network time on, which
            // the asserts below expect the panel to show.
            os.Outputs["timedatectl "] = "Time zone: Europe/Ljubljana (CET, +0100)\nNetwork time on: yes";
            OS.Current = os;
            try
            {
                using var ui = new ConfiguratorUi();
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);
                ui.Invoke(() => panel.TreeView.SelectPath(mServer.Root.GetNode(@"General\Time").Path));
                ui.WaitUntil(() => panel.NodePanel is TimePanel, "the time panel");
                ui.Invoke(() =>
                {
                    // The panel's private fields are reached by name through SystemScreens.Field,
                    // so renaming mTabs, mPanelPage, mTimeZone or mNtp breaks this test.
                    SystemScreens.Field<TabControl>(panel, "mTabs").SelectedTab = SystemScreens.Field<TabPage>(panel, "mPanelPage");
                    ComboBox zones = SystemScreens.Field<ComboBox>(panel.NodePanel, "mTimeZone");
                    Assert.Equal("Europe/Ljubljana", ((TimeZone)zones.SelectedItem).TimeZoneID);
                    Assert.True(SystemScreens.Field<CheckBox>(panel.NodePanel, "mNtp").Checked);
                    // The zone is picked from the combo's own items by TimeZoneID. The button
                    // click runs inside the same Invoke, so the command is recorded by the time
                    // Invoke returns.
                    zones.SelectedItem = zones.Items.Cast<TimeZone>().Single(z => z.TimeZoneID == "Europe/Vienna");
                    ((Button)panel.NodePanel.Controls.Find("buttonSetTimeZone", true).Single()).PerformClick();
                });
                // RecordingOS keeps every command line run, so this passes only if set-timezone
                // ran with the zone picked.
                Assert.Contains("timedatectl set-timezone Europe/Vienna", os.Commands);
            }
            finally
            {
                OS.Current = system;
            }
        }

        [Fact]
        public void Messagings_last_messages_list_the_sms_the_modem_sent_and_received()
        {
            // The using declarations dispose in reverse order, so the configurator closes before
            // the modem server.
            using var modem = new GSMModemStubServer();
            using var ui = new ConfiguratorUi();
            NodeHost messaging = mServer.Root.MessagesHost;
            // The port is set before GSM is enabled, so the node starts GSM on the modem server's
            // slave path.
            messaging.SetSetting("COMPort", modem.SlavePath, false);
            messaging.SetSetting("EnableGSM", true);
            ui.WaitUntil(() => (bool)messaging.GetValue("Connected"), "the modem connected");
            messaging.CallFunction("SendSMS", "+15550100123", "Water leak in the cellar.");
            // TryTake waits up to 30000 ms for the modem server to report the outgoing SMS and
            // returns false if none comes.
            Assert.True(modem.SentSms.TryTake(out _, 30000), "no SMS sent");
            modem.ReceiveSms("+15550100123", "Heating ON");
            ui.WaitUntil(() => (string)messaging.GetValue("LastIncomingMessage") == "Heating ON", "the SMS received");

            ConfigPanel panel = ui.ConnectAsAdmin(mServer);
            // The grid belongs to the UI thread, so its rows are read inside Invoke and returned
            // as plain strings.
            string[] rows = ui.Invoke(() =>
            {
                SettingsGridUi.ShowSettings(panel, messaging.Path);
                DataGridView grid = SystemScreens.Field<DataGridView>(SettingsGridUi.ConfigControl<MessagingPanel>(panel), "mGrid");
                // Each row is bound to an SMSMessageLog; direction, number and text are joined
                // with single spaces.
                return grid.Rows.Cast<DataGridViewRow>().Select(r => (SMSMessageLog)r.DataBoundItem).Select(m => m.InOut + " " + m.Number + " " + m.Text).ToArray();
            });
            // The sent message is listed before the received one, in the order they happened.
            Assert.Equal(new[] { "Out +15550100123 Water leak in the cellar.", "In +15550100123 Heating ON" }, rows);

            // An SMS received while the panel is shown (the node raises its MeesageLogChanged) is listed there.
            modem.ReceiveSms("+15550100123", "Heating OFF");
            // The grid is looked up again on every poll, so the wait sees the rows of the panel
            // currently shown.
            ui.WaitUntil(() => SystemScreens.Field<DataGridView>(SettingsGridUi.ConfigControl<MessagingPanel>(panel), "mGrid").Rows.Count == 3, "the new SMS in the panel");
            // The server is shared, so GSM is switched off before the modem server is disposed.
            messaging.SetSetting("EnableGSM", false);
        }
    }
}
