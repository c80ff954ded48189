using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Client;
using BOSCommon.Client.Data;
using BOSCommon.Client.Panels;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Connections;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Forms;

namespace BOSConfig
{
    /// <summary>
    /// The configurator's session with one server (IConfig): Login runs the LoginConnection,
    /// then the server's tree is downloaded and shown (NodeTreeView) with the selected node's
    /// settings (SettingPanel) and live values (ValueSettingPanel, refreshed every second from
    /// the server). The tree shown is a copy of the server's: every change made on it goes to
    /// the server first (NodeHost.Config.WebClient) and is kept there.
    /// </summary>
    public class ConfigPanel : UserControl, IConfig
    {
        /// <summary>The client of the server the configurator is logged in to (null when not connected).</summary>
        public static WebClient AspClient { get; private set; }

        private readonly MainForm mMain;
        private readonly Label mStatus = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "labelStatus" };
        private readonly ProgressBar mProgress = new ProgressBar { Dock = DockStyle.Bottom, Height = 12 };
        private readonly Panel mStatusPanel = new Panel { Dock = DockStyle.Fill };
        private readonly System.Windows.Forms.Timer mValuesTimer = new System.Windows.Forms.Timer { Interval = 1000 };
        private SplitContainer mSplit;
        private TabControl mTabs;
        private TabPage mSettingsPage;
        private TabPage mValuesPage;
        private LoginConnection mConnection;
        private bool mRefreshingValues;

        public ConfigPanel(MainForm main)
        {
            mMain = main;
            Name = "ConfigPanel";
            mStatusPanel.Controls.Add(mStatus);
            mStatusPanel.Controls.Add(mProgress);
            Controls.Add(mStatusPanel);
            mValuesTimer.Tick += (s, e) => RefreshValuesFromServer();
        }

        public ConnectionProfile CurrentProfile { get; set; }

        public WebClient WebClient { get; private set; }

        /// <summary>The configurator's copy of the server's tree (its root, Building).</summary>
        public NodeHost Configuration { get; private set; }

        /// <summary>Path of the logged-in user's node.</summary>
        public string UserPath { get; private set; }

        public string ServerVersion { get; private set; }

        /// <summary>The last state of the login (Connected once the tree is shown).</summary>
        public ConnectionStatusFormState ConnectionState { get; private set; } = ConnectionStatusFormState.Normal;

        /// <summary>The message shown with ConnectionState.</summary>
        public string ConnectionMessage { get; private set; }

        public NodeTreeView TreeView { get; private set; }

        public SettingPanel SettingPanel { get; private set; }

        public ValueSettingPanel ValuePanel { get; private set; }

        /// <summary>Logs in to CurrentProfile's server in the background; the status is shown meanwhile.</summary>
        public void Login()
        {
            mConnection = new LoginConnection { Config = this };
            mConnection.SetConnectionStatus += (state, message) => OnUiThread(() => OnConnectionStatus(state, message));
            mConnection.SetProgressBar += progress => OnUiThread(() => mProgress.Value = Math.Min(Math.Max(progress, 0), 100));
            mConnection.Connected += (connection, profile) => Task.Run(() => LoadConfiguration());
            mConnection.Connect(CurrentProfile);
        }

        /// <summary>
        /// Asked when this configurator is newer than the server: the server is updated by its
        /// own package, not from here.
        /// </summary>
        public void UpdateServer(WebClient webClient, string serverVersion)
        {
            OnUiThread(() => OnConnectionStatus(ConnectionStatusFormState.ErrorVersion, "The server (bOS " + (serverVersion ?? "unknown") + ") must be updated with its own package."));
        }

        /// <summary>Ends the session (the main window closes or goes back to the connection screen).</summary>
        public void ClosePanel()
        {
            mValuesTimer.Stop();
            mConnection?.Disconnect();
            if (ReferenceEquals(AspClient, WebClient))
            {
                AspClient = null;
            }
        }

        private void OnConnectionStatus(ConnectionStatusFormState state, string message)
        {
            ConnectionState = state;
            ConnectionMessage = message;
            mStatus.Text = message;
            switch (state)
            {
                case ConnectionStatusFormState.ErrorLogin:
                case ConnectionStatusFormState.ErrorLoginBusyServerSetup:
                case ConnectionStatusFormState.ErrorVersion:
                    mMain.ErrorMessage(message);
                    mMain.CloseConnection();
                    break;
                case ConnectionStatusFormState.Nontravel:
                    mMain.CloseConnection();
                    break;
            }
        }

        /// <summary>Downloads the server's tree (after the login) and shows it.</summary>
        private void LoadConfiguration()
        {
            try
            {
                WebClient client = mConnection.WebService;
                OnUiThread(() => mStatus.Text = "Loading configuration");
                ServerVersion = client.GetServerVersion();
                NodeHost root = client.GetConfiguration();
                OnUiThread(() => ShowConfiguration(client, root));
            }
            catch (Exception ex)
            {
                OnUiThread(() => OnConnectionStatus(ConnectionStatusFormState.ErrorLoginBusyServerSetup, "Error loading the configuration: " + ex.Message));
            }
        }

