/*
 * Defines a camera control that can sit in a frame or panel, holding the user's settings for
 * title, streaming, panel link and PTZ display. OnCreate gives a new control its default size and
 * empty references. OnInit then reads the camera behind CMObject and copies its refresh time and
 * PTZ support into two hidden settings. SupportsPTZ in turn decides whether the ShowPTZ setting is
 * offered at all. Every setting raises a property change so the user interface can follow it.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.Controls;
using TelvaZo.References;
using System;
using System.Runtime.Serialization;

namespace RenriLia.IPCamera.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "IP Camera", Info = "Control for displaying video streams IP cameras.", Icon = "Camera.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class IPCamera : NodeControlBase
    {
        private bool enableStreaming;
        private string title = "";
        private ThemePanelReference panelLink;
        private bool showPTZ;
        private int refreshTime;
        private bool supportsPTZ;

        public IPCamera()
        {
        }

        /// <summary>
        /// Deserialization constructor; all restoring is left to the base class.
        /// </summary>
        public IPCamera(SerializationInfo info, StreamingContext ctxt) :
            base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Default footprint of a new control, 320 by 240.
            Size = new Size(320, 240);

            // Created empty so that Camera can read CMObject; until a host is referenced, Camera
            // returns null.
            CMObject = new ThemeObjectReference();
            this.PanelLink = new ThemePanelReference();
            this.Title = "";
        }

        public RenriLia.IPCamera.IPCamera Camera
        {
            get
            {
                // Null when no host is referenced; the explicit cast throws InvalidCastException
                // if the host's node object is of another type.
                return (RenriLia.IPCamera.IPCamera)CMObject.ReferencedHost?.NodeObject;
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get
            {
                // Must match this class's full name, so moving or renaming the class means
                // updating this string.
                return "RenriLia.IPCamera.Controls.IPCamera";
            }
        }

        #region MainSettings

        [SettingInfo(DisplayName = "Title", Category = "General", Description = "Custom title displayed in fullscreen view.")]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
                // Each setter passes the property name as a literal string, so renaming a property
                // means updating its string too.
                OnPropertyChanged("Title");
            }
        }

        [SettingInfo(DisplayName = "Enable Streaming", Category = "MPEG Support")]
        public bool EnableStreaming
        {
            get
            {
                return this.enableStreaming;
            }
            set
            {
                this.enableStreaming = value;
                OnPropertyChanged("EnableStreaming");
            }
        }

        [SettingInfo(DisplayName = "Panel Link", Category = "General", Description = "Panel that this control links to.", ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
        public ThemePanelReference PanelLink
        {
            get
            {
                return this.panelLink;
            }
            set
            {
                this.panelLink = value;
                OnPropertyChanged("PanelLink");
            }
        }

        /// <summary>
        /// Offered in settings only while SupportsPTZ is true, so it depends on OnInit having
        /// copied that flag from the camera.
        /// </summary>
        [SettingInfo(DisplayName = "Show PTZ", FilterPropertyName = "SupportsPTZ", FilterPropertyValue = true)]
        public bool ShowPTZ
        {
            get
            {
                return this.showPTZ;
            }
            set
            {
                this.showPTZ = value;
                OnPropertyChanged("ShowPTZ");
            }
        }

        /// <summary>
        /// Not set by the user; OnInit copies it from the camera.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public int RefreshTime
        {
            get
            {
                return refreshTime;
            }
            set
            {
                refreshTime = value;
                OnPropertyChanged("RefreshTime");
            }
        }

        [SettingInfo(Hidden = true)]
        public bool SupportsPTZ
        {
            get { return supportsPTZ; }
            set
            {
                supportsPTZ = value;
                OnPropertyChanged("SupportsPTZ");
            }
        }

        #endregion

        protected override void OnInit()
        {
            base.OnInit();

            // Without a referenced camera, the RefreshTime and SupportsPTZ values already held are
            // kept.
            if (Camera != null)
            {
                this.RefreshTime = Camera.RefreshTime;
                this.SupportsPTZ = Camera.SupportsPTZ;
            }
        }

        public override void ResetStyle()
        {
        }
    }
}
