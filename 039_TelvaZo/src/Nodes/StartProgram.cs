/*
 * Node that configures a button for starting a program or opening a URL. It holds separate
 * settings per client platform: a Windows program with arguments and working directory, an Android
 * enable mode with a program name or URL, an iOS URL and a browser URL, plus an image. OnCreate
 * sets the defaults, OnInit captures the host name as the display text, and RegisterTranslations
 * registers that same name. ConvertSettings upgrades stored settings in which Image was saved as a
 * plain string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.References;
using TelvaZo.Controls;

namespace TelvaZo.Nodes
{
    /// <summary>
    /// The NodeInfo attribute allows this node only under MainNode or MenuNode.
    /// </summary>
    [Serializable]
    // Define node settings
    [NodeInfo(
        DisplayName = "Start Program",
        Icon = "RunProgram.svg",
        Info = "Starts a program on the device.",
        Parents = "TelvaZo.Nodes.MainNode, TelvaZo; TelvaZo.Nodes.MenuNode, TelvaZo",
        Catergory = "Themes",
        NodeIcon = true)]
    public class StartProgram : NodeBase, IConvertSettings
    {
        /// <summary>
        /// Backing fields for the per-platform settings below; each public setter also raises
        /// OnPropertyChanged with the property's name.
        /// </summary>
        bool winEnable;
        string winProgramName;
        string winProgramArguments;
        string winWorkingDirectory;

        /// <summary>
        /// Unlike the other platforms, Android is enabled through an AndroidProgStartEnable value
        /// rather than a bool.
        /// </summary>
        AndroidProgStartEnable androidEnable;
        string androidProgramName;
        string androidUrl;
        bool iosEnable;
        string iosUrl;
        bool browserEnable;
        string browserUrl;

        /// <summary>
        /// Image shown for the button; mText holds the display text set in OnInit.
        /// </summary>
        ImageReference image;
        private string mText;

        public StartProgram()
        {
        }

        /// <summary>
        /// Deserialisation constructor; restoring state is left to NodeBase.
        /// </summary>
        public StartProgram(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// New nodes start with every platform disabled and empty program names and URLs. The image
        /// defaults to Common\WebLink.svg. AndroidUrl is not set here.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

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

            Image = new ImageReference("Common\\WebLink.svg");
        }

        /// <summary>
        /// Reports this node's own full type name as the UI control type; it is hidden from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public string UIControlType
        {
            get { return "TelvaZo.Nodes.StartProgram"; }
        }

        [NodeSetting(DisplayName = "Win Enable", Category = "bOS Client Windows", Description = "Enable this button on bOS Client for Windows.")]
        [Browsable(true)]
        public bool WinEnable
        {
            get { return winEnable; }
            set
            {
                winEnable = value;
                OnPropertyChanged("WinEnable");
            }
        }

        [NodeSetting(DisplayName = "Win Program Name", Category = "bOS Client Windows", Description = "Name of the windows program to start.")]
        [Browsable(true)]
        public string WinProgramName
        {
            get { return winProgramName; }
            set
            {
                winProgramName = value;
                OnPropertyChanged("WinProgramName");
            }
        }

        [NodeSetting(DisplayName = "Win Program Arguments", Category = "bOS Client Windows", Description = "Arguments for the program.")]
        [Browsable(true)]
        public string WinProgramArguments
        {
            get { return winProgramArguments; }
            set
            {
                winProgramArguments = value;
                OnPropertyChanged("WinProgramArguments");
            }
        }

        [NodeSetting(DisplayName = "Win Working Directory", Category = "bOS Client Windows", Description = "Working directory.")]
        [Browsable(true)]
        public string WinWorkingDirectory
        {
            get { return winWorkingDirectory; }
            set
            {
                winWorkingDirectory = value;
                OnPropertyChanged("WinWorkingDirectory");
            }
        }

        [NodeSetting(DisplayName = "Android Enable", Category = "bOS Client Android", Description = "Enable this button on bOS Client for Android.")]
        [Browsable(true)]
        public AndroidProgStartEnable AndroidEnable
        {
            get { return androidEnable; }
            set
            {
                androidEnable = value;
                OnPropertyChanged("AndroidEnable");
            }
        }

        [NodeSetting(DisplayName = "Android Program Name", Category = "bOS Client Android", Description = "Name of the android program to start.")]
        [Browsable(true)]
        public string AndroidProgramName
        {
            get { return androidProgramName; }
            set
            {
                androidProgramName = value;
                OnPropertyChanged("AndroidProgramName");
            }
        }

        [NodeSetting(DisplayName = "Android Url", Category = "bOS Client Android", Description = "Open URL in Android.")]
        [Browsable(true)]
        public string AndroidUrl
        {
            get { return androidUrl; }
            set
            {
                androidUrl = value;
                OnPropertyChanged("AndroidUrl");
            }
        }

        [NodeSetting(DisplayName = "IOS Enable", Category = "bOS Client iOS", Description = "Enable this button on bOS Client for iOS.")]
        [Browsable(true)]
        public bool IOSEnable
        {
            get { return iosEnable; }
            set
            {
                iosEnable = value;
                OnPropertyChanged("IOSEnable");
            }
        }

        [NodeSetting(DisplayName = "IOS Url", Category = "bOS Client iOS", Description = "Open URL in iOS")]
        [Browsable(true)]
        public string IOSUrl
        {
            get { return iosUrl; }
            set
            {
                iosUrl = value;
                OnPropertyChanged("IOSUrl");
            }
        }

        [NodeSetting(DisplayName = "Browser Enable", Category = "bOS Client Web Browser", Description = "Enable this button on web browser.")]
        [Browsable(true)]
        public bool BrowserEnable
        {
            get { return browserEnable; }
            set
            {
                browserEnable = value;
                OnPropertyChanged("BrowserEnable");
            }
        }

        [NodeSetting(DisplayName = "Browser Url", Category = "bOS Client Web Browser", Description = "Open URL in web wrowser.")]
        [Browsable(true)]
        public string BrowserUrl
        {
            get { return browserUrl; }
            set
            {
                browserUrl = value;
                OnPropertyChanged("BrowserUrl");
            }
        }

        /// <summary>
        /// ConvertSettings turns older string values of this setting into ImageReference objects.
        /// </summary>
        [NodeSetting(DisplayName = "Image", Category = "Visual Appearance", Description = "Image that represents the panel. Image will be displayed on navigation menus.")]
        [Browsable(true)]
        [DefaultValueAttribute(null)]
        public ImageReference Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Hidden from the property grid; reads the host name captured in OnInit.
        /// </summary>
        [Browsable(false)]
        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                OnPropertyChanged("Text");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The text is copied once at init, so a later host rename is not picked up until
            // OnInit runs again.
            mText = Host.Name;
        }

        /// <summary>
        /// Registers the host name so the button caption can be translated.
        /// </summary>
        public override void RegisterTranslations()
        {
            Host.RegisterTranslationString(Host.Name);
        }

        /// <summary>
        /// Edits the input list in place and returns the same list. A setting named "Image" holding
        /// a string, e.g. "Common\WebLink.svg", becomes an ImageReference to that path. Every other
        /// setting, including an Image already stored as a reference, is left unchanged.
        /// </summary>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            foreach (var setting in input)
            {
                if (setting.Name == nameof(Image) && setting.Value is string)
                {
                    setting.Value = new ImageReference((string)setting.Value);
                }
            }
            return input;
        }
    }
}
