/*
 * Defines the root theme node. It holds the theme title, the colors for menus, forms, frames,
 * buttons and labels, and the unlock PIN and re-lock timeout; each is a setting that raises a
 * property-change notification when written. OnCreate seeds the defaults, and OnInit fills an
 * empty title from the host name. Title drives the displayed Text, and Rename restores Text from
 * Title. The node functions pass sound, panel and speech actions to each usage whose host is a
 * DorroFen.User, and ResetStyle cascades to descendant panels.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.Drawing;
using BOSCommon;
using BOSCommon.Helpers;

using BOSCommon.Node.Object;
using System.ComponentModel;

using BOSCommon.Data;
using TelvaZo.Common;

namespace TelvaZo.Nodes
{
	[Serializable]
	[NodeInfo
	(
		DisplayName = "Theme",
		Icon = "MainNode.svg",
		Info = "Home panel of a visualization theme.",
		Parents = "DorroFen.Themes, DorroFen",
		ConfigPanel = "Theme.Config.ThemeEditorWeb",
		Controls = "TelvaZo.Controls.PanelLink, TelvaZo",
		Catergory = "Themes",
		NodeIcon = true,
		Movable = true,
		UnsortedNode = true
	)]
    public class MainNode : PanelBase, IMainNode
    {
        /// <summary>
        /// Packs a color into one int: red in the lowest byte, green in the next, blue in the
        /// third, top byte zero. For R=0x12, G=0x34, B=0x56 the sum is 0x12 + 0x3400 + 0x560000 =
        /// 0x563412; the bytes stay separate only while each component fits in 0–255.
        /// </summary>
        public static int ColorToColorref(Color clr)
        {
            return clr.R + (clr.G << 8) + (clr.B << 16);
        }

		private string mTitle;
		private Color mMenuColor;
		private Color mLeftMenuColor;
		private Color mFormsColor;
		private Color mFormsButtonColor;
		private Color mFormsLabelColor;
		private Color mFrameColor;
		private Color mButtonColor;
		private Color mLabelColor;
		private Color mSelectedTextColor;
		private string mUnlockPIN;
		/// <summary>
		/// The initializer and OnCreate both use 60, and the LockTimeout setter never leaves this
		/// field below 1.
		/// </summary>
		private int mLockTimeout = 60;
		#region Constructors

		public MainNode() : base()
        {   
        }
        public MainNode(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
      	}

        /// <summary>
        /// Defaults are written after base.OnCreate, so these are the values left in place; the
        /// colors are built from named entries rather than channel values.
        /// </summary>
        protected override void OnCreate()
		{
			base.OnCreate();
			Image = new ImageReference("Common\\Home.svg");
			MenuColor = new Color("Menu");
			LeftMenuColor = new Color("Menu Button");
			SelectedTextColor = new Color("Menu Selection");
			FormsColor = new Color("Form");
			FormsButtonColor = new Color("Form Button");
			FormsLabelColor = new Color("Form Label");
			FrameColor = new Color("Frame");
			ButtonColor = new Color("Button");
			LabelColor = new Color("Label");
			UnlockPIN = "1234";
			LockTimeout = 60;
		}
		#endregion

		#region Settings

		/// <summary>
		/// All Theme settings share this exact tab-prefixed category string, so a new color setting
		/// must copy it to land in the same group; the Security settings use a shorter prefix.
		/// </summary>
		[NodeSetting(DisplayName = "Title", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Title of the theme.", Translate = true)]
		public string Title
		{
			get
			{
				return mTitle;
			}
			// Text is set from the new title after the change is announced, so the displayed name
			// follows the title.
			set
			{
				mTitle = value;
				OnPropertyChanged("Title");
				Text = mTitle;
			}
		}

		[NodeSetting(DisplayName = "Side Menu Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of system menu.")]
		public Color MenuColor
		{
			get
			{
				return mMenuColor;
			}
			set
			{
				mMenuColor = value;
				OnPropertyChanged("MenuColor");
			}
		}

		[NodeSetting(DisplayName = "Side Menu Button Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of menu buttons.")]
		public Color LeftMenuColor
		{
			get
			{
				return mLeftMenuColor;
			}
			set
			{
				mLeftMenuColor = value;
				OnPropertyChanged("LeftMenuColor");
			}
		}
		
		[NodeSetting(DisplayName = "Forms Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of pop up forms.")]
		public Color FormsColor
		{
			get
			{
				return mFormsColor;
			}
			set
			{
				mFormsColor = value;
				OnPropertyChanged("FormsColor");
			}
		}
		
		[NodeSetting(DisplayName = "Forms Button Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of buttons on pop up forms.")]
		public Color FormsButtonColor
		{
			get
			{
				return mFormsButtonColor;
			}
			set
			{
				mFormsButtonColor = value;
				OnPropertyChanged("FormsButtonColor");
			}
		}
		
		[NodeSetting(DisplayName = "Forms Label Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of labels on pop up forms.")]
		public Color FormsLabelColor
		{
			get
			{
				return mFormsLabelColor;
			}
			set
			{
				mFormsLabelColor = value;
				OnPropertyChanged("FormsLabelColor");
			}
		}
		
		[NodeSetting(DisplayName = "Frame Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of system frames.")]
		public Color FrameColor
		{
			get
			{
				return mFrameColor;
			}
			set
			{
				mFrameColor = value;
				OnPropertyChanged("FrameColor");
			}
		}
		
		[NodeSetting(DisplayName = "Button Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of system frames.")]
		public Color ButtonColor
		{
			get
			{
				return mButtonColor;
			}
			set
			{
				mButtonColor = value;
				OnPropertyChanged("ButtonColor");
			}
		}

		[NodeSetting(DisplayName = "Label Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Color of system frames.")]
		public Color LabelColor
		{
			get
			{
				return mLabelColor;
			}
			set
			{
				mLabelColor = value;
				OnPropertyChanged("LabelColor");
			}
		}
		
		[NodeSetting(DisplayName = "Selected Text Color", Category = "\t\t\t\t\t\t\t\t\tTheme", Description = "Text color of the selected items.")]
		public Color SelectedTextColor
		{
			get
			{
				return mSelectedTextColor;
			}
			set
			{
				mSelectedTextColor = value;
				OnPropertyChanged("SelectedTextColor");
			}
		}

		[NodeSetting(DisplayName = "Unlock PIN", Category = "\t\t\t\t\t\t\t\tSecurity Settings", Description = "PIN code for locking the access to the theme panels.")]
		public string UnlockPIN
		{
			get
			{
				return mUnlockPIN;
			}
			set
			{
				mUnlockPIN = value;
				OnPropertyChanged("UnlockPIN");
			}
		}
		
		[NodeSetting(DisplayName = "Lock timeout", Category = "\t\t\t\t\t\t\t\tSecurity Settings", Description = "Timeout for re-locking the unlocked panel.")]
		public int LockTimeout
		{
			get
			{
				return mLockTimeout;
			}
			// The raw value is stored and announced first, then clamped. Setting 0 stores 0,
			// raises LockTimeout, replaces it with 1 and raises LockTimeout again, so a listener
			// reading during the first notification sees 0.
			set
			{
				mLockTimeout = value;
				OnPropertyChanged("LockTimeout");
				if (mLockTimeout < 1)
				{
					mLockTimeout = 1;
					OnPropertyChanged("LockTimeout");
				}
			}
		}
        #endregion

		#region Functions
        /// <summary>
        /// A null or empty Title is filled from the host name before base.OnInit runs; going
        /// through the setter also sets Text. A title that is already set is left alone.
        /// </summary>
        protected override void OnInit()
        {
            if (string.IsNullOrEmpty(Title))
            {
                Title = Host.Name;
            }
            base.OnInit();
        }

        /// <summary>
        /// Rebuilds Text from Title instead of the host name, so the title stays the displayed text
        /// after a rename.
        /// </summary>
        public override void Rename()
		{
			Text = Title;
		}

		/// <summary>
		/// The three node functions each walk Host.Usages and call the same action on every usage
		/// whose host object is a DorroFen.User; other usages are skipped, and with none nothing
		/// happens.
		/// </summary>
		[NodeFunction(DisplayName = "Play Sound")]
		public void PlaySound(BOSCommon.Client.Actions.PlaySound sound)
		{
			foreach (var user in Host.Usages)
			{
				if (user.Host.NodeObject is DorroFen.User u)
				{
					u.PlaySound(sound);
				}
			}
		}

		[NodeFunction(DisplayName = "Show Panel")]
		public void ShowPanel(ThemePanelReference panel)
		{
			foreach (var user in Host.Usages)
			{
				if (user.Host.NodeObject is DorroFen.User u)
				{
					u.ShowPanel(panel);
				}
			}
		}

		[NodeFunction(DisplayName = "Speak Text")]
        public void SpeakText(BOSCommon.ValueTypes.CMString text)
        {
            foreach (var user in Host.Usages)
            {
                if (user.Host.NodeObject is DorroFen.User u)
                {
                    u.SpeakText(text);
                }
            }
        }

		/// <summary>
		/// Resets this panel's own style first, then each PanelBase among the host's descendants.
		/// </summary>
		public override void ResetStyle()
        {
            base.ResetStyle();
            foreach(var panel in Host.GetDescendantsNodeObjectsOfType<PanelBase>())
            {
                panel.ResetStyle();
            }
        }

		public override void ReloadPanel()
		{
			base.ReloadPanel();
		}
		#endregion
	}
}
