/*
 * Represents a read-only, notifying integer reference that may be bound to either an integer or a
 * boolean source, with a two-value range set during creation.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class ContactSensorState : IntReference
    {
        ValueReference _Value;
        
        public ContactSensorState() : base() { }
        public ContactSensorState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "6A";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// The filter string lists two types separated by semicolons, so both System.Int32 and
        /// System.Boolean objects can be chosen here.
        /// </summary>
        [SettingInfo(DisplayName = "Contact Sensor State", Description = "Can select boolean or integer.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Boolean, System.Private.CoreLib;")]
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
        /// Range 0 to 1 with step 1 leaves exactly the two values 0 and 1, one per boolean state;
        /// base setup runs first, so these limits are the last assigned.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 1;
            StepValue = 1;
        }
    }
}
