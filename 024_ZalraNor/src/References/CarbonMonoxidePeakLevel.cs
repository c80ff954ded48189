/*
 * Declares a read-only integer reference shaped like its siblings: fixed Format and Type strings,
 * capability flags that allow read and notify but not write, a bound ValueReference, and a range
 * set when the object is created.
 */
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References
{
    [Serializable]
    public class CarbonMonoxidePeakLevel : IntReference
    {
        /// <summary>
        /// Holds the bound object; assigning through ValueReference raises a change notification
        /// named "ValueReference".
        /// </summary>
        ValueReference _Value;

        public CarbonMonoxidePeakLevel() : base() { }
        public CarbonMonoxidePeakLevel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex) { }
        public override string Format => "float";
        public override string Type => "91";

        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => false;

        [SettingInfo(DisplayName = "Carbon Monoxide Peak Level", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// Runs base setup before assigning limits so that 0 and 100 are the final range; only
        /// minimum and maximum apply, since SupportsStepValue is false.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            MinValue = 0;
            MaxValue = 100;
        }
    }
}
