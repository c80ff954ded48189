/*
 * Declares a writable integer reference with a wide bounded range. It supports reading,
 * notification, minimum, maximum and step. The value source sits in a private field behind
 * ValueReference. OnCreate sets 0 to 3600 in steps of 1 once the base setup is done.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SetDuration : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Backing field for the linked value source.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SetDuration()
            : base() { }

        public SetDuration(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint32"; } }
        public override string Type { get { return "D3"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writing is allowed, so the value can be changed as well as read.
        /// </summary>
        public override bool SupportsWrite { get { return true; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Set Duration", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                // The field is stored before the change call goes out.
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Limits are applied after base.OnCreate and so take precedence. 0 to 3600 in whole steps
        /// gives 3601 possible values.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            MaxValue = 3600;
            StepValue = 1;
        }
        #endregion
    }
}
