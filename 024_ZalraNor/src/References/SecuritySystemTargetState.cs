/*
 * Declares a writable integer reference that supports reading, notification and a bounded range. A
 * private field holds the linked value source behind ValueReference. OnCreate sets the range to 0
 * to 3 in steps of 1 after the base setup, for four allowed values.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SecuritySystemTargetState : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Linked value source returned by ValueReference; null until set.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SecuritySystemTargetState()
            : base() { }

        public SecuritySystemTargetState(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "67"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writing is enabled, and this flag is public while the other flags are protected.
        /// </summary>
        public override bool SupportsWrite { get { return true; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Security System Target State", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                // The field is assigned before the change call, so code reacting to that call
                // already sees the new reference.
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// base.OnCreate runs first, and the limits below then replace any it set. 0 to 3 in steps
        /// of 1 gives 0, 1, 2 and 3.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            MaxValue = 3;
            StepValue = 1;
        }
        #endregion
    }
}
