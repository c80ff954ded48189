/*
 * Models a read-only integer reference that supports no notification and has a two-value range. A
 * private field holds the linked value source behind ValueReference. OnCreate restricts the value
 * to 0 or 1 after the base setup.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SlatType : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Holds the reference assigned through ValueReference.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SlatType()
            : base() { }

        public SlatType(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "C0"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Both writing and notification are off, so the value can only be read.
        /// </summary>
        public override bool SupportsWrite { get { return false; } }
        protected override bool SupportsNotify { get { return false; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Slat Type", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                // The assignment precedes the change call so that listeners see the new reference.
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// base.OnCreate goes first, then 0 to 1 in steps of 1, which allows only 0 and 1.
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
