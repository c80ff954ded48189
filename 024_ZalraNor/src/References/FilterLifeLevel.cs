/*
 * Models a filter life level as a bounded integer reference that can be read and notified but not
 * written, with a fixed type code. Min, max and step support are enabled. The ValueReference sits
 * in a local field and raises a change notification when it is replaced. OnCreate sets a
 * percentage-style scale.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class FilterLifeLevel : IntReference
	{
		ValueReference valueReference;

		public FilterLifeLevel()
		{
		}

		public FilterLifeLevel(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "float"; } }

		public override string Type { get { return "AB"; } }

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
		/// These are assigned after base.OnCreate(), so they win over any base defaults. The range
		/// 0 to 100 at step 1 gives 101 values, both ends included.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			MinValue = 0;
			MaxValue = 100;
			StepValue = 1;
		}
	}
}
