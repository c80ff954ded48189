/*
 * Describes a read-only integer reference in uint8 format; it reports its Type string and
 * capability flags, keeps the bound object in ValueReference and sets its stepped range when
 * created.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentFanState : IntReference
    {
        ValueReference _Value;
        
        public CurrentFanState() : base() { }
        /// <summary>
        /// Serialization constructor; all data goes to the base.
        /// </summary>
        public CurrentFanState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "AF";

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
            // The setter replaces the stored object and then raises OnPropertyChanged with the
            // property name as a literal string.
            set
            {
                _Value = value;
                OnPropertyChanged("ValueReference");
            }
        }

        /// <summary>
        /// Limits 0 to 2 with step 1 are assigned after base.OnCreate, giving three permitted
        /// values.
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
