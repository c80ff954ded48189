/*
 * Exposes a nitrogen dioxide density reading that can be read and notified but not written. Its
 * setting filter names System.Int32, and it reports the "float" format with the "C4" type code.
 * OnCreate gives it fixed limits of 0 and 1000 with no step.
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
	public class NitrogenDioxideDensity : IntReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Nitrogen Dioxide Density", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "float";

		public override string Type => "C4";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;
		
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public NitrogenDioxideDensity()
		{ }

		// This constructor is needed for serialization.
		public NitrogenDioxideDensity(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion


        protected override void OnCreate()
        {
            base.OnCreate();

			// Base setup runs first, so these limits replace any it may set. Step support is off,
			// so no StepValue is given and readings may lie anywhere from 0.0 to 1000.0.
			MinValue = 0.0;

			MaxValue = 1000.0;
		}


    }
}
