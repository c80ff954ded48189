/*
 * Read-only reference from 0 to 100 in steps of one, reported with Format "float" but derived from
 * IntReference. Reads go through Convert.ToInt32, optional inversion and ValidateIntValue. Writes
 * stop at the write-support check.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class WaterLevel : IntReference
    {
        /// <summary>
        /// Stores the linked value; the property setter notifies listeners after the assignment.
        /// </summary>
        private ValueReference valueReference;

        public WaterLevel()
        { }

        public WaterLevel(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "float";
        public override string Type => "B5";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        /// <summary>
        /// Turning off write support makes SetValue a no-op, so only the linked object changes the
        /// level.
        /// </summary>
        public override bool SupportsWrite => false;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Water Level", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // MaxValue 100 bounds the range and serves as the inversion pivot on reads.
            MinValue = 0;
            MaxValue = 100;
            StepValue = 1;
        }
    }
}
