/*
 * Writable, readable integer reference from 0 to 100 in whole steps, reported as uint8. It links
 * to an Int32 value and relies on IntReference for rounding, inversion and the optional bool
 * mapping.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetPosition : IntReference
    {
        /// <summary>
        /// Stores the linked value; the ValueReference setter raises "ValueReference" after
        /// assigning it.
        /// </summary>
        private ValueReference valueReference;

        public TargetPosition()
        { }

        public TargetPosition(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "7C";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        /// <summary>
        /// Write support is on, so SetValue converts and forwards values to a linked reference that
        /// is not empty.
        /// </summary>
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Target Position", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // With InvertValue on, MaxValue 100 mirrors values, so 25 reads back as 75. On a bool
            // property, any write of 1 or more stores true.
            MinValue = 0;
            MaxValue = 100;
            StepValue = 1;
        }
    }
}
