/*
 * Exposes a remaining duration as a read-only, notifying "uint32" value with the "D4" type code,
 * under a setting filter that names System.Int32. OnCreate sets a range of 0 to 3600 in steps of
 * 1.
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
	public class RemainingDuration : IntReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Remaining Duration", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "uint32";

		public override string Type => "D4";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => true;
		#endregion

		#region Constructors

		public RemainingDuration()
		{ }

		// This constructor is needed for serialization.
		public RemainingDuration(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
		#endregion

		protected override void OnCreate()
		{
			base.OnCreate();

			// These limits are assigned after base.OnCreate, so they replace any it set. With step
			// 1.0 the range holds 3601 values, 0.0 through 3600.0 inclusive.
			MinValue = 0.0;

			MaxValue = 3600.0;

			StepValue = 1.0;
		}
	}
}
