/*
 * Describes a read-only integer reference with format "int" whose range, unlike its uint8
 * siblings, runs below zero; limits and step are assigned when the object is created.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentHorizontalTiltAngle : IntReference
    {
        /// <summary>
        /// Bound object exposed by ValueReference; the type filter on that property admits
        /// System.Int32 only.
        /// </summary>
        ValueReference _Value;
        
        public CurrentHorizontalTiltAngle() : base() { }
        public CurrentHorizontalTiltAngle(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "int";
        public override string Type => "6C";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Current Horizontal Tilt Angle", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Range -90 to 90 in steps of 1 covers 181 values, since 90 − (−90) = 180 steps plus the
        /// starting value; base.OnCreate runs first, so these limits are the last written.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = -90;
            MaxValue = 90;
            StepValue = 1;
        }
    }
}
