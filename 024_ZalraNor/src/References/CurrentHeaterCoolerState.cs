/*
 * Models a read-only integer reference in uint8 format, with notification and minimum, maximum and
 * step support, bound to System.Int32 objects and given a four-value range on creation.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentHeaterCoolerState : IntReference
    {
        /// <summary>
        /// Holds the bound object; only the ValueReference setter writes it.
        /// </summary>
        ValueReference _Value;
        
        public CurrentHeaterCoolerState() : base() { }
        public CurrentHeaterCoolerState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "B1";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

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
        /// Base setup comes first, then 0 to 3 in steps of 1, so the allowed values are 0, 1, 2 and
        /// 3; compare CurrentHeatingCoolingState, which stops at 2.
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
