/*
 * Declares a read-only floating-point reference bound only to System.Double objects; it has a
 * lower and an upper bound but no step, and both are assigned when the object is created.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentAmbientLightLevel : DoubleReference
    {
        ValueReference _Value;
        
        public CurrentAmbientLightLevel() : base() { }
        public CurrentAmbientLightLevel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "float";
        public override string Type => "6B";

        /// <summary>
        /// IsDouble being true matches the DoubleReference base and the Double type filter below.
        /// </summary>
        protected override bool IsDouble => true;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => false;

        [SettingInfo(DisplayName = "Current Ambient Light Level", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib;")]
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
        /// The minimum is 0.0001 rather than 0, so the range is strictly positive, running up to
        /// 100000; no step is assigned because SupportsStepValue is false.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0.0001;
            MaxValue = 100000;
        }
    }
}
