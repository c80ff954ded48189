/*
 * Readable, writable integer reference for a state from 0 to 2 in whole steps. It reports notify,
 * min, max and step support, and links to an Int32 value. Reads and writes go through
 * IntReference's conversion, inversion and bool mapping.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetHeaterCoolerState : IntReference
    {
        /// <summary>
        /// Backing store for ValueReference; the property setter also raises the change
        /// notification.
        /// </summary>
        private ValueReference valueReference;

        public TargetHeaterCoolerState()
        { }

        public TargetHeaterCoolerState(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "B2";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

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
        /// base.OnCreate runs first, so these limits are set after the base initialisation.
        /// MaxValue 2 is also the mirror point for InvertValue, which turns 0 into 2.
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
