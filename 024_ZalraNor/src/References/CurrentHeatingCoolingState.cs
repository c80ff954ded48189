/*
 * Defines a read-only integer reference in uint8 format with stepped range metadata; the bound
 * object lives in ValueReference and the limits are set when the object is created.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentHeatingCoolingState : IntReference
    {
        ValueReference _Value;
        
        public CurrentHeatingCoolingState() : base() { }
        public CurrentHeatingCoolingState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "F";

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
            // Each assignment raises a change notification, whether or not the new object differs
            // from the old one.
            set
            {
                _Value = value;
                OnPropertyChanged("ValueReference");
            }
        }

        /// <summary>
        /// With base setup done first, the range 0 to 2 and step 1 give three values, one fewer
        /// than the otherwise similar CurrentHeaterCoolerState.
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
