/*
 * Integer reference for a state from 0 to 3 in whole steps. It supports reading, writing and
 * notification, and its value comes from a linked Int32 object chosen through the SettingInfo
 * filter. Conversion and optional inversion are left to IntReference.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetHeatingCoolingState : IntReference
    {
        private ValueReference valueReference;

        public TargetHeatingCoolingState()
        { }

        /// <summary>
        /// Deserialization constructor; all restoring is handed to the base class.
        /// </summary>
        public TargetHeatingCoolingState(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "33";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        /// <summary>
        /// Returning true lets IntReference.SetValue get past its first check and reach the linked
        /// value.
        /// </summary>
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Target Heating Cooling State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public override ValueReference ValueReference
        {
            get => valueReference;
            set
            {
                valueReference = value;

                OnPropertyChanged("ValueReference");
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            // MaxValue 3 bounds the range and is the pivot for InvertValue, so 1 reads back as 2
            // and 0 as 3.
            MaxValue = 3;
            StepValue = 1;
        }
    }
}
