using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Client;
using BOSCommon.Client.Data;
using BOSCommon.Client.Panels;
using BOSCommon.Config;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References.Common;
using System.Reflection;
using BOSCommon.References;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using BOSConfig.Connections;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Forms;

namespace BOSConfig
{
    /// <summary>
    /// The configurator's session with one server (IConfig): Login runs the LoginConnection,
    /// then the server's tree is downloaded and shown (NodeTreeView) with the selected node's
    /// own settings (SettingsGrid and its ConfigControl panels), the settings of the node and every
    /// node below it (SettingPanel), live values (ValueSettingPanel) and its functions (FunctionPanel); every second the shown node's
    /// changes on the server reach its copy and the open panels (RefreshValuesFromServer). The tree
    /// shown is a copy of the server's: every change made on it goes to the server first
    /// (NodeHost.Config.WebClient) and is kept there.
    /// </summary>
    public partial class ConfigPanel : UserControl, IConfig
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
        private TabPage mAllSettingsPage;
        private TabPage mFunctionsPage;
        private LoginConnection mConnection;
        private bool mRefreshingValues;
        private NodeHost mPolledHost;
        private long mLastChange;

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

        /// <summary>The Functions tab's panel: the shown node's functions, called on the server.</summary>
        public FunctionPanel FunctionPanel { get; private set; }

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
                OnUiThread(() =>
                {
                    try
                    {
                        ShowConfiguration(client, root);
                    }
                    catch (Exception ex)
                    {
                        OnConnectionStatus(ConnectionStatusFormState.ErrorLoginBusyServerSetup, "Error showing the configuration: " + ex.Message);
                    }
                });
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
            FunctionPanel = new FunctionPanel { Dock = DockStyle.Fill, Name = "functionPanel" };
            mSettingsPage = new TabPage("Settings") { Name = "tabSettings" };
            mValuesPage = new TabPage("Values") { Name = "tabValues" };
            mAllSettingsPage = new TabPage("All Settings") { Name = "tabAllSettings" };
            mFunctionsPage = new TabPage("Functions") { Name = "tabFunctions" };
            mSettingsPage.Controls.Add(CreateSettingsView());
            mAllSettingsPage.Controls.Add(SettingPanel);
            mValuesPage.Controls.Add(ValuePanel);
            mFunctionsPage.Controls.Add(FunctionPanel);
            mTabs = new TabControl { Dock = DockStyle.Fill, Name = "tabControl" };
            mTabs.TabPages.Add(mSettingsPage);
            mTabs.TabPages.Add(mAllSettingsPage);
            mTabs.TabPages.Add(mValuesPage);
            mTabs.TabPages.Add(mFunctionsPage);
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
            // A renamed node's grids show its new path.
            TreeView.AfterLabelEdit += (s, e) => { if (!e.CancelEdit) ShowSelected(); };
            TreeView.SelectPath(root.Path);
            OnConnectionStatus(ConnectionStatusFormState.Connected, "Connected");
            mValuesTimer.Start();
            ShowNewBlockedAddresses();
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

            if (host != mPolledHost)
            {
                TakeValuesFromServer(host);
            }

            ShowNodePanel(host);

