/*
 * Base for status buttons bound to a whole object rather than a single value. OnCreate adds an
 * empty object reference after the base defaults. The explicit IObjectControl.Host reads and
 * writes the control's own Host, so both views share one host.
 */
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.References;

namespace TelvaZo.Common
{
    public abstract class ButtonObject : ButtonWithStatusBase, IObjectControl
    {
        protected ButtonObject()
        {
        }

        protected ButtonObject(SerializationInfo info, StreamingContext ctxt)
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
        /// OldSerName lets data saved under CMObjectName load into this setting; the setter stores
        /// null as given.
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
