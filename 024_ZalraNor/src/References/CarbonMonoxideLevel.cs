/*
 * Describes one read-only integer value for the reference framework: its overrides report the
 * Format and Type strings and the capabilities offered, ValueReference holds the bound object, and
 * OnCreate sets the allowed range.
 */
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References
{
    [Serializable]
    public class CarbonMonoxideLevel : IntReference
    {
        ValueReference _Value;
        
        public CarbonMonoxideLevel() : base() { }
        public CarbonMonoxideLevel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "float";
        public override string Type => "90";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => false;

        /// <summary>
        /// The type filter limits the objects that can be bound here to System.Int32 values.
        /// </summary>
        [SettingInfo(DisplayName = "Carbon Monoxide Level", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Base initialisation runs first, so the limits 0 and 100 assigned after it are the ones
        /// left in place; no StepValue is set, matching SupportsStepValue being false.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 100;
        }
    }
}
