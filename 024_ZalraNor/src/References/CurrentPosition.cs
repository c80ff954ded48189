/*
 * Presents a read-only integer reference in uint8 format with stepped range metadata; it keeps its
 * bound object in ValueReference and sets the range during creation.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentPosition : IntReference
    {
        /// <summary>
        /// Bound object; stays null until ValueReference is assigned.
        /// </summary>
        ValueReference _Value;

        public CurrentPosition() : base() { }
        public CurrentPosition(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "6D";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// The filter restricts binding to System.Int32 objects, matching the IntReference base.
        /// </summary>
        [SettingInfo(DisplayName = "Current Position", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public override ValueReference ValueReference { 
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                OnPropertyChanged("ValueReference");
            }
        }

        /// <summary>
        /// After base setup the range is 0 to 100 with step 1, which is 101 values because both
        /// ends are included.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 100;
            StepValue = 1;
        }
    }
}
