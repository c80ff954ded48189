/*
 * Declares a motion flag as a boolean reference with format "bool" and a fixed type code. It can
 * be read and notified but not written, and it has no range. All value handling comes from
 * BoolReference plus these flags and the locally stored ValueReference.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class MotionDetected : BoolReference
	{
		ValueReference valueReference;

		public MotionDetected()
		{
		}

		public MotionDetected(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "bool"; } }

		public override string Type { get { return "22"; } }

		protected override bool IsDouble => false;
		/// <summary>
		/// Read and notify are on and write is off, the opposite of HoldPosition. The min, max and
		/// step flags stay off because there is no OnCreate override that sets limits.
		/// </summary>
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => false;
		protected override bool SupportsMaxValue => false;
		protected override bool SupportsStepValue => false;

		[SettingInfo(DisplayName = "Motion Detected", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
	}
}
