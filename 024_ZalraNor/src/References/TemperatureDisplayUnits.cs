/*
 * Two-state integer reference from 0 to 1 in whole steps, with read, write and notify support. It
 * links to an Int32 value through ValueReference. IntReference converts and optionally inverts
 * values, and maps them to a bool when the linked property is boolean.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TemperatureDisplayUnits : IntReference
    {
        /// <summary>
        /// Backing field for ValueReference, assigned through the property so listeners are
        /// notified.
        /// </summary>
        private ValueReference valueReference;

        public TemperatureDisplayUnits()
        { }

        public TemperatureDisplayUnits(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "36";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Temperature Display Units", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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
        /// With MaxValue 1 on a bool property, writing 1 stores true and 0 stores false.
        /// InvertValue swaps these, and the read path undoes the swap, so the value round-trips.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            MaxValue = 1;
            StepValue = 1;
        }
    }
}
