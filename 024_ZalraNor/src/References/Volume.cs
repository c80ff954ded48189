/*
 * Writable integer reference from 0 to 100 in whole steps, reported as uint8, with read and notify
 * support. Values reach a linked Int32 object through IntReference, which converts input, can
 * mirror it around MaxValue and maps to a bool if the linked property is one.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References
{
    [Serializable]
    public class Volume : IntReference
    {
        /// <summary>
        /// Backing field behind ValueReference; the setter assigns it and then raises the change
        /// notification.
        /// </summary>
        private ValueReference valueReference;

        public Volume()
        { }

        public Volume(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }
        public override string Format => "uint8";
        public override string Type => "119";
        protected override bool IsDouble => false;
        protected override bool SupportsRead => true;
        public override bool SupportsWrite => true;
        protected override bool SupportsNotify => true;
        protected override bool SupportsMinValue => true;
        protected override bool SupportsMaxValue => true;
        protected override bool SupportsStepValue => true;

        [SettingInfo(DisplayName = "Volume", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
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

            // Set after base.OnCreate. With InvertValue on, writing 10 stores 90 and reading 90
            // returns 10.
            MinValue = 0;
            MaxValue = 100;
            StepValue = 1;
        }
    }
}
