/*
 * Declares a writable integer reference with reading, notification and a two-value range. The
 * private field behind ValueReference holds the linked source, and its setter raises a change
 * call. OnCreate sets 0 to 1 in steps of 1 after base.OnCreate.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetFanState : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Linked value source returned by ValueReference; null by default.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public TargetFanState()
            : base() { }

        public TargetFanState(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "BF"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writes are allowed, and this flag is public while the others are protected.
        /// </summary>
        public override bool SupportsWrite { get { return true; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Target Fan State", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                // The new reference is stored before the change call, so listeners already see it.
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// The limits are assigned after the base call and replace its values. 0 to 1 in steps of 1
        /// permits only 0 and 1.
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
