/*
 * Read-only integer reference from 0 to 1000 that reports notify, min and max support but no step.
 * SetValue exits at once because writes are unsupported. Reads convert the linked Int32 value and
 * pass it through ValidateIntValue.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class VOCDensity : IntReference
    {
        /// <summary>
        /// Backing store for the linked value; the property setter announces the change.
        /// </summary>
        private ValueReference valueReference;

        public VOCDensity()
        { }

        public VOCDensity(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "float";
        public override string Type => "C8";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        /// <summary>
        /// False here makes IntReference.SetValue return before converting anything, so writes
        /// leave the linked value untouched.
        /// </summary>
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => false;

        [SettingInfo(DisplayName = "VOC Density", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // StepValue is not assigned, in line with SupportsStepValue being false.
            MinValue = 0;
            MaxValue = 1000;
        }
    }
}
