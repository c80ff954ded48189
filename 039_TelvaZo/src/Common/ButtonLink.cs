/*
 * Base for buttons that open another theme panel. It adds a target panel link and an arrow flag,
 * both given defaults in OnCreate after the ButtonBase defaults. ButtonSettable is forced to true,
 * so automatic styling always gives these buttons the "Button" back colour and, in icon style, a
 * filled image.
 */
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace TelvaZo.Common
{
    public abstract class ButtonLink : ButtonBase, ILinkControl
    {
        protected ButtonLink()
        {
        }

        protected ButtonLink(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #region Creation

        protected override void OnCreate()
        {
            base.OnCreate();

            TargetPanel = new ThemePanelReference();
            ShowArrow = true;
        }
        #endregion

        /// <summary>
        /// The inherited setter still stores its value and raises its notification, but this getter
        /// ignores the stored value.
        /// </summary>
        public override bool ButtonSettable => true;

        private ThemePanelReference targetPanel;

        [SettingInfo(DisplayName = "Panel Link", Description = "Link to another panel.", TemplateIgnore = true, ObjectReferenceTypeFilter = "TelvaZo.Nodes.PanelNode, TelvaZo;TelvaZo.Nodes.MainNode, TelvaZo;TelvaZo.Nodes.SubPanel, TelvaZo", OldSerName = "PanelName")]
        public ThemePanelReference TargetPanel
        {
            get => targetPanel;
            set
            {
                targetPanel = value;
                OnPropertyChanged("TargetPanel");
            }
        }

        private bool showArrow;

        [SettingInfo(DisplayName = "Show Arrow", Description = "Show arrow icon on button.")]
        public bool ShowArrow
        {
            get => showArrow;
            set
            {
                showArrow = value;
                OnPropertyChanged("ShowArrow");
            }
        }
    }
}
