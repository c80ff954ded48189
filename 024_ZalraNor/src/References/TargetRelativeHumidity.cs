/*
 * Reference from 0 to 100 in whole steps. It reports Format "float" and IsDouble false, and
 * derives from IntReference. Written values therefore pass through Convert.ToInt32 before reaching
 * the linked Int32 value.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class TargetRelativeHumidity : IntReference
    {
        /// <summary>
        /// Backing field for the linked value; changes go through the ValueReference property so
        /// listeners are told.
        /// </summary>
        private ValueReference valueReference;

        public TargetRelativeHumidity()
        { }

        public TargetRelativeHumidity(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "float";
        public override string Type => "34";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        /// <summary>
        /// SetValue rounds input halves to even, so 44.5 is stored as 44 and 45.5 as 46.
        /// </summary>
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Target Relative Humidity", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // The base initialisation runs first, then the range and step are fixed here; MaxValue
            // 100 is also the InvertValue pivot.
            MinValue = 0;
            MaxValue = 100;
            StepValue = 1;
        }
    }
}
