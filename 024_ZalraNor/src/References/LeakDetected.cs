/*
 * Describes a leak flag as a read-only, notifying integer reference with format "uint8" and a
 * fixed type code. It is the only reference shown whose ValueReference filter accepts two types.
 * OnCreate restricts the integer to a 0/1 range.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class LeakDetected : IntReference
	{
		ValueReference valueReference;

		public LeakDetected()
		{
		}

		public LeakDetected(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "uint8"; } }

		public override string Type { get { return "70"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		/// <summary>
		/// The filter string lists System.Int32 and System.Boolean, separated by "; ", which
		/// matches the Description's note that either kind may be chosen.
		/// </summary>
		[SettingInfo(DisplayName = "Leak Detected", Description = "Can select boolean or integer.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Boolean, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// These run after base.OnCreate(), so 0 to 1 at step 1 replaces any base defaults and
		/// leaves two values.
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
