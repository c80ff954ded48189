/*
 * Provides a transparent overlay panel that sits above a theme editor surface, draws the selection
 * outline and resize handles of the editor's selected controls, and turns mouse, drag-drop and
 * rubber-band input into selection, move and resize edits. Mouse-down either picks one of eight
 * resize handles or hit-tests the control tree to change the selection. Mouse-move then resizes or
 * moves the selection in 5-pixel grid steps, and mouse-up commits through the editor. All these
 * handlers share the selection list owned by ThemeEditor. Init must be called with readOnly false
 * before any of the input handlers are wired.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using TelvaZo.Nodes;
using NORSAVANCommon.Interfaces;
using NORSAVANCommon.Node.Common;

namespace TelvaZo.Config
{
    /// <summary>
    /// Overlay panel whose input handling depends on ThemeEditor being set by the constructor and
    /// on Panel being set before any hit test, because every search starts from Panel.
    /// </summary>
    public class ThemeEditorWebMask : Panel
    {
        /// <summary>
        /// When true, Init wires no input handlers and selection changes are not pushed to the
        /// editor through SelectControls.
        /// </summary>
        private bool mReadOnly;
        public NodeHost NodeHost { get; set; }
        public IThemePanel Panel { get; set; }
        public ThemeEditorWeb ThemeEditor { get; set; }

        /// <summary>
        /// Rubber-band selector that raises RegionSelectEvent with the dragged rectangle. It is
        /// enabled only while no selected control lives in a free-positioning panel, so a drag then
        /// means "select region" rather than "move".
        /// </summary>
        private readonly RegionSelector_NativeWindow mRegionSelector;
        /// <summary>
        /// Set when at least one selected control sits in a PanelBase with Free positioning. While
        /// set, left-drags move the selection, and clicking an already selected control keeps the
        /// multi-selection.
        /// </summary>
        private bool mSelectedControlMoving;
        /// <summary>
        /// Last mouse position in client coordinates. Resize offsets are measured from it. During a
        /// move it is advanced after each applied step, so movement is applied incrementally.
        /// </summary>
        private Point mMouseDownPos;
        /// <summary>
        /// Size and location of the single selected control captured at mouse-down. Resize math
        /// starts from these values on every move event, so rounding never accumulates across
        /// events.
        /// </summary>
        private int mMouseDownWidth;
        private int mMouseDownHeight;
        private int mMouseDownLeft;
        private int mMouseDownTop;
        /// <summary>
        /// Active resize handle chosen at mouse-down. It stays set until mouse-up resets it to
        /// None.
        /// </summary>
        private ResizeMode mIsResizing = ResizeMode.None;
        /// <summary>
        /// Compass names of the eight handles drawn around a single selected control: four corners
        /// and four edge midpoints.
        /// </summary>
        private enum ResizeMode
        {
            None = 0,
            N = 1,
            NE = 2,
            E = 3,
            SE = 4,
            S = 5,
            SW = 6,
            W = 7,
            NW = 8
        }
        /// <summary>
        /// Comparer used to keep SelectedControls in a consistent order after every addition or
        /// replacement.
        /// </summary>
        private readonly UISelectionSorterWeb mSorter;
        /// <summary>
        /// These two flags record whether a drag actually changed anything, so mouse-up only asks
        /// the editor to commit via SetControls when needed.
        /// </summary>
        private bool mStartedMoving = false;
        private bool mStartedResizing = false;

        /// <summary>
        /// Single-shot timer used to delay one full Invalidate. See StartInvalidateTimer.
        /// </summary>
        private Timer mTimer;
        /// <summary>
        /// Base disposal runs only on the first call with disposing true. Unhooking and dropping
        /// the timer runs on every call, and mTimer being null afterwards makes repeat calls
        /// harmless for that part.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing) { base.Dispose(true); }
            }
            #region Override Part
            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer.Enabled = false;
                mTimer.Tick -= timer_Tick;
                mTimer = null;
            }
            #endregion
            mDisposed = true;
        }

        /// <summary>
        /// Snap grid in pixels used by RoundIntTo5 for every move and resize step.
        /// </summary>
        private int mGridSize = 5;
        private bool mDisposed;

        /// <summary>
        /// Sorts the editor's current selection, creates the rubber-band selector and the 100 ms
        /// timer, and turns on user painting with transparent background support.
        /// </summary>
        public ThemeEditorWebMask(ThemeEditorWeb editor)
        {
            this.ThemeEditor = editor;
            this.InitializeComponent();
            this.mSorter = new UISelectionSorterWeb(this);
            this.ThemeEditor.SelectedControls.Sort(this.mSorter);

            // The selector starts enabled with its marching-ants outline drawn but not animated.
            this.mRegionSelector = new RegionSelector_NativeWindow(this, Color.Black, Color.White)
            {
                Enabled = true,
                AntsActive = true,
                AntsMarch = false,
                Right_AntsActive = false
            };
            this.mRegionSelector.RegionSelectEvent
                += this.OnRegionSelectorRegionSelectEvent;

            this.mTimer = new Timer() { Interval = 100 };
            this.mTimer.Tick += this.timer_Tick;

            // UserPaint together with AllPaintingInWmPaint lets OnPaint draw everything in one
            // pass, while the empty OnPaintBackground keeps the content underneath visible.
            base.SetStyle(ControlStyles.UserPaint |
                                ControlStyles.SupportsTransparentBackColor |
                                ControlStyles.AllPaintingInWmPaint |
                                ControlStyles.CacheText, true);
            this.UpdateStyles();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Wires drag-drop, double-click and mouse handlers only when editing is allowed. A
        /// read-only mask therefore never changes the selection from mouse input.
        /// </summary>
        public void Init(bool readOnly)
        {
            this.mReadOnly = readOnly;
            if (!this.mReadOnly)
            {
                this.AllowDrop = true;
                this.BackColor = Color.Transparent;
                this.DragDrop += OnDragDrop;
                this.DragOver += OnDragOver;
                this.MouseDoubleClick += this.ThemeEditorWebMask_MouseDoubleClick;

                this.MouseDown += this.OnPanelMainMouseDown;
                this.MouseMove += this.OnPanelMainMouseMove;
                this.MouseUp += this.OnPanelMainMouseUp;
            }
        }

        /// <summary>
        /// Left empty so no background is erased and the editor surface below shows through the
        /// overlay.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        /// <summary>
        /// Adds the WS_EX_TRANSPARENT extended window style so the window is painted after the
        /// siblings beneath it.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= (int)0x20; // WS_EX_TRANSPARENT
                return cp;
            }
        }

        /// <summary>
        /// Draws every selected control's bounds as a solid black rectangle overlaid by a white
        /// dashed one. When exactly one control is selected and its holder is a free-positioning
        /// PanelBase, it also draws the eight resize handles.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                // Filling with a fully transparent brush draws nothing visible. Only the outlines
                // below appear.
                using (SolidBrush blackSolidBrush = new SolidBrush(Color.Transparent))
                {
                    g.FillRectangle(blackSolidBrush, e.ClipRectangle);
                }

                using (SolidBrush blackSolidBrush = new SolidBrush(Color.Black))
                using (Pen blackPen = new Pen(blackSolidBrush, 1.0f))
                using (Pen whitePen = new Pen(new SolidBrush(Color.White), 1.0f))
                {
                    // Dash of 3 px and gap of 5 px, so black shows through the gaps and the border
                    // stays visible on both light and dark content.
                    float[] dashValues = { 3, 5, 3, 5 };
                    whitePen.DashPattern = dashValues;

                    if (this.ThemeEditor.SelectedControls.Count != 0)
                    {
                        foreach (IThemeControl controlSettings in this.ThemeEditor.SelectedControls)
                        {
                            // Bounds come from the editor by control ID, not from the control's
                            // own Location and Size.
                            NORSAVANCommon.Drawing.Bounds rect = this.ThemeEditor.GetControlBounds(
                                        controlSettings.ID);

                            // Subtracting the panel's screen origin from the control's screen
                            // point gives the position in this panel's client coordinates.
                            Point controlLoc = this.PointToScreen(
                                        new Point(rect.X, rect.Y));
                            Point panelLoc = this.PointToScreen(
                                        new Point(0, 0));
                            Point relativeLocation = new Point(
                                        controlLoc.X - panelLoc.X,
                                        controlLoc.Y - panelLoc.Y);
                            Rectangle borderRect = new Rectangle(
                                        relativeLocation.X,
                                        relativeLocation.Y,
                                        rect.Width,
                                        rect.Height);

                            g.DrawRectangle(blackPen, borderRect);
                            g.DrawRectangle(whitePen, borderRect);

                            if (this.ThemeEditor.SelectedControls.Count == 1)
                            {
                                PanelBase holder = this.GetHolderForControl(
                                            controlSettings) as PanelBase;
                                // Handles are drawn only for a Free holder, matching the condition
                                // under which SelectControlUnderPoint enables moving.
                                if (holder != null && holder.PositioningType ==
                                                    PositioningTypes.Free)
                                {
                                    // Handles go at the corners and edge midpoints. For a 60x40
                                    // rect at (100,40), the top middle is at (130,40) and the
                                    // right middle at (160,60).
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X, rect.Y));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X + rect.Width / 2, rect.Y));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X + rect.Width, rect.Y));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X + rect.Width, rect.Y + rect.Height / 2));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X + rect.Width / 2, rect.Y + rect.Height));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X, rect.Y + rect.Height));
                                    DrawRectAroundPoint(g, blackSolidBrush,
                                                new Point(rect.X, rect.Y + rect.Height / 2));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the container whose direct children include a control with the same ID,
        /// searching from Panel downward. Returns null when no container holds it.
        /// </summary>
        public IThemeContainer GetHolderForControl(IThemeControl controlSettings)
            => this.SearchControlHolderLoop(this.Panel, controlSettings);

        /// <summary>
        /// Depth-first search: checks the frame's direct children first, then recurses into each
        /// child that is itself a container. The first holder found is returned.
        /// </summary>
        private IThemeContainer SearchControlHolderLoop(IThemeContainer frame, IThemeControl settnigs)
        {
            if (this.SearchControl(frame, settnigs)) { return frame; }

            foreach (IThemeControl item in frame.AllControls)
            {
                if (item is IThemeContainer containerSettings)
                {
                    IThemeContainer holder = this.SearchControlHolderLoop(containerSettings, settnigs);
                    if (holder != null) { return holder; }
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by ID rather than by reference, so a different object carrying the same ID still
        /// counts as found.
        /// </summary>
        private bool SearchControl(IThemeContainer frame, IThemeControl settnigs)
        {
            foreach (IThemeControl item in frame.AllControls)
            {
                if (item.ID == settnigs.ID) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Accepts any drag over the mask as a copy, whatever data it carries.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
            => e.Effect = DragDropEffects.Copy;

        /// <summary>
        /// DragEventArgs coordinates are screen coordinates, so they are converted to client
        /// coordinates first. The control under the drop point is selected before the dropped tree
        /// node's NodeHost path is handed to the editor.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            this.SelectControlUnderPoint(this.PointToClient(new Point(e.X, e.Y)));
            if (e.Data.GetDataPresent(typeof(TreeNode)))
            {
                NodeHost nodeHost = (NodeHost)((TreeNode)e.Data.GetData(typeof(TreeNode))).Tag;
                this.ThemeEditor.OnDrop(nodeHost.Path);
            }
        }

        /// <summary>
        /// Takes a client point and converts it to screen coordinates to match FindClickedControl.
        /// Applies Ctrl-toggle or replace-selection rules, then decides between move mode and
        /// rubber-band mode from the resulting selection.
        /// </summary>
        private void SelectControlUnderPoint(Point mouseScreenLoc)
        {
            mouseScreenLoc = this.PointToScreen(mouseScreenLoc);
            IThemeControl controlSettings = this.FindClickedControl(this.Panel, mouseScreenLoc);
            if (controlSettings != null)
            {
                // Ctrl alone toggles membership. Adding re-sorts the list, while removing keeps
                // the existing order.
                if (ModifierKeys == Keys.Control)
                {
                    if (this.ThemeEditor.SelectedControls.Contains(controlSettings))
                    {
                        this.ThemeEditor.SelectedControls.Remove(controlSettings);
                    }
                    else
                    {
                        this.ThemeEditor.SelectedControls.Add(controlSettings);
                        this.ThemeEditor.SelectedControls.Sort(this.mSorter);
                    }
                }
                else if (!this.mSelectedControlMoving ||
                                !this.ThemeEditor.SelectedControls.Contains(controlSettings))
                {
                    this.ThemeEditor.SelectedControls.Clear();
                    this.ThemeEditor.SelectedControls.Add(controlSettings);
                    this.ThemeEditor.SelectedControls.Sort(this.mSorter);
                }
            }
            else
            {
                // A click on empty space clears the selection unless Ctrl is held, and makes the
                // root Panel the selected holder.
                if (ModifierKeys != Keys.Control)
                {
                    this.ThemeEditor.SelectedControls.Clear();
                }
                this.ThemeEditor.SelectedHolder = this.Panel;
            }

            // Move mode is on if any selected control's direct holder is a Free PanelBase. When it
            // is on, the rubber-band selector is disabled so the drag moves controls instead.
            bool freeHolder = false;
            foreach (IThemeControl selected in this.ThemeEditor.SelectedControls)
            {
                if (this.GetHolderForControl(selected) is PanelBase holder &&
                                holder.PositioningType == PositioningTypes.Free)
                { freeHolder = true; }
            }
            if (freeHolder)
            {
                this.mSelectedControlMoving = true;
                this.mRegionSelector.Enabled = false;
            }
            else
            {
                this.mSelectedControlMoving = false;
                this.mRegionSelector.Enabled = true;
            }

            if (!this.mReadOnly) { this.ThemeEditor.SelectControls(); }
        }

        /// <summary>
        /// With exactly one control selected, replaces it with its holder. If the holder is null or
        /// a PanelBase, the selection ends up empty. With zero or several selected controls nothing
        /// happens.
        /// </summary>
        public void SelechHolderControl()
        {
            if (this.ThemeEditor.SelectedControls.Count == 1)
            {
                IThemeControl selected = this.ThemeEditor.SelectedControls[0];
                this.ThemeEditor.SelectedControls.Clear();

                IThemeControl holder = this.GetHolderForControl(selected);
                if (holder != null && !(holder is PanelBase))
                {
                    this.ThemeEditor.SelectedControls.Add(holder);
                }
                if (!this.mReadOnly) { this.ThemeEditor.SelectControls(); }
            }
        }

        /// <summary>
        /// Returns the deepest control whose screen bounds contain the point. Every match
        /// overwrites the previous one, so the last match in iteration order wins, and each
        /// container it passes through is stored as SelectedHolder.
        /// </summary>
        private IThemeControl FindClickedControl(IThemeContainer container, Point mouseScreenLoc)
        {
            List<IThemeControl> controlsList = container.AllControls;
            if (container is PanelBase)
            {
                // List.Reverse works in place on the list returned by AllControls, so for a
                // PanelBase the first control in its stored order becomes the last checked and
                // wins on overlap. The second Reverse below restores the order.
                controlsList.Reverse();
            }

            IThemeControl retControl = null;
            foreach (IThemeControl controlSettings in controlsList)
            {
                NORSAVANCommon.Drawing.Bounds rect = this.ThemeEditor.GetControlBounds(
                            controlSettings.ID);
                // Bounds are treated as client coordinates of this mask and converted to screen
                // coordinates so they compare with the screen point.
                Point controlLoc = this.PointToScreen(new Point(rect.X, rect.Y));
                Rectangle rectRegion = new Rectangle(
                                controlLoc.X, controlLoc.Y, rect.Width, rect.Height);
                if (rectRegion.Contains(mouseScreenLoc))
                {
                    if (controlSettings is IThemeContainer containerSettings)
                    {
                        this.ThemeEditor.SelectedHolder = containerSettings;
                        IThemeControl foundControl = this.FindClickedControl(this.ThemeEditor.SelectedHolder, mouseScreenLoc);

                        // When the click is inside a container but on none of its children, the
                        // container itself is the result.
                        retControl = foundControl ?? containerSettings;
                    }
                    else { retControl = controlSettings; }
                }
            }

            if (container is PanelBase)
            {
                controlsList.Reverse();
            }

            return retControl;
        }

        /// <summary>
        /// Records the press position and resets the drag flags. With a single selection and no
        /// Ctrl, it tests the eight handles in order N, NE, E, SE, S, SW, W, NW, and the first hit
        /// sets the resize mode and returns without changing the selection.
        /// </summary>
        private void OnPanelMainMouseDown(object sender, MouseEventArgs e)
        {
            mMouseDownPos = new Point(e.Location.X, e.Location.Y);
            this.mStartedMoving = false;
            this.mStartedResizing = false;

            // Handle tests use the control's own Location and Size, with the Y coordinate shifted
            // up by the editor's TopMenuHeight.
            if (this.ThemeEditor.SelectedControls.Count == 1 && ModifierKeys != Keys.Control)
            {
                IThemeControl controlSettings = this.ThemeEditor.SelectedControls[0];
                if (controlSettings == null) { return; }

                this.mMouseDownWidth = controlSettings.Size.Width;
                this.mMouseDownHeight = controlSettings.Size.Height;

                this.mMouseDownLeft = controlSettings.Location.X;
                this.mMouseDownTop = controlSettings.Location.Y;

                int yOffset = e.Y - this.ThemeEditor.TopMenuHeight;
                // Each test accepts a 10 px window, from more than handle-5 up to handle+5. For a
                // control at (100,40) with width 60, the N handle matches X in 126..135 and
                // yOffset in 36..45.
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width / 2 + 5 &&
                        e.X > controlSettings.Location.X + controlSettings.Size.Width / 2 - 5 &&
                        yOffset <= controlSettings.Location.Y + 5 &&
                        yOffset > controlSettings.Location.Y - 5)
                {
                    this.Cursor = Cursors.SizeNS;
                    this.mIsResizing = ResizeMode.N;
                    return;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width - 5 &&
                            yOffset <= controlSettings.Location.Y + 5 &&
                            yOffset > controlSettings.Location.Y - 5)
                {
                    this.Cursor = Cursors.SizeNESW;
                    this.mIsResizing = ResizeMode.NE;
                    return;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height / 2 + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height / 2 - 5)
                {
                    this.Cursor = Cursors.SizeWE;
                    this.mIsResizing = ResizeMode.E;
                    return;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNWSE;
                    this.mIsResizing = ResizeMode.SE;
                    return;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width / 2 + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width / 2 - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNS;
                    this.mIsResizing = ResizeMode.S;
                    return;
                }
                if (e.X <= controlSettings.Location.X + 5 &&
                            e.X > controlSettings.Location.X - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNESW;
                    this.mIsResizing = ResizeMode.SW;
                    return;
                }
                if (e.X <= controlSettings.Location.X + 5 &&
                            e.X > controlSettings.Location.X - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height / 2 + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height / 2 - 5)
                {
                    this.Cursor = Cursors.SizeWE;
                    this.mIsResizing = ResizeMode.W;
                    return;
                }
                if (e.X <= controlSettings.Location.X + 5 && e.X > controlSettings.Location.X - 5 &&
                            yOffset <= controlSettings.Location.Y + 5 && yOffset > controlSettings.Location.Y - 5)
                {
                    this.Cursor = Cursors.SizeNWSE;
                    this.mIsResizing = ResizeMode.NW;
                    return;
                }
            }

            // A press that hit no handle is a selection click, but only for the left button.
            if (this.mIsResizing == ResizeMode.None && e.Button == MouseButtons.Left)
            {
                this.SelectControlUnderPoint(e.Location);
            }
        }

        /// <summary>
        /// Sets the cursor to the shape of the handle under the pointer, then either applies an
        /// active resize or moves the selection. Cursor checks do not return early, so when handles
        /// overlap on a tiny control the last matching check decides the cursor.
        /// </summary>
        private void OnPanelMainMouseMove(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;

            if (this.ThemeEditor.SelectedControls.Count == 1)
            {
                IThemeControl controlSettings = this.ThemeEditor.SelectedControls[0];
                if (controlSettings == null) { return; }

                int yOffset = e.Y - this.ThemeEditor.TopMenuHeight;
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width / 2 + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width / 2 - 5 &&
                            yOffset <= controlSettings.Location.Y + 5 &&
                            yOffset > controlSettings.Location.Y - 5)
                {
                    this.Cursor = Cursors.SizeNS;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width - 5 &&
                            yOffset <= controlSettings.Location.Y + 5 &&
                            yOffset > controlSettings.Location.Y - 5)
                {
                    this.Cursor = Cursors.SizeNESW;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height / 2 + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height / 2 - 5)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                if (e.X <= controlSettings.Location.X + controlSettings.Size.Width / 2 + 5 &&
                            e.X > controlSettings.Location.X + controlSettings.Size.Width / 2 - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNS;
                }
                if (e.X <= controlSettings.Location.X + 5 &&
                            e.X > controlSettings.Location.X - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNESW;
                }
                if (e.X <= controlSettings.Location.X + 5 &&
                            e.X > controlSettings.Location.X - 5 &&
                            yOffset <= controlSettings.Location.Y + controlSettings.Size.Height / 2 + 5 &&
                            yOffset > controlSettings.Location.Y + controlSettings.Size.Height / 2 - 5)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                if (e.X <= controlSettings.Location.X + 5 && e.X > controlSettings.Location.X - 5 &&
                            yOffset <= controlSettings.Location.Y + 5 && yOffset > controlSettings.Location.Y - 5)
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                // Resize path: each event recomputes size and location from the mouse-down
                // snapshot, pushes the bounds to the editor and returns before the move logic.
                if (this.mIsResizing != ResizeMode.None)
                {
                    this.mStartedResizing = true;
                    this.ThemeEditor.Refresh();
                    // Invalidates the control's area with a 10 px margin on each side so the
                    // handles drawn outside the bounds are repainted.
                    this.Invalidate(new Rectangle(controlSettings.Location.X - 10,
                                            controlSettings.Location.Y - 10,
                                            controlSettings.Size.Width + 20,
                                            controlSettings.Size.Height + 20));

                    // Offsets are press position minus current position, snapped to the grid.
                    // Dragging left by 12 and up by 7 gives offsetX 10 and offsetY 5.
                    int offsetX = RoundIntTo5(this.mMouseDownPos.X - e.X);
                    int offsetY = RoundIntTo5(this.mMouseDownPos.Y - e.Y);

                    switch (this.mIsResizing)
                    {
                        // NW grows by the offsets and moves the top-left corner by the same
                        // amount. With width 80 at left 100, the offsets above give width 90 at
                        // left 90. Each case skips the update when a new dimension would be zero
                        // or negative.
                        case ResizeMode.NW:
                            int newWidthNW = this.mMouseDownWidth + offsetX;
                            int newHeightNW = this.mMouseDownHeight + offsetY;

                            if (newWidthNW > 0 && newHeightNW > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(newWidthNW, newHeightNW);
                                controlSettings.Location = new NORSAVANCommon.Drawing.Point(
                                            this.mMouseDownLeft - RoundIntTo5(this.mMouseDownPos.X - e.X),
                                            this.mMouseDownTop - RoundIntTo5(this.mMouseDownPos.Y - e.Y));
                            }
                            break;
                        case ResizeMode.N:
                            int newHeightN = this.mMouseDownHeight + offsetY;
                            if (newHeightN > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(
                                            controlSettings.Size.Width, newHeightN);
                                controlSettings.Location = new NORSAVANCommon.Drawing.Point(
                                            controlSettings.Location.X,
                                            this.mMouseDownTop - RoundIntTo5(this.mMouseDownPos.Y - e.Y));
                            }
                            break;
                        case ResizeMode.NE:
                            // On the east side the sign flips: dragging right makes offsetX
                            // negative, so width minus offsetX grows.
                            int newWidthNE = this.mMouseDownWidth - offsetX;
                            int newHeightNE = this.mMouseDownHeight + offsetY;
                            if (newWidthNE > 0 && newHeightNE > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(newWidthNE, newHeightNE);
                                controlSettings.Location = new NORSAVANCommon.Drawing.Point(
                                            controlSettings.Location.X,
                                            this.mMouseDownTop - RoundIntTo5(this.mMouseDownPos.Y - e.Y));
                            }
                            break;
                        case ResizeMode.E:
                            int newWidthE = this.mMouseDownWidth - offsetX;
                            if (newWidthE > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(
                                            newWidthE, controlSettings.Size.Height);
                            }
                            break;
                        // Southern and eastern edges change only size, because the top-left corner
                        // stays fixed.
                        case ResizeMode.SE:
                            int newWidthSE = this.mMouseDownWidth - offsetX;
                            int newHeightSE = this.mMouseDownHeight - offsetY;
                            if (newWidthSE > 0 && newHeightSE > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(newWidthSE, newHeightSE);
                            }
                            break;
                        case ResizeMode.S:
                            int newHeightS = this.mMouseDownHeight - offsetY;
                            if (newHeightS > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(
                                            controlSettings.Size.Width, newHeightS);
                            }
                            break;
                        case ResizeMode.SW:
                            int newWidthSW = this.mMouseDownWidth + offsetX;
                            int newHeightSW = this.mMouseDownHeight - offsetY;
                            if (newWidthSW > 0 && newHeightSW > 0)
                            {
                                controlSettings.Size =
                                            new NORSAVANCommon.Drawing.Size(newWidthSW, newHeightSW);
                                controlSettings.Location = new NORSAVANCommon.Drawing.Point(
                                            this.mMouseDownLeft - RoundIntTo5(this.mMouseDownPos.X - e.X),
                                            controlSettings.Location.Y);
                            }
                            break;
                        case ResizeMode.W:
                            int newWidthW = this.mMouseDownWidth + offsetX;
                            if (newWidthW > 0)
                            {
                                controlSettings.Size = new NORSAVANCommon.Drawing.Size(
                                            newWidthW, controlSettings.Size.Height);
                                controlSettings.Location = new NORSAVANCommon.Drawing.Point(
                                            this.mMouseDownLeft - RoundIntTo5(this.mMouseDownPos.X - e.X),
                                            controlSettings.Location.Y);
                            }
                            break;
                    }

                    // The editor's stored bounds are updated on every move event, so the surface
                    // follows the drag. The final commit waits for mouse-up.
                    this.ThemeEditor.SetControlBounds(
                                controlSettings.ID,
                                controlSettings.Location.X,
                                controlSettings.Location.Y,
                                controlSettings.Size.Width,
                                controlSettings.Size.Height);
                    this.ThemeEditor.ForceRepaint();
                    return;
                }
            }
            // Move path: it runs only for a left-drag in move mode, and only when the root Panel
            // is a Free PanelBase. The bounds check below also uses that root Panel.
            if (this.ThemeEditor.SelectedControls.Count > 0)
            {
                if (e.Button == MouseButtons.Left && this.mSelectedControlMoving)
                {
                    IThemeContainer holder = this.Panel;
                    if (holder is PanelBase panel && panel.PositioningType == PositioningTypes.Free)
                    {
                        this.Cursor = Cursors.SizeAll;

                        // Delta since the last applied step. mStartedMoving is set only once a
                        // snapped delta reaches a full grid step, so jitter under 5 px does not
                        // count as a move.
                        int originalX = e.X - this.mMouseDownPos.X;
                        int originalY = e.Y - this.mMouseDownPos.Y;
                        if ((Math.Abs(RoundIntTo5(originalX)) > 0) ||
                            (Math.Abs(RoundIntTo5(originalY)) > 0))
                        {
                            this.mStartedMoving = true;
                        }

                        // Every selected control's snapped new top-left must stay within the
                        // holder, from 0 up to but not including its width and height. If any one
                        // fails, none of them move.
                        int checkValue = 0;
                        foreach (IThemeControl controlSettings in this.ThemeEditor.SelectedControls)
                        {
                            // Example: press at (50,50), pointer at (57,52), control at (20,30).
                            // The delta is (7,2), so newX = RoundIntTo5(27) = 25 and newY =
                            // RoundIntTo5(32) = 30.
                            int newX = RoundIntTo5(controlSettings.Location.X + originalX);
                            int newY = RoundIntTo5(controlSettings.Location.Y + originalY);
                            if (newX >= 0 && newY >= 0 && newX < holder.Size.Width && newY < holder.Size.Height) { checkValue++; }
                        }

                        if (checkValue == this.ThemeEditor.SelectedControls.Count)
                        {
                            bool changed = false;
                            foreach (IThemeControl controlSettings in this.ThemeEditor.SelectedControls)
                            {
                                int locationX = RoundIntTo5(controlSettings.Location.X + originalX);
                                int locationY = RoundIntTo5(controlSettings.Location.Y + originalY);

                                // Only controls whose ID contains exactly one '.' are moved. An ID
                                // like "a.b" moves, while "a.b.c" does not.
                                int dotsCount = controlSettings.ID.Split('.').Length - 1;

                                if (this.mStartedMoving && locationX >= 0 && locationY >= 0 &&
                                            locationX < holder.Size.Width && locationY < holder.Size.Height &&
                                            dotsCount == 1)
                                {
                                    controlSettings.Location = new NORSAVANCommon.Drawing.Point(locationX, locationY);
                                    this.ThemeEditor.SetControlBounds(
                                                controlSettings.ID,
                                                controlSettings.Location.X,
                                                controlSettings.Location.Y,
                                                controlSettings.Size.Width,
                                                controlSettings.Size.Height);
                                    changed = true;
                                }
                            }
                            // After a step the reference point advances to the snapped pointer
                            // position, 55 in the example above. The next delta is then measured
                            // from there, keeping sub-grid remainders from piling up.
                            if (changed)
                            {
                                this.mMouseDownPos.X = RoundIntTo5(e.X);
                                this.mMouseDownPos.Y = RoundIntTo5(e.Y);
                                this.ThemeEditor.ForceRepaint();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Integer division truncates toward zero, so 7 becomes 5, 4 becomes 0, and -7 becomes -5.
        /// Small negative drags snap to zero just like small positive ones.
        /// </summary>
        private int RoundIntTo5(int value) => (value / this.mGridSize) * this.mGridSize;

        /// <summary>
        /// Ends a drag: commits through SetControls if a move or resize actually happened,
        /// repaints, and clears the resize mode and cursor. It returns at once if the editor is
        /// already disposed.
        /// </summary>
        private void OnPanelMainMouseUp(object sender, MouseEventArgs e)
        {
            if (this.ThemeEditor.IsDisposed) { return; }
            // If both flags are set, SetControls is called twice.
            if (this.mStartedMoving)
            {
                this.ThemeEditor.SetControls();
            }
            if (this.mStartedResizing)
            {
                this.ThemeEditor.SetControls();
            }
            this.mStartedMoving = false;
            this.mStartedResizing = false;

            this.ThemeEditor.ForceRepaint();

            this.Cursor = Cursors.Arrow;
            this.mIsResizing = ResizeMode.None;
            this.mMouseDownPos.X = RoundIntTo5(e.X);
            this.mMouseDownPos.Y = RoundIntTo5(e.Y);
        }

        /// <summary>
        /// Handles a finished rubber-band drag. Without Ctrl the selection is replaced by the
        /// controls under the rectangle. With Ctrl the new controls are added without duplicates.
        /// Afterwards the selector is disabled until a click on a non-free selection enables it
        /// again.
        /// </summary>
        private void OnRegionSelectorRegionSelectEvent(object sender, Rectangle selectedRect)
        {
            this.mRegionSelector.EraseAntPath();

            if (ModifierKeys != Keys.Control)
            {
                this.ThemeEditor.SelectedControls.Clear();

                // The selection list is replaced with a new list rather than filled, so any code
                // that kept the old list sees only the Clear above.
                this.ThemeEditor.SelectedControls =
                            this.SelectControlsUnderRegion(this.Panel, selectedRect);
                this.ThemeEditor.SelectedControls.Sort(this.mSorter);
            }
            else
            {
                List<IThemeControl> list = this.SelectControlsUnderRegion(this.Panel, selectedRect);
                foreach (IThemeControl selected in list)
                {
                    if (!this.ThemeEditor.SelectedControls.Contains(selected))
                    {
                        this.ThemeEditor.SelectedControls.Add(selected);
                    }
                }
                this.ThemeEditor.SelectedControls.Sort(this.mSorter);
            }
            this.mRegionSelector.EraseAntPath();
            this.mRegionSelector.Enabled = false;
            if (!this.mReadOnly) { this.ThemeEditor.SelectControls(); }
        }

        /// <summary>
        /// Restarts the 100 ms countdown. Repeated calls inside that window push the single
        /// Invalidate back instead of queuing several.
        /// </summary>
        public void StartInvalidateTimer()
        {
            this.mTimer.Stop();
            this.mTimer.Start();
        }
        /// <summary>
        /// Fires once per restart: invalidates the whole mask, then stops itself. It does nothing
        /// if the editor is disposed.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.ThemeEditor.IsDisposed) { return; }
            this.Invalidate();
            this.mTimer.Stop();
        }

        /// <summary>
        /// Collects the deepest controls whose screen bounds intersect the client-space rectangle,
        /// descending into containers. A container with no intersecting children is returned
        /// itself. SelectedHolder is overwritten for each intersecting container.
        /// </summary>
        private List<IThemeControl> SelectControlsUnderRegion(IThemeContainer holder, Rectangle bounds)
        {
            List<IThemeControl> retControl = new List<IThemeControl>();
            // The client rectangle is converted to screen coordinates here. The recursion passes
            // the original client rectangle, so each level converts it exactly once.
            Rectangle regionRectangle = new Rectangle(this.PointToScreen(bounds.Location), bounds.Size);
            foreach (IThemeControl controlSettings in holder.AllControls)
            {
                NORSAVANCommon.Drawing.Bounds rect = this.ThemeEditor.GetControlBounds(controlSettings.ID);
                Point controlLoc = this.PointToScreen(new Point(rect.X, rect.Y));
                Rectangle rect2 = new Rectangle(controlLoc.X, controlLoc.Y, rect.Width, rect.Height);

                if (rect2.IntersectsWith(regionRectangle))
                {
                    if (controlSettings is IThemeContainer containerSettings)
                    {
                        this.ThemeEditor.SelectedHolder = containerSettings;
                        List<IThemeControl> found = this.SelectControlsUnderRegion(this.ThemeEditor.SelectedHolder, bounds);
                        if (found.Count > 0) { retControl.AddRange(found); }
                        else { retControl.Add(controlSettings); }
                    }
                    else { retControl.Add(controlSettings); }
                }
            }

            // Recomputes move mode from the collected controls. Nested calls set it too, but the
            // outermost call assigns last.
            bool freeHolder = false;
            foreach (IThemeControl selected in retControl)
            {
                if (this.GetHolderForControl(selected) is PanelBase selectedHolder &&
                                selectedHolder.PositioningType == PositioningTypes.Free)
                { freeHolder = true; }
            }
            this.mSelectedControlMoving = freeHolder;
            return retControl;
        }

        /// <summary>
        /// Fills a 4x4 square starting 2 px up and left of the point, so the handle roughly centers
        /// on the corner or midpoint.
        /// </summary>
        private void DrawRectAroundPoint(Graphics g, SolidBrush sb, Point point) =>
                g.FillRectangle(sb, new Rectangle(point.X - 2, point.Y - 2, 4, 4));

        /// <summary>
        /// Re-sorts the selection and repaints the whole mask, for use after the selection list is
        /// changed from outside.
        /// </summary>
        public void InvalidateAndSort()
        {
            this.ThemeEditor.SelectedControls.Sort(this.mSorter);
            this.Invalidate();
        }

        /// <summary>
        /// Double-click first applies the normal selection rules at the pointer, then asks the
        /// editor to show settings for the result. It does nothing in read-only mode.
        /// </summary>
        private void ThemeEditorWebMask_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!this.mReadOnly)
            {
                this.SelectControlUnderPoint(e.Location);
                this.ThemeEditor.ShowControlObjectSettings();
            }
        }
    }
}
