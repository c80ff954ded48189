/*
 * Exposes a configured/not-configured flag as a read-only, notifying integer reference with format
 * "uint8" and a fixed type code. Min, max and step support are on. The bound ValueReference raises
 * a property change when it is replaced, and OnCreate sets the limits.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class IsConfigured : IntReference
	{
		ValueReference valueReference;

		public IsConfigured()
		{
		}

		public IsConfigured(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "uint8"; } }

		public override string Type { get { return "D6"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Is Configured", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }

		/// <summary>
		/// The base initialises first, then the range becomes 0 to 1 at step 1, which leaves
		/// exactly two values.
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
