/*
 * Shows a tree of NodeHost objects in a WinForms TreeView, paints each row itself, and in edit
 * mode lets the user add, rename, copy, paste, delete, move and drag nodes. The Show and
 * UpdateDevicesStyle methods store Config and the root host, then build TreeNodes whose Tag holds
 * the matching NodeHost. Add, paste, delete, move and drop change the NodeHost model first, then
 * call RecreateSubTree to rebuild the affected branch and SelectPath to reselect the node by its
 * path. OnAfterSelect recomputes the Add/Paste/Edit/Delete/Move flags that enable the context menu
 * items and gate DeleteNode and RenameNode. Painting takes colour swatches, media thumbnails and
 * icons from per-host caches, and a background load repaints the tree once a remote icon arrives.
 * Config has to be set through one of the Show methods before painting or editing, because most
 * paths call it directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BOSCommon;
using BOSCommon.Data;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Log;
using BOSCommon.Log.Undo;
using BOSCommon.Object;
using BOSCommon.NameSpace;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using BOSCommon.Helpers.Namespace;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Forms;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.Node.Common;
using BOSCommon.Interfaces;

using UICommon.Controls;

namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>
    /// Every TreeNode built here carries its NodeHost in Tag, and most methods cast Tag straight to
    /// NodeHost, so nodes added from outside must follow the same rule.
    /// </summary>
    public class NodeTreeView : TreeView
    {
        /// <summary>
        /// Static lock object, so the four move methods of every instance serialize on the same
        /// monitor.
        /// </summary>
        private static readonly object _nodesAreBeingMoved = new object();
        /// <summary>
        /// Fill for nodes whose BackColor has this exact ARGB value; OnDrawNode compares BackColor
        /// by value to pick it.
        /// </summary>
        private static readonly Brush HighlightedNodeBrush = new SolidBrush(Color.FromArgb(255, 250, 197, 28));
        /// <summary>
        /// Static font used for the "!" drawn inside notification badges, shared by all instances.
        /// </summary>
        private static readonly Font NotificationFont = new Font("Arial", 8);

        /// <summary>
        /// Handler signature for NodeDeleted; it carries only the sender, not the removed node.
        /// </summary>
        public delegate void NodeDeletedEventHandler(object sender);
        /// <summary>
        /// Filter chosen in UpdateDevicesStyle; TreeNodeContainsCompatibleType reads it to decide
        /// which members make a node worth keeping.
        /// </summary>
        private ShowFilter mShowTaskInputProperties;
        /// <summary>
        /// Set by GoBack and GoFwd before they select a node, so that the following
        /// RefreshNavigation does not record the history jump itself; RefreshNavigation and
        /// CancelNavigation clear it.
        /// </summary>
        private bool mNavigating;
        /// <summary>
        /// Rename permission for the selected node, recomputed in OnAfterSelect and checked by
        /// RenameNode and OnAfterLabelEdit.
        /// </summary>
        private bool EditEnabled;
        /// <summary>
        /// Permissions for the selected node, recomputed in OnAfterSelect and copied onto the
        /// matching menu items; DeleteNode also checks DeleteEnabled itself.
        /// </summary>
        public bool AddEnabled, PasteEnabled, DeleteEnabled, MoveEnabled;

        /// <summary>
        /// Host the tree was built from; DeleteNode reads its UsersHost when checking
        /// administrators.
        /// </summary>
        private NodeHost mConfiguration;

        /// <summary>
        /// Navigation history of NavigationData entries, each holding a previous and a current
        /// path; GoBack undoes and GoFwd redoes entries.
        /// </summary>
        private UndoBuffer mNavigation;

        /// <summary>
        /// Win32 tree view message that sets extended styles; wParam is the mask and lParam the new
        /// value.
        /// </summary>
        private const int TVM_SETEXTENDEDSTYLE = 0x112C;
        /// <summary>
        /// Extended style flag that makes the native tree view double-buffer its painting.
        /// </summary>
        private const int TVS_EX_DOUBLEBUFFER = 0x4;
        /// <summary>
        /// Win32 vertical scroll message; DragScroll sends wParam 0 to scroll one line up and 1 to
        /// scroll one line down.
        /// </summary>
        private const int WM_VSCROLL = 0x115;

        /// <summary>
        /// Raw SendMessage import with int parameters, used for the extended style and for drag
        /// scrolling.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);


        #region UI

        /// <summary>
        /// Context menu with every edit command; it is only attached to the tree by EnableEditMode.
        /// </summary>
        private ContextMenuStrip toolStripRightClickTree;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuAdd;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuDelete;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuRename;
        private ToolStripSeparator toolStripSeparator6;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuCopy;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuPaste;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuCut;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuMoveTop;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuMoveUp;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuMoveDown;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuMoveBottom;
        private ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemEditValues;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemEditSettings;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemExport;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemImport;
        private ToolStripSeparator toolStripSeparator4;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemUndo;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemRedo;
        private ToolStripSeparator toolStripSeparator5;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemSvgHelp;
        private UICommon.Controls.ToolStripMenuItemSvg toolStripMenuItemFunctions;

        /// <summary>
        /// Set by ShowConfiguration, ShowConfigurationClone, UpdateDevicesStyle and
        /// ShowConfigurationSubNodes; null until one of them runs.
        /// </summary>
        private IConfig Config { get; set; }
        public event NodeDeletedEventHandler NodeDeleted;

        /// <summary>
        /// Raised for every node double-click, with the original sender and arguments passed
        /// through unchanged.
        /// </summary>
        public event EventHandler<TreeNodeMouseClickEventArgs> OnDeviceTreeviewDoubleClicked;

        /// <summary>
        /// Only the double-click and key handlers are attached here; the edit handlers are added
        /// later by EnableEditMode.
        /// </summary>
        public NodeTreeView()
        {
            InitializeComponent();
            this.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(DeviceTreeView_DoubleClick);
            this.KeyDown += NodeTreeView_KeyDownAsync;


            // History starts empty; RefreshNavigation adds the first entry.
            mNavigation = new UndoBuffer();

            // Enable double-buffering
            this.DoubleBuffered = true;
            // Managed double buffering together with painting only in WM_PAINT; OnHandleCreated
            // also turns on native double buffering.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.UpdateStyles();
        }

        /// <summary>
        /// async void, so an exception that escaped this method could not be awaited by the caller;
        /// the try block catches them, including the one thrown when Config is still null.
        /// </summary>
        private async void NodeTreeView_KeyDownAsync(object sender, KeyEventArgs e)
        {
            // Only Ctrl+Shift+M is handled; every other key goes through unchanged.
            if (e.Control && e.Shift && e.KeyCode == Keys.M) // Check for CTRL+SHIFT+M
            {
                try
                {
                    await Config.ToggleMessagingAsync();
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Error toggling messaging: {ex.Message}");
                }
            }
        }

        #endregion

        /// <summary>
        /// Forwards a node double-click to OnDeviceTreeviewDoubleClicked when it has subscribers.
        /// </summary>
        private void DeviceTreeView_DoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (OnDeviceTreeviewDoubleClicked != null)
            {
                OnDeviceTreeviewDoubleClicked(sender, e);
            }
        }

        /// <summary>
        /// Scrolls while dragging near an edge: within 20 pixels of the bottom it scrolls one line
        /// down, within 20 pixels of the top one line up. Example: Height 300 and cursor at y 285
        /// gives 305 &gt; 300, so it scrolls down; at y 10 it scrolls up; at y 150 nothing happens.
        /// </summary>
        private void DragScroll(object sender, System.Windows.Forms.DragEventArgs e)
        {
            Point localPoint = PointToClient(Cursor.Position);
            if (localPoint.Y + 20 > Height)
            {
                SendMessage(Handle, WM_VSCROLL, 1, 0);
            }
            else
            {
                if (localPoint.Y < 20)
                {
                    SendMessage(Handle, WM_VSCROLL, 0, 0);
                }
            }
        }

        /// <summary>
        /// Together with EnableEdit, turns on the red error badges drawn in OnDrawNode.
        /// </summary>
        public bool HasErrorNotifications { get; set; } = false;

        /// <summary>
        /// The extended style can only be sent once a window handle exists; running it here also
        /// applies the style again whenever the handle is recreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _ = SendMessage(this.Handle, TVM_SETEXTENDEDSTYLE, TVS_EX_DOUBLEBUFFER, TVS_EX_DOUBLEBUFFER);
        }

        /// <summary>
        /// Called for each node once DrawMode is OwnerDrawText, which the Show methods set after
        /// building the tree; it draws the background and text, then a square image left of the
        /// text, then optional badges.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            try
            {
                // Check if the DrawTreeNodeEventArgs.Node is visible.  If it is not
                // visible, then it was created but hasn't yet been Loaded and validated by
                // the TreeView.  Visible will be forced to false by the TreeView only for
                // the nodes that are forced off the bottom of last visible line and it's
                // immediate children.  Until that line is deleted, Visible should
                // become true for nodes that have an index less than the logically last
                // node - usually the bottom node.  But that last node may not be loaded
                // yet either, so it and it's immediate children might be Visible = false.

                if (e.Node.IsVisible == false)
                {
                    return;
                }

                // A node without its own font or fore colour uses the tree's.
                Font nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;
                Color fore = e.Node.ForeColor;
                if (fore == Color.Empty)
                {
                    fore = e.Node.TreeView.ForeColor;
                }

                // WordBreak lets long text wrap inside the bounds instead of running past them.
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
                string nodeText = e.Node.Text;

                // The selected node always uses the system highlight colours, whatever its
                // BackColor.
                if (e.Node == e.Node.TreeView.SelectedNode)
                {
                    fore = SystemColors.HighlightText;
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                    TextRenderer.DrawText(e.Graphics, nodeText, nodeFont, e.Bounds, fore, flags);
                }
                else
                {
                    // Other nodes get the highlight fill only when BackColor equals the brush
                    // colour exactly; any other BackColor is painted as the plain window colour.
                    if (e.Node.BackColor == Color.FromArgb(255, 250, 197, 28))
                    {
                        e.Graphics.FillRectangle(HighlightedNodeBrush, e.Bounds);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                    }

                    TextRenderer.DrawText(e.Graphics, nodeText, nodeFont, e.Bounds, fore, flags);
                }

                // Clears a square as tall as the row to the left of the text bounds. Example: Left
                // 40 and Height 18 clear x 21 to 39, and the swatch, thumbnail or icon below is
                // drawn on that same square.
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds.Left - e.Bounds.Height - 1, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                if (e.Node.Tag is NodeHost host)
                {
                    // Nodes of this one type string show a colour swatch from GetColor instead of
                    // an icon; a null colour leaves the square blank.
                    if (host.NodeObject.TypeString == "DorroFen.Template.SystemColor, DorroFen")
                    {
                        BOSCommon.Drawing.Color color = host.GetColor();
                        if (color != null)
                        {
                            using (SolidBrush brush = new SolidBrush(color.ToWindowsColor()))
                            {
                                e.Graphics.FillRectangle(brush, e.Bounds.Left - e.Bounds.Height - 1, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                            }
                        }
                    }
                    else if (host.MediaFile != null)
                    {
                        Image mediaImage = GetMediaThumbnail(host, e.Bounds.Height);
                        if (mediaImage != null)
                        {
                            e.Graphics.DrawImage(mediaImage, e.Bounds.Left - e.Bounds.Height - 1, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                        }
                    }
                    else
                    {
                        // Any other node shows its icon, which can be the type placeholder while
                        // the real icon loads in the background.
                        Image icon = GetNodeIcon(host, e.Bounds.Height);
                        if (icon != null)
                        {
                            e.Graphics.DrawImage(icon, e.Bounds.Left - e.Bounds.Height - 1, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                        }
                    }

                    // The yellow badge appears only on nodes of the type string checked below, and
                    // only while LicenseError or NewUpdates is set.
                    if (LicenseError || NewUpdates)
                    {
                        if (host.NodeObject.TypeString == "DorroFen.Building, DorroFen")
                        {
                            DrawNotificationCircle(e);
                        }
                    }

                    if (EnableEdit && HasErrorNotifications)
                    {
                        // The red badge is checked only for collapsed nodes or hosts that report
                        // references in error, so an expanded parent does not repeat a badge its
                        // children already show.
                        if (e.Node.IsExpanded == false || host.HasRefenrencesInError == true)
                        {
                            if (host.HasErrorNotification())
                            {
                                DrawNotificationCircle(e, Brushes.Red, Color.White);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        public bool Local
        {
            get; set;
        }


        /// <summary>
        /// Resized media thumbnail per host; an entry is replaced when its source or size changes
        /// and all of them are disposed in Dispose.
        /// </summary>
        private readonly Dictionary<NodeHost, MediaThumbnail> _mediaThumbnails = new Dictionary<NodeHost, MediaThumbnail>();
        /// <summary>
        /// Icon keys with a background load in progress; Add returning false stops a second load
        /// for the same key.
        /// </summary>
        private readonly HashSet<(string Path, int Size)> _iconsLoading = new HashSet<(string, int)>();
        /// <summary>
        /// Icon keys whose load failed; GetNodeIcon does not start them again and keeps the
        /// placeholder.
        /// </summary>
        private readonly HashSet<(string Path, int Size)> _iconsFailed = new HashSet<(string, int)>();
        /// <summary>
        /// Count of one, so only one background media load runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _iconLoadSlot = new SemaphoreSlim(1);

        /// <summary>
        /// Cache entry holding the source array reference, the pixel size and the resized bitmap,
        /// which is null when the media could not be read.
        /// </summary>
        private sealed record MediaThumbnail(byte[] Source, int Size, Bitmap Bitmap);

        /// <summary>
        /// Returns a size × size bitmap for the host's media, building it only when the cache entry
        /// is missing or stale. The bitmap stays owned by the cache, so callers must not dispose
        /// it.
        /// </summary>
        private Bitmap GetMediaThumbnail(NodeHost host, int size)
        {
            // Resizing a media file on every paint is expensive; cache the
            // resized thumbnail per host and reuse it while Source and Size
            // are unchanged.
            byte[] source = host.MediaFile;
            // Source is compared by reference: a new array with the same bytes still counts as
            // changed. Example: the row height changing from 18 to 24 misses the cache and builds
            // a 24 × 24 thumbnail.
            if (_mediaThumbnails.TryGetValue(host, out MediaThumbnail cached) && cached.Source == source && cached.Size == size)
            {
                return cached.Bitmap;
            }

            Bitmap thumbnail = null;
            try
            {
                // The decoded image is resized into a new square bitmap and then disposed; only
                // the resized copy is kept.
                using (Bitmap original = Config.GetImageFromArray(source, host.Name, size))
                {
                    thumbnail = new Bitmap(original, size, size);
                }
            }
            catch (Exception)
            {
                // Unreadable media yields a null thumbnail; the placeholder
                // value is cached as well so the read is not retried on every
                // paint while the Source stays the same.
            }

            // The replaced entry's bitmap is disposed before the new entry is stored, so stale
            // bitmaps do not pile up.
            cached?.Bitmap?.Dispose();
            _mediaThumbnails[host] = new MediaThumbnail(source, size, thumbnail);
            return thumbnail;
        }

        /// <summary>
        /// Returns the host's icon at once when it needs no download or its buffer for this size is
        /// already present; otherwise it starts a background load and returns the type placeholder.
        /// </summary>
        private Image GetNodeIcon(NodeHost host, int size)
        {
            // Already cached icons are returned synchronously.
            ImageReference icon = host.GetIconReference();
            if (icon == null || icon.GetMediaBuffer(size) != null)
            {
                return host.GetIcon(size);
            }

            // Icon not available yet (remote media is still being downloaded):
            // show the node type icon as placeholder and load the real icon in
            // the background, so the tree view is not blocked by the download.
            var key = (icon.WebPath, size);
            // A new load starts only when the key has not failed before and is not already
            // loading.
            if (_iconsFailed.Contains(key) == false && _iconsLoading.Add(key))
            {
                LoadIconInBackground(icon, key);
            }

            // Placeholder taken from the node type's icon until the real one is available.
            return Config.GetIcon(host.NodeTypeInfo.Icon, size);
        }

        /// <summary>
        /// async void started from painting on the UI thread; the awaits resume on the WinForms
        /// synchronization context, so the two HashSets and Invalidate are touched on the UI
        /// thread.
        /// </summary>
        private async void LoadIconInBackground(ImageReference icon, (string Path, int Size) key)
        {
            try
            {
                // Config is read once before waiting, so the load uses the configuration that was
                // current when it started.
                IConfig config = Config;
                await _iconLoadSlot.WaitAsync();
                try
                {
                    // GetMedia runs on the thread pool so painting is not blocked; afterwards its
                    // result is read through icon.GetMediaBuffer.
                    await Task.Run(() => config.GetMedia(icon, key.Size));
                }
                finally
                {
                    // Released in finally, so a failing load does not hold back the loads waiting
                    // behind it.
                    _iconLoadSlot.Release();
                }
                // A load that finishes but leaves no buffer for this size counts as failed, the
                // same as an exception.
                if (icon.GetMediaBuffer(key.Size) == null)
                {
                    _iconsFailed.Add(key);
                }
            }
            catch (Exception)
            {
                // Unreadable media yields the node type icon as placeholder,
                // like the fallback above; the failure is remembered so the
                // read is not retried on every repaint.
                _iconsFailed.Add(key);
            }
            finally
            {
                // Removed in every case so the key can be loaded again once it has left the failed
                // set.
                _iconsLoading.Remove(key);
            }

            try
            {
                // The repaint lets GetNodeIcon find the buffer and draw the real icon; it is
                // skipped once the control is disposed or has no handle.
                if (IsDisposed == false && IsHandleCreated)
                {
                    Invalidate();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the cached thumbnail bitmaps and the semaphore together with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (MediaThumbnail value in _mediaThumbnails.Values)
                {
                    value.Bitmap?.Dispose();
                }
                _mediaThumbnails.Clear();
                _iconLoadSlot.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Yellow badge with black "!" text.
        /// </summary>
        private static void DrawNotificationCircle(DrawTreeNodeEventArgs e)
        {
            DrawNotificationCircle(e, Brushes.Yellow, Color.Black);
        }
        private static void DrawNotificationCircle(DrawTreeNodeEventArgs e, Brush background, Color foreColor)
        {
            // Circle inset from the image square. Example: Left 40, Top 0 and Height 18 give x 19,
            // y 6 and a 12 × 12 circle.
            Rectangle circle = new Rectangle(e.Bounds.Left - e.Bounds.Height - 3, e.Bounds.Top + 6, e.Bounds.Height - 6, e.Bounds.Height - 6);

            e.Graphics.FillEllipse(background, circle);
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
            // The text rectangle is moved 2 pixels right so the "!" sits centred in the circle.
            circle.X = circle.Left + 2;
            TextRenderer.DrawText(e.Graphics, "!", NotificationFont, circle, foreColor, flags);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup: creates the context menu with its shortcut keys and click handlers, a
        /// one-image list, and the AfterSelect and NodeMouseClick handlers, which stay attached
        /// whether or not edit mode is on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeTreeView));
            toolStripRightClickTree = new ContextMenuStrip(components);
            toolStripMenuAdd = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuDelete = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuRename = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripMenuCopy = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuPaste = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuCut = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator6 = new ToolStripSeparator();
            toolStripMenuMoveTop = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuMoveUp = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuMoveDown = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuMoveBottom = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator4 = new ToolStripSeparator();
            toolStripMenuItemUndo = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuItemRedo = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator2 = new ToolStripSeparator();
            toolStripMenuItemExport = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuItemImport = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator3 = new ToolStripSeparator();
            toolStripMenuItemEditValues = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuItemEditSettings = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripMenuItemFunctions = new UICommon.Controls.ToolStripMenuItemSvg();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripMenuItemSvgHelp = new UICommon.Controls.ToolStripMenuItemSvg();
            imageList1 = new ImageList(components);

            toolStripRightClickTree.SuspendLayout();
            SuspendLayout();
            // 
            // toolStripRightClickTree
            // 
            toolStripRightClickTree.ImageScalingSize = new Size(24, 24);
            toolStripRightClickTree.Items.AddRange(new ToolStripItem[] {
            toolStripMenuAdd,
            toolStripMenuDelete,
            toolStripMenuRename,
            toolStripSeparator1,
            toolStripMenuCopy,
            toolStripMenuPaste,
            toolStripMenuCut,
            toolStripSeparator6,
            toolStripMenuMoveTop,
            toolStripMenuMoveUp,
            toolStripMenuMoveDown,
            toolStripMenuMoveBottom,
            toolStripSeparator4,
            toolStripMenuItemUndo,
            toolStripMenuItemRedo,
            toolStripSeparator2,
            toolStripMenuItemExport,
            toolStripMenuItemImport,
            toolStripSeparator3,
            toolStripMenuItemEditSettings,
            toolStripMenuItemEditValues,
            toolStripMenuItemFunctions,
            toolStripSeparator5,
            toolStripMenuItemSvgHelp});
            toolStripRightClickTree.Name = "contextMenuStrip1";
            toolStripRightClickTree.Size = new Size(268, 550);
            toolStripRightClickTree.Text = "Cut";
            // 
            // toolStripMenuAddSvg
            // 
            toolStripMenuAdd.ImageSvg = "Add";
            toolStripMenuAdd.Name = "toolStripMenuAdd";
            toolStripMenuAdd.ShortcutKeys = ((Keys)(Keys.Control | Keys.A));
            toolStripMenuAdd.Size = new Size(267, 30);
            toolStripMenuAdd.Text = "Add";
            toolStripMenuAdd.Click += new EventHandler(this.toolStripButtonAddDevice_Click);
            // 
            // toolStripMenuDeleteSvg
            // 
            toolStripMenuDelete.ImageSvg = "Delete";
            toolStripMenuDelete.Name = "toolStripMenuDelete";
            toolStripMenuDelete.ShortcutKeys = Keys.Delete;
            toolStripMenuDelete.Size = new Size(267, 30);
            toolStripMenuDelete.Text = "Delete";
            toolStripMenuDelete.Click += new EventHandler(this.toolStripButtonDeleteDevice_Click);
            // 
            // toolStripMenuRenameSvg
            // 
            toolStripMenuRename.ImageSvg = "Edit";
            toolStripMenuRename.Name = "toolStripMenuRename";
            toolStripMenuRename.ShortcutKeys = Keys.F2;
            toolStripMenuRename.Size = new Size(267, 30);
            toolStripMenuRename.Text = "Rename";
            toolStripMenuRename.Click += new EventHandler(this.toolStripButtonRenameDevice_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(264, 6);
            // 
            // toolStripMenuCopySvg
            // 
            toolStripMenuCopy.ImageSvg = "Copy";
            toolStripMenuCopy.Name = "toolStripMenuCopy";
            toolStripMenuCopy.ShortcutKeys = ((Keys)(Keys.Control | Keys.C));
            toolStripMenuCopy.Size = new Size(267, 30);
            toolStripMenuCopy.Text = "Copy";
            toolStripMenuCopy.Click += new EventHandler(this.toolStripButtonCopyDevice_Click);
            // 
            // toolStripMenuPasteSvg
            // 
            toolStripMenuPaste.ImageSvg = "Paste";
            toolStripMenuPaste.Name = "toolStripMenuPaste";
            toolStripMenuPaste.ShortcutKeys = ((Keys)(Keys.Control | Keys.V));
            toolStripMenuPaste.Size = new Size(267, 30);
            toolStripMenuPaste.Text = "Paste";
            toolStripMenuPaste.Click += new EventHandler(this.toolStripButtonPasteDevice_Click);
            // 
            // toolStripMenuCutSvg
            // 
            toolStripMenuCut.ImageSvg = "Cut";
            toolStripMenuCut.Name = "toolStripMenuCut";
            toolStripMenuCut.ShortcutKeys = ((Keys)(Keys.Control | Keys.X));
            toolStripMenuCut.Size = new Size(267, 30);
            toolStripMenuCut.Text = "Cut";
            toolStripMenuCut.Click += new EventHandler(this.toolStripButtonCutDevice_Click);
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(264, 6);
            // 
            // toolStripMenuMoveTopSvg
            // 
            toolStripMenuMoveTop.ImageSvg = "Top";
            toolStripMenuMoveTop.Name = "toolStripMenuMoveTop";
            toolStripMenuMoveTop.ShortcutKeys = ((Keys)((Keys.Control | Keys.Shift) | Keys.Up));
            toolStripMenuMoveTop.Size = new Size(267, 30);
            toolStripMenuMoveTop.Text = "Move To Top";
            toolStripMenuMoveTop.Click += new EventHandler(this.toolStripMenuMoveTop_Click);
            // 
            // toolStripMenuMoveUpSvg
            // 
            toolStripMenuMoveUp.ImageSvg = "Up";
            toolStripMenuMoveUp.Name = "toolStripMenuMoveUp";
            toolStripMenuMoveUp.ShortcutKeys = ((Keys)(Keys.Control | Keys.Up));
            toolStripMenuMoveUp.Size = new Size(267, 30);
            toolStripMenuMoveUp.Text = "Move Up";
            toolStripMenuMoveUp.Click += new EventHandler(this.toolStripMenuMoveUp_Click);
            // 
            // toolStripMenuMoveDownSvg
            // 
            toolStripMenuMoveDown.ImageSvg = "Down";
            toolStripMenuMoveDown.Name = "toolStripMenuMoveDown";
            toolStripMenuMoveDown.ShortcutKeys = ((Keys)(Keys.Control | Keys.Down));
            toolStripMenuMoveDown.Size = new Size(267, 30);
            toolStripMenuMoveDown.Text = "Move Down";
            toolStripMenuMoveDown.Click += new EventHandler(this.toolStripMenuMoveDown_Click);
            // 
            // toolStripManuMoveBottomSvg
            // 
            toolStripMenuMoveBottom.ImageSvg = "Bottom";
            toolStripMenuMoveBottom.Name = "toolStripMenuMoveBottom";
            toolStripMenuMoveBottom.ShortcutKeys = ((Keys)((Keys.Control | Keys.Shift) | Keys.Down));
            toolStripMenuMoveBottom.Size = new Size(267, 30);
            toolStripMenuMoveBottom.Text = "Move To Bottom";
            toolStripMenuMoveBottom.Click += new EventHandler(this.toolStripMenuMoveBottom_Click);
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(264, 6);
            // 
            // toolStripMenuItemUndoSvg
            // 
            toolStripMenuItemUndo.ImageSvg = "Undo";
            toolStripMenuItemUndo.Name = "toolStripMenuItemUndo";
            toolStripMenuItemUndo.ShortcutKeys = ((Keys)(Keys.Control | Keys.Z));
            toolStripMenuItemUndo.Size = new Size(267, 30);
            toolStripMenuItemUndo.Text = "Undo";
            toolStripMenuItemUndo.Click += new EventHandler(this.toolStripButtonUndo_Click);
            // 
            // toolStripMenuItemRedoSvg
            // 
            toolStripMenuItemRedo.ImageSvg = "Redo";
            toolStripMenuItemRedo.Name = "toolStripMenuItemRedo";
            toolStripMenuItemRedo.ShortcutKeys = ((Keys)(Keys.Control | Keys.Y));
            toolStripMenuItemRedo.Size = new Size(267, 30);
            toolStripMenuItemRedo.Text = "Redo";
            toolStripMenuItemRedo.Click += new EventHandler(this.toolStripButtonRedo_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(264, 6);
            // 
            // toolStripMenuItemExportSvg
            // 
            toolStripMenuItemExport.ImageSvg = "Export";
            toolStripMenuItemExport.Name = "toolStripMenuItemExport";
            toolStripMenuItemExport.ShortcutKeys = ((Keys)(Keys.Control | Keys.E));
            toolStripMenuItemExport.Size = new Size(267, 30);
            toolStripMenuItemExport.Text = "Export";
            toolStripMenuItemExport.Click += new EventHandler(this.toolStripMenuItemExport_Click);
            // 
            // toolStripMenuItemImportSvg
            // 
            toolStripMenuItemImport.ImageSvg = "Import";
            toolStripMenuItemImport.Name = "toolStripMenuItemImport";
            toolStripMenuItemImport.ShortcutKeys = ((Keys)(Keys.Control | Keys.I));
            toolStripMenuItemImport.Size = new Size(267, 30);
            toolStripMenuItemImport.Text = "Import";
            toolStripMenuItemImport.Click += new EventHandler(this.toolStripMenuItemImport_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(264, 6);

            // 
            // toolStripMenuItemEditValuesSvg
            // 
            toolStripMenuItemEditValues.ImageSvg = "More";
            toolStripMenuItemEditValues.Name = "toolStripMenuItemEditValues";
            toolStripMenuItemEditValues.ShortcutKeys = Keys.F3;
            toolStripMenuItemEditValues.Size = new Size(267, 30);
            toolStripMenuItemEditValues.Text = "Values";
            toolStripMenuItemEditValues.Click += new EventHandler(this.toolStripButtonEditValues_Click);
            // 
            // toolStripMenuItemEditSettingsSvg
            // 
            toolStripMenuItemEditSettings.ImageSvg = "ListButtons";
            toolStripMenuItemEditSettings.Name = "toolStripMenuItemEditSettings";
            toolStripMenuItemEditSettings.ShortcutKeys = Keys.F4;
            toolStripMenuItemEditSettings.Size = new Size(267, 30);
            toolStripMenuItemEditSettings.Text = "Settings";
            toolStripMenuItemEditSettings.Click += new EventHandler(this.toolStripMenuItemEditSettings_Click);
            // 
            // toolStripMenuItemFunctionsSvg
            // 
            toolStripMenuItemFunctions.ImageSvg = "Function";
            toolStripMenuItemFunctions.Name = "toolStripMenuItemFunctions";
            toolStripMenuItemFunctions.ShortcutKeys = Keys.F5;
            toolStripMenuItemFunctions.Size = new Size(267, 30);
            toolStripMenuItemFunctions.Text = "Functions";
            toolStripMenuItemFunctions.Click += new EventHandler(this.toolStripMenuItemFunctions_Click);
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(264, 6);
            // 
            // toolStripMenuItemSvgHelp
            // 
            toolStripMenuItemSvgHelp.ImageSvg = "Help";
            toolStripMenuItemSvgHelp.Name = "toolStripMenuItemSvgHelp";
            toolStripMenuItemSvgHelp.ShortcutKeys = Keys.F1;
            toolStripMenuItemSvgHelp.Size = new Size(267, 30);
            toolStripMenuItemSvgHelp.Text = "Help";
            toolStripMenuItemSvgHelp.Click += new EventHandler(this.toolStripButtonHelp_Click);
            // 
            // imageList1
            // 
            imageList1.ColorDepth = ColorDepth.Depth8Bit;
            imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "Blank.png");

            AllowDrop = true;
            HideSelection = false;
            ImageIndex = 0;
            ImageList = imageList1;
            ItemHeight = 18;
            LineColor = Color.Black;
            SelectedImageIndex = 0;
            AfterSelect += new TreeViewEventHandler(this.OnAfterSelect);
            NodeMouseClick += TreeViewDevices_NodeMouseClick;
            toolStripRightClickTree.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Enables the treeview Edit functions
        /// </summary>
        public void EnableEditMode()
        {
            // Turns on editing and attaches the context menu, label edit and drag handlers;
            // calling it again would subscribe every handler a second time.
            EnableEdit = true;
            // The menu shortcut keys only work once the menu is attached here.
            ContextMenuStrip = toolStripRightClickTree;
            AfterLabelEdit += OnAfterLabelEdit;
            ItemDrag += OnItemDrag;
            DragDrop += OnDragDrop;
            DragEnter += OnDragEnter;
            DragOver += OnDragOver;
        }

        /// <summary>
        /// Read by ShowConfiguration to set LabelEdit and by OnDrawNode for error badges, so it
        /// must be set before ShowConfiguration runs.
        /// </summary>
        public bool EnableEdit { get; set; }
        /// <summary>
        /// Either this or NewUpdates shows the yellow badge on the matching nodes.
        /// </summary>
        public bool LicenseError { get; set; }
        public bool NewUpdates { get; set; }

        /// <summary>
        /// Displays the NodeHost on treeview in the DeviceTreeview component.
        /// </summary>
        /// <param name="device"></param>
        public void ShowConfiguration(IConfig config, NodeHost configuration, bool baseNodeSelected = false)
        {
            // Any exception is swallowed, which leaves the tree empty or partly built.
            try
            {
                mConfiguration = configuration;
                Config = config;
                // Label editing follows EnableEdit at the moment of this call.
                LabelEdit = EnableEdit;
                Nodes.Clear();
                if (mConfiguration != null)
                {
                    this.ConstructTreeFromHost(mConfiguration, null);
                }
                // Setting TreeViewNodeSorter sorts the tree built above with ConfigTreeViewSorter.
                TreeViewNodeSorter = new ConfigTreeViewSorter();
                if (baseNodeSelected)
                {
                    // With a null configuration no node exists, Nodes[0] throws, and the catch
                    // ends the method before DrawMode is set.
                    Nodes[0].Expand();
                }
                // Owner drawing is turned on only after the tree is built, so OnDrawNode runs for
                // the finished tree.
                DrawMode = TreeViewDrawMode.OwnerDrawText;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Displays a deep copy of the NodeHost on treeview in the DeviceTreeview component.
        /// </summary>
        /// <param name="device"></param>
        public void ShowConfigurationClone(IConfig config, Action<TreeNode> pruneClones = null)
        {
            // Copies the node trees of the control returned by config.GetConfigNodes, which must
            // be a NodeTreeView. TreeNode.Clone copies whole subtrees, and the clones keep the
            // same NodeHost objects in Tag.
            mConfiguration = config.Configuration;
            Config = config;
            // Sorted is switched off so the copied order is kept.
            Sorted = false;
            Nodes.Clear();
            var tempTree = (NodeTreeView)config.GetConfigNodes();
            var clones = new TreeNode[tempTree.Nodes.Count];
            for (int i = 0; i < tempTree.Nodes.Count; i++)
            {
                clones[i] = (TreeNode)tempTree.Nodes[i].Clone();
                // The caller can cut each cloned tree down before it is shown.
                pruneClones?.Invoke(clones[i]);
            }
            // All clones are added inside one update block, so the tree is not repainted once per
            // root.
            BeginUpdate();
            try
            {
                Nodes.AddRange(clones);
            }
            finally
            {
                EndUpdate();
            }
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        /// <summary>The tree of the nodes with functions a program can call, the reference's node selected.</summary>
        public void UpdateDevicesStyle(IConfig config, NodeHost host, ReferenceBase pRef)
        {
            // Default filter: only nodes that offer functions, with no type list.
            UpdateDevicesStyle(config, host, pRef, ShowFilter.Function, null);
        }

        /// <summary>
        /// Copies the node trees of config.GetConfigNodes, removes nodes that the given filter and
        /// type list do not support, and selects the node pRef names.
        /// </summary>
        public void UpdateDevicesStyle(IConfig config, NodeHost host, ReferenceBase pRef, ShowFilter showTaskInputProperties, List<string> compatibleTypes)
        {
            mConfiguration = config.Configuration;
            Config = config;
            mShowTaskInputProperties = showTaskInputProperties;
            Sorted = false;
            Nodes.Clear();
            var tempTree = (NodeTreeView)config.GetConfigNodes();
            foreach (TreeNode node in tempTree.Nodes)
            {
                Nodes.Add((TreeNode)node.Clone());
            }

            if (Nodes.Count > 0)
            {
                // Only the first root is pruned; any other roots are kept as they are.
                HideUnsupportedNodes(Nodes[0], compatibleTypes);
            }

            DrawMode = TreeViewDrawMode.OwnerDrawText;

            if (pRef != null)
            {
                // SelectPath searches below the first root, so pRef.ObjectName has to leave out
                // the root's name.
                SelectPath(pRef);
            }
        }

        /// <summary>
        /// Post-order pruning: children are handled first, so a parent left empty is then removed
        /// too unless its own type qualifies. The loop runs backwards because Remove changes the
        /// collection. Example: a parent whose only child has no supported members loses that
        /// child, and is then removed itself if it has none either.
        /// </summary>
        private void HideUnsupportedNodes(TreeNode treeNode, List<string> compatibleTypes)
        {
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                TreeNode node = treeNode.Nodes[i];
                HideUnsupportedNodes(node, compatibleTypes);
            }
            // A node is kept when its own type qualifies or when any child survived.
            if ((!TreeNodeContainsCompatibleType((NodeHost)treeNode.Tag, compatibleTypes)) && treeNode.Nodes.Count == 0)
            {
                treeNode.Remove();
            }
        }

        /// <summary>
        /// Removes every node whose full path ends in a "Control", "Button" or "Icon" segment,
        /// including all of its children, working bottom-up so removals do not disturb the loop.
        /// </summary>
        public void HideControlStyles(TreeNode treeNode)
        {
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                TreeNode node = treeNode.Nodes[i];
                HideControlStyles(node);
            }
            // FullPath joins node texts with PathSeparator, which is a backslash by default, so
            // the match is on the whole last segment name.
            if ((treeNode.FullPath.EndsWith("\\Control")) || treeNode.FullPath.EndsWith("\\Button")
                || (treeNode.FullPath.EndsWith("\\Icon")))
            {
                treeNode.Remove();
            }
        }

        /// <summary>
        /// Like HideUnsupportedNodes, but a node is kept only when its exact type string is in
        /// compatibleTypes or it still has children.
        /// </summary>
        public void HideUnsupportedTypes(TreeNode treeNode, List<string> compatibleTypes)
        {
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                TreeNode node = treeNode.Nodes[i];
                HideUnsupportedTypes(node, compatibleTypes);
            }
            if (!compatibleTypes.Contains(((NodeHost)treeNode.Tag).NodeObject.TypeString) && treeNode.Nodes.Count == 0)
            {
                treeNode.Remove();
            }
        }

        /// <summary>
        /// Selects the node named by path.ObjectName, split on backslashes; a null ObjectName or an
        /// empty tree changes nothing.
        /// </summary>
        public void SelectPath(ReferenceBase path)
        {
            if (path.ObjectName != null)
            {
                if (Nodes.Count > 0)
                {
                    SelectedNode = FindNextNode(Nodes[0], path.ObjectName.Split('\\'), 0);
                }
            }
        }

        /// <summary>
        /// this function recursively tries to find the selected node
        /// </summary>
        /// <param name="dhMain"></param>
        /// <param name="pathStrings"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private TreeNode FindNextNode(TreeNode dhMain, string[] pathStrings, int level)
        {
            // Follows one path segment per level and takes the first child whose Text matches.
            // Example: "A\B" finds child A of the root, then B under A, and selects B. When a
            // segment has no match the current node is returned, so "A\X" selects A.
            foreach (TreeNode node in dhMain.Nodes)
            {
                if (node.Text == pathStrings[level])
                {
                    if (level == pathStrings.Length - 1)
                    {
                        if (node.Text == pathStrings[level])
                        {
                            SelectedNode = node;
                            return node;
                        }
                    }
                    // Only the first matching child is followed; siblings with the same text are
                    // never searched.
                    level++;
                    return FindNextNode(node, pathStrings, level);
                }
            }// no res
            return dhMain;
        }

        #region UpdateSubTree

        /// <summary>
        /// Fills baseNode and all its descendants from dh, using every child from GetChildren
        /// rather than only visible ones and ignoring MaxDepth; a null baseNode is created and
        /// appended as a new root.
        /// </summary>
        public void TreeNodeFromDeviceHolder(NodeHost dh, TreeNode baseNode)
        {
            if (baseNode == null)
            {
                baseNode = new TreeNode();
                Nodes.Add(baseNode);
            }
            baseNode.ImageIndex = 0;
            baseNode.Text = dh.Name;
            baseNode.Tag = dh;
            // Old child nodes are cleared so the branch is rebuilt instead of added twice.
            baseNode.Nodes.Clear();

            foreach (NodeHost subnode in dh.GetChildren())
            {
                TreeNode childnode = new TreeNode
                {
                    ImageIndex = 0,
                    Text = subnode.Name,
                    Tag = subnode
                };
                baseNode.Nodes.Add(childnode);
                TreeNodeFromDeviceHolder(subnode, childnode);
            }
        }

        /// <summary>
        /// True when the node type offers members that suit the current filter. All four member
        /// lists are looked up on every call, whatever the filter.
        /// </summary>
        public bool TreeNodeContainsCompatibleType(NodeHost cmoh, List<string> compatibleTypes)
        {
            var typeInfo = NamespaceBrowser.GetNodeTypeInfo(cmoh.NodeObject.TypeString);
            // The function list ignores compatibleTypes; the property lists are limited to them.
            var foundFunctions = typeInfo.GetTaskFunctions();
            var foundReadables = typeInfo.GetTaskReadableProperties(compatibleTypes);
            var foundWritables = typeInfo.GetTaskWritableProperties(compatibleTypes);
            var foundReadwritables = typeInfo.GetTaskReadableAndWritableProperties(compatibleTypes);

            if (mShowTaskInputProperties == ShowFilter.Function)
            {
                if (foundFunctions.Count > 0)
                {
                    return true;
                }
            }
            else if (mShowTaskInputProperties == ShowFilter.ReadableProperty)
            {
                if (foundReadables.Count > 0)
                {
                    return true;
                }
            }
            else if (mShowTaskInputProperties == ShowFilter.WriteableProperty)
            {
                if (foundWritables.Count > 0)
                {
                    return true;
                }
            }
            else if (mShowTaskInputProperties == ShowFilter.ReadableAndWriteableProperty)
            {
                if (foundReadwritables.Count > 0)
                {
                    return true;
                }
            }
            else if (mShowTaskInputProperties == ShowFilter.ReadableWriteableProperty)
            {
                // This filter accepts a node with writable properties or with functions. Example:
                // a type with no writable properties but one function is kept.
                if (foundWritables.Count > 0)
                {
                    return true;
                }
                if (foundFunctions.Count > 0)
                {
                    return true;
                }
            }

            // Also reached for any filter value not listed above.
            return false;
        }

        #endregion

        /// <summary>
        /// does not create new device holder, but uses the device holder given
        /// </summary>
        /// <param name="device"></param>
        public void ShowConfigurationSubNodes(IConfig config, NodeHost subHost)
        {
            // The sorter is set before the tree is built, so the rebuilt tree is sorted when
            // RecreateSubTree calls Sort.
            TreeViewNodeSorter = new ConfigTreeViewSorter();
            mConfiguration = subHost;
            Config = config;

            Nodes.Clear();
            if (mConfiguration != null)
            {
                ConstructTreeFromHost(mConfiguration, null);
            }
            // subHost must not be null: without it no node is added and Nodes[0] throws.
            Nodes[0].Expand();

            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        #region UpdateSubTree

        /// <summary>
        /// Recreates the TreeView tree element based on HostNode information
        /// If Parameter TreeNode is null, creates a new one and inserts it in end of tree
        /// </summary>
        /// <param name="dh"></param>
        /// <param name="baseNode"></param>
        public void ConstructTreeFromHost(NodeHost dh, TreeNode baseNode)
        {
            // Three cases: a null baseNode becomes a new root appended at the end; a node with a
            // parent is replaced by a new node added to that parent; a root node is filled in
            // place.
            if (baseNode == null)
            {
                baseNode = new TreeNode
                {
                    ImageIndex = 0
                };
                ConstructTreeFromHostLoop(dh, baseNode);
                Nodes.Add(baseNode);
            }
            else
            {
                // The old node is removed and a new one added, so the rebuilt branch ends up after
                // its siblings unless the tree is sorted later.
                if ((baseNode != null) && (baseNode.Parent != null))
                {
                    var parent = baseNode.Parent;
                    baseNode.Parent?.Nodes.Remove(baseNode);
                    baseNode = new TreeNode
                    {
                        ImageIndex = 0
                    };
                    ConstructTreeFromHostLoop(dh, baseNode);
                    parent.Nodes.Add(baseNode);
                }
                else
                {
                    ConstructTreeFromHostLoop(dh, baseNode);
                }
            }
        }

        /// <summary>
        /// Depth limit for ConstructTreeFromHostLoop; 0 means unlimited. Example: with 2 the root
        /// (level 0) and its children (level 1) get children, but nodes at level 2 are left without
        /// any.
        /// </summary>
        public int MaxDepth;

        /// <summary>
        /// performs actual recursive operation
        /// </summary>
        /// <param name="dh"></param>
        /// <param name="baseNode"></param>
        private void ConstructTreeFromHostLoop(NodeHost host, TreeNode baseNode)
        {
            // Text and Tag are set before the depth check, so a node at the limit still shows its
            // own host.
            baseNode.Text = host.Name;
            baseNode.Tag = host;
            if (MaxDepth > 0 && baseNode.Level == MaxDepth)
            {
                return;
            }
            // Only visible children are shown; hidden ones get no tree node.
            foreach (NodeHost subnode in host.GetVisibleChildren())
            {
                TreeNode childnode = new TreeNode
                {
                    ImageIndex = 0,
                    Text = subnode.Name,
                    Tag = subnode
                };
                baseNode.Nodes.Add(childnode);
                ConstructTreeFromHostLoop(subnode, childnode);
            }
        }

        /// <summary>
        /// Recreates the tree given in parameter, and recreates the subtree the 
        /// tree node is pointing to.
        /// </summary>
        /// <param name="host"></param>
        public void RecreateSubTree(NodeHost host)
        {
            // Rebuilds the children of the node showing host, keeping that node itself, then sorts
            // the tree; nothing happens when no node has host.Path.
            var node = GetNodeWithPath(host.Path);
            if (node != null)
            {
                BeginUpdate();
                node.Nodes.Clear();
                // The node itself stays (taking it out moved the selection to the next node).
                ConstructTreeFromHostLoop(host, node);
                // Sort uses TreeViewNodeSorter when set, so the rebuilt branch follows the
                // configured order.
                this.Sort();
                EndUpdate();
            }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// selects previous node from the history
        /// </summary>
        public void GoBack()
        {
            // Selects the path that was current before the last recorded step.
            if (mNavigation.CanUndo)
            {
                NavigationData data = (NavigationData)mNavigation.Undo();
                if (data != null)
                {
                    // Set before selecting, so the RefreshNavigation caused by this selection
                    // skips recording.
                    mNavigating = true;
                    SelectPath(data.PreviousPath);
                }
            }
        }

        /// <summary>
        /// selects next node from the history
        /// </summary>
        public void GoFwd()
        {
            // Selects the path the last undone step led to.
            if (mNavigation.CanRedo)
            {
                NavigationData data = (NavigationData)mNavigation.Redo();
                if (data != null)
                {
                    mNavigating = true;
                    SelectPath(data.CurrentPath);
                }
            }
        }

        /// <summary>
        /// forget the corrent navigation operation
        /// </summary>
        /// <returns></returns>
        public UndoBuffer CancelNavigation()
        {
            // Drops a pending GoBack or GoFwd flag without recording, and returns the history for
            // the caller's undo state.
            mNavigating = false;
            return mNavigation;
        }

        /// <summary>
        /// create a new navigation data operation to forget current navigation
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public UndoBuffer RefreshNavigation(NodeHost currentNode)
        {

            // Records a step from currentNode to the selected node unless the change came from
            // GoBack or GoFwd. Example: moving from "Areas" to "Areas\Hall" records (Areas,
            // Areas\Hall); GoBack then selects "Areas". SelectedNode must not be null here.
            if (!mNavigating)
            {
                if (currentNode != null)
                {
                    NavigationData data = new NavigationData(currentNode.Path, ((NodeHost)SelectedNode.Tag).Path);
                    mNavigation.Do(data);
                }
            }
            // Cleared in every case, so the flag only covers the one selection that follows a
            // history jump.
            mNavigating = false;
            return mNavigation;
        }

        #endregion

        #region UI events

        /// <summary>
        /// helper function to perform the changes necessary on rename
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The edit is cancelled first, so every early return below keeps the old text; only a
            // successful Rename accepts the label.
            e.CancelEdit = true;

            // Label is null when the user ends editing without a change.
            if (e.Label == null) return;

            string newLabel = e.Label;

            if (newLabel == string.Empty || ConfigurationValidators.CheckIfObjectContainsIllegalChars(newLabel))
            {
                ShowError("Name cannot be empty and cannot contain character '\\' or '~'.");
                return;
            }
            if (!EditEnabled)
            {
                ShowError("This object can not be renamed!");
                return;
            }

            NodeHost host = (NodeHost)SelectedNode.Tag;
            // A root node has no parent, so its label is never accepted.
            NodeHost hostParent = (NodeHost)SelectedNode.Parent?.Tag;

            if (hostParent != null)
            {
                // Sibling names must be unique under the same parent.
                if (ConfigurationValidators.CheckIfObjectAlreadyExists(hostParent, newLabel))
                {
                    ShowError("Node with same name already exists.");
                    return;
                }

                // For image and sound files the extension must stay the same. Example: "logo.png"
                // to "logo.jpg" is refused, "logo.png" to "brand.png" is allowed.
                if (host.NodeObject.TypeString.Contains("ImageFile") || host.NodeObject.TypeString.Contains("SoundFile"))
                {
                    if (System.IO.Path.GetExtension(host.Name) != System.IO.Path.GetExtension(newLabel))
                    {
                        ShowError("File extensions can not be changed.");
                        return;
                    }
                }
                if (host.Rename(newLabel))
                {
                    // The node text is updated only after the model rename succeeds.
                    SelectedNode.Text = e.Label;
                    e.CancelEdit = false;
                }
                else
                {
                    e.CancelEdit = true;
                }
            }
        }

        #region Multi-threading

        /// <summary>
        /// Returns the node whose host has the given path. Only the first root and its descendants
        /// are searched, because the loop returns after the first root either way.
        /// </summary>
        public TreeNode GetNodeWithPath(string path)
        {
            foreach (TreeNode node in this.Nodes)
            {
                if (((NodeHost)node.Tag).Path == path)
                {
                    return node;
                }
                return SearchNodeWithObjectPath(node, path);
            }
            return null;
        }

        /// <summary>
        /// Selects the node with the given host path, or the first root when none matches. The
        /// search starts at the first root's children, so the root path itself ends up selected
        /// through that fallback.
        /// </summary>
        public void SelectPath(string path)
        {
            if (this.Nodes.Count == 0)
            {
                return;
            }

            // Find node in tree and select it
            TreeNode targetNode = SearchNodeWithObjectPath(this.Nodes[0], path);
            if (targetNode != null)
            {
                this.SelectedNode = targetNode;
            }
            else
            {
                // If not found, select first node
                if (this.Nodes.Count > 0)
                {
                    this.SelectedNode = this.Nodes[0];
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose host path equals path,
        /// or null.
        /// </summary>
        private TreeNode SearchNodeWithObjectPath(TreeNode node, string path)
        {
            foreach (TreeNode nextNode in node.Nodes)
            {
                if (((NodeHost)nextNode.Tag).Path == path)
                {
                    return nextNode;
                }
                var result = SearchNodeWithObjectPath(nextNode, path);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Opens the dialog for adding a node below the selected node
        /// </summary>
        public void AddNode()
        {
            // Opens the add dialog modally for the selected host; SelectedNode must not be null,
            // which the menu handler checks.
            NodeHost host = (NodeHost)SelectedNode.Tag;
            new AddNodeForm(false, this, host).ShowDialog(this);
        }

        /// <summary>
        /// Adds a new subnode and optionally attaches an image file to it
        /// </summary>
        public void AddSubnode(NodeHost host, string name, NodeBase node, string image)
        {
            // Adds a child to host and, when an image path is given, stores that file as the
            // child's media; then rebuilds the parent branch and selects the new child.
            NodeHost newHost = host.AddSubnode(name, node);
            if (newHost != null)
            {
                if (!string.IsNullOrEmpty(image))
                {
                    // The file is copied into memory and closed first; the position is reset so
                    // SetMediaFile reads from the start.
                    var stream = new System.IO.MemoryStream();
                    using (System.IO.Stream file = System.IO.File.OpenRead(image))
                    {
                        file.CopyTo(stream);
                    }
                    stream.Position = 0;
                    newHost.SetMediaFile(stream);
                }
                RecreateSubTree(newHost.Parent);
                SelectPath(newHost.Path);
            }
        }

        /// <summary>
        /// Adds a copy of a node with the given name at the given index
        /// </summary>
        public bool AddSubnodeCopy(NodeHost mHost, NodeHost newHost, string deviceName, int i)
        {
            // The copy's name is set on newHost itself before it is added at index i.
            newHost.Name = deviceName;
            NodeHost addedHost = mHost.AddSubnodeCopy(newHost, i, null);
            if (addedHost != null)
            {
                RecreateSubTree(addedHost.Parent);
                SelectPath(addedHost.Path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copys node top clipboard
        /// </summary>
        public void CopyNode()
        {
            // Puts a copy of the selected node, with the media of all its descendants, on the
            // clipboard as a serialized NodeTransferPackage under the "CCTreeNode" format.
            try
            {
                if (SelectedNode == null)
                {
                    return;
                }

                if (!(SelectedNode.Tag is NodeHost))
                {
                    return;
                }
                NodeHost hostSelected = (NodeHost)SelectedNode.Tag;

                // The copy is fetched from Config by path and bound to the original's parent, and
                // its media is downloaded so CollectMedia finds the bytes.
                NodeHost hostClone = Config.GetNodeCopy(hostSelected.Path);
                hostClone.InitConfig(hostSelected.Parent);
                hostClone.DownloadMediaFile(hostClone.Path);

                // Media files are collected per relative path and stored in the
                // package next to the serialized node.
                string xml = BosSerializer.Serialize(new NodeTransferPackage
                {
                    NodeJson = BosSerializer.Serialize(hostClone),
                    MediaFiles = CollectMedia(hostClone, "")
                });

                DataObject dataObject = new DataObject();
                // autoConvert false keeps the data under the custom format only.
                dataObject.SetData("CCTreeNode", false, xml);
                Clipboard.SetDataObject(dataObject);
            }
            catch (Exception copyEx)
            {
                ShowError("Error copying data from clipboard. Error message:" + Environment.NewLine + copyEx.Message);
            }
        }


        /// <summary>
        /// Pastes node from clipboard
        /// </summary>
        public void PasteNode()
        {
            // Inserts the clipboard package below the selected node; errors and a missing package
            // show a message instead of throwing.
            if (SelectedNode == null)
            {
                return;
            }

            if (!(SelectedNode.Tag is NodeHost))
            {
                return;
            }
            try
            {
                NodeTransferPackage package = ReadClipboardPackage();
                if (package == null)
                {
                    ShowError("Nothing valid on clipboard.");
                    return;
                }

                // Media is put back by relative path before InitConfig, and the node is then added
                // with the same checks as any import.
                NodeHost pasted = BosSerializer.Deserialize<NodeHost>(package.NodeJson);
                RestoreMedia(pasted, "", package.MediaFiles);
                pasted.InitConfig(pasted);
                ImportNodeAdd(pasted, (NodeHost)SelectedNode.Tag);
            }
            catch (Exception pasteEx)
            {
                ShowError("Error pasting data from clipboard." + Environment.NewLine + pasteEx.Message);
            }
        }

        /// <summary>
        /// Collects media of node and all descendants keyed by relative path.
        /// </summary>
        private Dictionary<string, byte[]> CollectMedia(NodeHost node, string relativePath)
        {
            // Returns media keyed by path relative to node. Example: the node itself is "", a
            // child "Images" and a grandchild "Images\a.png". Null or empty media is skipped, and
            // siblings with the same name share a key, so the last one wins.
            var result = new Dictionary<string, byte[]>();
            CollectMediaInternal(node, relativePath, result);
            return result;
        }

        private void CollectMediaInternal(NodeHost node, string relativePath, Dictionary<string, byte[]> result)
        {
            byte[] media = node.MediaFile;
            if (media != null && media.Length > 0)
            {
                result[relativePath] = node.MediaFile;
            }
            foreach (NodeHost child in node.GetChildren())
            {
                string childPath = string.IsNullOrEmpty(relativePath) ? child.Name : relativePath + "\\" + child.Name;
                CollectMediaInternal(child, childPath, result);
            }
        }

        private NodeTransferPackage ReadClipboardPackage()
        {
            // Null when the clipboard holds nothing under "CCTreeNode" or the data is not a
            // string.
            string xml = Clipboard.GetDataObject()?.GetData("CCTreeNode") as string;
            if (xml == null)
            {
                return null;
            }
            return BosSerializer.Deserialize<NodeTransferPackage>(xml);
        }

        /// <summary>
        /// Walks the tree with the same relative path scheme as CollectMediaInternal, so both must
        /// build paths the same way; nodes without an entry keep their media.
        /// </summary>
        private void RestoreMedia(NodeHost node, string relativePath, Dictionary<string, byte[]> media)
        {
            if (media.TryGetValue(relativePath, out byte[] data))
            {
                node.MediaFile = data;
            }
            foreach (NodeHost child in node.GetChildren())
            {
                string childPath = string.IsNullOrEmpty(relativePath) ? child.Name : relativePath + "\\" + child.Name;
                RestoreMedia(child, childPath, media);
            }
        }

        /// <summary>
        /// Add the copied element (ie. shortcut) to the selected device.
        /// </summary>
        /// <param name="newHost"></param>
        /// <param name="targetHost"></param>
        public void ImportNodeAdd(NodeHost source, NodeHost target)
        {
            // Adds source below target after checking type compatibility and single-instance
            // types; the copy gets a name unique among target's children and goes to the end.
            if (!NamespaceBrowser.CheckObjectCompatibility(source, target))
            {
                ShowError($"Node '{source.Path}' cannot be added below '{target.Path}'.");
                return;
            }

            if (source.NodeTypeInfo.AllowOnlySingle)
            {
                // Single-instance types are checked against the whole tree under the top-most
                // node, not just below target.
                if (target.TopMostNode.GetDescendantsOfType(source.NodeObject.TypeString).Any())
                {
                    ShowError($"Only one instance of '{source.NodeTypeInfo.DisplayName}' can be added.");
                    return;
                }
            }

            var uniqueName = ConfigurationValidators.GetUniqueName(target, source.Name);
            // source.Name itself is changed to the unique name before copying.
            source.Name = uniqueName;

            var newObject = target.AddSubnodeCopy(source, -1);
            if (newObject != null)
            {
                RecreateSubTree(newObject.Parent);
                SelectPath(newObject.Path);
            }
        }

        /// <summary>
        /// Deletes the selected node
        /// </summary>
        public void DeleteNode()
        {
            // Deletes the selected node after checks. It does nothing when deletion is not
            // allowed, for a root node, or when the node has no NodeHost.
            if (!this.DeleteEnabled)
            {
                return;
            }

            if (SelectedNode?.Parent == null)
            {
                return;
            }

            if (!(SelectedNode.Tag is NodeHost))
            {
                return;
            }

            if (SelectedNode.Parent.Tag is NodeHost)
            {
                var holder = (NodeHost)SelectedNode.Tag;
                var component = holder;

                // A user node is only deleted while another enabled administrator remains.
                if (component.NodeObject.TypeString == "DorroFen.User, DorroFen" && !AdministratorExistsEnabledValidator(mConfiguration.UsersHost, component))
                {

                    ShowError("The only user with Administrator privileges can not be deleted.");
                    return;
                }

                // When other objects use the node, it is deleted only if the user answers Yes in
                // the warning that lists them.
                var usages = Config.FindExternalUsages(component.Path);
                if (usages.Count > 0)
                {
                    string message = string.Empty;
                    foreach (var usage in usages)
                    {
                        message += usage + Environment.NewLine;
                    }
                    if (new AdvancedMessageBox(CMMsgBoxStyle.Warning, "Are you sure you want to delete this object? This object is linked with other objects. If you delete it the following objects will be affected:", "", message, MessageBoxIcon.Warning).ShowDialog(this) == DialogResult.Yes)
                    {
                        DeleteNode(this.SelectedNode, holder);
                    }
                }
                else
                {
                    DeleteNode(this.SelectedNode, holder);
                }
            }
        }

        /// <summary>
        /// Works out the selection to use after the delete before removing anything: the next
        /// sibling, else the previous one, else the parent. Example: with three siblings, deleting
        /// index 2 selects index 1; deleting an only child selects its parent.
        /// </summary>
        public void DeleteNode(TreeNode selectedNode, NodeHost holder)
        {
            string path = "";

            TreeNode currentNode = selectedNode;
            int count = currentNode.Parent.Nodes.Count;
            int index = currentNode.Parent.Nodes.IndexOf(currentNode);
            if (index < (count - 1))
            {
                path = ((NodeHost)currentNode.Parent.Nodes[index + 1].Tag).Path;
            }
            else if (index > 0)
            {
                path = ((NodeHost)currentNode.Parent.Nodes[index - 1].Tag).Path;
            }
            else
            {
                path = holder.Parent.Path;
            }

            // The tree is rebuilt and the selection changed only when the model removal succeeds.
            if (holder.Remove())
            {
                RecreateSubTree(holder.Parent);
                SelectPath(path);
            }
        }

        /// <summary>
        /// renames selected node by calling BeginEdit on treeview
        /// </summary>
        public void RenameNode()
        {
            // Starts label editing only when the selected node may be renamed; OnAfterLabelEdit
            // checks the new name.
            if (EditEnabled)
            {
                SelectedNode?.BeginEdit();
            }
        }

        /// <summary>
        /// Moves the host to newIndex under its current parent, then rebuilds that parent's branch
        /// and reselects the host by path.
        /// </summary>
        private void MoveNode(NodeHost selectedHost, int newIndex)
        {
            if (selectedHost.Move(selectedHost.Parent.Path, newIndex))
            {
                RecreateSubTree(selectedHost.Parent);
                SelectPath(selectedHost.Path);
            }
        }

        public void MoveNodeUp()
        {
            // Holds the static lock for the whole move, including the rebuild; Monitor is
            // re-entrant, so nested calls on the same thread do not block.
            lock (_nodesAreBeingMoved)
            {
                NodeHost selectedHost = SelectedNode?.Tag as NodeHost;
                if (selectedHost != null)
                {
                    int index = selectedHost.Index;

                    // A node already first stays where it is.
                    if (index > 0)
                    {
                        int newIndex = index - 1;
                        MoveNode(selectedHost, newIndex);
                    }
                }
            }
        }
        public void MoveNodeDown()
        {
            lock (_nodesAreBeingMoved)
            {
                var selectedHost = SelectedNode?.Tag as NodeHost;
                if (selectedHost != null)
                {
                    int index = selectedHost.Index;
                    var parent = selectedHost.Parent;
                    // Last valid index among the siblings. Example: with 4 children the node at
                    // index 3 is not moved.
                    var numberOfChildren = parent.GetChildren().Count() - 1;
                    if (index < numberOfChildren)
                    {
                        int newIndex = Convert.ToInt32(index) + 1;

                        MoveNode(selectedHost, newIndex);
                    }
                }
            }
        }

        public void MoveNodeToTop()
        {
            lock(_nodesAreBeingMoved)
            {
                var selectedHost = SelectedNode?.Tag as NodeHost;
                if (selectedHost != null)
                {
                    // Called even for a node already at index 0; the result depends on Move.
                    MoveNode(selectedHost, 0);
                }
            }
        }

        public void MoveNodeToBottom()
        {
            lock(_nodesAreBeingMoved)
            {
                var selectedHost = SelectedNode?.Tag as NodeHost;
                if (selectedHost != null)
                {
                    // Last index among the siblings, the same as in MoveNodeDown.
                    var numberOfChildren = selectedHost.Parent.GetChildren().Count() - 1;
                    MoveNode(selectedHost, numberOfChildren);
                }
            }
        }

        public NodeHost GetSelectedObject()
        {
            // Null when nothing is selected or the node has no NodeHost.
            return SelectedNode?.Tag as NodeHost;
        }

        /// <summary>
        /// True when a user other than component, and not of the remote support type, has
        /// Administrator privileges and is enabled.
        /// </summary>
        private static bool AdministratorExistsEnabledValidator(NodeHost users, NodeHost component)
        {
            foreach (NodeHost user in users.GetChildren())
            {
                if (user.NodeObject.TypeString != "DorroFen.UserRemoteSupport, DorroFen" && user != component)
                {
                    if ((UserType)user.GetSetting("Privileges") == UserType.Administrator && (bool)user.GetSetting("Enabled"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A right click selects the node first, so the context menu acts on it and OnAfterSelect
        /// has set the menu state for it.
        /// </summary>
        private void TreeViewDevices_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Select the clicked node
                this.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// While a label is being edited, returning false skips command key handling, so menu
        /// shortcuts such as Delete or Ctrl+C do not act on the node and the keys reach the edit
        /// box.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (SelectedNode != null)
            {
                if (SelectedNode.IsEditing)
                {
                    return false;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Recomputes the edit permissions for the new selection and copies them onto the
            // context menu items.
            var selectedHost = SelectedNode.Tag as NodeHost;

            this.BeginUpdate();

            // Set if node can have children
            this.AddEnabled = NamespaceBrowser.CheckIfObjectCanBeAddedToTree(selectedHost);

            // Determine if paste is possible and allowed.
            try
            {
                // PasteEnabled is only recomputed when the clipboard holds a package; otherwise it
                // keeps its earlier value. Read or type errors are ignored.
                var xml = ReadClipboardPackage()?.NodeJson;
                if (!string.IsNullOrEmpty(xml))
                {
                    var pastedObject = BosSerializer.Deserialize<NodeHost>(xml);
                    this.PasteEnabled = NamespaceBrowser.CheckObjectCompatibility(pastedObject, selectedHost);
                }
            }
            catch (Exception) { }
            try
            {
                // System nodes cannot be renamed, deleted or moved, whatever their type allows.
                var selectedNodeSelected = !IsSystemNode(selectedHost);

                // Set if node can be renamed and deleted
                EditEnabled = !selectedHost.NodeTypeInfo.PreventRename & selectedNodeSelected;
                DeleteEnabled = !selectedHost.NodeTypeInfo.PreventDelete & selectedNodeSelected;
                // For a root node MoveEnabled is left as it was.
                if (selectedHost.Parent != null)
                {
                    // Set if node can be moved
                    this.MoveEnabled = selectedNodeSelected &&
                        !IsImageNode(selectedHost) &&
                        !IsTemplatesSubNode(selectedHost);
                }


                toolStripMenuAdd.Enabled = this.AddEnabled;
                toolStripMenuPaste.Enabled = this.PasteEnabled;
                toolStripMenuDelete.Enabled = this.DeleteEnabled;
                // Copy and Cut follow the delete permission, not a separate flag.
                toolStripMenuCopy.Enabled = this.DeleteEnabled;
                toolStripMenuCut.Enabled = this.DeleteEnabled;
                toolStripMenuRename.Enabled = this.EditEnabled;
                toolStripMenuMoveTop.Enabled = this.MoveEnabled;
                toolStripMenuMoveUp.Enabled = this.MoveEnabled;
                toolStripMenuMoveDown.Enabled = this.MoveEnabled;
                toolStripMenuMoveBottom.Enabled = this.MoveEnabled;
                // Values and Settings stay enabled for every node.
                toolStripMenuItemEditValues.Enabled = true;
                toolStripMenuItemEditSettings.Enabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            this.EndUpdate();
        }

        /// <summary>
        /// A node is a system node when its type says so or its path is one of the fixed folder
        /// paths.
        /// </summary>
        private static bool IsSystemNode(NodeHost nodeHost)
        {
            // Check if node is marked as system node
            if (nodeHost.NodeTypeInfo?.SystemNode == true)
            {
                return true;
            }

            // Fallback to path-based checks for other special nodes
            var path = nodeHost.Path;
            return path == @"General\Files\Images" ||
                   path == @"General\Files\Sounds" ||
                   path == @"Areas";
        }

        private bool IsImageNode(NodeHost nodeHost)
        {
            // The trailing backslash matches only entries inside the file folders, not the folders
            // themselves.
            return nodeHost.Path.StartsWith(@"General\Files\Images\") ||
                   nodeHost.Path.StartsWith(@"General\Files\Sounds\");
        }

        private bool IsTemplatesSubNode(NodeHost nodeHost)
        {
            // Nodes below the templates folder cannot be moved.
            return nodeHost.Path.StartsWith(@"General\Templates\");
        }

        /// <summary>
        /// Opens the add dialog only when a node with a NodeHost is selected.
        /// </summary>
        private void toolStripButtonAddDevice_Click(object sender, EventArgs e)
        {
            var selectedNode = SelectedNode;
            if (selectedNode == null)
            {
                return;
            }

            if (!(selectedNode.Tag is NodeHost))
            {
                return;
            }

            AddNode();
        }

        private void toolStripButtonCopyDevice_Click(object sender, EventArgs e)
        {
            CopyNode();
        }

        private void toolStripButtonRenameDevice_Click(object sender, EventArgs e)
        {
            RenameNode();
        }

        private void toolStripButtonPasteDevice_Click(object sender, EventArgs e)
        {
            PasteNode();
        }

        private void toolStripButtonDeleteDevice_Click(object sender, EventArgs e)
        {
            DeleteNode();
        }

        private void toolStripButtonCutDevice_Click(object sender, EventArgs e)
        {
            // Cut copies first, then deletes; if DeleteNode refuses or the user answers No, the
            // copy stays on the clipboard and the node stays in the tree.
            CopyNode();
            DeleteNode();
        }
        private void toolStripMenuMoveUp_Click(object sender, EventArgs e)
        {
            MoveNodeUp();
        }
        private void toolStripMenuMoveDown_Click(object sender, EventArgs e)
        {
            MoveNodeDown();
        }
        private void toolStripMenuMoveTop_Click(object sender, EventArgs e)
        {
            MoveNodeToTop();
        }
        private void toolStripMenuMoveBottom_Click(object sender, EventArgs e)
        {
            MoveNodeToBottom();
        }
        private void toolStripButtonEditValues_Click(object sender, EventArgs e)
        {
            // These handlers expect a selected node; they cast its Tag directly.
            var host = (NodeHost)SelectedNode.Tag;
            this.Config.ShowValueSettings(host);
        }
        private void toolStripMenuItemEditSettings_Click(object sender, EventArgs e)
        {
            var host = (NodeHost)SelectedNode.Tag;
            this.Config.ShowSettings(host);
        }

        private void toolStripMenuItemFunctions_Click(object sender, EventArgs e)
        {
            var host = (NodeHost)SelectedNode.Tag;
            this.Config.ShowFunctions(host);
        }

        /// <summary>
        /// async void; errors from the import are shown in a message box.
        /// </summary>
        private async void toolStripMenuItemImport_Click(object sender, EventArgs e)
        {
            try
            {
                await this.Config.ImportNodeAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was an error during node import: " + ex.Message);
            }
        }
        private void toolStripMenuItemExport_Click(object sender, EventArgs e)
        {
            this.Config.ExportNode();
        }
        private void toolStripButtonUndo_Click(object sender, EventArgs e)
        {
            this.Config.Undo();
        }
        private void toolStripButtonRedo_Click(object sender, EventArgs e)
        {
            this.Config.Redo();
        }
        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            var host = (NodeHost)SelectedNode.Tag;
            this.Config.ShowHelp(host.NodeObject.TypeString);
        }


        #region Drag and drop

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Entering the tree offers a move effect; OnDragOver then reports a copy effect.
            e.Effect = DragDropEffects.Move;
        }

        private void OnItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged node is also stored on the static helper while the drag runs.
            NodeTreeViewHelper.DraggedObject = e.Item;
            // DoDragDrop blocks until the drop ends, so OnDragDrop runs before this returns.
            DoDragDrop(e.Item, DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy);
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e?.Data == null)
                {
                    return;
                }

                // Only TreeNode drags are handled; other data is ignored.
                if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
                {
                    // Retrieve the client coordinates of the drop location.
                    Point targetPoint = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
                    // Retrieve the node at the drop location.
                    TreeNode targetNode = ((TreeView)sender).GetNodeAt(targetPoint);
                    // Retrieve the node that was dragged.
                    TreeNode draggedNode = (TreeNode)e.Data.GetData(typeof(TreeNode));

                    // Dropping on empty space gives a null targetNode; the exception is caught and
                    // written to the console.
                    NodeHost targetHost = (NodeHost)targetNode.Tag;
                    NodeHost draggedHost = (NodeHost)draggedNode.Tag;


                    // System nodes and file entries cannot be dragged anywhere.
                    if (!IsSystemNode(draggedHost) &&
                        !IsImageNode(draggedHost))
                    {
                        // Dropping a node on itself does nothing.
                        if (targetHost != draggedHost)
                        {
                            if (!NamespaceBrowser.CheckObjectCompatibility(draggedHost, targetHost))
                            {
                                ShowError($"Node '{draggedHost.Path}' cannot be added below '{targetHost.Path}'.");
                                return;
                            }

                            if (ConfigurationValidators.CheckIfObjectAlreadyExists(targetHost, draggedHost.Name))
                            {
                                ShowError("Node with same name already exists.");
                                return;
                            }

                            // The old parent is read before Move changes Parent, so both the old
                            // and the new branch can be rebuilt.
                            var parentHost = draggedHost.Parent;

                            // -1 appends the node as the last child of the target.
                            if (draggedHost.Move(targetHost.Path, -1))// Move to end
                            {
                                RecreateSubTree(parentHost);
                                RecreateSubTree(draggedHost.Parent);
                                SelectPath(draggedHost.Path);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Drop errors are only written to the console, not shown to the user.
                Console.WriteLine(ex);
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Every drag-over event reports a copy effect and scrolls the tree when the cursor is
            // near an edge.
            e.Effect = DragDropEffects.Copy;
            DragScroll(sender, e);
        }

        private void ShowError(string message)
        {
            // Modal warning box owned by this control, with an empty caption.
            MessageBox.Show(this, message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion

        #endregion
    }
}
