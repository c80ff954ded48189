/*
 * Exposes occupancy as a read-only, notifying "uint8" value with the "71" type code, under a
 * setting filter that names System.Int32. Unlike the boolean flags, it supports min, max and step,
 * which OnCreate fixes after the base setup.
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
	public class OccupancyDetected : IntReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Occupancy Detected", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "uint8";

		public override string Type => "71";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => true;
		#endregion

		#region Constructors

		public OccupancyDetected()
		{ }

		// This constructor is needed for serialization.
		public OccupancyDetected(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion
        protected override void OnCreate()
        {
            base.OnCreate();

            // With min 0, max 1 and step 1 the range holds exactly two values: 0, and 0 + 1 = 1,
            // which is the maximum.
            MinValue = 0;
            MaxValue = 1;
            StepValue = 1;
        }
    }
}
