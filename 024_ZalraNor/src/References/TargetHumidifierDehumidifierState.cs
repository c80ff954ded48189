/*
 * Integer reference for a state from 0 to 2, with step 1, read, write and notify support. It binds
 * to an Int32 value through ValueReference and uses IntReference for conversion, optional
 * inversion and bool mapping.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetHumidifierDehumidifierState : IntReference
    {
        /// <summary>
        /// Backing field for ValueReference, assigned only through the property so the change
        /// notification fires.
        /// </summary>
        private ValueReference valueReference;

        public TargetHumidifierDehumidifierState()
        { }

        public TargetHumidifierDehumidifierState(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "B4";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// The filter string names System.Int32 as the accepted object type for the linked value.
        /// </summary>
        [SettingInfo(DisplayName = "Current Heating Cooling State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public override ValueReference ValueReference
        {
            get => valueReference;
            set
            {
                valueReference = value;

                OnPropertyChanged("ValueReference");
            }
        }

        /// <summary>
        /// The base initialisation runs before the range is set. If the linked property is a bool,
        /// any write of 1 or 2 stores true and 0 stores false.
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
