/*
 * Defines the server-side settings of a Denon player control. OnCreate gives a new control a 300
 * by 300 size at the origin with empty colours. OnInit lists the values it reads through CMObject,
 * and UIControlType names the client control that renders it. The two colour properties raise
 * change notifications on every set, and ResetStyle returns them to Empty without touching size or
 * location.
 */
using BOSCommon.Drawing;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using System;
using System.Collections.Generic;
using BOSCommon.Helpers.Namespace;
using System.Runtime.Serialization;

namespace RenriLia.Denon.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "Denon player", Info = "Control for operating Denon.", Icon = "Denon.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class NowPlaying : NodeControlBase
    {
        private BOSCommon.Drawing.Color f_BackgroundColor;
        private BOSCommon.Drawing.Color f_ButtonColor;

        public NowPlaying() { }

        /// <summary>
        /// Passes serialized state to the base constructor and adds nothing of its own.
        /// </summary>
        public NowPlaying(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Size = new BOSCommon.Drawing.Size(300, 300);
            Location = new BOSCommon.Drawing.Point(0, 0);

            // Color.Empty is also what ResetStyle restores, so a new control starts in its reset
            // style.
            BackgroundColor = BOSCommon.Drawing.Color.Empty;
            ButtonColor = BOSCommon.Drawing.Color.Empty;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get
            {
                // Returns the same fixed type name for every instance, independent of any
                // settings.
                return "RenriLia.Denon.Controls.NowPlayingControl";
            }
        }

        [SettingInfo(DisplayName = "Background Color", Category = "\t\t\t\tAppearance", Description = "Background color of the control.")]
        public BOSCommon.Drawing.Color BackgroundColor
        {
            get => f_BackgroundColor;
            set
            {
                f_BackgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        [SettingInfo(DisplayName = "Button Color", Category = "\t\t\t\tAppearance", Description = "Button color.")]
        public BOSCommon.Drawing.Color ButtonColor
        {
            get => f_ButtonColor;
            set
            {
                f_ButtonColor = value;
                OnPropertyChanged(nameof(ButtonColor));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Assigns a new list, replacing any earlier one, with the names of the values this
            // control reads.
            CMObject.ReadValues = new List<string>()
            {
                "PlayingStatus",
                "Playlists",
                "Favourites",
                "Inputs",
                "Status",
                "Title",
                "Thumbnail",
                "Volume",
                "Bass",
                "Treble",
                "Mute",
                "Loudness",
                "CurrentPosition",
                "TrackDuration",
                "RoomName",
                "StreamingFromOtherDenon"
            };
        }

        /// <summary>
        /// Only the colours are reset; Size and Location keep whatever values they have.
        /// </summary>
        public override void ResetStyle()
        {
            BackgroundColor = BOSCommon.Drawing.Color.Empty;
            ButtonColor = BOSCommon.Drawing.Color.Empty;
        }
    }
}
