/*
 * Models a read-only integer reference with notification and a bounded range. The value source is
 * stored in a private field and exposed through ValueReference, whose setter raises a
 * property-changed call. OnCreate fixes the range at 0 to 4 after the base setup, giving five
 * whole values.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SecuritySystemCurrentState : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Backing store for ValueReference; null until first assigned.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SecuritySystemCurrentState()
            : base() { }

        public SecuritySystemCurrentState(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "66"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Reads and notifications are enabled, but writes are not.
        /// </summary>
        public override bool SupportsWrite { get { return false; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Security System Current State", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                val = value;
                // The literal "ValueReference" must be kept in step by hand if the property is
                // renamed.
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Called once base.OnCreate has finished, so these limits override earlier ones. 0 through
        /// 4 with step 1 yields 0, 1, 2, 3 and 4.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            MaxValue = 4;
            StepValue = 1;
        }
        #endregion
    }
}
