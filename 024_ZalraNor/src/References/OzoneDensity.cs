/*
 * Exposes an ozone density reading that can be read and notified but not written. Its setting
 * filter names System.Int32, and it is described by the "float" format and the "C3" type code.
 * OnCreate sets its limits to 0 and 1000.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class OzoneDensity : IntReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Ozone Density", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "float";

		public override string Type => "C3";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public OzoneDensity()
		{ }

		// This constructor is needed for serialization.
		public OzoneDensity(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }

        #endregion
        protected override void OnCreate()
        {
            base.OnCreate();

			// These assignments follow base.OnCreate, so the 0.0 to 1000.0 range wins over any
			// limits the base sets. No StepValue is given because step support is off.
			MinValue = 0.0;

			MaxValue = 1000.0;
		}

    }
}
