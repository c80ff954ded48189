/*
 * Read-only integer reference for a value from 0 to 3 in whole steps. It reads a linked Int32
 * object through IntReference.GetValue, which converts, optionally inverts and validates the
 * value. Writes are ignored.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class ValveType : IntReference
    {
        /// <summary>
        /// Holds the linked value; changes made through the property raise "ValueReference".
        /// </summary>
        private ValueReference valueReference;

        public ValveType()
        { }

        public ValveType(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "D5";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        /// <summary>
        /// Without write support, SetValue returns at its first check and the linked value is never
        /// changed.
        /// </summary>
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Valve Type", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // MaxValue 3 is also the mirror point for reads when InvertValue is on, so a stored 0
            // reads as 3.
            MinValue = 0;
            MaxValue = 3;
            StepValue = 1;
        }
    }
}
