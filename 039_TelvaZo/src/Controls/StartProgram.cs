/*
 * StartProgram is a button control that stores what to open on each kind of client. That can be a
 * Windows program with arguments and a working directory, an Android program name or URL, an iOS
 * URL, or a browser URL, and each group has its own enable switch. The class only keeps these
 * values and raises one change notification per property; the shown code starts nothing itself.
 * OnCreate turns every switch off and empties the texts, except AndroidUrl, which it leaves unset.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Interfaces;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using System;
using System.Runtime.Serialization;


namespace TelvaZo.Controls
{
    /// <summary>
    /// Starts a program on client device.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Start Program", Info = "Starts a program on client device.", 
        Icon="RunProgram.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class StartProgram : ButtonBase, IThemeControlOther
    {
        #region Fields

        /// <summary>
        /// Each platform has an independent enable flag, so any combination of platforms can be on
        /// at once.
        /// </summary>
        private bool mWinEnable;
        private string mWinProgramName;
        private string mWinProgramArguments;
        private string mWinWorkingDirectory;
        /// <summary>
        /// Android's switch is an AndroidProgStartEnable value rather than a bool. OnCreate starts
        /// it at AndroidProgStartEnable.False.
        /// </summary>
        private AndroidProgStartEnable mAndroidEnable;
        /// <summary>
        /// Android has both a program name and a URL; OnCreate clears only the name.
        /// </summary>
        private string mAndroidProgramName;
        private string mAndroidUrl;
        private bool mIOSEnable;
        /// <summary>
        /// iOS and the browser are configured by URL only.
        /// </summary>
        private string mIOSUrl;
        private bool mBrowserEnable;
        private string mBrowserUrl;

        #endregion Fields

        #region Constructors

        public StartProgram()
            : base()
        { }

        public StartProgram(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructors

        #region Properties

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            // Reported as true whatever the platform switches say.
            get { return true; }
        }


        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.StartProgramControl"; }
        }

        // Windows
        [SettingInfo(DisplayName = "Win Enable", Category = "bOS Client Windows", Description = "Enable this button on bOS Client for Windows.")]
        public bool WinEnable
        {
            get { return mWinEnable; }
            set
            {
                // The value is stored as given, with no check against the other settings.
                mWinEnable = value;
                OnPropertyChanged("WinEnable");
            }
        }


        [SettingInfo(DisplayName = "Win Program Name", Category = "bOS Client Windows", Description = "Name of the windows program to start.")]
        public string WinProgramName
        {
            get { return mWinProgramName; }
            set
            {
                // An empty string after OnCreate; the value is not validated here.
                mWinProgramName = value;
                OnPropertyChanged("WinProgramName");
            }
        }


        [SettingInfo(DisplayName = "Win Program Arguments", Category = "bOS Client Windows", Description = "Arguments for the program.")]
        public string WinProgramArguments
        {
            get { return mWinProgramArguments; }
            set
            {
                mWinProgramArguments = value;
                OnPropertyChanged("WinProgramArguments");
            }
        }


        [SettingInfo(DisplayName = "Win Working Directory", Category = "bOS Client Windows", Description = "Working directory.")]
        public string WinWorkingDirectory
        {
            get { return mWinWorkingDirectory; }
            set
            {
                mWinWorkingDirectory = value;
                OnPropertyChanged("WinWorkingDirectory");
            }
        }


        // Android
        [SettingInfo(DisplayName = "Android Enable", Category = "bOS Client Android", Description = "Enable this button on bOS Client for Android.")]
        public AndroidProgStartEnable AndroidEnable
        {
            get { return mAndroidEnable; }
            set
            {
                // Any AndroidProgStartEnable value is accepted and announced.
                mAndroidEnable = value;
                OnPropertyChanged("AndroidEnable");
            }
        }


        [SettingInfo(DisplayName = "Android Program Name", Category = "bOS Client Android", Description = "Name of the android program to start.")]
        public string AndroidProgramName
        {
            get { return mAndroidProgramName; }
            set
            {
                mAndroidProgramName = value;
                OnPropertyChanged("AndroidProgramName");
            }
        }


        [SettingInfo(DisplayName = "Android Url", Category = "bOS Client Android", Description = "Open URL in Android.")]
        public string AndroidUrl
        {
            get { return mAndroidUrl; }
            set
            {
                mAndroidUrl = value;
                OnPropertyChanged("AndroidUrl");
            }
        }

        // Ios

        [SettingInfo(DisplayName = "IOS Enable", Category = "bOS Client iOS", Description = "Enable this button on bOS Client for iOS.")]
        public bool IOSEnable
        {
            get { return mIOSEnable; }
            set
            {
                mIOSEnable = value;
                OnPropertyChanged("IOSEnable");
            }
        }


        [SettingInfo(DisplayName = "IOS Url", Category = "bOS Client iOS", Description = "Open URL in iOS")]
        public string IOSUrl
        {
            get { return mIOSUrl; }
            set
            {
                mIOSUrl = value;
                OnPropertyChanged("IOSUrl");
            }
        }


        // Browser
        [SettingInfo(DisplayName = "Browser Enable", Category = "bOS Client Web Browser", Description = "Enable this button on web browser.")]
        public bool BrowserEnable
        {
            get { return mBrowserEnable; }
            set
            {
                mBrowserEnable = value;
                OnPropertyChanged("BrowserEnable");
            }
        }


        [SettingInfo(DisplayName = "Browser Url", Category = "bOS Client Web Browser", Description = "Open URL in web wrowser.")]
        public string BrowserUrl
        {
            get { return mBrowserUrl; }
            set
            {
                mBrowserUrl = value;
                OnPropertyChanged("BrowserUrl");
            }
        }


        #endregion Properties

        protected override void OnCreate()
        {
            base.OnCreate();
            // Each default is assigned through its property, so each raises its own change
            // notification.
            WinEnable = false;
            WinProgramName = "";
            WinProgramArguments = "";
            WinWorkingDirectory = "";
            AndroidEnable = AndroidProgStartEnable.False;
            AndroidProgramName = "";
            IOSEnable = false;
            IOSUrl = "";
            BrowserEnable = false;
            BrowserUrl = "";
        }

        #region Interface Implementations

        #region IThemeControl

        NodeHost IThemeControl.Host
        {
            get { return Host; }
            set { Host = value; }
        }

        #endregion IThemeControl

        #endregion Interface Implementations
    }
}
