/*
 * Provides a writable floating-point reference: it derives from DoubleReference, sets IsDouble to
 * true, and only accepts System.Double objects for binding, with range and step set on creation.
 */
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References
{
    [Serializable]
    public class CoolingThresholdTemperature : DoubleReference
    {
        ValueReference _Value;

        public CoolingThresholdTemperature() : base() { }
        public CoolingThresholdTemperature(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "float";
        public override string Type => "D";

        protected override bool IsDouble => true;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Cooling Threshold Temperature", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib;")]
        public override ValueReference ValueReference { 
            get
            {
                return _Value;
            }
            // Every assignment notifies listeners, even when the same object is set again, because
            // there is no equality check.
            set
            {
                _Value = value;
                OnPropertyChanged("ValueReference");
            }
        }

        /// <summary>
        /// Base setup runs first, then the range 10 to 35 with step 0.1 is applied; that grid holds
        /// 251 values, because (35 − 10) / 0.1 = 250 steps plus the starting point.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 10;
            MaxValue = 35;
            StepValue = 0.1;
        }
    }
}
