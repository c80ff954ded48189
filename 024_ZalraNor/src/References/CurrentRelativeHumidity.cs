/*
 * Declares a read-only floating-point reference: it derives from DoubleReference, sets IsDouble
 * true and binds only to System.Double objects, with a stepped range assigned on creation.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentRelativeHumidity : DoubleReference
    {
        ValueReference _Value;
        
        public CurrentRelativeHumidity() : base() { }
        public CurrentRelativeHumidity(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "float";
        public override string Type => "10";

        protected override bool IsDouble => true;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Current Relative Humidity", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib;")]
        public override ValueReference ValueReference { 
            get
            {
                return _Value;
            }
            // The setter stores the object and raises a change notification named after the
            // property.
            set
            {
                _Value = value;
                OnPropertyChanged("ValueReference");
            }
        }

        /// <summary>
        /// Limits are set after base.OnCreate: 0 to 100 with a whole-number step of 1 on a double
        /// reference, so 101 values lie on the grid even though the bound type is Double.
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
