/*
 * Describes hue as a readable, writable and notifying integer reference with a fixed type code and
 * range support. The bound ValueReference is filtered to System.Int32 in its setting, and OnCreate
 * sets a full-circle range once the base initialisation has finished.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class Hue : IntReference
	{
		ValueReference valueReference;

		public Hue()
		{
		}

		public Hue(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "float"; } }

		public override string Type { get { return "13"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => true;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Hue", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// The base runs first, so these limits replace its defaults. The range 0 to 360 at step 1
		/// gives 361 values, so both 0 and 360 are included.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			MinValue = 0;
			MaxValue = 360;
			StepValue = 1;
		}
	}
}
