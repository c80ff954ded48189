/*
 * Describes a signed tilt angle as an integer reference: it extends IntReference, reports the
 * format "int" and a fixed type code, and is readable and notifying but not writable. Min, max and
 * step support are all enabled, and OnCreate fills in the limits once the base has run.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class CurrentTiltAngle : IntReference
	{
		ValueReference valueReference;

		public CurrentTiltAngle()
		{
		}

		public CurrentTiltAngle(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "int"; } }

		public override string Type { get { return "C1"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Current Tilt Angle", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// The limits are assigned after base.OnCreate(), so they replace any defaults the base
		/// sets for them. A range of -90 to 90 at step 1 spans 181 whole values.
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
