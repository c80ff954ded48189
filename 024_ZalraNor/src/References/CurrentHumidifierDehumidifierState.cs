/*
 * Declares a read-only integer reference in uint8 format that notifies on change and supports
 * minimum, maximum and step values, taking its bound object through ValueReference.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentHumidifierDehumidifierState : IntReference
    {
        ValueReference _Value;
        
        public CurrentHumidifierDehumidifierState() : base() { }
        /// <summary>
        /// Deserialisation constructor that forwards everything to the base without reading any
        /// values itself.
        /// </summary>
        public CurrentHumidifierDehumidifierState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "B3";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// Only System.Int32 objects pass this filter.
        /// </summary>
        [SettingInfo(DisplayName = "Current Heating Cooling State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Base initialisation runs first; then 0 to 3 with step 1 leaves four values, the same
        /// range as CurrentHeaterCoolerState.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 3;
            StepValue = 1;
        }
    }
}
