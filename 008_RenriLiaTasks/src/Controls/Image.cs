/*
 * Settings for a control that shows an image taken from a referenced image node. OnCreate sets a
 * 320×240 size, an empty ThemeObjectReference, full-size image layout and a default colour. OnInit
 * copies the node's refresh settings into two hidden properties after base initialisation, and
 * skips this when no node is referenced.
 */
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Interfaces;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.References;
using RenriLia.Tasks.VariableControl;

namespace RenriLia.Tasks.Controls
{
	[Serializable]
	[ControlInfo(DisplayName = "Image", Info = "Control for displaying image.", Icon = "ImageFile.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class Image : NodeControlBase
	{
		private bool mRefreshOnChange;
		private int mRefreshTime;
		private BackgroundImageSizeType mBackgroundImageSize;
		private Color mBackColor;

		public Image()
		{
		}

		public Image(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			this.Size = new Size(320, 240);
			// A fresh ThemeObjectReference starts with no referenced host, so ImageNode returns
			// null until a reference is set.
			this.CMObject = new ThemeObjectReference();
			this.BackgroundImageSize = BackgroundImageSizeType.FullSize;
			this.BackColor = new Color();
		}
		/// <summary>
		/// Returns null when CMObject has no referenced host. The cast throws InvalidCastException
		/// if the referenced node object is not a RenriLia.Tasks.VariableControl.Image.
		/// </summary>
		public RenriLia.Tasks.VariableControl.Image ImageNode
		{
			get
			{
				return (RenriLia.Tasks.VariableControl.Image)CMObject.ReferencedHost?.NodeObject;
			}
		}
		[SettingInfo(Hidden = true, ClientOnly = true)]
		public override string UIControlType => "TelvaZo.Controls.ImageControl";

		/// <summary>
		/// RefreshOnChange and RefreshTime are hidden and are filled only from the image node in
		/// OnInit.
		/// </summary>
		[SettingInfo(Hidden = true)]
		public bool RefreshOnChange
		{
			get
			{
				return this.mRefreshOnChange;
			}
			set
			{
				this.mRefreshOnChange = value;
				this.OnPropertyChanged("RefreshOnChange");
			}
		}

		[SettingInfo(Hidden = true)]
		public int RefreshTime
		{
			get
			{
				return this.mRefreshTime;
			}
			set
			{
				this.mRefreshTime = value;
				this.OnPropertyChanged("RefreshTime");
			}
		}



		[SettingInfo(DisplayName = "Image Size", Category = "\t\t\t\t\t\t\t\t\t\t\tImage Settings", Description = "Image size type.")]
		public BackgroundImageSizeType BackgroundImageSize
		{
			get
			{
				return this.mBackgroundImageSize;    
            }
			set
			{
                this.mBackgroundImageSize = value;
                this.OnPropertyChanged("BackgroundImageSize");
			}
		}

		[SettingInfo(DisplayName = "Back Color", Category = "\t\t\t\tAppearance", Description = "Background color.")]
        public Color BackColor
		{
			get
			{
				return this.mBackColor;
			}
			set
			{
				this.mBackColor = value;
				this.OnPropertyChanged("BackColor");
			}
		}

		/// <summary>
		/// base.OnInit runs first here, unlike the button controls, so the refresh values are set
		/// after base initialisation. Note that the node's RefreshOnInterval feeds RefreshOnChange.
		/// </summary>
		protected override void OnInit()
        {
			base.OnInit();
			var imageNode = this.ImageNode;
			if (imageNode == null)
			{
				return;
			}
			RefreshTime = imageNode.RefreshTime;
			RefreshOnChange = imageNode.RefreshOnInterval;
		}
	}
}
