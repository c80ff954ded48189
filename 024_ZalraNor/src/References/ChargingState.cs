/*
 * Exposes a read-only, stepped integer reference whose overrides give its uint8 format, Type
 * string and capability flags, with the bound object held in ValueReference and limits set in
 * OnCreate.
 */
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References
{
    [Serializable]
    public class ChargingState : IntReference
    {
        ValueReference _Value;

        public ChargingState() : base() { }
        /// <summary>
        /// Deserialisation constructor; it only forwards the serialization data to the base and
        /// restores nothing itself.
        /// </summary>
        public ChargingState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "8F";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Charging State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// After base setup the range is 0 to 2 with step 1, so the accepted values are the three
        /// integers 0, 1 and 2.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 2;
            StepValue = 1;
        }
    }
}