            if (mTabs.SelectedTab == mValuesPage)
            {
                ValuePanel.ShowNodeValues(host, false);
            }
            else if (mTabs.SelectedTab == mAllSettingsPage)
            {
                SettingPanel.ShowNodeSettings(host, null);
            }
            else if (mTabs.SelectedTab == mFunctionsPage)
            {
                FunctionPanel.ShowNodeFunctions(host);
            }
            else
            {
                ShowNodeOwnSettings(host);
            }
        }

        /// <summary>The part's own panel of the node shown ([NodeInfo] ConfigPanel, an IConfigPanel), in the Panel tab; null when it has none.</summary>
        public Control NodePanel { get; private set; }

        /// <summary>The part's own tool strip of the node shown ([NodeInfo] ConfigStrip, an IConfigStrip), above its settings; null when it has none.</summary>
        public Control NodeStrip { get; private set; }

        private TabPage mPanelPage;
        private NodeHost mPanelHost;

        /// <summary>
        /// Shows the node's own panel in the Panel tab (the tab is taken away when the node's type
        /// has none) and its own strip above its settings.
        /// </summary>
        private void ShowNodePanel(NodeHost host)
        {
            if (host == mPanelHost)
            {
                return;
            }

            mPanelHost = host;
            NodeStrip?.Dispose();
            NodeStrip = CreateNodeControl<IConfigStrip>(host.NodeTypeInfo?.Attribute.ConfigStrip);
            if (NodeStrip != null)
            {
                NodeStrip.Dock = DockStyle.Top;
                ((IConfigStrip)NodeStrip).LoadPanel(host);
                mSettingsPage.Controls.Add(NodeStrip);
            }

            (NodePanel as Editors.Theme.Config.ThemeEditorWeb)?.PanelClosing();
            NodePanel?.Dispose();
            NodePanel = CreateNodeControl<IConfigPanel>(host.NodeTypeInfo?.Attribute.ConfigPanel);
            // The theme designer shows its pages in the server's editor page.
            (NodePanel as Editors.Theme.Config.ThemeEditorWeb)?.LoadEditor(ServerURL);
            if (NodePanel == null)
            {
                if (mPanelPage != null && mTabs.TabPages.Contains(mPanelPage))
                {
                    mTabs.TabPages.Remove(mPanelPage);
                }

                return;
            }

            NodePanel.Dock = DockStyle.Fill;
            ((IConfigPanel)NodePanel).LoadPanel(host);
            mPanelPage ??= new TabPage("Panel") { Name = "tabPanel" };
            mPanelPage.Controls.Add(NodePanel);
            if (!mTabs.TabPages.Contains(mPanelPage))
            {
                mTabs.TabPages.Add(mPanelPage);
            }
        }

        /// <summary>A new control of the type the string names (see ConfigEditorTypes) when it is a T; else null.</summary>
        private static Control CreateNodeControl<T>(string name)
        {
            Type type = ConfigEditorTypes.Find(name);
            return type != null && typeof(T).IsAssignableFrom(type) && typeof(Control).IsAssignableFrom(type) ? (Control)Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Takes the shown node's values and the hidden settings the server changed into its copy, before its panels load
        /// (they go on from the changes the server makes after this).
        /// </summary>
        private void TakeValuesFromServer(NodeHost host)
        {
            mPolledHost = host;
            mLastChange = 0;
            try
            {
                ConfigValuesResult values = WebClient.GetValues(host.Path, 0);
                mLastChange = values.LastChange;
                TakeValues(host, values, false);
            }
            catch (Exception)
            {
                // The server did not answer this time; the next tick takes them.
            }
        }

        /// <summary>Reads the shown node's changes from the server, whichever tab or dialog shows, and takes them (TakeValues).</summary>
        private void RefreshValuesFromServer()
        {
            NodeHost host = mPolledHost;
            if (host == null || host != SelectedHost || mRefreshingValues || WebClient == null)
            {
                return;
            }

            mRefreshingValues = true;
            string path = host.Path;
            long since = mLastChange;
            WebClient client = WebClient;
            Task.Run(() =>
            {
                ConfigValuesResult values = null;
                try
                {
                    values = client.GetValues(path, since);
                }
                catch (Exception)
                {
                    // The server did not answer this time; the next tick asks again.
                }

                OnUiThread(() =>
                {
                    mRefreshingValues = false;
                    if (values != null && mPolledHost == host && mLastChange == since)
                    {
                        mLastChange = values.LastChange;
                        TakeValues(host, values, since > 0);
                        // A node added, removed or renamed below it on the server (the devices Get Devices finds): the tree takes them again.
                        if (values.SubtreeStamp != host.SubtreeStamp)
                        {
                            RefreshTreeNode(host);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Takes the server's values and changed hidden settings into the node's copy; with tell, those that differ are shown in the
        /// Values tab and, with those the server set again to the same value, told to the open panels (ISubnodeManager).
        /// </summary>
        private void TakeValues(NodeHost host, ConfigValuesResult values, bool tell)
        {
            foreach (KeyValuePair<string, ConfigValue> change in values.Values)
            {
                try
                {
                    PropertyInfo property = host.NodeObject.GetType().GetProperty(change.Key);
                    object value = BosSerializer.ConvertValue(change.Value?.Value, property.PropertyType);
                    object old = property.GetValue(host.NodeObject, null);
                    bool differs = !Equals(old, value) && BosSerializer.Serialize(old) != BosSerializer.Serialize(value);
                    if (differs && property.CanWrite)
                    {
                        property.SetValue(host.NodeObject, value, null);
                    }

                    if (tell && differs && mTabs.SelectedTab == mValuesPage && ValuePanel.Host == host)
                    {
                        ValuePanel.RefreshValues(change.Key, value);
                    }

                    if (tell && (differs || values.Changed.Contains(change.Key)))
                    {
                        TellSubnodeManagers(host.Path, change.Key, value);
                    }
                }
                catch (Exception)
                {
                    // A value the node's copy can't take is left as it was.
                }
            }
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

        /// <summary>Takes the node's subtree again from the server (a server function may have changed it) and shows it.</summary>
        public void RefreshTreeNode(NodeHost host)
        {
            host.ReloadFromServer();
            TreeView.RecreateSubTree(host);
        }

        public void RefreshSubnodes(NodeHost host)
        {
            TreeView.RecreateSubTree(host);
        }

        public void ShowFunctions(NodeHost host)
        {
            TreeView.SelectPath(host.Path);
            mTabs.SelectedTab = mFunctionsPage;
            ShowSelected();
        }

        public void ShowHelp(string typeString)
        {
            NodeTypeInfo info = NamespaceBrowser.GetNodeTypeInfo(typeString);
            MessageBox.Show(this, info == null ? typeString : info.DisplayName + Environment.NewLine + Environment.NewLine + info.Info, "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>The settings outside the node at path that reference it or a node below it, as the server's Remove finds them (also a message's recipients).</summary>
        public List<string> FindExternalUsages(string path)
        {
            var removed = new HashSet<NodeHost>(Configuration.GetNode(path));
            return Configuration.FindUsages(removed).Where(u => !removed.Contains(u.Host)).Select(u => u.Host.Path + " (" + u.SettingName + ")").Distinct().ToList();
        }

        public Image GetIcon(string icon, int size)
        {
            // The icons ship as blank placeholders: one empty image per size.
            size = Math.Max(size, 1);
            lock (mIcons)
            {
                if (!mIcons.TryGetValue(size, out Image image))
                {
                    image = new Bitmap(size, size);
                    mIcons[size] = image;
                }

                return image;
            }
        }

        private readonly Dictionary<int, Image> mIcons = new Dictionary<int, Image>();

        public Bitmap GetImageFromArray(byte[] source, string name, int size)
        {
            using (var stream = new MemoryStream(source))
            using (Image image = Image.FromStream(stream))
            {
                return size > 0 ? new Bitmap(image, size, size) : new Bitmap(image);
            }
        }

        public object GetMedia(ImageReference image, int size)
        {
            byte[] buffer = image?.GetMediaBuffer(size);
            if (buffer == null && image?.ReferencedHost != null)
            {
                buffer = WebClient.GetMedia(image.ReferencedHost.Path);
                image.SetMediaBuffer(size, buffer);
            }

            return buffer == null ? null : GetImageFromArray(buffer, image.ObjectName, size);
        }

        public void PlaySound(string path)
        {
            byte[] sound = WebClient.GetMedia(path);
            if (sound != null)
            {
                using (var player = new System.Media.SoundPlayer(new MemoryStream(sound)))
                {
                    player.Play();
                }
            }
        }

        public Stream GetMediaFile(string path)
        {
            byte[] file = WebClient.GetMedia(path);
            if (file == null)
            {
                throw new FileNotFoundException(path + " has no file.");
            }

            return new MemoryStream(file, false);
        }

        /// <summary>True when the licence panel found the server's licence not valid (it never is here: the licence stand-in refuses).</summary>
        public bool LicenseNotValid { get; private set; }

        public void UpdateLicenseStatus(bool notValid)
        {
            LicenseNotValid = notValid;
        }

        public Task ToggleMessagingAsync()
        {
            throw new NotSupportedException("Toggling messaging is not available in this configurator.");
        }

        /// <summary>Adds a node exported to a file (ExportNode) under the selected node.</summary>
        public Task ImportNodeAsync()
        {
            NodeHost target = SelectedHost;
            using (var dialog = new OpenFileDialog { Filter = NodeFileFilter })
            {
                if (target != null && dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TreeView.ImportNodeAdd(BosSerializer.Deserialize<NodeHost>(File.ReadAllText(dialog.FileName)), target);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>Writes the selected node with its subtree (as the server has it) to a file.</summary>
        public void ExportNode()
        {
            NodeHost host = SelectedHost;
            using (var dialog = new SaveFileDialog { Filter = NodeFileFilter, FileName = host?.Name })
            {
                if (host != null && dialog.ShowDialog(this) == DialogResult.OK)
                {
                    File.WriteAllText(dialog.FileName, BosSerializer.Serialize(GetNodeCopy(host.Path)));
                }
            }
        }

        private const string NodeFileFilter = "bOS node (*.bosnode)|*.bosnode";

        /// <summary>Back to the node selected before.</summary>
        public void Undo()
        {
            TreeView.GoBack();
        }

        /// <summary>Forward again to the node left by Undo.</summary>
        public void Redo()
        {
            TreeView.GoFwd();
        }

        #endregion
    }
}
