/*
 * Exposes a two-state indication as an integer reference with format "uint8" and a fixed type
 * code. It can be read and notified, but SupportsWrite is false. The limits set in OnCreate make
 * the value a 0/1 flag, and a setting restricted to System.Int32 binds its ValueReference.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class FilterChangeIndication : IntReference
	{
		ValueReference valueReference;

		public FilterChangeIndication()
		{
		}

		public FilterChangeIndication(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "uint8"; } }

		public override string Type { get { return "AC"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Carbon Dioxide Detected", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// Setting 0 to 1 with step 1 after the base has run leaves exactly two legal values, 0 and
		/// 1.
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
