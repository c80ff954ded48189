/*
 * Theme control for a frame or panel that shows a web page. This object only holds the address,
 * refresh interval and dialog flag, and names the client control type through UIControlType.
 * OnCreate sets a 300 by 300 size, a default page built from the site's base address, a refresh
 * interval of 0 and dialogs shown. Each setter raises a change notification under its property
 * name.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;

namespace TelvaZo.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "Web Browser",
        Info = "Control that displays a web page with predefined address. Can be used to display public webcam images.",
        Icon = "WebBrowser.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]

    public class WebBrowser : ControlBase, IThemeControlOther
    {
        public WebBrowser()
        {
        }

        public WebBrowser(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #region Creation

        protected override void OnCreate()
        {
            base.OnCreate();

            Size = new Size(300, 300);
            URL = BOSUrls.WebsiteUrl + "Software/Manuals/NORSAVANClient?print=true";
            RefreshInterval = 0;
            HideDialogs = false;
        }
        #endregion

        /// <summary>
        /// Hidden, client-only setting that returns the type name of the control used on the
        /// client.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "TelvaZo.Controls.WebBrowserControl";

        private string url;

        [SettingInfo(DisplayName = "URL", Category = "Properties", Description = "URL address of the displayed web page.")]
        public string URL
        {
            get => url;
            set
            {
                url = value;
                OnPropertyChanged("URL");
            }
        }

        /// <summary>
        /// The setting description gives the unit as minutes. The setter has no range check, so
        /// zero or negative values are stored as given.
        /// </summary>
        private int refresh;

        [SettingInfo(DisplayName = "Refresh Interval", Category = "Properties", Description = "Interval [in minutes] in which the web page is refreshed.")]
        public int RefreshInterval
        {
            get => refresh;
            set
            {
                refresh = value;
                OnPropertyChanged("RefreshInterval");
            }
        }

        private bool hideDialogs;

        [SettingInfo(DisplayName = "Hide Dialogs", Category = "Properties", Description = "Hide javascript error dialogs. This also ignores login dialogs.")]
        public bool HideDialogs
        {
            get => hideDialogs;
            set
            {
                hideDialogs = value;
                OnPropertyChanged("HideDialogs");
            }
        }

        /// <summary>
        /// Explicit IThemeControl.Host forwards to the control's own Host, so both refer to one
        /// node host.
        /// </summary>
        NodeHost IThemeControl.Host
        {
            get => Host;
            set => Host = value;
        }
    }
}
