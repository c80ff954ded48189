/*
 * Declares a writable integer reference that supports reading, notification and a two-value range.
 * A private field stores the linked source behind ValueReference. OnCreate limits the value to 0
 * or 1 in steps of 1 once base.OnCreate has run.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SwingMode : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Holds the reference last given to ValueReference.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SwingMode()
            : base() { }

        public SwingMode(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "B6"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writing is enabled, unlike the read-only references that set this flag false.
        /// </summary>
        public override bool SupportsWrite { get { return true; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Swing Mode", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                // The field is set before the change call so that the call sees the new reference.
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// The range is applied after the base call and wins over it. 0 to 1 in steps of 1 allows
        /// only 0 and 1.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            MaxValue = 1;
            StepValue = 1;
        }
        #endregion
    }
}
