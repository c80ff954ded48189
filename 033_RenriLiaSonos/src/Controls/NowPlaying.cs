/*
 * Defines the serializable Sonos player control node, which can be placed inside frames or panels
 * and is drawn by the client control type named in UIControlType. OnCreate sets a 300 by 300 size
 * at the origin with both colors empty, and ResetStyle clears the colors again. OnInit tells the
 * referenced object which twelve values the control reads, such as status, title, volume and
 * position.
 */
using System;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.Nodes;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelvaZo.References;
using BOSCommon.Helpers;

namespace RenriLia.Sonos.Controls
{
	[Serializable]
	[ControlInfo(
		DisplayName = "Sonos player", 
		Info = "Control for operating Sonos.", 
		Icon = "Sonos.svg",
		Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo"
	)]
	public class NowPlaying : NodeControlBase
	{
		#region Default Size
		public NowPlaying()
		{
		}

		/// <summary>
		/// Deserialization constructor; the base class restores the saved state.
		/// </summary>
		public NowPlaying(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();

		    Size = new Size(300, 300);
		    Location = new Point(0, 0);

		    BackgroundColor = Color.Empty;
		    ButtonColor = Color.Empty;
		}

		#endregion

		#region UI

		[SettingInfo(Hidden = true, ClientOnly = true)]
		public override string UIControlType => "RenriLia.Sonos.Controls.NowPlayingControl";

		#endregion

		#region Settings

		private Color mBackgroundColor;
	    [SettingInfo(DisplayName = "Background Color", Category="\t\t\t\tAppearance", Description = "Background color of the control.")]
	    public Color BackgroundColor
	    {
	        get => mBackgroundColor;
	        set
	        {
	           mBackgroundColor = value;
	           // The name passed must match the property name so that change listeners see the
	           // right setting.
	           OnPropertyChanged("BackgroundColor");
	        }
	    }

	    private Color mButtonColor;
	    [SettingInfo(DisplayName = "Button Color", Category = "\t\t\t\tAppearance", Description = "Button color.")]
	    public Color ButtonColor
	    {
	        get => mButtonColor;
	        set
	        {
	            mButtonColor = value;
	            OnPropertyChanged("ButtonColor");
	        }
	    }
		#endregion

		protected override void OnInit()
		{
			base.OnInit();

			ThemeObjectReference nodeReference = CMObject;
			// The capacity of 12 matches the twelve names; these are the values read from the
			// referenced object.
			nodeReference.ReadValues = new List<string>(12)
			{
				"Status", "Title", "Thumbnail", "Volume", "Bass", "Treble", "Mute", "Loudness", "CurrentPosition", "TrackDuration", "RoomName",
				"StreamingFromOtherSonos"
			};
		}

		public override void ResetStyle()
		{
		    BackgroundColor = Color.Empty;
		    ButtonColor = Color.Empty;
		}
	}
}
