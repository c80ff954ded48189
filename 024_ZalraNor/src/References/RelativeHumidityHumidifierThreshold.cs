/*
 * Exposes a threshold that can be read, written and notified, described by the "float" format and
 * the "CA" type code under a setting filter that names System.Int32. OnCreate limits it to whole
 * steps from 0 to 100 after the base setup.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class RelativeHumidityHumidifierThreshold : IntReference
    {
        #region Properties

        [SettingInfo(DisplayName = "Rotation Speed", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public override ValueReference ValueReference
        {
            get { return valueReference; }
            set { valueReference = value; OnPropertyChanged("ValueReference"); }
        }
        private ValueReference valueReference;

        public override string Format => "float";

        public override string Type => "CA";

        protected override bool IsDouble => false;

        protected override bool SupportsRead => true;

        /// <summary>
        /// Write support is on, so this threshold can be changed from outside as well as read.
        /// </summary>
        public override bool SupportsWrite => true;

        protected override bool SupportsNotify => true;

        protected override bool SupportsMinValue => true;

        protected override bool SupportsMaxValue => true;

        protected override bool SupportsStepValue => true;
        #endregion

        #region Constructors

        public RelativeHumidityHumidifierThreshold()
		{ }

		// This constructor is needed for serialization.
		public RelativeHumidityHumidifierThreshold(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();

			// Min 0, max 100 and step 1 give 101 allowed values, 0 through 100 inclusive. For
			// example, 65 lies 65 steps above 0 and 35 below the maximum.
			MinValue = 0;
			MaxValue = 100;
			StepValue = 1;
        }


    }
}
