using System;
using System.Linq;
using BOSCommon.Client.Data;
using BOSCommon.Helpers.Instance;
using BOSConfig.Helpers;
using UICommon.Common;

namespace BOSConfig.Panels
{
    /// <summary>
    /// The connection screen: the saved server profiles, the selected one's address and login,
    /// and Connect (the main window then logs in with a ConfigPanel). Settings and About open
    /// their pages in place of the profile editor.
    /// </summary>
    public class ConnectionPanel : UserControl
    {
        private IConnectionPanelHost mHost;
        private readonly ListBox mProfiles = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, Name = "listBoxProfiles" };
        private readonly Panel mPage = new Panel { Dock = DockStyle.Fill, Name = "panelPage" };
        private readonly TableLayoutPanel mEditor = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, Padding = new Padding(12) };
        private readonly TextBox mName = new TextBox { Name = "textBoxName", Width = 260 };
        private readonly TextBox mAddress = new TextBox { Name = "textBoxAddress", Width = 260 };
        private readonly NumericUpDown mPort = new NumericUpDown { Name = "numericPort", Minimum = 1, Maximum = 65535, Value = ConnectionProfile.DefaultPort, Width = 100 };
        private readonly TextBox mUserName = new TextBox { Name = "textBoxUserName", Width = 260 };
        private readonly TextBox mPassword = new TextBox { Name = "textBoxPassword", Width = 260, UseSystemPasswordChar = true };
        private bool mLoading;

        public ConnectionPanel()
        {
            Name = "ConnectionPanel";
            BackColor = SystemColors.Window;

            var title = new Label { Dock = DockStyle.Top, Height = 48, Text = GlobalVariables.AssemblyTitle, Font = new Font(SystemFonts.DefaultFont.FontFamily, 16f), Padding = new Padding(12, 8, 0, 0) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(8, 4, 8, 4) };
            buttons.Controls.Add(MakeButton("Connect", "buttonConnect", (s, e) => ConnectSelected()));
            buttons.Controls.Add(MakeButton("New", "buttonNew", (s, e) => NewProfile()));
            buttons.Controls.Add(MakeButton("Delete", "buttonDelete", (s, e) => DeleteSelected()));
            buttons.Controls.Add(MakeButton("Settings", "buttonSettings", (s, e) => ShowPage(mHost?.GetSettingsPanel())));
            buttons.Controls.Add(MakeButton("About", "buttonAbout", (s, e) => ShowPage(mHost?.GetAboutPanel())));

            AddRow("Name", mName);
            AddRow("Server address", mAddress);
            AddRow("Port", mPort);
            AddRow("User name", mUserName);
            AddRow("Password", mPassword);
            mPage.Controls.Add(mEditor);

            var split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 260, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(mProfiles);
            split.Panel2.Controls.Add(mPage);
            Controls.Add(split);
            Controls.Add(buttons);
            Controls.Add(title);

            mProfiles.SelectedIndexChanged += (s, e) => ShowProfile(SelectedProfile);
            mProfiles.DoubleClick += (s, e) => ConnectSelected();
            foreach (Control box in new Control[] { mName, mAddress, mPort, mUserName, mPassword })
            {
                box.TextChanged += (s, e) => KeepEdits();
            }

            mPassword.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    ConnectSelected();
                }
            };
        }

        /// <summary>The profile selected in the list.</summary>
        public ConnectionProfile SelectedProfile => mProfiles.SelectedItem as ConnectionProfile;

        private ConfigSettings Settings => (mHost as MainForm)?.AppSettings;

        /// <summary>Shows the saved profiles of the host and selects the last one used.</summary>
        public void ShowData(IConnectionPanelHost host)
        {
            mHost = host;
            ShowPage(null);
            mProfiles.Items.Clear();
            ConfigSettings settings = Settings;
            if (settings == null)
            {
                return;
            }

            if (settings.Profiles.Count == 0)
            {
                settings.Profiles.Add(new ConnectionProfile { Name = "Local server", Address = "127.0.0.1", UserName = "Admin" });
            }

            foreach (ConnectionProfile profile in settings.Profiles)
            {
                mProfiles.Items.Add(profile);
            }

            mProfiles.SelectedItem = settings.Profiles.FirstOrDefault(p => p.Name == settings.LastProfile) ?? settings.Profiles[0];
            if (host.Reconnect && SelectedProfile != null)
            {
                host.Reconnect = false;
                BeginInvokeWhenShown(() => Connect(SelectedProfile));
            }
        }

        /// <summary>Logs in to the profile's server: the host leaves this screen for the configuration.</summary>
        public void Connect(ConnectionProfile profile)
        {
            if (profile == null)
            {
                return;
            }

            if (Settings != null)
            {
                Settings.LastProfile = profile.Name;
            }

            mHost.SaveSettings();
            mHost.CurrentProfile = profile;
            mHost.ConnectTo(profile);
        }

        private void ConnectSelected()
        {
            KeepEdits();
            Connect(SelectedProfile);
        }

        private void NewProfile()
        {
            var profile = new ConnectionProfile { Name = "Server " + (mProfiles.Items.Count + 1), Address = "127.0.0.1", UserName = "Admin" };
            Settings?.Profiles.Add(profile);
            mProfiles.Items.Add(profile);
            mProfiles.SelectedItem = profile;
        }

        private void DeleteSelected()
        {
            ConnectionProfile profile = SelectedProfile;
            if (profile == null)
            {
                return;
            }

            Settings?.Profiles.Remove(profile);
            mProfiles.Items.Remove(profile);
            if (mProfiles.Items.Count > 0)
            {
                mProfiles.SelectedIndex = 0;
            }
        }

        private void ShowProfile(ConnectionProfile profile)
        {
            ShowPage(null);
            mLoading = true;
            mName.Text = profile?.Name ?? "";
            mAddress.Text = profile?.Address ?? "";
            mPort.Value = Math.Min(Math.Max(profile?.Port ?? ConnectionProfile.DefaultPort, 1), 65535);
            mUserName.Text = profile?.UserName ?? "";
            mPassword.Text = profile?.Password ?? "";
            mLoading = false;
        }

        /// <summary>The fields are the selected profile: each edit goes into it.</summary>
        private void KeepEdits()
        {
            ConnectionProfile profile = SelectedProfile;
            if (mLoading || profile == null)
            {
                return;
            }

            bool renamed = profile.Name != mName.Text;
            profile.Name = mName.Text;
            profile.Address = mAddress.Text;
            profile.Port = (int)mPort.Value;
            profile.UserName = mUserName.Text;
            profile.Password = mPassword.Text;
            if (renamed)
            {
                mProfiles.Items[mProfiles.SelectedIndex] = profile;
            }
        }

        /// <summary>Shows a page (settings, about) in place of the profile editor; null shows the editor.</summary>
        private void ShowPage(IConnectionPanelForm page)
        {
            foreach (IConnectionPanelForm shown in mPage.Controls.OfType<IConnectionPanelForm>().ToList())
            {
                shown.SaveData();
                ((Control)shown).Dispose();
            }

            mEditor.Visible = page == null;
            if (page is Control control)
            {
                control.Dock = DockStyle.Fill;
                mPage.Controls.Add(control);
                control.BringToFront();
            }
        }

        private void AddRow(string text, Control control)
        {
            mEditor.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 8, 12, 3) });
            mEditor.Controls.Add(control);
        }

        private static Button MakeButton(string text, string name, EventHandler click)
        {
            var button = new Button { Text = text, Name = name, AutoSize = true };
            button.Click += click;
            return button;
        }

        private void BeginInvokeWhenShown(Action action)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(action);
            }
            else
            {
                HandleCreated += (s, e) => BeginInvoke(action);
            }
        }
    }
}
