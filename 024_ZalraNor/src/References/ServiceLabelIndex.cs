/*
 * Defines a read-only integer reference that has a lower bound and a step but no upper bound.
 * Notification is off. The value source is kept in a private field behind ValueReference. OnCreate
 * sets the minimum and step after the base setup and leaves the maximum alone.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class ServiceLabelIndex : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Linked value source for ValueReference; null until assigned.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public ServiceLabelIndex()
            : base() { }

        public ServiceLabelIndex(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "uint8"; } }
        public override string Type { get { return "CB"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        public override bool SupportsWrite { get { return false; } }
        /// <summary>
        /// Unlike most of these references, notification is switched off here.
        /// </summary>
        protected override bool SupportsNotify { get { return false; } }
        protected override bool SupportsMinValue { get { return true; } }
        /// <summary>
        /// No upper bound is supported, and OnCreate sets no MaxValue to match.
        /// </summary>
        protected override bool SupportsMaxValue { get { return false; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Service Label Index", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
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
        /// Runs base.OnCreate first so the values below are the last ones set.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // The lowest allowed value is 1. With step 1 the values run 1, 2, 3 and upward, with
            // no limit set here.
            MinValue = 1;
            StepValue = 1;
        }
        #endregion
    }
}
