/*
 * Supplies a read-only integer reference in uint8 format whose capability flags allow reading,
 * notification and minimum, maximum and step metadata, but not writing.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentAirPurifierState : IntReference
    {
        /// <summary>
        /// Bound object for this reference, read and replaced only through the ValueReference
        /// property.
        /// </summary>
        ValueReference _Value;
        
        public CurrentAirPurifierState() : base() { }
        /// <summary>
        /// Used during deserialisation; it passes the data straight to the base constructor.
        /// </summary>
        public CurrentAirPurifierState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "A9";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Current Air Purifier State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Limits follow base initialisation: 0 to 2 in steps of 1 yields the three values 0, 1 and
        /// 2.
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
