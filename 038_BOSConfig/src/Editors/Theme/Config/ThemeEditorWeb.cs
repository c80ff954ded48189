/*
 * Hosts a browser-based editor for a theme panel and keeps the panel's control tree, the selection
 * and a property grid in step with what the page shows. LoadEditor must run first: it creates the
 * web view and opens the editor page. LoadPanel then binds a NodeHost, and EditPanelAsync sends
 * the serialized panel to the page, either at once when the config's server URL matches or when
 * OnLoadedAsync reports that the page has loaded. The page calls back through OnMessageReceived,
 * which dispatches by function name to the selection, bounds, clipboard, reorder and navigation
 * handlers. An edit changes Panel.Controls in place, writes the list back through the node's
 * "Controls" setting with SetControls or SetControlsAsync, and then asks the page to repaint each
 * affected holder. SelectedHolder and SelectedControls are shared by most handlers and are looked
 * up again by ID after each write-back.
 */
using BOSCommon;
using BOSCommon.Client;
using BOSCommon.Config;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.Object.Namespace;
using BOSConfig.Editors.Common.Config;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using TelvaZo.Common;
using TelvaZo.Config;
using TelvaZo.Controls;
using TelvaZo.Helpers;
using TelvaZo.Nodes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ConfigPanel = BOSConfig.ConfigPanel;

namespace BOSConfig.Editors.Theme.Config
{
    public partial class ThemeEditorWeb : UserControl, IConfigPanel, IWebViewCaller
    {
        /// <summary>
        /// The node being edited. LoadPanel sets it, and every write-back goes through its
        /// "Controls" setting.
        /// </summary>
        public NodeHost Node;
        /// <summary>
        /// The node object cast to PanelBase. It is the root container of the control tree, the
        /// holder searches start from it, and it is the fallback holder whenever no other container
        /// is selected.
        /// </summary>
        public PanelBase Panel;
        private UICommon.Controls.BOSWebView mWebView;
        /// <summary>
        /// Width of the property pane in pixels, measured from the right edge of the split
        /// container rather than as a SplitterDistance, so the pane keeps its size when the editor
        /// is resized.
        /// </summary>
        private int mPropertiesSplitterDistance;
        private IConfig mConfig;
        /// <summary>
        /// Set by RefreshBrowserAsync from MasterPanel.LinkString. EnableButtons reads it to
        /// disable the add buttons, and selectHolderToolStripMenuItem_ClickAsync reads it to skip
        /// SelectControls.
        /// </summary>
        private bool mReadOnly = false; // If the panel is reference to another
        /// <summary>
        /// Container that adds and pastes go into. It is reset to Panel on each page selection and
        /// is moved to a deeper container only when exactly one control is selected.
        /// </summary>
        public IThemeContainer SelectedHolder;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Connected { get; set; }
        /// <summary>
        /// Point in web view client pixels where the next added or pasted control should land.
        /// GetCanvasProjectionAsync turns it into panel coordinates later.
        /// </summary>
        Point mLastMousePoint = new Point();
        private string mServerURL;
        /// <summary>
        /// The server URL with "Editor" appended directly and no separator inserted. OnLoadedAsync
        /// and the cookie setup in EditPanelAsync compare against or use this same address.
        /// </summary>
        private string mEditorURL { get => mServerURL + "Editor"; }
        /// <summary>
        /// Captured in the constructor so that modal dialogs can be posted to run after the current
        /// event or web message handler returns.
        /// </summary>
        private readonly SynchronizationContext mSyncContext;
        /// <summary>
        /// Re-entrancy guard shared by the AddUI and object-edit dialogs. It is set before a dialog
        /// is posted and cleared in a finally block once the dialog closes, so a second request in
        /// between is ignored.
        /// </summary>
        private bool mIsDialogOpen = false;
        /// <summary>
        /// True once the current panel has been sent to the page. It keeps OnLoadedAsync from
        /// sending it a second time.
        /// </summary>
        private bool mLoaded;
        /// <summary>
        /// Controls selected in the page, in the order their IDs arrived. The align buttons use the
        /// first entry as the reference, and the reorder handlers iterate over the list in this
        /// order.
        /// </summary>
        public List<IThemeControl> SelectedControls = new List<IThemeControl>();

        /// <summary>
        /// Maps a point from web view client pixels to panel coordinates. It divides by the device
        /// pixel ratio, subtracts the canvas offset and then divides by the zoom scale. The page
        /// supplies the values as JSON.
        /// </summary>
        private class CanvasProjection
        {
            public double X { get; set; }
            public double Y { get; set; }
            public double Scale { get; set; } = 1;
            public double DevicePixelRatio { get; set; } = 1;

            /// <summary>
            /// Example: X=10, Y=20, Scale=2, DevicePixelRatio=1.5 and a view point of (330, 90).
            /// Then 330/1.5=220, minus 10 is 210, divided by 2 is 105; 90/1.5=60, minus 20 is 40,
            /// divided by 2 is 20. The result is (105, 20), rounded to the nearest integer.
            /// </summary>
            public Point ToPanel(Point view)
            {
                // A zero or negative scale or ratio, as can come from missing or bad JSON, is
                // treated as 1 so the division can neither fail nor flip the sign.
                var scale = Scale > 0 ? Scale : 1;
                var dpr = DevicePixelRatio > 0 ? DevicePixelRatio : 1;
                return new Point(
                    (int)Math.Round((view.X / dpr - X) / scale),
                    (int)Math.Round((view.Y / dpr - Y) / scale)
                );
            }
        }

        /// <summary>
        /// Panel-level horizontal paging state returned by the page's GetPageScroll.
        /// UpdatePageScroll reads it to fill the "Panel scroll" strip.
        /// </summary>
        private class PageScrollInfo
        {
            public bool Scrollable { get; set; }
            public int MoveCount { get; set; }
            public int NumOfColumns { get; set; }
            public int CtrlCountOnePanel { get; set; }
        }

        /// <summary>
        /// Scroll state of one frame as sent with the RefreshFrameScrollable message.
        /// UpdateFramePageScroll treats Orientation 0 as vertical and any other value as
        /// horizontal.
        /// </summary>
        private class FrameScrollInfo
        {
            public bool Scrollable { get; set; }
            public int Orientation { get; set; }
            public bool CanScrollUp { get; set; }
            public bool CanScrollDown { get; set; }
            public bool CanScrollLeft { get; set; }
            public bool CanScrollRight { get; set; }
            public int StartRow { get; set; }
            public int EndRow { get; set; }
            public int TotalRows { get; set; }
            public int StartCol { get; set; }
            public int EndCol { get; set; }
            public int TotalCols { get; set; }
            public int VisibleRows { get; set; }
            public int VisibleCols { get; set; }
        }

        /// <summary>
        /// Captures the current synchronization context, normally the UI thread's, before the
        /// designer code runs. A new WindowsFormsSynchronizationContext is created when there is
        /// none, so the dialog posts still have a target.
        /// </summary>
        public ThemeEditorWeb()
        {
            mSyncContext = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            InitializeComponent();
        }

        /// <summary>
        /// Puts a new web view into panelMain as its only child, passing this control so the view
        /// can call back into it. The splitter and property-grid handlers are attached here rather
        /// than in the constructor, so they only take effect after this call.
        /// </summary>
        public void LoadEditor(string serverUrl)
        {
            mWebView = new UICommon.Controls.BOSWebView(this);
            mServerURL = serverUrl;
            panelMain.Controls.Clear();
            panelMain.Controls.Add(mWebView);
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);

            this.propertyGridControl.PropertyValueChanged += this.OnControlPropertyValueChangedAsync;

            // Cleared before navigation so that the load callback for the new page can send the
            // panel.
            mLoaded = false;
            // InitAsync is started without being awaited, and navigation to the editor page is
            // requested right after it.
            mWebView.InitAsync();
            mWebView.LoadUrl(mEditorURL);
        }

