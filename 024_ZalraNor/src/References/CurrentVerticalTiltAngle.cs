/*
 * Describes the vertical tilt angle as an integer reference with its own fixed type code and the
 * format "int". It can be read and notified but not written, and min, max and step support are
 * enabled. The ValueReference is kept in a local field, and OnCreate supplies the limits.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class CurrentVerticalTiltAngle : IntReference
	{
		ValueReference valueReference;

		public CurrentVerticalTiltAngle()
		{
		}

		public CurrentVerticalTiltAngle(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "int"; } }

		public override string Type { get { return "6E"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Current Vertical Tilt Angle", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }

		/// <summary>
		/// The base runs first, so these values override its defaults. The range -90 to 90 at step
		/// 1 gives 181 whole values, the same as CurrentTiltAngle.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			MinValue = -90;
			MaxValue = 90;
			StepValue = 1;
		}
	}
}
