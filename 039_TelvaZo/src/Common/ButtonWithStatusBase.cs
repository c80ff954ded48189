using System.Runtime.Serialization;

using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.Object.Namespace;
using BOSCommon.References;
using BOSCommon.Interfaces;
#if BOS
#endif


using BOSCommon.Drawing;

namespace TelvaZo.Common
{
    public abstract class ButtonWithStatusBase : ButtonBase
    {
        protected ButtonWithStatusBase()
        {
        }

        protected ButtonWithStatusBase(SerializationInfo? info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ShowStatusText = true;
            ShowStatusLight = true;
            this.BackColorTrue = Color.Empty;
            this.TextTrue = "ON";
            this.TextFalse = "OFF";
            this.ImageTrue = new ImageReference("");
            this.StatusColorOff = Color.Empty;
            this.StatusColorOn = Color.Empty;
            this.StatusLightColorOn = Color.Empty;
            this.StatusLightColorOff = Color.Empty;
            this.BackgroundImageTrue = new ImageReference();
        }

        [SettingInfo(DisplayName = "Status Display", Category = "\tStatus", Description = "Type of status display.", TemplateSettable = true)]
        public StatusDisplayType StatusDisplay
        {
            get
            {
                return statusDisplay;
            }

            set
            {
                statusDisplay = value;
                OnPropertyChanged("AutoStatusStyle");
                OnPropertyChanged("StatusDisplay");
            }
        }
        [SettingInfo(Hidden = true)]
        public bool AutoStatusStyle
        { get { return !(StatusDisplay == StatusDisplayType.Manual); } }