        private void ShowConfiguration(WebClient client, NodeHost root)
        {
            WebClient = client;
            AspClient = client;
            UserPath = mConnection.UserPath;
            foreach (NodeHost host in root)
            {
                host.Config = this;
            }

            root.MarkOnServer();
            Configuration = root;

            SuspendLayout();
            Controls.Remove(mStatusPanel);
            TreeView = new NodeTreeView { Dock = DockStyle.Fill, Name = "nodeTreeView" };
            SettingPanel = new SettingPanel { Dock = DockStyle.Fill, Name = "settingPanel" };
            ValuePanel = new ValueSettingPanel { Dock = DockStyle.Fill, Name = "valueSettingPanel" };
            mSettingsPage = new TabPage("Settings") { Name = "tabSettings" };
            mValuesPage = new TabPage("Values") { Name = "tabValues" };
            mSettingsPage.Controls.Add(SettingPanel);
            mValuesPage.Controls.Add(ValuePanel);
            mTabs = new TabControl { Dock = DockStyle.Fill, Name = "tabControl" };
            mTabs.TabPages.Add(mSettingsPage);
            mTabs.TabPages.Add(mValuesPage);
            mTabs.SelectedIndexChanged += (s, e) => ShowSelected();
            mSplit = new SplitContainer { Dock = DockStyle.Fill, Name = "splitContainer" };
            mSplit.Panel1.Controls.Add(TreeView);
            mSplit.Panel2.Controls.Add(mTabs);
            Controls.Add(mSplit);
            ResumeLayout(true);
            mSplit.SplitterDistance = Math.Max(200, Width / 3);

            TreeView.EnableEdit = true;
            TreeView.EnableEditMode();
            TreeView.ShowConfiguration(this, root, true);
            TreeView.AfterSelect += (s, e) => ShowSelected();
            TreeView.SelectPath(root.Path);
            OnConnectionStatus(ConnectionStatusFormState.Connected, "Connected");
            mValuesTimer.Start();
        }

        /// <summary>The node selected in the tree.</summary>
        public NodeHost SelectedHost => TreeView?.SelectedNode?.Tag as NodeHost;

        private void ShowSelected()
        {
            NodeHost host = SelectedHost;
            if (host == null)
            {
                return;
            }

            if (mTabs.SelectedTab == mValuesPage)
            {
                ValuePanel.ShowNodeValues(host, false);
            }
            else
            {
                SettingPanel.ShowNodeSettings(host, null);
            }
        }

        /// <summary>Reads the shown node's values from the server and shows the changed ones.</summary>
        private void RefreshValuesFromServer()
        {
            NodeHost host = mTabs?.SelectedTab == mValuesPage ? ValuePanel.Host : null;
            if (host == null || mRefreshingValues || WebClient == null)
            {
                return;
            }

            mRefreshingValues = true;
            string path = host.Path;
            WebClient client = WebClient;
            Task.Run(() => client.GetValues(path)).ContinueWith(t =>
            {
                mRefreshingValues = false;
                if (t.IsFaulted || IsDisposed || ValuePanel.Host != host)
                {
                    return;
                }

                foreach (KeyValuePair<string, object> value in t.Result)
                {
                    if (!Equals(host.GetValue(value.Key), value.Value))
                    {
                        host.SetValue(value.Key, value.Value);
                        ValuePanel.RefreshValues(value.Key, value.Value);
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void OnUiThread(Action action)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClosePanel();
                mValuesTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        #region IConfig

        public void ShowSettings(NodeHost host)
        {
            TreeView.SelectPath(host.Path);
            mTabs.SelectedTab = mSettingsPage;
            ShowSelected();
        }

        public void ShowValueSettings(NodeHost host)
        {
            TreeView.SelectPath(host.Path);
            mTabs.SelectedTab = mValuesPage;
            ShowSelected();
        }

        public void SelectNode(string path)
        {
            TreeView.SelectPath(path);
        }

        public object GetConfigNodes()
        {
            return TreeView;
        }

        public NodeHost GetNodeCopy(string path)
        {
            return WebClient.GetNode(path);
        }

        public object GetNodeObject(string path)
        {
            return Configuration.GetNode(path)?.NodeObject;
        }

        public Task SetValueAsync(NodeHost host, string name, object value, CancellationToken token)
        {
            return Task.Run(() =>
            {
                WebClient.SetValue(host.Path, name, value);
                host.SetValue(name, value);
            }, token);
        }

        public void RefreshTreeNode(NodeHost host)
        {
            TreeView.RecreateSubTree(host);
        }

        public void RefreshSubnodes(NodeHost host)
        {
            TreeView.RecreateSubTree(host);
        }

        #endregion
    }
}
