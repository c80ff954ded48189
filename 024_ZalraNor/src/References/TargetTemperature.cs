using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetTemperature : DoubleReference
    {
        /// <summary>
        /// Holds the linked value; assigning it through the property raises the change
        /// notification.
        /// </summary>
        private ValueReference valueReference;

        public TargetTemperature()
        { }

        public TargetTemperature(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "float";
        public override string Type => "35";
        /// <summary>
        /// Reports IsDouble true, the only reference in this set derived from DoubleReference.
        /// </summary>
        protected override bool IsDouble => true;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        /// <summary>
        /// The filter names System.Double, which fits the direct double unboxing in
        /// DoubleReference.GetValue.
        /// </summary>
        [SettingInfo(DisplayName = "Target Temperature", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib;")]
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

            // MinValue and MaxValue are set after base.OnCreate, so they apply once the base
            // initialisation has run.
            MinValue = 10;
            MaxValue = 38;
            StepValue = 0.1;
        }
    }
}
