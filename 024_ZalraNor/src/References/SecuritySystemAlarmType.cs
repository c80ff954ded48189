/*
 * Defines a read-only integer reference with a fixed format and type code that supports
 * notification and a bounded range. Its value source sits in a private field behind
 * ValueReference. OnCreate limits the value to 0 or 1 once the base setup is done.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SecuritySystemAlarmType : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Holds whatever reference the ValueReference setter last received.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SecuritySystemAlarmType()
            : base() { }

        /// <summary>
        /// Deserialization constructor; info and context go to the base untouched.
        /// </summary>
        public SecuritySystemAlarmType(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "8E"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writing is turned off. This flag is public while the other flags are protected.
        /// </summary>
        public override bool SupportsWrite { get { return false; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Security System Alarm Type", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// The range is set after base.OnCreate so it takes effect last. 0 to 1 in steps of 1
        /// leaves exactly two values, 0 and 1.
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
