/*
 * Declares a read-only floating-point reference, bound only to System.Double objects, that
 * notifies on change and carries minimum, maximum and step metadata set at creation.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentTemperature : DoubleReference
    {
        /// <summary>
        /// Holds the object returned by ValueReference; null until one is assigned.
        /// </summary>
        ValueReference _Value;
        
        public CurrentTemperature() : base() { }
        public CurrentTemperature(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "float";
        public override string Type => "11";

        protected override bool IsDouble => true;
        protected override bool SupportsRead => true;
        /// <summary>
        /// SupportsWrite is the only public capability flag; here it reports false.
        /// </summary>
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Current Temperature", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib;")]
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
        /// After base setup the range is 0 to 100 with step 0.1, giving 1001 grid values: (100 − 0)
        /// / 0.1 = 1000 steps plus the starting point.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 100;
            StepValue = 0.1;
        }
    }
}
