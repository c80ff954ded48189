/*
 * Defines a read-only integer reference with notification whose setting accepts either integer or
 * boolean sources. The source is stored in a private field behind ValueReference. OnCreate bounds
 * the value to 0 to 1 in steps of 1 after the base setup.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SmokeDetected : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Linked source, which may be an integer or a boolean reference; null until assigned.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SmokeDetected()
            : base() { }

        public SmokeDetected(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "76"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writes are unsupported, while reads and notifications are enabled.
        /// </summary>
        public override bool SupportsWrite { get { return false; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        /* 
         * Can select boolean or integer
         */
        [SettingInfo(DisplayName = "Smoke Detected", Description = "Can select boolean or integer.", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER + " " + Constants.BOOL_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            // The filter in the attribute above joins the integer and boolean filter constants
            // with a single space into one string.
            get { return val; }
            set
            {
                val = value;
                // The property name is given as a literal string, so it must follow any rename by
                // hand.
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// The limits are set after the base call and therefore win. 0 to 1 with step 1 leaves two
        /// values, 0 and 1.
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
