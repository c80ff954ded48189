/*
 * Defines an integer reference that, unlike most of its neighbours, reports SupportsWrite as true,
 * so it is both readable and writable; it also notifies and carries minimum, maximum and step
 * metadata.
 */
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References
{
    [Serializable]
    public class ColorTemperature : IntReference
    {
        /// <summary>
        /// Backing field for ValueReference; any new value replaces the old one and raises a
        /// property change.
        /// </summary>
        ValueReference _Value;
        public ColorTemperature() : base() { }
        public ColorTemperature(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint32";
        public override string Type => "CE";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Color Temperature", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Limits are set after base.OnCreate: 50 to 400 in steps of 1 gives 351 allowed values,
        /// since (400 − 50) / 1 + 1 = 351.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 50;
            MaxValue = 400;
            StepValue = 1;
        }
    }
}
