/*
 * Describes a layout container that holds child controls and can also own a top and a bottom menu
 * sub-frame. OnInit runs AutoConfigure unless Style is Manual. AutoConfigure picks visual settings
 * from the frame's place in the tree: held by a panel (Main), serving as a menu frame of a parent
 * frame (Menu), or otherwise internal. It then builds any enabled menu frames and gives them IDs
 * derived from this frame's ID. The mNew flag, raised by CreateNewFrame and cleared after the
 * first automatic configuration, lets the style methods also set orientation and row or column
 * counts on brand-new frames only. AllControls and UpdateIds treat the menu frames as extra
 * children.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using BOSCommon.Drawing;
using TelvaZo.Nodes;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Property setters raise change notifications so bound editors refresh. Several also notify
    /// derived properties (AutoStyle, Menu, AllControls, Internal), because those are computed from
    /// other state rather than stored.
    /// </summary>
    [ControlInfo(DisplayName = "Frame", Icon = "Frame.svg", Parents = "TelvaZo.Nodes.PanelNode, TelvaZo", Info = "Container for user controls. Child user controls are automatically positioned depending on the the frame's size, padding, margin and column number settings and number of child controls. When the frame size is changed (due to client window resizing), all child controls are resized and repositioned. If the frame cannot display all child controls the controls are positioned to another frame and two arrows appear on frame's sides that allow the user to navigate between these newly created frames.")]
    [Serializable]
    public class Frame : TelvaZo.Common.HolderBase
    {
        public Frame() { }

    /// <summary>
    /// Marks the frame as new so the first AutoConfigure also sets orientation and row/column
    /// counts. A frame built with the parameterless constructor keeps mNew false, so its stored
    /// layout is kept.
    /// </summary>
    public static Frame CreateNewFrame()
        {
            return new Frame() { mNew = true };
        }

        public Frame(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            
        }

        /// <summary>
        /// Used by OnInit to build menu sub-frames: a 60x300 horizontal strip of one row by five
        /// columns, with no padding, spacing, roundness, title or nested menus.
        /// </summary>
        public Frame(bool borderFrame)
        {
            Size = new Size(60, 300);
            Text = "";
            Image = new ImageReference("");
            Padding = 0;
            Spacing = 0;
            Roundness = 0;
            TitleHeight = 0;
            Orientation = FrameOrientation.Horizontal;
            Rows = 1;
            Columns = 5;
            Padding = 0;
            TopMenuSize = 0;
            this.BottomMenuSize = 0;
            this.BackColor = new Color("Frame");

        }

        /// <summary>
        /// Defaults for a frame created in the designer: a 300x380 vertical frame with five rows, a
        /// 20-pixel title and both menu sizes at 16.67 percent. Any non-Manual style can later
        /// overwrite the appearance values in OnInit.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            Size = new Size(300, 380);
            Columns = 1;
            Rows = 5;
            Text = "";
            Image = new ImageReference("");
            BackColor = new Color("Frame");
            Padding = 5;
            Spacing = 1;
            Roundness = 5;
            TitleHeight = 20;
            TopMenuSize = 16.67;
            BottomMenuSize = 16.67;
            Orientation = FrameOrientation.Vertical;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public bool AutoStyle
        {
            // True for every style except Manual. Spacing, Padding, TitleHeight, Iconic, BackColor
            // and Roundness are tied to this value through their filter attributes.
            get { return Style != FrameStyle.Manual; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.FrameControl"; }
        }

        [SettingInfo(DisplayName = "Style", Description = "Use automatic button styles.", Category = "\t\t\t\t\t\t\t\t\t\t\tStyle")]
        public FrameStyle Style
        {
            get { return mStyle; }
            // AutoStyle is computed from Style, so its change is raised together with Style; Menu
            // is raised as well.
            set { mStyle = value; OnPropertyChanged("AutoStyle"); OnPropertyChanged("Menu"); OnPropertyChanged("Style"); }
        }

        [SettingInfo(DisplayName = "Orientation", Description = "Orientation of the screen defines the control filling order.")]
        public FrameOrientation Orientation
        {
            get { return mOrientation; }
            set { mOrientation = value; OnPropertyChanged("Orientation"); }
        }

        [SettingInfo(DisplayName = "Rows", Description = "Number of rows in the frame.")]
        public int Rows
        {
            get { return mRows; }
            // Values below 1 are stored as 1 (for example, 0 or -3 becomes 1), so the grid always
            // has at least one row.
            set { mRows = value >= 1 ? value : 1; OnPropertyChanged("Rows"); }
        }

        [SettingInfo(DisplayName = "Columns", Description = "Number of columns in the frame.", OldSerName = "ColumnCount")]
        public int Columns
        {
            get { return mColumns; }
            // Clamped the same way as Rows, so the column count is never below 1.
            set { mColumns = value >= 1 ? value : 1; OnPropertyChanged("Columns"); }
        }


        [SettingInfo(DisplayName = "Spacing", Description = "Space (in pixels) between panels's child controls.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public int Spacing
        {
            get { return mSpacing; }
            set { mSpacing = value; OnPropertyChanged("Spacing"); }
        }
        [SettingInfo(DisplayName = "Padding", Description = "Padding space (in pixels) between frame's columns.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public int Padding
        {
            get { return mPadding; }
            set { mPadding = value; OnPropertyChanged("Padding"); }
        }
        [SettingInfo(DisplayName = "Title Height", Description = "Height of the title text (in pixels).", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public int TitleHeight
        {
            get { return mTitleHeight; }
            set { mTitleHeight = value; OnPropertyChanged("TitleHeight"); }
        }

        [SettingInfo(DisplayName = "Top Menu", Description = "Show top menu.", Category = "Menu")]
        public bool TopMenu
        {
            get { return mTopMenu; }
            set { mTopMenu = value; OnPropertyChanged("TopMenu"); }
        }
        [SettingInfo(DisplayName = "Top Menu Size", Description = "Top menu size in percent (%).", Category = "Menu")]
        public double TopMenuSize
        {
            get { return mTopMenuSize; }
            set { mTopMenuSize = value; OnPropertyChanged("TopMenuSize"); }
        }
        [SettingInfo(DisplayName = "Bottom Menu", Description = "Show bottom menu.", Category = "Menu")]
        public bool BottomMenu
        {
            get { return mBottomMenu; }
            set { mBottomMenu = value; OnPropertyChanged("BottomMenu"); }
        }
        [SettingInfo(DisplayName = "Bottom Menu Size", Description = "Bottom menu size in percent (%).", Category = "Menu")]
        public double BottomMenuSize
        {
            get { return mBottomMenuSize; }
            set { mBottomMenuSize = value; OnPropertyChanged("BottomMenuSize"); }
        }

        [SettingInfo(DisplayName = "Controls", Description = "Control collection.", Hidden = true)]
        public Frame BottomMenuFrame
        {
            get { return mBottomMenuFrame; }
            // The menu frame is part of AllControls, so replacing it raises AllControls as well as
            // Menu.
            set { mBottomMenuFrame = value; OnPropertyChanged("AllControls"); OnPropertyChanged("Menu"); OnPropertyChanged("BottomMenuFrame"); }
        }

        [SettingInfo(DisplayName = "Controls", Description = "Control collection.", Hidden = true)]
        public TelvaZo.Common.HolderBase TopMenuFrame
        {
            get { return mTopMenuFrame; }
            set { mTopMenuFrame = value; OnPropertyChanged("AllControls"); OnPropertyChanged("Menu"); OnPropertyChanged("TopMenuFrame"); }
        }
        [SettingInfo(DisplayName = "Iconic", Description = "Display iconic controls with auto style.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false, Category = "\t\t\t\tAppearance")]
        public bool Iconic
        {
            get { return mIconic; }
            // Internal on a child frame reads this flag from its holder, so Internal is raised
            // here as well.
            set { mIconic = value; OnPropertyChanged("Internal"); OnPropertyChanged("Iconic"); }
        }
        [SettingInfo(DisplayName = "Text", Description = "Frame title. Text will be displayed next to frame's image.", Category = "\t\t\t\tAppearance", Translate = true)]
        public string Text
        {
            get { return mText; }
            set { mText = value; OnPropertyChanged("Text"); }
        }
        [SettingInfo(DisplayName = "Image", Description = "Image displayed on the frame's upper left corner.", Category = "\t\t\t\tAppearance")]
        public ImageReference Image
        {
            get { return mImage; }
            set { mImage = value; OnPropertyChanged("Image"); }
        }
        [SettingInfo(DisplayName = "Background Image", Description = "Control background image.", Category = "\t\t\t\tAppearance")]
        public ImageReference BackgroundImage
        {
            get { return mBackgroundImage; }
            set { mBackgroundImage = value; OnPropertyChanged("BackgroundImage"); }
        }
        [SettingInfo(DisplayName = "Background Image Size", Description = "Control background image size type.", Category = "\t\t\t\tAppearance")]
        public BackgroundImageSizeType BackgroundImageSize
        {
            get { return mBackgroundImageSize; }
            set { mBackgroundImageSize = value; OnPropertyChanged("BackgroundImageSize"); }
        }
        [SettingInfo(DisplayName = "Back Color", Description = "Frame's background color.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false, Category = "\t\t\t\tAppearance")]
        public Color BackColor
        {
            get { return mBackColor; }
            set { mBackColor = value; OnPropertyChanged("BackColor"); }
        }
        [SettingInfo(DisplayName = "Roundness", Description = "Control's roundness of corners.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false, Category = "\t\t\t\tAppearance")]
        public int Roundness
        {
            get { return mRoundness; }
            set { mRoundness = value; OnPropertyChanged("Roundness"); }
        }
        private int mColumns;
        private int mRows;
        private bool mTopMenu = false;
        private bool mBottomMenu = false;
        /// <summary>
        /// True only between CreateNewFrame and the first automatic configuration in OnInit. While
        /// true, the style methods may overwrite orientation, rows and columns.
        /// </summary>
        private bool mNew = false;

        [JsonIgnore]
        public override List<IThemeControl> AllControls
        {
            get
            {
                // Builds a new list on each call: the ordinary children first, then the bottom
                // menu frame, then the top menu frame. A menu frame that is null is left out. For
                // example, three children with both menus give five entries.
                List<IThemeControl> list = new List<IThemeControl>();
                List<IThemeControl> cc = Controls;
                list.AddRange(cc);
                if (BottomMenuFrame != null)
                    list.Add(BottomMenuFrame);
                if (TopMenuFrame != null)
                    list.Add(TopMenuFrame);
               return list;
            }
        }

        public override void UpdateIds()
        {
            // A menu frame only gets a derived ID while its flag is on. A frame that still exists
            // while the flag is off keeps its previous ID. Each menu frame then updates its own
            // subtree before base.UpdateIds runs.
            if (TopMenu && TopMenuFrame != null)
            {
                TopMenuFrame.ID = ID + ".TopMenu";
                TopMenuFrame.UpdateIds();
            }
            if (BottomMenu && BottomMenuFrame != null)
            {
                BottomMenuFrame.ID = ID + ".BottomMenu";
                BottomMenuFrame.UpdateIds();
            }
            base.UpdateIds();
        }

        public bool Internal
        {
            // False when the holder is not a Frame, including when it is null, because the type
            // pattern does not match null.
            get { return (Holder is Frame f) && f.Iconic; }
        }

        public bool Main
        {
            // True when the frame sits directly in a panel rather than in another frame.
            get { return Holder is PanelBase; }
        }

        public bool Menu
        {
            get
            {
                // True only when this frame is the top or bottom menu frame of a holding frame
                // whose Style is Main or which itself sits in a panel. For example, the top menu
                // of a panel-level frame counts as Menu; the same frame under a nested internal
                // frame does not.
                if (Holder is Frame f)
                {
                    if (f.TopMenuFrame == this)
                    {
                        if (f.Style == FrameStyle.Main || f.Main)
                            return true;
                    }
                    if (f.BottomMenuFrame == this)
                    {
                        if (f.Style == FrameStyle.Main || f.Main)
                            return true;
                    }
                }
                return false;
            }
        }


        protected override void OnInit()
        {
            base.OnInit();

            // Styling runs before the menu frames are built. mNew is cleared only on this branch,
            // so a Manual frame that is new keeps the flag until its style changes and it is
            // initialised again.
            if (Style != FrameStyle.Manual)
            {
                AutoConfigure();
                this.mNew = false;
            }

            if (TopMenu)
            {
                // Menu frames are created lazily with the strip constructor and initialised with
                // this frame as holder, so their Menu and Internal properties see this frame. The
                // ID is reassigned on every init even when the frame already existed.
                if (mTopMenu && TopMenuFrame == null)
                {
                    TopMenuFrame = new Frame(true);
                    TopMenuFrame.Init(Host, this);
                }
                TopMenuFrame.ID = ID + ".TopMenu";
            }
            if (BottomMenu)
            {
                if (mBottomMenu && BottomMenuFrame == null)
                {
                    BottomMenuFrame = new Frame(true);
                    BottomMenuFrame.Init(Host, this);
                }
                BottomMenuFrame.ID = ID + ".BottomMenu";
            }
        }

        public virtual void AutoConfigure()
        {
            // Automatic tests placement in a fixed order: Main first, then Menu, otherwise
            // internal. Manual leaves every setting as the user left it.
            switch (Style)
            {
                case FrameStyle.Automatic:
                    if (Main)
                    {
                        SetMainStyle();
                    }
                    else if (Menu)
                    {
                        SetMenuStyle();
                    }
                    else
                    {
                        SetInternalStyle();
                    }
                    break;
                case FrameStyle.Main:
                    SetMainStyle();
                    break;
                case FrameStyle.Internal:
                    SetInternalStyle();
                    break;
                case FrameStyle.Menu:
                    SetMenuStyle();
                    break;
                case FrameStyle.Manual:
                    break;
            }
        }

        /// <summary>
        /// Panel-level look with background, rounded corners and a title. When new, the frame is
        /// also laid out vertically with six rows.
        /// </summary>
        private void SetMainStyle()
        {
            BackColor = new Color("Frame");
            Padding = 5;
            Spacing = 1;
            Roundness = 5;
            TitleHeight = 20;
            Iconic = false;
            if (mNew)
            {
                Orientation = FrameOrientation.Vertical;
                Rows = 6;
            }
        }

        /// <summary>
        /// Borderless look with no title or padding. When new, the frame is laid out horizontally
        /// in two columns.
        /// </summary>
        private void SetInternalStyle()
        {
            BackColor = Color.Empty;
            Padding = 0;
            Spacing = 1;
            Roundness = 0;
            TitleHeight = 0;
            Iconic = false;
            if (mNew)
            {
                Orientation = FrameOrientation.Horizontal;
                Columns = 2;
            }
        }

        /// <summary>
        /// Same borderless look as internal, but with iconic children. When new, the frame is laid
        /// out horizontally in five columns.
        /// </summary>
        private void SetMenuStyle()
        {
            BackColor = Color.Empty;
            Padding = 0;
            Spacing = 1;
            Roundness = 0;
            TitleHeight = 0;
            Iconic = true;
            if (mNew)
            {
                Orientation = FrameOrientation.Horizontal;
                Columns = 5;
            }
        }

        public override void ResetStyle()
        {
            // Sets Style to Automatic and restores BackColor, then resets all children and both
            // menu frames. The other appearance values change only when AutoConfigure next runs.
            Style = FrameStyle.Automatic;
            BackColor = new Color("Frame");
            foreach (IThemeControl i in Controls)
            {
                i.ResetStyle();
            }
            TopMenuFrame?.ResetStyle();
            BottomMenuFrame?.ResetStyle();
        }

        private FrameStyle mStyle;
        private FrameOrientation mOrientation;
        private int mSpacing;
        private int mPadding;
        private int mTitleHeight;
        private double mTopMenuSize;
        private double mBottomMenuSize;
        private Frame mBottomMenuFrame;
        private HolderBase mTopMenuFrame;
        private bool mIconic;
        private string mText;
        private ImageReference mImage;
        private ImageReference mBackgroundImage;
        private BackgroundImageSizeType mBackgroundImageSize;
        private Color mBackColor;
        private int mRoundness;
    }

    public enum FrameOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum FrameMenuControl
    {
        None,
        First,
        Last,
    }
    /// <summary>
    /// Automatic lets AutoConfigure choose by placement, the next three force one look, and Manual
    /// disables automatic styling.
    /// </summary>
    public enum FrameStyle
    {
        Automatic,
        Main,
        Internal,
        Menu,
        Manual
    }
    public interface IDeviceFormBuilder
    {
        Frame GetForm(IThemePanel panel);
    }
}
