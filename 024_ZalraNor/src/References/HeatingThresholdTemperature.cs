/*
 * Describes a writable heating threshold as a double reference with format "float" and a fixed
 * type code. Read, write, notify and all range flags are on. The ValueReference is held locally
 * and announces replacement through OnPropertyChanged, and OnCreate gives the threshold fractional
 * limits.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class HeatingThresholdTemperature : DoubleReference
	{
		ValueReference valueReference;

		public HeatingThresholdTemperature()
		{
		}

		public HeatingThresholdTemperature(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}
		public override string Format { get { return "float"; } }
		public override string Type { get { return "12"; } }

		/// <summary>
		/// IsDouble is true here, in line with the DoubleReference base and the fractional step of
		/// 0.1.
		/// </summary>
		protected override bool IsDouble => true;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => true;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Heating Threshold Temperature", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }

		/// <summary>
		/// Because these assignments follow base.OnCreate(), they override its defaults. From 0 to
		/// 25 in steps of 0.1 there are 251 points: 0, 0.1, and so on up to 25.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			MinValue = 0;
			MaxValue = 25;
			StepValue = 0.1;
		}
	}
}
