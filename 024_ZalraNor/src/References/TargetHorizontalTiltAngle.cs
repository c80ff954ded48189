/*
 * Signed angle reference from -90 to 90 in steps of one, reported with Format "int". It reads and
 * writes a linked Int32 value through IntReference, which converts input with Convert.ToInt32 and
 * can mirror it against MaxValue.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetHorizontalTiltAngle : IntReference
    {
        /// <summary>
        /// Holds the linked value; setting it through the property notifies listeners of
        /// "ValueReference".
        /// </summary>
        private ValueReference valueReference;

        public TargetHorizontalTiltAngle()
        { }

        public TargetHorizontalTiltAngle(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "int";
        public override string Type => "7B";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// The filter string names System.Int32, matching the integer conversion IntReference
        /// applies on read.
        /// </summary>
        [SettingInfo(DisplayName = "Target Horizontal Tilt Angle", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // With InvertValue on, MaxValue 90 is the mirror point, so a stored 30 reads as 60 and
            // 90 reads as 0.
            MinValue = -90;
            MaxValue = 90;
            StepValue = 1;
        }
    }
}
