/*
 * Base for numeric-status buttons bound to a whole object. OnCreate attaches an empty object
 * reference after the base defaults. The explicit IObjectControl.Host forwards to the control's
 * own Host, so code using the interface and code using the control see the same host.
 */
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.References;

namespace TelvaZo.Common
{
    public abstract class ButtonObjectWithNumStatus : ButtonWithNumStatusBase, IObjectControl
    {
        protected ButtonObjectWithNumStatus()
        {
        }

        protected ButtonObjectWithNumStatus(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #region Creation

        protected override void OnCreate()
        {
            base.OnCreate();

            CMObject = new ThemeObjectReference();
        }
        #endregion

        /// <summary>
        /// OldSerName maps data saved under CMObjectName onto this setting; the setter does no null
        /// check.
        /// </summary>
        private ThemeObjectReference cmObject;

        [SettingInfo(DisplayName = "Object", Description = "Object controlled by this user control.", TemplateIgnore = true, OldSerName = "CMObjectName")]
        public ThemeObjectReference CMObject
        {
            get => cmObject;
            set
            {
                cmObject = value;
                OnPropertyChanged("CMObject");
            }
        }

        NodeHost IObjectControl.Host
        {
            get => Host;
            set => Host = value;
        }
    }
}