        /// <summary>
        /// Binds a node and shows its panel. Errors are reported in a message box that includes the
        /// node, the message, the inner exception and the stack trace.
        /// </summary>
        public void LoadPanel(NodeHost node)
        {
            try
            {
                this.Node = node;
                mConfig = node.Config;
                this.Panel = (PanelBase)Node.NodeObject;
                this.SelectedHolder = Panel;
                // The stored pane width defaults to 250. With a width of 1212 the splitter ends up
                // at 1212-250=962.
                mPropertiesSplitterDistance = (int)AppDataStorage.GetData("mPropertiesSplitterDistance", 250);

                // Skipped when the container is not wider than the stored pane width, because the
                // computed distance would then be zero or negative.
                if (this.splitContainer2.Width - mPropertiesSplitterDistance > 0)
                {
                    splitContainer2.SplitterDistance = this.splitContainer2.Width - mPropertiesSplitterDistance;
                }

                EnableButtons();
                // RefreshBrowserAsync is async void, so LoadPanel returns before the panel reaches
                // the page, and that method catches its own errors.
                RefreshBrowserAsync();
            }
            catch (Exception ex) { MessageBox.Show(this, $"Error loading panel {node}. Error message: {Environment.NewLine}{ex.Message}{ex.InnerException}{ex.StackTrace}", "", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }
        /// <summary>
        /// Shows the panel's own properties in the grid, switches the UI between edit and read-only
        /// modes, and sends the panel to the page if the page is already loaded from this config's
        /// server.
        /// </summary>
        private async void RefreshBrowserAsync()
        {
            try
            {
                this.propertyGridControl.SelectedObject = GetPanelSettableProperties(Panel);
                mWebView.Dock = DockStyle.Fill;
                mWebView.Width = panelMain.Width;
                mWebView.Height = panelMain.Height;

                // A panel whose master link string is not empty is treated as a clone. The canvas
                // and the edit toolbar are hidden, the clone toolbar (Clear Clone and Edit Master)
                // is shown, and the context menu is disabled.
                mReadOnly = !String.IsNullOrEmpty(Panel.MasterPanel.LinkString);
                if (mReadOnly)
                {
                    panelMain.Visible = false;
                    toolStripMain.Visible = false;
                    toolStripClone.Visible = true;
                    contextMenuStripRightButton.Enabled = false;
                }
                else
                {
                    panelMain.Visible = true;
                    toolStripMain.Visible = true;
                    toolStripClone.Visible = false;
                    splitContainer2.Panel2Collapsed = false;
                    contextMenuStripRightButton.Enabled = true;
                }

                // mLoaded is cleared just before the test, so only the URL comparison decides. If
                // the config points to another server, nothing is sent here and the panel waits
                // for OnLoadedAsync.
                mLoaded = false;
                if (mConfig.ServerURL == mServerURL && !mLoaded)
                {
                    await EditPanelAsync();
                    mLoaded = true;
                }
            }
            catch (Exception ex) { MessageBox.Show(this, ". Error message: " + Environment.NewLine + ex.Message + ex.InnerException + ex.StackTrace, "", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        /// <summary>
        /// Marks the control as connected on the first call. The panel is sent only if one is bound
        /// and the loaded URL equals the config's editor URL normalized through Uri, and only while
        /// mLoaded is false.
        /// </summary>
        public async Task OnLoadedAsync(string url)
        {
            if (!this.Connected)
                this.Connected = true;
            
            if (mConfig != null && url == new Uri(mConfig.ServerURL + "Editor").ToString() && !mLoaded)
            {
                await EditPanelAsync();
                mLoaded = true;
            }
        }
        /// <summary>
        /// Dispatches a call from the page by its function name. It returns false for any name it
        /// does not recognise and true for each handled one.
        /// </summary>
        public bool OnMessageReceived(InvokeData invokeData)
        {
            if (invokeData.Function == "SelectedControl")
            {
                if (contextMenuStripRightButton.Visible)
                    contextMenuStripRightButton.Close();
                // Data is a comma-separated list of control IDs. Entries that are empty or the
                // literal "undefined" are skipped.
                var url = invokeData.Data.Split(',');
                SelectedControls.Clear();
                SelectedHolder = Panel;
                // The holder is looked for only when a single ID arrives. For example, "a1" makes
                // the container holding a1 (or a1 itself, if it is a container) the holder, while
                // "a1,b2" leaves the holder as Panel.
                if (url.Length == 1 && url[0] != "undefined" && !String.IsNullOrEmpty(url[0]))
                {
                    SelectedHolder = FindControlContainerHolder(url[0]);
                }
                foreach (var id in url)
                {
                    if (id != "undefined" && !String.IsNullOrEmpty(id))
                        SelectedControls.Add(Panel.GetControlByID(id));
                }
                // Selection is looked up again by ID, which also fills the property grid and
                // updates the buttons.
                SelectControls();
            }
            else if (invokeData.Function == "RightClick")
            {
                // The context menu opens at the screen cursor position, because the page does not
                // pass any coordinates.
                contextMenuStripRightButton.Show(Cursor.Position);
            }
            else if (invokeData.Function == "DoubleClick")
            {
                ShowControlObjectSettings();
            }
            else if (invokeData.Function == "SetControlBounds")
            {
                // Data is a JSON array of control bounds. IDs that do not resolve to a control are
                // ignored.
                var controlBounds = JsonConvert.DeserializeObject<List<ControlBounds>>(invokeData.Data);
                if (controlBounds != null)
                {
                    foreach (var control in controlBounds)
                    {
                        IThemeControl ctrl = Panel.GetControlByID(control.ID);
                        if (ctrl != null)
                        {
                            ctrl.Size = new BOSCommon.Drawing.Size(control.Width, control.Height);
                            ctrl.Location = new BOSCommon.Drawing.Point(control.X, control.Y);
                        }
                    }
                }
                // The list is written back with restart=true even when the JSON was null and
                // nothing changed.
                SetControls(true);
            }
            else if (invokeData.Function == "RefreshScrollable")
            {
                UpdatePageScroll(invokeData.Data);
            }
            else if (invokeData.Function == "RefreshFrameScrollable")
            {
                UpdateFramePageScroll(invokeData.Data);
            }
            else if (invokeData.Function == "Drop")
            {
                // A node dragged from the tree preselects its path in the AddUI dialog. Any other
                // drag source leaves the path empty, and the dialog then reselects its last
                // choice.
                var nodeTag = NodeTreeViewHelper.DraggedObject;
                var selectedPath = "";
                if (nodeTag is TreeNode tn)
                    selectedPath = ((NodeHost)tn.Tag).Path;
                // The drop position is captured in web view client pixels before the dialog opens.
                // AddControlAsync projects it onto the panel later.
                mLastMousePoint = mWebView.PointToClient(Cursor.Position);
                AddControlToHolder(selectedPath);
                // Cleared so that a later drop without a new drag does not reuse the old node.
                NodeTreeViewHelper.DraggedObject = null;
            }
            else if (invokeData.Function == "Copy")
            {
                // The handlers are called with a null sender. OnPasteAsync therefore uses the
                // cursor position, and the async handlers return here at their first await.
                OnCopy(null, null);
            }
            else if (invokeData.Function == "Cut")
            {
                OnCut(null, null);
            }
            else if (invokeData.Function == "Paste")
            {
                OnPasteAsync(null, null);
            }
            else if (invokeData.Function == "DeleteControl")
            {
                OnDeleteControlAsync(null, null);
            }
            else if (invokeData.Function == "Up")
            {
                OnUpAsync(null, null);
            }
            else if (invokeData.Function == "Down")
            {
                OnDownAsync(null, null);
            }
            else if (invokeData.Function == "Top")
            {
                OnTopAsync(null, null);
            }
            else if (invokeData.Function == "Bottom")
            {
                OnBottomAsync(null, null);
            }
            else if (invokeData.Function == "Back")
            {
                // Back and forward history as well as undo and redo belong to the config, not to
                // this editor.
                mConfig.GoBack();
            }
            else if (invokeData.Function == "Forward")
            {
                mConfig.GoFwd();
            }
            else if (invokeData.Function == "Undo")
            {
                mConfig.Undo();
            }
            else if (invokeData.Function == "Redo")
            {
                mConfig.Redo();
            }
            else
                return false;
            return true;
        }



        /// <summary>
        /// Returns the container that new controls should go into when ID is selected. That is the
        /// control itself if it is a container, otherwise the nearest container among its Holder
        /// chain, checked by recursing on each holder's ID. For example, a button held by a
        /// non-container group inside a frame resolves through the group to the frame. Panel is
        /// returned when the chain ends without a container.
        /// </summary>
        private IThemeContainer FindControlContainerHolder(string ID)
        {
            IThemeContainer holder = Panel;
            var controlSettings = Panel.GetControlByID(ID);
            var isHolder = controlSettings as IThemeContainer;
            if (isHolder != null)
            {
                holder = isHolder;
            }
            else
            {
                var oldHolder = controlSettings.Holder;
                if (oldHolder != null)
                {
                    var nextHolder = oldHolder as IThemeContainer;
                    if (nextHolder != null)
                    {
                        holder = nextHolder;
                    }
                    else
                    {
                        holder = FindControlContainerHolder(oldHolder.ID);
                    }
                }
            }
            return holder;
        }

        /// <summary>
        /// Write-backs can replace Panel.Controls, so the holder and each selected control are
        /// looked up again by ID. IDs that are no longer found are dropped, and a missing holder
        /// falls back to Panel. After that, the label and the grid show either the selection or the
        /// panel itself.
        /// </summary>
        public void SelectControls()
        {
            this.SelectedHolder = Panel.GetControlByID(SelectedHolder.ID) as IThemeContainer;
            if (SelectedHolder == null)
                this.SelectedHolder = Panel;
            SelectedControls = SelectedControls.Select(x => Panel.GetControlByID(x.ID)).Where(y => y != null).ToList();
            if (SelectedControls.Count > 0)
            {
                if (SelectedControls.Count == 1)
                {
                    // A single selection shows the control's full runtime type name.
                    labelType.Text = SelectedControls[0].GetType().ToString();
                }
                else
                {
                    labelType.Text = $"{SelectedControls.Count} controls selected";
                }
                this.propertyGridControl.Visible = true;
                // Each selected control gets its own adapter, so a multi-selection grid shows the
                // properties that the adapters share.
                propertyGridControl.SelectedObjects = GetTemplateSettableProperties(SelectedControls);
                this.propertyGridControl.Refresh();
            }
            else
            {
                labelType.Text = "Panel properties";
                this.propertyGridControl.Visible = true;
                propertyGridControl.SelectedObject = GetPanelSettableProperties(Panel);
                this.propertyGridControl.Refresh();
            }
            EnableButtons();
            // EnableButtons runs after the selection is resolved, because its enable rules depend
            // on the selection count and on the holder.
            ForceRepaint();
        }
        /// <summary>
        /// Builds one grid adapter per control, in selection order. The settings list for each
        /// control is read from its type info and bound to that control, and the adapter gets the
        /// node, the type, the control and the panel.
        /// </summary>
        private object[] GetTemplateSettableProperties(List<IThemeControl> selectedControls)
        {
            object[] selectedObject = new object[selectedControls.Count];
            object[] selectedObjectSettings = new object[selectedControls.Count];
            for (int i = 0; i < selectedControls.Count; i++)
            {
                selectedObject[i] = selectedControls[i];
                var selectedControlType = selectedControls[i].GetType();
                var settingsInfo = NamespaceBrowser.GetControlTypeInfo(Reflector.GetTypeString(selectedControlType)).NodeSettings;
                List<SettingData> settings = new List<SettingData>();
                foreach (var info in settingsInfo)
                {
                    SettingData sd = new SettingData(info, selectedControls[i]);
                    settings.Add(sd);
                }
                selectedObjectSettings[i] = new ControlSettingsInfoGridAdapter(Node, settings, selectedControlType, selectedObject[i], Panel);
            }
            return selectedObjectSettings;
        }
        /// <summary>
        /// The type is looked up with the key "FullName, AssemblyName". The panel must also be a
        /// NodeBase, or the cast in the loop throws.
        /// </summary>
        private object GetPanelSettableProperties(IThemePanel selectedControl)
        {
            object selectedObject;
            var selectedControlType = selectedControl.GetType();
            var settingsInfo = NamespaceBrowser.GetNodeTypeInfo(selectedControlType.FullName + ", " + selectedControlType.Assembly.GetName().Name).NodeSettings;
            List<NodeSettingData> settings = new List<NodeSettingData>();
            foreach (var info in settingsInfo)
            {
                NodeSettingData sd = new NodeSettingData(info, (NodeBase)selectedControl);
                settings.Add(sd);
            }
            selectedObject = new SettingsInfoGridAdapter(Node, settings, Panel);
            return selectedObject;
        }
        /// <summary>
        /// Runs after any grid edit. With controls selected, it writes the list back, with a
        /// restart only when the changed property is ObjectFunction, and then repaints. With
        /// nothing selected, the panel's own settings changed, so only its tree node is refreshed.
        /// Exceptions are discarded.
        /// </summary>
        private async void OnControlPropertyValueChangedAsync(object s, PropertyValueChangedEventArgs e)
        {
            try
            {
                if (SelectedControls.Count > 0)
                {
                    SetControls(e.ChangedItem?.PropertyDescriptor?.Name == "ObjectFunction");
                    // A snapshot is taken because SetControls and the awaits below can replace
                    // SelectedControls while the repaints run.
                    var controlsSnapshot = SelectedControls.ToList();
                    if (controlsSnapshot.Count == 1)
                    {
                        await RefreshControlAsync(controlsSnapshot[0]);
                    }
                    else
                    {
                        foreach (var ctrl in controlsSnapshot)
                            await RefreshMainAsync(ctrl);
                        // The overlay is redrawn only if the selection still has the same IDs in
                        // the same order after all the repaints. This keeps a selection made
                        // meanwhile from being drawn over with the old one.
                        if (SelectedControls.Count == controlsSnapshot.Count &&
                            SelectedControls.Select(x => x.ID).SequenceEqual(controlsSnapshot.Select(x => x.ID)))
                        {
                            string[] selectedIds = controlsSnapshot.Select(x => x.ID).ToArray();
                            await mWebView.CallFunction("RefreshOverlaySelectedObjects", new object[] { selectedIds });
                        }
                    }
                }
                else
                {
                    this.Node.Config.RefreshTreeNode(this.Node);
                }
            }
            catch { }
        }
        /// <summary>
        /// The order matters. IDs are updated first so that new controls have IDs before the write,
        /// the node's setting returns the list that becomes Panel.Controls, node settings are
        /// refreshed, and then the selection is looked up again against that list. restart is
        /// passed through to SetSetting.
        /// </summary>
        private void SetControls(bool restart = false)
        {
            Panel.UpdateIds();
            Panel.Controls = (List<IThemeControl>)this.Node.SetSetting("Controls", this.Panel.Controls, restart);
            Panel.RefreshNodeSettings();
            SelectControls();
            EnableButtons();
        }

        /// <summary>
        /// The awaited variant, used when a control is added. It writes through the config instead
        /// of the node and reloads the list from a fresh copy of the node.
        /// </summary>
        private async Task SetControlsAsync(bool restart = false)
        {
            Panel.UpdateIds();
            await mConfig.SetSettingAsync(this.Node, "Controls", Panel.Controls, CancellationToken.None, restart);
            // AddUI builds its control uninitialised: the list is taken again as the server holds it, its references resolved.
            Panel.Controls = ((PanelBase)mConfig.GetNodeCopy(Node.Path).NodeObject).Controls;
            // References are resolved again on the node after the list is replaced.
            Node.InitReferences();
            Panel.RefreshNodeSettings();
            SelectControls();
            EnableButtons();
        }
        /// <summary>
        /// Repaints one control, or a whole holder, in the page, then redraws the selection overlay
        /// for every currently selected ID.
        /// </summary>
        private async Task RefreshControlAsync(IThemeControl ctrlSettings)
        {
            await RefreshMainAsync(ctrlSettings);
            string[] selectedIds = SelectedControls.Select(x => x.ID).ToArray();
            await this.mWebView.CallFunction("RefreshOverlaySelectedObjects", new object[] { selectedIds });
        }

        /// <summary>
        /// Same as RefreshControlAsync, but it also passes the move direction ("Up", "Down", "Top"
        /// or "Bottom") to the page's reorder overlay function.
        /// </summary>
        private async Task RefreshReorderedControlAsync(IThemeControl ctrlSettings, string direction)
        {
            await RefreshMainAsync(ctrlSettings);
            string[] selectedIds = SelectedControls.Select(x => x.ID).ToArray();
            await mWebView.CallFunction("RefreshOverlaySelectedObjects2", new object[] { selectedIds, direction });
        }

        /// <summary>
        /// The control is serialized in the Control context and sent to the page with its ID. The
        /// page's scroll state is then read again so the paging strip matches the repainted layout.
        /// </summary>
        private async Task RefreshMainAsync(IThemeControl ctrlSettings)
        {
            var res = BosSerializer.Serialize(ctrlSettings, BOSSerializerContextEnum.Control);
            await mWebView.CallFunction("RepaintControl", new object[] { ctrlSettings.ID, res });
            UpdatePageScroll(await mWebView.CallFunction("GetPageScroll"));
        }
        private async Task EditPanelAsync()
        {
            // Set session cookies to Edit page
            var config = mConfig as ConfigPanel;
            if (config != null)
            {
                if (config.WebClient?.Cookie != null)
                {
                    await mWebView.AddCookieAsync(mEditorURL, config.WebClient.Cookie);
                }
            }

            // Theme colours are rebuilt from the node before serialization so that they are part
            // of the payload sent to the page.
            Panel.ThemeColors = new ThemeColors(Node);
            var res = BosSerializer.Serialize(Panel, BOSSerializerContextEnum.Control);
            // The page receives the serialized panel and the node path.
            await mWebView.CallFunction("EditPanel", new object[] { res, Node.Path });

            var pageScrolled = await mWebView.CallFunction("GetPageScroll");
            UpdatePageScroll(pageScrolled);
        }

        /// <summary>
        /// Sets the enabled state of the toolbar and context-menu commands from the clipboard, the
        /// selection, the holder type and the read-only flag. It also clears the frame paging strip
        /// when no frame is the holder.
        /// </summary>
        private void EnableButtons()
        {
            IDataObject iData = Clipboard.GetDataObject();
            toolStripButtonPaste.Enabled = iData != null && iData.GetDataPresent("ThemeFrame");
            toolStripButtonAddFrame.Enabled = true;
            toolStripButtonAddObjectCtrl.Enabled = true;
            toolStripButtonAddOtherCtrl.Enabled = true;
            contextStripButtonAddFrame.Enabled = true;
            contextStripButtonAddObjectCtrl.Enabled = true;
            contextStripButtonAddOtherCtrl.Enabled = true;
            // The final rule for the toolbar Paste button: it is enabled when the clipboard holds
            // either the "List<ICMUI>" format written by OnCopy or the "ThemeFrame" format.
            IDataObject idat = Clipboard.GetDataObject();
            if (idat != null && idat.GetDataPresent("List<ICMUI>"))
            {
                toolStripButtonPaste.Enabled = true;
            }
            else if (idat != null && idat.GetDataPresent("ThemeFrame"))
            {
                toolStripButtonPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled = false;
            }
            if (SelectedControls.Count > 0)
            {
                toolStripButtonCopy.Enabled = true;
                toolStripButtonCut.Enabled = true;
                toolStripButtonDelete.Enabled = true;
                contextStripButtonCopy.Enabled = true;
                contextStripButtonCut.Enabled = true;
                contextStripButtonDelete.Enabled = true;
                bool enableUp = false;
                bool enableDown = false;
                // Up and Top are enabled if any selected control is not first in its holder, and
                // Down and Bottom if any is not last. With holder [A,B,C] and A and C selected, A
                // (index 0) enables Down and C (index 2) enables Up, so all four are on.
                foreach (var ctrl in SelectedControls)
                {
                    var holder = GetHolderForControl(ctrl);
                    if (holder != null)
                    {
                        int controlIdx = holder.Controls.IndexOf(ctrl);
                        if (controlIdx > 0)
                            enableUp = true;
                        if (controlIdx >= 0 && controlIdx < holder.Controls.Count - 1)
                            enableDown = true;
                    }
                }
                toolStripButtonUp.Enabled = enableUp;
                toolStripButtonTop.Enabled = enableUp;
                contextStripButtonUp.Enabled = enableUp;
                contextStripButtonTop.Enabled = enableUp;

                toolStripButtonDown.Enabled = enableDown;
                toolStripButtonBottom.Enabled = enableDown;
                contextStripButtonDown.Enabled = enableDown;
                contextStripButtonBottom.Enabled = enableDown;
            }
            else
            {
                toolStripButtonCopy.Enabled = false;
                toolStripButtonCut.Enabled = false;
                toolStripButtonDelete.Enabled = false;
                toolStripButtonUp.Enabled = false;
                toolStripButtonDown.Enabled = false;
                toolStripButtonTop.Enabled = false;
                toolStripButtonBottom.Enabled = false;
                contextStripButtonCopy.Enabled = false;
                contextStripButtonCut.Enabled = false;
                contextStripButtonDelete.Enabled = false;
                contextStripButtonUp.Enabled = false;
                contextStripButtonDown.Enabled = false;
                contextStripButtonTop.Enabled = false;
                contextStripButtonBottom.Enabled = false;
            }
            // Alignment needs at least two controls in a free-positioned panel holder. Frames and
            // other containers never qualify, because the holder must be a PanelBase.
            bool enable = (SelectedHolder is PanelBase { PositioningType: PositioningTypes.Free } && SelectedControls.Count > 1);
            toolStripButtonSvgAlignTop.Enabled = enable;
            toolStripButtonSvgAlignBottom.Enabled = enable;
            toolStripButtonSvgAlignMiddle.Enabled = enable;
            toolStripButtonSvgAlignCenter.Enabled = enable;
            toolStripButtonSvgAlignLeft.Enabled = enable;
            toolStripButtonSvgAlignRight.Enabled = enable;

            // Equal spacing needs at least three controls, since it computes the gaps between the
            // outer pair.
            enable = (SelectedHolder is PanelBase { PositioningType: PositioningTypes.Free } && SelectedControls.Count > 2);
            toolStripButtonSvgHorizontalEquidistance.Enabled = enable;
            toolStripButtonSvgVerticalEquidistance.Enabled = enable;

            // In read-only mode only the toolbar add buttons are turned off. The context menu is
            // disabled separately by RefreshBrowserAsync.
            if (mReadOnly)
            {
                toolStripButtonAddFrame.Enabled = false;
                toolStripButtonAddObjectCtrl.Enabled = false;
                toolStripButtonAddOtherCtrl.Enabled = false;
            }

            // Clear frame scroll when selecting a non-frame control/panel.
            if (!(SelectedHolder is Frame))
            {
                UpdateFramePageScroll(null);
            }
        }
        /// <summary>
        /// Snaps to a 5-pixel grid by integer division, so (123, 47) becomes (120, 45). The result
        /// is then clamped so the control's right and bottom edges stay inside the panel. If either
        /// snapped coordinate is 0 or less, the whole point becomes (0, 0), so (120, -3) also gives
        /// (0, 0).
        /// </summary>
        private BOSCommon.Drawing.Point CheckBounds(Point value, IThemeControl ui)
        {
            int x = value.X / 5 * 5;
            int y = value.Y / 5 * 5;
            if (x > 0 && y > 0)
            {
                var panelSize = Panel.Size;
                if (x > panelSize.Width - ui.Size.Width)
                    x = panelSize.Width - ui.Size.Width;
                if (y > panelSize.Height - ui.Size.Height)
                    y = panelSize.Height - ui.Size.Height;
                return new BOSCommon.Drawing.Point(x, y);
            }
            else
            {
                return new BOSCommon.Drawing.Point(0, 0);
            }
        }

        /// <summary>
        /// Asks the page for the current canvas offset, scale and pixel ratio. An empty reply, one
        /// that is not a JSON object, or JSON that fails to parse gives the identity projection
        /// (offset 0, scale and ratio 1 by default). Only JSON errors are caught here.
        /// </summary>
        private async Task<CanvasProjection> GetCanvasProjectionAsync()
        {
            try
            {
                string json = await mWebView.CallFunction("GetCanvasProjection");
                if (!string.IsNullOrEmpty(json) && json.StartsWith("{"))
                {
                    var proj = JsonConvert.DeserializeObject<CanvasProjection>(json);
                    if (proj != null)
                        return proj;
                }
            }
            catch (JsonException) { }
            return new CanvasProjection { X = 0, Y = 0 };
        }

        /// <summary>
        /// In a free-positioned panel, the new control is placed at the projected last mouse point,
        /// snapped and clamped, and inserted at index 0. Other holders append it to the end. The
        /// list is then written back and awaited, and the holder is repainted. Errors are shown in
        /// a message box.
        /// </summary>
        public async Task AddControlAsync(IThemeControl ui)
        {
            try
            {
                if (SelectedHolder is PanelBase { PositioningType: PositioningTypes.Free })
                {
                    var proj = await GetCanvasProjectionAsync();
                    ui.Location = CheckBounds(proj.ToPanel(mLastMousePoint), ui);
                    SelectedHolder.Controls.Insert(0, ui);
                }
                else
                {
                    SelectedHolder.Controls.Add(ui);
                }
                await SetControlsAsync();
                await RefreshControlAsync(SelectedHolder);
            }
            catch (Exception ex) { MessageBox.Show(this, "Error creating user interface: " + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        /// <summary>
        /// A toolbar click places the frame at (0, 0). The context-menu item uses the menu's
        /// top-left screen position converted to web view client pixels. Any other sender keeps the
        /// existing mLastMousePoint.
        /// </summary>
        private async void OnAddFrameAsync(object sender, EventArgs e)
        {
            if (sender == toolStripButtonAddFrame)
                mLastMousePoint = new Point(0, 0);
            if (sender == contextStripButtonAddFrame)
                mLastMousePoint = mWebView.PointToClient(contextMenuStripRightButton.Bounds.Location);

            // The frame type is looked up by its assembly-qualified name, and the control is built
            // for the current holder.
            var type = NamespaceBrowser.GetControlTypeInfo("TelvaZo.Controls.Frame, TelvaZo");
            var ui = ControlBuilder.GetControl(Node, type, "", "", ControlTextEnum.Empty, SelectedHolder, true);
            await AddControlAsync(ui);
        }
        /// <summary>
        /// Uses the same position rules as OnAddFrameAsync, then opens the object dialog with no
        /// path, so it preselects its last selection.
        /// </summary>
        private void OnAddObjectControl(object sender, EventArgs e)
        {
            if (sender == toolStripButtonAddObjectCtrl)
                mLastMousePoint = new Point(0, 0);
            if (sender == contextStripButtonAddObjectCtrl)
                mLastMousePoint = mWebView.PointToClient(contextMenuStripRightButton.Bounds.Location);

            AddControlToHolder(string.Empty);
        }
        /// <summary>
        /// Opens the AddUI dialog in the Object group for the current holder and passes this
        /// control as the caller. The dialog is posted to the captured context, so it opens after
        /// the current handler, for example a web message callback, has returned. The flag blocks a
        /// second dialog until the posted one closes.
        /// </summary>
        public void AddControlToHolder(string selectedPath)
        {
            if (mIsDialogOpen)
            {
                return;
            }

            var addForm = new AddUI(mConfig);
            addForm.Init(this.Node, SelectedHolder, AddUIGroup.Object, this);
            if (!String.IsNullOrEmpty(selectedPath))
                addForm.SelectObjectWithPath(selectedPath);
            else
                addForm.SelectLastSelected();
            mIsDialogOpen = true;
            mSyncContext.Post(_ =>
            {
                try
                {
                    addForm.ShowDialog();
                }
                finally
                {
                    mIsDialogOpen = false;
                }

            }, null);
        }
        /// <summary>
        /// The guard is checked before the mouse point is updated, so an ignored click leaves
        /// mLastMousePoint unchanged. The dialog opens in the Other group and is owned by the
        /// parent form.
        /// </summary>
        private void OnAddOtherControl(object sender, EventArgs e)
        {
            if (mIsDialogOpen)
            {
                return;
            }
            if (sender == toolStripButtonAddOtherCtrl)
                mLastMousePoint = new Point(0, 0);
            if (sender == contextStripButtonAddOtherCtrl)
                mLastMousePoint = mWebView.PointToClient(contextMenuStripRightButton.Bounds.Location);
            var addForm = new AddUI(mConfig);
            addForm.Init(this.Node, SelectedHolder, AddUIGroup.Other, this);
            mIsDialogOpen = true;
            mSyncContext.Post(_ =>
            {
                try
                {
                    addForm.ShowDialog(this.ParentForm);
                }
                finally
                {
                    mIsDialogOpen = false;
                }

            }, null);
        }
        /// <summary>
        /// Drains SelectedControls one control at a time. Each control is removed from the holder
        /// found by an ID search, and each holder is recorded once. A control whose holder is not
        /// found leaves the selection but stays in the tree.
        /// </summary>
        private async void OnDeleteControlAsync(object sender, EventArgs e)
        {
            if (SelectedControls.Count > 0)
            {
                List<IThemeContainer> holders = new List<IThemeContainer>();
                while (SelectedControls.Count > 0)
                {
                    var curCtrl = this.SelectedControls[0];
                    if (this.SelectedControls.Contains(curCtrl))
                        this.SelectedControls.Remove(curCtrl);
                    var holder = GetHolderForControl(curCtrl);
                    if (holder != null)
                    {
                        if (holder.Controls.Contains(curCtrl))
                            holder.Controls.Remove(curCtrl);
                        if (!holders.Contains(holder))
                            holders.Add(holder);
                        if (!(curCtrl is IThemeContainer))
                        {
                            labelType.Text = "Panel properties";
                            this.propertyGridControl.Visible = false;
                        }
                        else
                        {
                            // For a container, its nested controls are taken out of the selection
                            // so the loop does not try to remove them from their holders one by
                            // one, since they leave together with the container.
                            DeleteControlsInsideHolder(curCtrl);
                        }
                    }
                }
                // The list is written back without a restart, each affected holder is repainted,
                // and the page's selection overlay is cleared last.
                SetControls(false);
                foreach (var h in holders)
                {
                    await RefreshControlAsync(h);
                }
                await mWebView.CallFunction("DeleteSelected");
            }
        }

        /// <summary>
        /// Walks a removed container's subtree recursively. It only takes the descendants out of
        /// the selection and hides the property grid, and leaves the holders' lists unchanged.
        /// </summary>
        private void DeleteControlsInsideHolder(IThemeControl holderCtrl)
        {
            foreach (var itm in (holderCtrl as IThemeContainer).Controls)
            {
                labelType.Text = "Panel properties";
                this.propertyGridControl.Visible = false;
                if (this.SelectedControls.Contains(itm))
                    this.SelectedControls.Remove(itm);
                if (itm is IThemeContainer)
                    DeleteControlsInsideHolder(itm);
            }
        }

        /// <summary>
        /// The clipboard gets a clone of the selection under the "List&lt;ICMUI&gt;" format, so
        /// later edits to the selected controls do not change what is pasted. The buttons are
        /// updated even when nothing was selected.
        /// </summary>
        private void OnCopy(object sender, EventArgs e)
        {
            var iData = new DataObject();
            if (SelectedControls.Count > 0)
            {
                iData.SetData("List<ICMUI>", false, ByteArrayUtil.GetObjectClone(SelectedControls));
                Clipboard.SetDataObject(iData);
            }
            EnableButtons();
        }
        private async void OnPasteAsync(object sender, EventArgs e)
        {
            try
            {
                // The context-menu Paste item uses the menu's position. The toolbar button and
                // page messages use the cursor position.
                mLastMousePoint = mWebView.PointToClient(sender == contextStripButtonPaste ? contextMenuStripRightButton.Bounds.Location : Cursor.Position);
                var data = Clipboard.GetDataObject();
                if (data != null)
                {
                    if (data.GetDataPresent("List<ICMUI>"))
                    {
                        var pastedControls = (List<IThemeControl>)data.GetData("List<ICMUI>");
                        var pastedSelection = new List<IThemeControl>();
                        // Any control that is both a root entry of the pasted list and a direct
                        // child of a pasted frame is replaced at the root by a shallow copy, so
                        // the same instance is not added to two holders.
                        var twicePastedControls = GetTwicePastedControls(pastedControls);
                        foreach (ControlBase itemUi in twicePastedControls)
                        {
                            var idx = pastedControls.IndexOf(itemUi);
                            if (idx != -1)
                                pastedControls[idx] = itemUi.ShallowCopy();
                        }
                        // Free panels insert each control at index 0, so the list is reversed
                        // first to keep the original order. For example, [A,B,C] becomes [C,B,A],
                        // and inserting each at the front gives [A,B,C,...].
                        if (SelectedHolder is PanelBase { PositioningType: PositioningTypes.Free })
                        {
                            pastedControls.Reverse();
                        }

                        var proj = await GetCanvasProjectionAsync();
                        var pastedPos = proj.ToPanel(mLastMousePoint);
                        // The first control lands on the projected point, and each later one is
                        // offset by the original distance to its neighbour. For example, with A at
                        // (100, 50) and B at (140, 80) pasted at (300, 200), A goes to (300, 200)
                        // and B is placed from (340, 230) before snapping and clamping.
                        int x = pastedPos.X, y = pastedPos.Y;
                        foreach (var pastedControl in pastedControls)
                        {
                            if (SelectedHolder is PanelBase { PositioningType: PositioningTypes.Free })
                            {
                                // The original location is read before it is overwritten, so that
                                // the gap to the next control can be measured.
                                int diffX = pastedControl.Location.X;
                                int diffY = pastedControl.Location.Y;
                                pastedControl.Location = CheckBounds(new Point(x, y), pastedControl);

                                int idx = pastedControls.IndexOf(pastedControl);
                                if (idx < pastedControls.Count - 1)
                                {
                                    x += pastedControls[idx + 1].Location.X - diffX;
                                    y += pastedControls[idx + 1].Location.Y - diffY;
                                }

                                SelectedHolder.Controls.Insert(0, pastedControl);
                            }
                            else
                            {
                                SelectedHolder.Controls.Add(pastedControl);
                            }
                            pastedSelection.Add(pastedControl);
                        }
                        // After the write-back, the pasted controls become the selection and are
                        // looked up again by ID, and then the holder is repainted.
                        SetControls();
                        SelectedControls = pastedSelection;
                        SelectControls();
                        await RefreshControlAsync(SelectedHolder);
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(this, "Clipboard error while pasting controls." + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            // Runs after errors as well, so the button state matches the clipboard.
            EnableButtons();
        }

        /// <summary>
        /// Finds controls that appear both at the root of the pasted list (no Holder and not a
        /// Frame) and as direct children of a pasted frame, compared with ==. Each such control is
        /// returned once.
        /// </summary>
        private List<ControlBase> GetTwicePastedControls(List<IThemeControl> pastedControls)
        {
            IEnumerable<ControlBase> rootControls = pastedControls.OfType<ControlBase>()
                .Where(x => x.Holder == null && !(x is Frame));
            IEnumerable<Frame> allFrames = pastedControls.OfType<Frame>();
            List<ControlBase> twicePastedControls = new List<ControlBase>();
            foreach (var frame in allFrames)
            {
                foreach (var ctrl in frame.Controls)
                {
                    foreach (var rootCtrl in rootControls)
                    {
                        if (rootCtrl == ctrl && !twicePastedControls.Contains(rootCtrl))
                        {
                            twicePastedControls.Add(rootCtrl);
                        }
                    }
                }
            }
            return twicePastedControls;
        }
        /// <summary>
        /// Copy runs first so the clipboard holds the controls before they are removed. The async
        /// delete returns here at its first await.
        /// </summary>
        private void OnCut(object sender, EventArgs e)
        {
            OnCopy(this, e);
            OnDeleteControlAsync(this, e);
        }
        /// <summary>
        /// The selection is reversed in place, so the lowest control moves first and one selected
        /// control cannot swap back past another. With [A,B,C] and A and B selected, B moves first
        /// to give [A,C,B] and then A gives [C,A,B]. Without the reversal, A then B would give
        /// [B,A,C] and then [A,B,C] again. In free panels each control moves to the end of the
        /// list.
        /// </summary>
        private async void OnDownAsync(object sender, EventArgs e)   // Move down
        {
            if (SelectedControls.Count > 0)
            {
                SelectedControls.Reverse();

                List<IThemeContainer> holders = new List<IThemeContainer>();
                foreach (var controlSettings in SelectedControls)
                {
                    var holder = GetHolderForControl(controlSettings);
                    // A control without a holder ends the whole operation with no write-back, and
                    // moves already made stay only in memory.
                    if (holder == null) return;
                    if (!holders.Contains(holder))
                        holders.Add(holder);
                    if (holder is PanelBase { PositioningType: PositioningTypes.Free })
                    {
                        int idx = holder.Controls.IndexOf(controlSettings);
                        holder.Controls.RemoveAt(idx);
                        holder.Controls.Add(controlSettings);
                    }
                    else
                    {
                        int containerLength = holder.Controls.Count;
                        int idx = holder.Controls.IndexOf(controlSettings);
                        int nidx = idx + 1;
                        // A control that is already last stays where it is.
                        if (nidx < containerLength)
                        {
                            holder.Controls.RemoveAt(idx);
                            holder.Controls.Insert(nidx, controlSettings);
                        }
                    }
                }
                SetControls(true);
                foreach (var h in holders)
                {
                    await RefreshReorderedControlAsync(h, "Down");
                }
            }
        }
        /// <summary>
        /// Works in selection order. In free panels each control moves to index 0. Elsewhere each
        /// moves up one place and stays put if it is already first. With [A,B,C] and B then C
        /// selected, B gives [B,A,C] and C gives [B,C,A].
        /// </summary>
        private async void OnUpAsync(object sender, EventArgs e)
        {
            if (SelectedControls.Count > 0)
            {
                List<IThemeContainer> holders = new List<IThemeContainer>();
                foreach (var controlSettings in SelectedControls)
                {
                    var holder = GetHolderForControl(controlSettings);
                    if (holder == null) return;
                    if (!holders.Contains(holder))
                        holders.Add(holder);
                    if (holder is PanelBase { PositioningType: PositioningTypes.Free })
                    {
                        int idx = holder.Controls.IndexOf(controlSettings);
                        holder.Controls.RemoveAt(idx);
                        holder.Controls.Insert(0, controlSettings);
                    }
                    else
                    {
                        int idx = holder.Controls.IndexOf(controlSettings);
                        int nidx = idx - 1;
                        if (nidx >= 0)
                        {
                            holder.Controls.RemoveAt(idx);
                            holder.Controls.Insert(nidx, controlSettings);
                        }
                    }
                }
                SetControls(true);
                foreach (var h in holders)
                {
                    await RefreshReorderedControlAsync(h, "Up");
                }
            }
        }
        /// <summary>
        /// Stores the width of the property pane, not the splitter position, so LoadPanel can
        /// restore the pane size at any editor width.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            AppDataStorage.SetData("mPropertiesSplitterDistance", this.splitContainer2.Width - splitContainer2.SplitterDistance);
        }
        /// <summary>
        /// Releases the web view, and mWebView is null afterwards.
        /// </summary>
        public void PanelClosing()
        {
            if (mWebView != null)
            {
                mWebView.Dispose();
                mWebView = null;
            }
        }

        /// <summary>
        /// Works only when exactly one control is selected. It clears the page overlay and selects
        /// the control's holder unless that holder is the panel itself, in which case the selection
        /// stays empty and the grid falls back to the panel's properties.
        /// </summary>
        private async void selectHolderToolStripMenuItem_ClickAsync(object sender, EventArgs e)
        {
            // If control is selected
            if (SelectedControls.Count == 1)
            {
                var settings = SelectedControls[0];
                SelectedControls.Clear();
                await mWebView.CallFunction("DeleteSelected"); // Remove cursor drawings
                // Select parent (holder)
                var holder = GetHolderForControl(settings);
                if (holder != null && !(holder is PanelBase))
                {
                    SelectedControls.Add(holder);
                    // Select holder in browser
                    await mWebView.CallFunction("DrawHolderFrame", new object[] { holder.ID });
                }

                if (!mReadOnly)
                    SelectControls();
            }
        }
        public void ForceRepaint()
        {
            panelMain.Refresh();
        }

        /// <summary>
        /// The "Panel scroll" buttons page the whole panel in the page. UpdatePageScroll sets their
        /// state.
        /// </summary>
        private async void toolStripButtonLeft_ClickAsync(object sender, EventArgs e)
        {
            await mWebView.CallFunction("ScrollLeft");
        }

        private async void toolStripButtonRight_ClickAsync(object sender, EventArgs e)
        {
            await mWebView.CallFunction("ScrollRight");
        }

        /// <summary>
        /// The frame scroll buttons act only when a frame is the current holder, and they pass that
        /// frame's ID.
        /// </summary>
        private async void toolStripButtonScrollUp_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is Frame)
                await mWebView.CallFunction("ScrollFrameUp", new object[] { SelectedHolder.ID });
        }

        private async void toolStripButtonScrollDown_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is Frame)
                await mWebView.CallFunction("ScrollFrameDown", new object[] { SelectedHolder.ID });
        }

        private async void toolStripButtonScrollLeft_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is Frame)
                await mWebView.CallFunction("ScrollFrameLeft", new object[] { SelectedHolder.ID });
        }

        private async void toolStripButtonScrollRight_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is Frame)
                await mWebView.CallFunction("ScrollFrameRight", new object[] { SelectedHolder.ID });
        }

        /// <summary>
        /// Edits the binding of a single selected control that is neither an "other" control nor a
        /// container. A MultipleObjectControl edits itself. Other controls get an AddUI dialog in
        /// edit mode, with one EditObject call for each binding interface the control implements. A
        /// change is written back with a restart.
        /// </summary>
        public void ShowControlObjectSettings()
        {
            if (mIsDialogOpen)
            {
                return;
            }
            if (SelectedControls.Count == 1 && !(SelectedControls[0] is IThemeControlOther) && !(SelectedControls[0] is IThemeContainer))
            {
                IThemeControl selCtrl = SelectedControls[0];

                if (selCtrl is MultipleObjectControl moc)
                {
                    mIsDialogOpen = true;
                    // Posted, like the other dialogs, so it opens after the current double-click
                    // message has been handled, and the guard is cleared even if the edit throws.
                    mSyncContext.Post(_ =>
                    {
                        try
                        {
                            moc.EditObject(Node);
                            SetControls(true);
                        }
                        finally
                        {
                            mIsDialogOpen = false;
                        }
                    }, null);
                    return;
                }

                var addForm = new AddUI(mConfig);
                addForm.Init(Node, SelectedHolder, AddUIGroup.Object, this);
                var objCtrl = SelectedControls[0] as IObjectControl;
                if (objCtrl != null)
                    addForm.EditObject(Node, (IThemeControl)objCtrl, objCtrl.CMObject, "Edit");
                var valueCtrl = SelectedControls[0] as IValueControl;
                if (valueCtrl != null)
                    addForm.EditObject(Node, (IThemeControl)valueCtrl, valueCtrl.ObjectValue, "Edit");
                var funcCtrl = SelectedControls[0] as IFunctionControl;
                if (funcCtrl != null)
                    addForm.EditObject(Node, (IThemeControl)funcCtrl, funcCtrl.ObjectFunction, "Edit");
                var targetCtrl = SelectedControls[0] as ILinkControl;
                if (targetCtrl != null)
                    addForm.EditObject(Node, (IThemeControl)targetCtrl, targetCtrl.TargetPanel, "Edit");
                mIsDialogOpen = true;
                mSyncContext.Post(_ =>
                {
                    try
                    {
                        addForm.ShowDialog();
                        // On OK, only the bound values are copied from the dialog's result control
                        // to the control that is first in SelectedControls when the dialog closes,
                        // one value for each interface both controls implement.
                        if (addForm.DialogResult == DialogResult.OK)
                        {
                            var currentChangedUI = addForm.CurrentUI;
                            if (currentChangedUI is IObjectControl ucmdRes)
                                ((IObjectControl)SelectedControls[0]).CMObject = ucmdRes.CMObject;
                            if (currentChangedUI is IValueControl uvRes)
                                ((IValueControl)SelectedControls[0]).ObjectValue = uvRes.ObjectValue;
                            if (currentChangedUI is IFunctionControl ufRes)
                                ((IFunctionControl)SelectedControls[0]).ObjectFunction = ufRes.ObjectFunction;
                            if (currentChangedUI is ILinkControl ulRes)
                                ((ILinkControl)SelectedControls[0]).TargetPanel = ulRes.TargetPanel;
                            SetControls(true);
                        }
                    }
                    finally
                    {
                        mIsDialogOpen = false;
                    }
                }, null);
            }
        }

        /// <summary>
        /// Detaches the panel from its master by clearing the referenced host and the object name,
        /// writes MasterPanel back, and lets RefreshBrowserAsync decide the read-only state again
        /// from the link string.
        /// </summary>
        private void toolStripButtonClearReference_Click(object sender, EventArgs e)
        {
            Panel.MasterPanel.ReferencedHost = null;
            Panel.MasterPanel.ObjectName = "";
            Node.SetSetting("MasterPanel", Panel.MasterPanel);
            this.RefreshBrowserAsync();
        }

        private void toolStripButtonEditMaster_Click(object sender, EventArgs e)
        {
            // Moves the config's selection to the master panel's node, using its link string.
            this.mConfig.SelectNode(Panel.MasterPanel.LinkString);
        }

        #region Move
        /// <summary>
        /// Each control moves to index 0 in selection order, in free panels and others alike. The
        /// last one processed therefore ends up first. With [A,B,C,D] and B then D selected, the
        /// result is [B,A,C,D] and then [D,B,A,C].
        /// </summary>
        private async void OnTopAsync(object sender, EventArgs e)   // Top
        {
            if (SelectedControls.Count > 0)
            {
                List<IThemeContainer> holders = new List<IThemeContainer>();
                foreach (var controlSettings in SelectedControls)
                {
                    var holder = GetHolderForControl(controlSettings);
                    if (holder == null) return;
                    if (!holders.Contains(holder))
                        holders.Add(holder);
                    int idx = holder.Controls.IndexOf(controlSettings);
                    holder.Controls.RemoveAt(idx);
                    holder.Controls.Insert(0, controlSettings);
                }
                SetControls(true);
                foreach (var h in holders)
                {
                    await RefreshReorderedControlAsync(h, "Top");
                }
            }
        }
        /// <summary>
        /// The selection is reversed first, so each control in turn goes to the end and the
        /// original order is kept. With [A,B,C,D] and A and C selected, C moves first to give
        /// [A,B,D,C], and then A gives [B,D,C,A]. After removal, the index containerLength-1 is the
        /// end of the list.
        /// </summary>
        private async void OnBottomAsync(object sender, EventArgs e)   // Bottom
        {
            if (SelectedControls.Count > 0)
            {
                SelectedControls.Reverse();

                List<IThemeContainer> holders = new List<IThemeContainer>();
                foreach (var controlSettings in SelectedControls)
                {
                    var holder = GetHolderForControl(controlSettings);
                    if (holder == null) return;
                    if (!holders.Contains(holder))
                        holders.Add(holder);
                    if (holder is PanelBase { PositioningType: PositioningTypes.Free })
                    {
                        int idx = holder.Controls.IndexOf(controlSettings);
                        holder.Controls.RemoveAt(idx);
                        holder.Controls.Add(controlSettings);
                    }
                    else
                    {
                        int containerLength = holder.Controls.Count;
                        int idx = holder.Controls.IndexOf(controlSettings);
                        holder.Controls.RemoveAt(idx);
                        holder.Controls.Insert(containerLength - 1, controlSettings);
                    }
                }
                SetControls(true);
                foreach (var h in holders)
                {
                    await RefreshReorderedControlAsync(h, "Bottom");
                }
            }
        }
        #endregion

        #region IHolderUi members
        /// <summary>
        /// Depth-first search from the panel for the container whose direct controls include this
        /// control's ID. It returns null when the control is in none of them.
        /// </summary>
        public IThemeContainer GetHolderForControl(IThemeControl controlSettings)
        {
            return SearchControlHolderLoop(Panel, controlSettings);
        }
        #endregion

        /// <summary>
        /// A container's own children are checked before any of its descendants, so the first
        /// container that directly holds the ID is returned.
        /// </summary>
        private IThemeContainer SearchControlHolderLoop(IThemeContainer frame, IThemeControl settnigs)
        {
            if (SearchControl(frame, settnigs))
            {
                return frame;
            }
            foreach (var itm in frame.AllControls)
            {
                var holderCtrl = itm as IThemeContainer;
                if (holderCtrl != null)
                {
                    var found = SearchControlHolderLoop(holderCtrl, settnigs);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private bool SearchControl(IThemeContainer frame, IThemeControl settnigs)
        {
            foreach (var curCtrl in frame.AllControls)
            {
                if (curCtrl.ID == settnigs.ID) return true;
            }
            return false;
        }

        #region Align
        /// <summary>
        /// Uses the first selected control's Y as the reference. If a control would extend past the
        /// holder's bottom, the shared value is lowered, and every later control also gets the
        /// lowered value. For example, with top 500, holder height 600 and a control height of 150,
        /// top becomes 450 for that control and all the ones after it.
        /// </summary>
        private async void toolStripButtonSvgAlignTop_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is PanelBase { PositioningType: PositioningTypes.Free })
            {
                if (SelectedControls.Count > 0)
                {
                    var firstCtrl = SelectedControls.First();
                    int top = firstCtrl.Location.Y;

                    for (int i = 1; i < SelectedControls.Count; i++)
                    {
                        var curCtrl = SelectedControls[i];
                        if (top + curCtrl.Size.Height > SelectedHolder.Size.Height)
                            top = SelectedHolder.Size.Height - curCtrl.Size.Height;
                        curCtrl.Location = new BOSCommon.Drawing.Point(curCtrl.Location.X, top);
                    }
                }
                SetControls(true);
                await RefreshControlAsync(SelectedHolder);
            }
        }

        /// <summary>
        /// Lines up bottom edges with the first control. With the first control at Y=100 and height
        /// 50, the bottom is 150, and a control of height 80 goes to Y=70. Negative results are
        /// raised to 0.
        /// </summary>
        private async void toolStripButtonSvgAlignBottom_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var firstCtrl = SelectedControls.First();
                int bottom = firstCtrl.Location.Y + firstCtrl.Size.Height;

                for (int i = 1; i < SelectedControls.Count; i++)
                {
                    var curCtrl = SelectedControls[i];
                    int y = bottom - curCtrl.Size.Height;
                    if (y < 0) y = 0;
                    curCtrl.Location = new BOSCommon.Drawing.Point(curCtrl.Location.X, y);
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }

        /// <summary>
        /// Lines up vertical centres using integer halves. With the first control at Y=100 and
        /// height 51, the middle is 125, and a control of height 20 goes to 115. The result is
        /// clamped to stay inside the holder.
        /// </summary>
        private async void toolStripButtonSvgAlignMiddle_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var firstCtrl = SelectedControls.First();
                int middle = firstCtrl.Location.Y + firstCtrl.Size.Height / 2;

                for (int i = 1; i < SelectedControls.Count; i++)
                {
                    var curCtrl = SelectedControls[i];
                    int y = middle - curCtrl.Size.Height / 2;
                    if (y < 0) y = 0;
                    else if (y + curCtrl.Size.Height > SelectedHolder.Size.Height)
                        y = SelectedHolder.Size.Height - curCtrl.Size.Height;
                    curCtrl.Location = new BOSCommon.Drawing.Point(curCtrl.Location.X, y);
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }

        /// <summary>
        /// The horizontal counterpart of middle alignment. Centres are computed with integer halves
        /// of the widths and clamped to the holder's width.
        /// </summary>
        private async void toolStripButtonSvgAlignCenter_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var firstCtrl = SelectedControls.First();
                int middle = firstCtrl.Location.X + firstCtrl.Size.Width / 2;

                for (int i = 1; i < SelectedControls.Count; i++)
                {
                    var curCtrl = SelectedControls[i];
                    int x = middle - curCtrl.Size.Width / 2;
                    if (x < 0) x = 0;
                    else if (x + curCtrl.Size.Width > SelectedHolder.Size.Width)
                        x = SelectedHolder.Size.Width - curCtrl.Size.Width;
                    curCtrl.Location = new BOSCommon.Drawing.Point(x, curCtrl.Location.Y);
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }

        /// <summary>
        /// Uses the first selected control's X. As with Align Top, clamping to the holder's right
        /// edge lowers the shared value for every later control.
        /// </summary>
        private async void toolStripButtonSvgAlignLeft_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var firstCtrl = SelectedControls.First();
                int left = firstCtrl.Location.X;

                for (int i = 1; i < SelectedControls.Count; i++)
                {
                    var curCtrl = SelectedControls[i];
                    if (left + curCtrl.Size.Width > SelectedHolder.Size.Width)
                        left = SelectedHolder.Size.Width - curCtrl.Size.Width;
                    curCtrl.Location = new BOSCommon.Drawing.Point(left, curCtrl.Location.Y);
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }

        /// <summary>
        /// Lines up right edges with the first control. Negative results are raised to 0, and there
        /// is no clamp on the right side.
        /// </summary>
        private async void toolStripButtonSvgAlignRight_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var firstCtrl = SelectedControls.First();
                int right = firstCtrl.Location.X + firstCtrl.Size.Width;

                for (int i = 1; i < SelectedControls.Count; i++)
                {
                    var curCtrl = SelectedControls[i];
                    int x = right - curCtrl.Size.Width;
                    if (x < 0) x = 0;
                    curCtrl.Location = new BOSCommon.Drawing.Point(x, curCtrl.Location.Y);
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }

        /// <summary>
        /// Sorts by Y and keeps the first control's top and the last control's bottom. The free
        /// space between them, which is the span minus the sum of the heights, is split into
        /// count-1 equal gaps with integer division. For example, tops 0, 50, 200 with heights 20,
        /// 20, 30 give a span of 230, free space 160 and gaps of 80, so the tops become 0, 100,
        /// 200.
        /// </summary>
        private async void toolStripButtonSvgVerticalEquidistance_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var ctrlsOrdered = SelectedControls.OrderBy(x => x.Location.Y).ToList();
                int totalHeight = ctrlsOrdered.Sum(x => x.Size.Height);
                var firstCtrl = ctrlsOrdered.First();
                var lastCtrl = ctrlsOrdered.Last();
                int spacing = (lastCtrl.Location.Y + lastCtrl.Size.Height - firstCtrl.Location.Y - totalHeight)
                    / (ctrlsOrdered.Count - 1);
                int nextY = firstCtrl.Location.Y;

                foreach (var element in ctrlsOrdered)
                {
                    var curCtrl = SelectedControls.First(x => x == element);
                    curCtrl.Location = new BOSCommon.Drawing.Point(curCtrl.Location.X, nextY);
                    nextY += element.Size.Height + spacing;
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }

        /// <summary>
        /// The horizontal counterpart, working on X and widths. The remainder of the integer
        /// division is dropped, so the last control can move left by up to count-2 pixels.
        /// </summary>
        private async void toolStripButtonSvgHorizontalEquidistance_ClickAsync(object sender, EventArgs e)
        {
            if (SelectedHolder is not PanelBase { PositioningType: PositioningTypes.Free })
                return;

            if (SelectedControls.Count > 0)
            {
                var ctrlsOrdered = SelectedControls.OrderBy(x => x.Location.X).ToList();
                int totalWidth = ctrlsOrdered.Sum(x => x.Size.Width);
                var firstCtrl = ctrlsOrdered.First();
                var lastCtrl = ctrlsOrdered.Last();
                int spacing = (lastCtrl.Location.X + lastCtrl.Size.Width - firstCtrl.Location.X - totalWidth)
                    / (ctrlsOrdered.Count - 1);
                int nextX = firstCtrl.Location.X;

                foreach (var element in ctrlsOrdered)
                {
                    var curCtrl = SelectedControls.First(x => x == element);
                    curCtrl.Location = new BOSCommon.Drawing.Point(nextX, curCtrl.Location.Y);
                    nextX += element.Size.Width + spacing;
                }
            }
            SetControls(true);
            await RefreshControlAsync(SelectedHolder);
        }
        #endregion

        /// <summary>
        /// Accepts the page's JSON paging state or the plain strings "true" and "True". Empty input
        /// changes nothing. For example, MoveCount 2, CtrlCountOnePanel 3 and NumOfColumns 7 give
        /// the label "3-5 / 7" and enable both buttons, because 2&gt;0 and 2&lt;7-3.
        /// </summary>
        private void UpdatePageScroll(string data)
        {
            if (string.IsNullOrEmpty(data))
                return;
            try
            {
                if (data.StartsWith("{"))
                {
                    var info = JsonConvert.DeserializeObject<PageScrollInfo>(data);
                    if (info != null)
                    {
                        if (info.Scrollable && info.NumOfColumns > 0)
                        {
                            if (info.CtrlCountOnePanel > 1)
                            {
                                int startIdx = info.MoveCount + 1;
                                // Clamped so the last page does not go past the column count.
                                // MoveCount 5 with 3 per panel and 7 columns gives "6-7 / 7".
                                int endIdx = Math.Min(info.NumOfColumns, info.MoveCount + info.CtrlCountOnePanel);
                                toolStripLabelPanelPage.Text = $"{startIdx}-{endIdx} / {info.NumOfColumns}";
                            }
                            else
                            {
                                int idx = info.MoveCount + 1;
                                toolStripLabelPanelPage.Text = $"{idx} / {info.NumOfColumns}";
                            }
                            toolStripLabelPanelPage.Visible = true;
                            toolStripButtonLeft.Enabled = info.MoveCount > 0;
                            toolStripButtonRight.Enabled = info.MoveCount < info.NumOfColumns - info.CtrlCountOnePanel;
                        }
                        else
                        {
                            toolStripLabelPanelPage.Text = "1 / 1";
                            toolStripLabelPanelPage.Visible = false;
                            toolStripButtonLeft.Enabled = false;
                            toolStripButtonRight.Enabled = false;
                        }
                        // JSON that deserializes to an object stops here. Text that is not JSON,
                        // and JSON that deserializes to null, fall through to the older true/false
                        // format.
                        return;
                    }
                }

                // Backward compat: old format "true" or "false"
                bool bData = data == "true" || data == "True";
                toolStripButtonLeft.Enabled = bData;
                toolStripButtonRight.Enabled = bData;
                toolStripLabelPanelPage.Visible = bData;
                if (!bData)
                    toolStripLabelPanelPage.Text = "1 / 1";
            }
            catch
            {
                // After a parse error the raw text is checked as true/false. JSON text never
                // matches, so both buttons end up disabled and the label is left unchanged.
                bool bData = data == "true" || data == "True";
                toolStripButtonLeft.Enabled = bData;
                toolStripButtonRight.Enabled = bData;
            }
        }

        /// <summary>
        /// Empty input resets the frame strip. This is also the path EnableButtons uses when the
        /// holder is not a frame. Otherwise each direction button follows its own flag from the
        /// JSON.
        /// </summary>
        private void UpdateFramePageScroll(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                toolStripButtonScrollFrameUp.Enabled = false;
                toolStripButtonScrollFrameDown.Enabled = false;
                toolStripButtonScrollFrameLeft.Enabled = false;
                toolStripButtonScrollFrameRight.Enabled = false;
                toolStripLabelFramePage.Visible = false;
                toolStripLabelFramePage.Text = "1 / 1";
                return;
            }

            try
            {
                if (data.StartsWith("{"))
                {
                    var info = JsonConvert.DeserializeObject<FrameScrollInfo>(data);
                    if (info != null && info.Scrollable)
                    {
                        toolStripButtonScrollFrameUp.Enabled = info.CanScrollUp;
                        toolStripButtonScrollFrameDown.Enabled = info.CanScrollDown;
                        toolStripButtonScrollFrameLeft.Enabled = info.CanScrollLeft;
                        toolStripButtonScrollFrameRight.Enabled = info.CanScrollRight;

                        if (info.Orientation == 0) // Vertical
                        {
                            // A range is shown only when some rows are hidden and more than one
                            // row is visible. For example, StartRow 4, EndRow 6, TotalRows 10 and
                            // VisibleRows 3 give "4-6 / 10", and with one visible row the label
                            // shows just "4 / 10".
                            if (info.TotalRows > info.VisibleRows && info.VisibleRows > 1)
                                toolStripLabelFramePage.Text = $"{info.StartRow}-{info.EndRow} / {info.TotalRows}";
                            else
                                toolStripLabelFramePage.Text = $"{info.StartRow} / {info.TotalRows}";
                        }
                        else // Horizontal
                        {
                            if (info.TotalCols > info.VisibleCols && info.VisibleCols > 1)
                                toolStripLabelFramePage.Text = $"{info.StartCol}-{info.EndCol} / {info.TotalCols}";
                            else
                                toolStripLabelFramePage.Text = $"{info.StartCol} / {info.TotalCols}";
                        }
                        toolStripLabelFramePage.Visible = true;
                        return;
                    }
                }

                // Frame is not scrollable or invalid data — disable all scroll buttons
                toolStripButtonScrollFrameUp.Enabled = false;
                toolStripButtonScrollFrameDown.Enabled = false;
                toolStripButtonScrollFrameLeft.Enabled = false;
                toolStripButtonScrollFrameRight.Enabled = false;
                toolStripLabelFramePage.Visible = false;
                toolStripLabelFramePage.Text = "1 / 1";
            }
            catch
            {
                // After a parse error the buttons are disabled and the label is hidden, but its
                // text is not reset.
                toolStripButtonScrollFrameUp.Enabled = false;
                toolStripButtonScrollFrameDown.Enabled = false;
                toolStripButtonScrollFrameLeft.Enabled = false;
                toolStripButtonScrollFrameRight.Enabled = false;
                toolStripLabelFramePage.Visible = false;
            }
        }
    }
}