        [SettingInfo(DisplayName = "Status Color False", Category = "\tStatus", Description = "Button status color.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = true, TemplateSettable = true)]
        public Color StatusColorOff
        {
            get
            {
                return statusColorOff;
            }

            set
            {
                statusColorOff = value;
                OnPropertyChanged("StatusColorOff");
            }
        }

        [SettingInfo(DisplayName = "Status Color True", Category = "\tStatus", Description = "Button status color.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = true, TemplateSettable = true)]
        public Color StatusColorOn
        {
            get
            {
                return statusColorOn;
            }

            set
            {
                statusColorOn = value;
                OnPropertyChanged("StatusColorOn");
            }
        }

        [SettingInfo(DisplayName = "Show Text", Category = "\tStatus", Description = "Show status text on button.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public bool ShowStatusText
        {
            get
            {
                return showStatusText;
            }

            set
            {
                showStatusText = value;
                OnPropertyChanged("ShowStatusText");
            }
        }

        [SettingInfo(DisplayName = "Text False", Category = "\tStatus", Description = "Control's status text for value false.", Translate = true, TemplateSettable = true)]
        public string TextFalse
        {
            get
            {
                return textFalse;
            }

            set
            {
                textFalse = value;
                OnPropertyChanged("TextFalse");
            }
        }

        [SettingInfo(DisplayName = "Text True", Category = "\tStatus", Description =    "Control's status text for value true.", Translate = true, TemplateSettable = true)]
        public string TextTrue
        {
            get
            {
                return textTrue;
            }

            set
            {
                textTrue = value;
                OnPropertyChanged("TextTrue");
            }
        }

        [SettingInfo(DisplayName = "Image On", Category = "\tStatus", Description = "Image for ON state.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public ImageReference ImageTrue
        {
            get
            {
                return imageTrue;
            }

            set
            {
                imageTrue = value;
                OnPropertyChanged("ImageTrue");
            }
        }

        [SettingInfo(DisplayName = "Image On Filled", Category = "\tStatus", Description = "Show filled image for ON state (if image is dual icon image).", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public bool ShowFilledOnImage
        {
            get
            {
                return p_showFilledOnImage;
            }

            set
            {
                p_showFilledOnImage = value;
                OnPropertyChanged("ShowFilledOnImage");
            }
        }

        [SettingInfo(DisplayName = "Background Image On", Category = "\tStatus", Description = "Background image for ON state.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public ImageReference BackgroundImageTrue
        {
            get
            {
                return backgroundImageTrue;
            }
            set
            {
                backgroundImageTrue = value;
                OnPropertyChanged("BackgroundImageTrue");
            }
        }
        

        [SettingInfo(DisplayName = "Back Color On", Category = "\tStatus", Description = "Background color for value true.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public Color BackColorTrue
        {
            get
            {
                return backColorTrue;
            }

            set
            {
                backColorTrue = value;
                OnPropertyChanged("BackColorTrue");
            }
        }

        [SettingInfo(DisplayName = "Text Color On", Category = "\tStatus", Description = "Text color for value true.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public Color TextColorTrue
        {
            get
            {
                return textColorTrue;
            }

            set
            {
                textColorTrue = value;
                OnPropertyChanged("TextColorTrue");
            }
        }

        [SettingInfo(DisplayName = "Show Light", Category = "\tStatus", Description = "Show status light.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public bool ShowStatusLight
        {
            get
            {
                return showStatusLight;
            }

            set
            {
                showStatusLight = value;
                OnPropertyChanged("ShowStatusLight");
            }
        }

        [SettingInfo(DisplayName = "Light Color Off", Category = "\tStatus", Description = "Icon color for value false.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public Color StatusLightColorOff
        {
            get
            {
                return statusLightColorOff;
            }

            set
            {
                statusLightColorOff = value;
                OnPropertyChanged("StatusLightColorOff");
            }
        }

        [SettingInfo(DisplayName = "Light Color On", Category = "\tStatus", Description = "Icon color for value true.", FilterPropertyName = "AutoStatusStyle", FilterPropertyValue = false, TemplateSettable = true)]
        public Color StatusLightColorOn
        {
            get
            {
                return statusLightColorOn;
            }

            set
            {
                statusLightColorOn = value;
                OnPropertyChanged("StatusLightColorOn");
            }
        }

        public override void AutoConfigure()
        {
            base.AutoConfigure();

            switch (StatusDisplay)
            {
                case StatusDisplayType.Automatic:
                    switch (Style)
                    {
                        case ButtonBaseStyle.Automatic:
                            if (Iconic)
                                SetTextStyle();
                            else
                            {
                                if (Control)
                                    SetLightStyle();
                                else
                                    SetBackgroundStyle();
                                ShowFilledOnImage = false;
                            }
                            break;
                        case ButtonBaseStyle.Control:
                            SetLightStyle();
                            ShowFilledOnImage = false;
                            break;
                        case ButtonBaseStyle.Button:
                            SetBackgroundStyle();
                            ShowFilledOnImage = false;
                            break;
                        case ButtonBaseStyle.Icon:
                            SetTextStyle();
                            break;
                    }
                    break;
                case StatusDisplayType.Light:
                    SetLightStyle();
                    break;
                case StatusDisplayType.Background:
                    SetBackgroundStyle();
                    break;
                case StatusDisplayType.Text:
                    SetTextStyle();
                    break;
            }
        }

        void SetLightStyle()
        {
            ShowStatusLight = true;
            StatusLightColorOff = StatusColorOff;
            StatusLightColorOn = StatusColorOn;
            BackColorTrue = Color.Empty; ;
            TextColorTrue = Color.Empty; ;
            TextColor = Color.Empty; ;
        }

        void SetBackgroundStyle()
        {
            ShowStatusLight = false;
            if (!StatusColorOff.IsEmpty)
                BackColor = Color.FromArgb(BackColor.A, StatusColorOff.R, StatusColorOff.G, StatusColorOff.B);
            BackColorTrue = (!StatusColorOn.IsEmpty) ? Color.FromArgb(BackColor.A, StatusColorOn.R, StatusColorOn.G, StatusColorOn.B) : Color.Empty;
            TextColorTrue = Color.Empty; ;
            TextColor = Color.Empty; ;
        }

        void SetTextStyle()
        {
            ShowStatusLight = false;
            BackColorTrue = Color.Empty; ;
            TextColor = StatusColorOff;
            TextColorTrue = StatusColorOn;
            ShowFilledOnImage = ButtonSettable;
        }

        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            base.SetTemplate(ctl, image);
            ButtonWithStatusBase template = (ButtonWithStatusBase)ctl;

            BackColorTrue = template.BackColorTrue;
            ShowStatusLight = template.ShowStatusLight;
            StatusLightColorOn = template.StatusLightColorOn;
            StatusLightColorOff = template.StatusLightColorOff;
            TextColorTrue = template.TextColorTrue;
            ImageTrue = template.ImageTrue;
            ShowFilledOnImage = template.ShowFilledOnImage;
            TextTrue = template.TextTrue;
            TextFalse = template.TextFalse;

            ShowStatusText = template.ShowStatusText;
            StatusColorOff = template.StatusColorOff;
            StatusColorOn = template.StatusColorOn;
            StatusDisplay = template.StatusDisplay;
        }

        private StatusDisplayType statusDisplay;
        private Color statusColorOff;
        private Color statusColorOn;
        private bool showStatusText;
        private string textFalse;
        private string textTrue;
        private ImageReference imageTrue;
        private bool p_showFilledOnImage;
        private ImageReference backgroundImageTrue;
        private Color backColorTrue;
        private Color textColorTrue;
        private bool showStatusLight;
        private Color statusLightColorOff;
        private Color statusLightColorOn;
    }
    public enum StatusDisplayType
    {
        Automatic,
        Light,
        Background,
        Text,
        Manual,
        None,
    }
}
