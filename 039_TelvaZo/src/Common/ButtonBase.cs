/*
 * Holds the shared state and styling rules for button-like theme controls: appearance settings,
 * confirmation and PIN settings, and what a long press does. Each property setter stores its value
 * and raises a change notification by name. Style also announces AutoStyle, so settings filtered
 * on AutoStyle react when Style changes. OnCreate fills in defaults. OnInit resolves the custom
 * form link, registers that form's references with the panel, then applies automatic styling
 * unless Style is Manual. AutoConfigure picks colours, roundness and image fill from Style, from
 * the holder kind, and from whether the button is settable or has a long press action.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Interfaces;
using BOSCommon.Node.Interfaces;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.References.Common;
using TelvaZo.Controls;
using TelvaZo.Nodes;
using TelvaZo.References;

namespace TelvaZo.Common
{
    public abstract class ButtonBase : ControlBase, IValueDataImage, IValueSettable
    {
        protected ButtonBase()
        {
        }

        protected ButtonBase(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #region Creation

        /// <summary>
        /// Sets every default after the base creation. BackColor starts as the "Button" colour and
        /// FontSize at 100, the same values SetBasicStyle applies later.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            Image = new ImageReference("");
            BackColor = new Color("Button");
            Roundness = 0;
            FontSize = 100;
            Flat = true;
            ShowFilledImage = false;
            ShowConfirmationDialog = false;
            ConfirmationDialogText = "Are you sure?";
            PIN = "";
            FormPanel = new NodeReference();
            ValueLink = new ThemeValueReference();
            FunctionLink = new FunctionReference();
            PanelLink = new ThemePanelReference();
            LongPressAction = LongPressAction.None;
            Style = ButtonBaseStyle.Automatic;
        }
        #endregion

        /// <summary>
        /// Derived from the current Holder. A PanelBase holder makes this a button; anything else,
        /// including a null Holder, makes it a control, so Button and Control are always opposite.
        /// </summary>
        public bool Button => Holder is PanelBase;

        public bool Control => !(Holder is PanelBase);

        /// <summary>
        /// True only when the holder is a Frame whose own Iconic flag is set; a null or non-Frame
        /// holder gives false.
        /// </summary>
        public bool Iconic => Holder is Frame { Iconic: true };

        /// <summary>
        /// Together with LongPressAction, decides between the "Button" and "Label" back colours and
        /// whether icon style fills the image. ButtonLink overrides the getter to return true.
        /// </summary>
        private bool buttonSettable;

        [SettingInfo(Hidden = true)]
        public virtual bool ButtonSettable
        {
            get => buttonSettable;
            set
            {
                buttonSettable = value;
                OnPropertyChanged("ButtonSettable");
            }
        }

        /// <summary>
        /// Hidden flag that the LongPressAction setting is filtered on.
        /// </summary>
        private bool buttonForm;

        [SettingInfo(Hidden = true)]
        public virtual bool ButtonForm
        {
            get => buttonForm;
            set
            {
                buttonForm = value;
                OnPropertyChanged("ButtonForm");
            }
        }

        /// <summary>
        /// True for every Style except Manual, the same test OnInit makes before calling
        /// AutoConfigure.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool AutoStyle => Style != ButtonBaseStyle.Manual;

        /// <summary>
        /// Copies only the image from the template, and only when image is true. ctl must be a
        /// ButtonBase, or the cast throws InvalidCastException.
        /// </summary>
        public virtual void SetTemplate(IThemeControl ctl, bool image)
        {
            if (image)
                Image = ((ButtonBase)ctl).Image;
        }

        private ButtonBaseStyle style;

        [SettingInfo(DisplayName = "Style", Category = "				Appearance", Description = "Use automatic button styles.")]
        public ButtonBaseStyle Style
        {
            get => style;
            // Also raises AutoStyle, which is computed from this field and has no setter of its
            // own to announce the change.
            set
            {
                style = value;
                OnPropertyChanged("AutoStyle");
                OnPropertyChanged("Style");
            }
        }

        private string text;

        [SettingInfo(DisplayName = "Text", Category = "				Appearance", Description = "Text displayed on the control.", Translate = true, TemplateIgnore = true)]
        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        private ImageReference image;

        [SettingInfo(DisplayName = "Image", Category = "				Appearance", Description = "Image representing off value.", TemplateIgnore = true)]
        public ImageReference Image
        {
            get => image;
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Overwritten by automatic styling: control style clears it and icon style derives it, so
        /// a hand-set value lasts only while Style is Manual.
        /// </summary>
        private bool showFilledImage;

        [SettingInfo(DisplayName = "Image Filled", Category = "				Appearance", Description = "Show filled image (If image is dual icon image; Ignored for icon style).", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public bool ShowFilledImage
        {
            get => showFilledImage;
            set
            {
                showFilledImage = value;
                OnPropertyChanged("ShowFilledImage");
            }
        }

        private ImageReference backgroundImage;

        [SettingInfo(DisplayName = "Background Image", Category = "				Appearance", Description = "Control background image.")]
        public ImageReference BackgroundImage
        {
            get => backgroundImage;
            set
            {
                backgroundImage = value;
                OnPropertyChanged("BackgroundImage");
            }
        }

        private BackgroundImageSizeType backroundImageSize;

        [SettingInfo(DisplayName = "Background Image Size", Category = "				Appearance", Description = "Control background image size type.")]
        public BackgroundImageSizeType BackgroundImageSize
        {
            get => backroundImageSize;
            set
            {
                backroundImageSize = value;
                OnPropertyChanged("BackgroundImageSize");
            }
        }

        /// <summary>
        /// Replaced by every automatic style: "Button" or "Label" for basic and control styles, and
        /// Color.Empty for icon style.
        /// </summary>
        private Color backColor;

        [SettingInfo(DisplayName = "Back Color", Category = "				Appearance", Description = "Background color.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public Color BackColor
        {
            get => backColor;
            set
            {
                backColor = value;
                OnPropertyChanged("BackColor");
            }
        }

        private Color textColor;

        [SettingInfo(DisplayName = "Text Color", Category = "				Appearance", Description = "Foreground color.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public Color TextColor
        {
            get => textColor;
            set
            {
                textColor = value;
                OnPropertyChanged("TextColor");
            }
        }

        private bool flat;

        [SettingInfo(DisplayName = "Flat", Category = "				Appearance", Description = "Hide shades.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public bool Flat
        {
            get => flat;
            set
            {
                flat = value;
                OnPropertyChanged("Flat");
            }
        }

        /// <summary>
        /// Automatic style sets 0 when Control is true and 5 for a PanelBase holder. Button style
        /// always sets 5, Control style 0, and Icon style leaves it unchanged.
        /// </summary>
        private int roundness;

        [SettingInfo(DisplayName = "Roundness", Category = "				Appearance", Description = "Control's roundness of corners.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public int Roundness
        {
            get => roundness;
            set
            {
                roundness = value;
                OnPropertyChanged("Roundness");
            }
        }

        private int fontSize;

        [SettingInfo(DisplayName = "Font Size", Category = "				Appearance", Description = "Maximum font size in pixels.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public int FontSize
        {
            get => fontSize;
            set
            {
                fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        private ButtonOrientation orientation;

        [SettingInfo(DisplayName = "Orientation", Category = "				Appearance", Description = "Orientation of the button.", FilterPropertyName = "AutoStyle", FilterPropertyValue = false)]
        public ButtonOrientation Orientation
        {
            get => orientation;
            set
            {
                orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        private bool showConfirmationDialog;

        [SettingInfo(DisplayName = "Show Confirmation Dialog", Category = "Operation", Description = "Displays a confirmation dialog before setting the controlled property's value to its new state.", TemplateIgnore = true)]
        public bool ShowConfirmationDialog
        {
            get => showConfirmationDialog;
            set
            {
                showConfirmationDialog = value;
                OnPropertyChanged("ShowConfirmationDialog");
            }
        }

        private string confirmationDialogText;

        [SettingInfo(DisplayName = "Confirmation Dialog Text", Category = "Operation", Description = "Text displayed on the confirmation dialog.", FilterPropertyName = "ShowConfirmationDialog", FilterPropertyValue = true, Translate = true, TemplateIgnore = true)]
        public string ConfirmationDialogText
        {
            get => confirmationDialogText;
            set
            {
                confirmationDialogText = value;
                OnPropertyChanged("ConfirmationDialogText");
            }
        }

        private string pin;

        [SettingInfo(DisplayName = "PIN", Category = "Operation", Description = "PIN code for locking the access to function.", FilterPropertyName = "ShowConfirmationDialog", FilterPropertyValue = true, TemplateIgnore = true)]
        public string PIN
        {
            get => pin;
            set
            {
                pin = value;
                OnPropertyChanged("PIN");
            }
        }

        /// <summary>
        /// Any nonzero value makes the styling treat the button as settable. ConvertSetting turns
        /// an older bool stored under this name into the enum.
        /// </summary>
        private LongPressAction longPressAction;

        [SettingInfo(DisplayName = "Long Press Action", Category = "Operation", Description = "Action performed on long press.", FilterPropertyName = "ButtonForm", FilterPropertyValue = true, OldSerName = "EnableForm", TemplateIgnore = true)]
        public LongPressAction LongPressAction
        {
            get => longPressAction;
            set
            {
                longPressAction = value;
                OnPropertyChanged("LongPressAction");
            }
        }

        private NodeReference formPanel;

        [SettingInfo(DisplayName = "Form Control Reference ", Category = "Operation", Description = "Link to the form theme panel.", FilterPropertyName = "LongPressAction", FilterPropertyValue = LongPressAction.CustomForm, TemplateIgnore = true, ObjectReferenceTypeFilter = "TelvaZo.Nodes.NodeControlNode, TelvaZo")]

        public NodeReference FormPanel
        {
            get => formPanel;
            set
            {
                formPanel = value;
                OnPropertyChanged("FormPanel");
            }
        }

        private ValueReference valueLink;

        [SettingInfo(DisplayName = "Value Form", Category = "Operation", Description = "Link to the value form.", FilterPropertyName = "LongPressAction", FilterPropertyValue = LongPressAction.ValueForm, TemplateIgnore = true, Editor = "Theme.TypeEditors.ValueReferenceTypeEditor", ObjectReferenceTypeFilter = "TelvaZo.Nodes.NodeControlNode, TelvaZo")]
        public ValueReference ValueLink
        {
            get => valueLink;
            set
            {
                valueLink = value;
                OnPropertyChanged("ValueLink");
            }
        }

        /// <summary>
        /// The setter replaces null with a fresh FunctionReference, so unlike the other links this
        /// property is never null after assignment.
        /// </summary>
        private FunctionReference functionLink;

        [SettingInfo(DisplayName = "Run Function", Category = "Operation", Description = "Function to be executed on long press.", FilterPropertyName = "LongPressAction", FilterPropertyValue = LongPressAction.RunFunction, TemplateIgnore = true, Editor = "Theme.TypeEditors.FunctionReferenceTypeEditor")]
        public FunctionReference FunctionLink
        {
            get => functionLink;
            set
            {
                functionLink = value ?? new FunctionReference();
                OnPropertyChanged("FunctionLink");
            }
        }

        private ThemePanelReference panelLink;

        [SettingInfo(DisplayName = "Panel Link", Category = "Operation", Description = "Link to the panel to be opened on long press.", FilterPropertyName = "LongPressAction", FilterPropertyValue = LongPressAction.PanelLink, TemplateIgnore = true, ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo")]
        public ThemePanelReference PanelLink
        {
            get => panelLink;
            set
            {
                panelLink = value;
                OnPropertyChanged("PanelLink");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Runs only when a custom form is chosen but its reference resolves to no host. It
            // tries to derive the form from the controlled value's host, which needs this control
            // to be an IValueControl.
            if (LongPressAction == LongPressAction.CustomForm && formPanel.ReferencedHost == null)
            {
                if (this is IValueControl ctl && ctl.ObjectValue.ReferencedHost != null)
                {
                    // Each NodeControlNode descendant overwrites ObjectName and re-initialises the
                    // reference, so after the loop FormPanel points at the last one enumerated. If
                    // none is found, it stays unresolved.
                    foreach (var item in ctl.ObjectValue.ReferencedHost.GetDescendantsNodeObjectsOfType<NodeControlNode>())
                    {
                        FormPanel.ObjectName = item.Host.Path;
                        FormPanel.Init(Host, null);
                    }
                }
            }

            // A null reference, an unresolved host or a node of another type leaves panel null and
            // skips registration.
            var panel = FormPanel?.ReferencedHost?.NodeObject as NodeControlNode;

            if (panel != null)
            {
                // Iterates a snapshot, so changes made to panel.References while registering don't
                // disturb the enumeration.
                var refs = panel.References.ToList();

                foreach (var item in refs)
                    Panel.RegisterReference(item);
            }

            // Manual style leaves the user's appearance settings untouched.
            if (Style != ButtonBaseStyle.Manual)
                AutoConfigure();

        }

        /// <summary>
        /// Handles settings saved as a bool under LongPressAction: true becomes enum value 1 and
        /// false value 0. Every other setting goes to the base conversion.
        /// </summary>
        protected override object ConvertSetting(string name, object item)
        {
            if (name == "LongPressAction" && item is bool param)
                return (LongPressAction)(param ? 1 : 0);

            return base.ConvertSetting(name, item);
        }

        /// <summary>
        /// Calls AutoConfigure unconditionally; for Manual style that falls to the default case and
        /// changes nothing.
        /// </summary>
        public override void UpdateTemplate()
        {
            base.UpdateTemplate();
            AutoConfigure();
        }

        /// <summary>
        /// Example: Automatic style in a Frame with Iconic true, ButtonSettable false and
        /// LongPressAction 0. SetBasicStyle picks "Label", Control is true so Roundness becomes 0,
        /// then SetIconStyle empties both colours and clears ShowFilledImage.
        /// </summary>
        public virtual void AutoConfigure()
        {
            switch (Style)
            {
                case ButtonBaseStyle.Automatic:
                    SetBasicStyle();

                    if (Control)
                        Roundness = 0;
                    else
                        Roundness = 5;

                    if (!Iconic)
                        SetControlStyle();
                    else
                        SetIconStyle();

                    break;
                case ButtonBaseStyle.Control:
                    SetBasicStyle();
                    Roundness = 0;
                    SetControlStyle();
                    break;
                case ButtonBaseStyle.Button:
                    SetBasicStyle();
                    Roundness = 5;
                    SetControlStyle();
                    break;
                case ButtonBaseStyle.Icon:
                    SetBasicStyle();
                    SetIconStyle();
                    break;
                // Manual, or any value not listed, leaves every setting as it is.
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets orientation, font size and flatness to the creation defaults. The back colour is
        /// "Button" when the button is settable or has a long press action, otherwise "Label".
        /// </summary>
        private void SetBasicStyle()
        {
            Orientation = ButtonOrientation.Automatic;
            FontSize = 100;
            Flat = true;

            if (ButtonSettable || LongPressAction != 0)
            {
                BackColor = new Color("Button");
            }
            else
            {
                BackColor = new Color("Label");
            }
        }

        /// <summary>
        /// Repeats the colour choice made in SetBasicStyle, then initialises the new colour against
        /// Host and this control. It always clears ShowFilledImage.
        /// </summary>
        private void SetControlStyle()
        {
            if (ButtonSettable || LongPressAction != 0)
            {
                BackColor = new Color("Button");
            }
            else
            {
                BackColor = new Color("Label");
            }

            BackColor.Init(Host, this);

            ShowFilledImage = false;
        }

        /// <summary>
        /// Empties both colours and fills the image only for settable buttons or ones with a long
        /// press action. Within this class, TextColor is set only here.
        /// </summary>
        private void SetIconStyle()
        {
            BackColor = Color.Empty;
            TextColor = Color.Empty;
            ShowFilledImage = ButtonSettable || LongPressAction != 0;
        }

        /// <summary>
        /// Only switches Style back to Automatic. The matching colours and sizes are applied on the
        /// next AutoConfigure, for example from OnInit or UpdateTemplate.
        /// </summary>
        public override void ResetStyle()
        {
            Style = ButtonBaseStyle.Automatic;
        }
    }
}
