/*
 * Defines a menu category node that can sit under a theme or another menu, carrying an image, an
 * admin flag and a list of allowed users. HasUser decides access: admin menus admit only
 * Administrator and SuperUser profiles, while other menus defer to the Users list. Text mirrors
 * the host name after init, and ConvertSettings upgrades stored Image values that are still plain
 * strings.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using System.ComponentModel;
using BOSCommon.Helpers;
using DorroFen.Helpers;
using BOSCommon.Data;
using System.Collections.Generic;
using BOSCommon.Interfaces;
using BOSCommon.Obsolete;

namespace TelvaZo.Nodes
{
	[Serializable]
	[NodeInfo
	(
		DisplayName = "Menu",
		Icon = "MenuNode.svg",
		Info = "Visualization category.",
		Parents = "TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.MenuNode, TelvaZo",
		Catergory = "Themes",
		Movable = true,
		UnsortedNode = true,
		NodeIcon = true
	)]
	public class MenuNode : NodeBase, IConvertSettings
    {
        public MenuNode() : base()
        {
        }
        public MenuNode(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
        }

        /// <summary>
        /// New nodes start with the floor image and an empty Users collection, so HasUser on a
        /// non-admin menu has a list to query.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Image = new ImageReference("Common\\Floor.svg");
            Users = new Addresses();
		}

		private ImageReference mImage;
		[NodeSetting(DisplayName = "Image", Category = "Visual Appearance", Description = "Image that represents the panel. Image will be displayed on navigation menus.")]
		[Browsable(true)]
		[DefaultValue(null)]
		public ImageReference Image
        {
            get
            {
                return mImage;
            }
            set
            {
                mImage = value;
                OnPropertyChanged("Image");
            }
        }

		private bool mAdmin;
		[NodeSetting(DisplayName = "Admin", Category = "\tSecurity", Description = "Admin panel in not shown in menus for User and Guest profiles.")]
		public bool Admin
		{
			get
			{
				return mAdmin;
			}
			set
			{
				mAdmin = value;
				OnPropertyChanged("Admin");
			}
		}

		private Addresses mUsers;
		[NodeSetting(DisplayName = "Users", Category = "\tSecurity", Description = "Allowed users.", Editor = "General.Config.Messages.RecipientsTypeEditor", FilterPropertyName = "Admin", FilterPropertyValue = false)]
		public Addresses Users
		{
			get
			{
				return mUsers;
			}
			set
			{
				mUsers = value;
				OnPropertyChanged("Users");
			}
		}

		/// <summary>
		/// Read-only from outside; OnInit sets it from Host.Name after base initialization.
		/// </summary>
		private string mText;
		[Browsable(false)]
		public string Text
		{
			get
			{
				return mText;
			}
			private set
			{
				mText = value;
				OnPropertyChanged("Text");
			}
		}
		
		protected override void OnInit()
        {
            base.OnInit();
            Text = Host.Name;
        }

        /// <summary>
        /// Registers the same host name that OnInit copies into Text, so it can be translated.
        /// </summary>
        public override void RegisterTranslations()
        {
            base.RegisterTranslations();
            Host.RegisterTranslationString(Host.Name);
        }

		/// <summary>
		/// Rewrites, in place, each setting named Image whose value is a string into an
		/// ImageReference built from that string. Other settings and non-string Image values pass
		/// through unchanged, and the same list is returned.
		/// </summary>
		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            foreach (var setting in input)
            {
                if (setting.Name == "Image" && setting.Value is string s)
                {
                    setting.Value = new ImageReference(s);
                }
            }
            return input;
        }

        /// <summary>
        /// With Admin true, the Users list is ignored and only the profile type counts. With Admin
        /// false, userType is ignored and the path is looked up in Users; the Users setting is
        /// filtered on Admin being false to match.
        /// </summary>
        public bool HasUser(string userPath, UserType userType)
        {
            if (Admin)
            {
                return userType == UserType.Administrator || userType == UserType.SuperUser;
            }
            else
            {
                return Users.HasUser(userPath);
            }
        }
    }
}
