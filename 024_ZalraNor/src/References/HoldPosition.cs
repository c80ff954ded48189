/*
 * Declares a boolean command reference with format "bool" and a fixed type code. Write is its only
 * enabled capability. Unlike the numeric references it has no OnCreate override and sets no
 * limits, so its whole behaviour comes from BoolReference plus these flags and the bound
 * ValueReference.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class HoldPosition : BoolReference
	{
		ValueReference valueReference;

		public HoldPosition()
		{
		}

		public HoldPosition(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "bool"; } }

		public override string Type { get { return "6F"; } }

		protected override bool IsDouble => false;
		/// <summary>
		/// Read and notify are off while write is on, and all range flags are off, since a bool
		/// value has no min, max or step here.
		/// </summary>
		protected override bool SupportsRead => false;
		public override bool SupportsWrite => true;
		protected override bool SupportsNotify => false;
		protected override bool SupportsMinValue => false;
		protected override bool SupportsMaxValue => false;
		protected override bool SupportsStepValue => false;

		[SettingInfo(DisplayName = "Hold Position", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
	}
}
