/*
 * Declares a read-only integer reference in uint8 format that notifies on change and carries a
 * stepped range assigned in OnCreate.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentDoorState : IntReference
    {
        /// <summary>
        /// Returned unchanged by the ValueReference getter; null until an object is bound.
        /// </summary>
        ValueReference _Value;

        public CurrentDoorState() : base() { }
        public CurrentDoorState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "E";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// DisplayName gives the label for this setting, and the filter admits only System.Int32
        /// objects.
        /// </summary>
        [SettingInfo(DisplayName = "Current Door State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// After base setup the range is 0 to 4 with step 1, which gives five values: 0, 1, 2, 3
        /// and 4.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 4;
            StepValue = 1;
        }
    }
}
