/*
 * Integer angle reference from -90 to 90 with step 1, reported as Format "int". It can be read,
 * written and observed, and its value lives in a linked Int32 object. IntReference handles
 * conversion, optional inversion around MaxValue and the bool case.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetVerticalTiltAngle : IntReference
    {
        /// <summary>
        /// Linked value store, written only through the property so "ValueReference" is announced.
        /// </summary>
        private ValueReference valueReference;

        public TargetVerticalTiltAngle()
        { }

        /// <summary>
        /// Deserialization constructor; field restoring is left entirely to the base class.
        /// </summary>
        public TargetVerticalTiltAngle(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "int";
        public override string Type => "7D";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Target Vertical Tilt Angle", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // Runs after base.OnCreate; with InvertValue on, MaxValue 90 turns a written 20 into a
            // stored 70.
            MinValue = -90;
            MaxValue = 90;
            StepValue = 1;
        }
    }
}
