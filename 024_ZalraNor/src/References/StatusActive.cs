/*
 * Declares a read-only boolean reference that supports notification but no range. As a
 * BoolReference it sets no minimum, maximum or step. Its FUNCTIONS region is empty, so beyond the
 * flags it only adds the ValueReference field and property.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class StatusActive : BoolReference
    {
        #region VARIABLES
        /// <summary>
        /// Backing store for ValueReference; null until assigned.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public StatusActive()
            : base() { }

        public StatusActive(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Format and Type are fixed strings returned unchanged.
        /// </summary>
        public override string Format { get { return "bool"; } }
        public override string Type { get { return "75"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// The value can be read and watched for changes but not written.
        /// </summary>
        public override bool SupportsWrite { get { return false; } }
        protected override bool SupportsNotify { get { return true; } }
        /// <summary>
        /// All three range flags are off, and no OnCreate override here sets MinValue, MaxValue or
        /// StepValue.
        /// </summary>
        protected override bool SupportsMinValue { get { return false; } }
        protected override bool SupportsMaxValue { get { return false; } }
        protected override bool SupportsStepValue { get { return false; } }

        [SettingInfo(DisplayName = "Status Active", ObjectReferenceTypeFilter = Constants.BOOL_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                val = value;
                // The change call uses a string literal that must match the property name.
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        #endregion
    }
}
