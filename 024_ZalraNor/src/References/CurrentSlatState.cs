/*
 * Provides a read-only integer reference in uint8 format with notify, minimum, maximum and step
 * support, bound through ValueReference and given its range when created.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
    [Serializable]
    public class CurrentSlatState : IntReference
    {
        /// <summary>
        /// Backing field read by the ValueReference getter and written only by its setter.
        /// </summary>
        ValueReference _Value;

        public CurrentSlatState() : base() { }
        /// <summary>
        /// Deserialisation constructor; forwards to the base.
        /// </summary>
        public CurrentSlatState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "uint8";
        public override string Type => "AA";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Current Slat State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Base setup runs before the limits, so 0 to 2 with step 1, three values in all, is the
        /// final range.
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
