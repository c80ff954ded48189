/*
 * Exposes a program mode as a read-only, notifying "uint8" value with the "D1" type code, under a
 * setting filter that names System.Int32. OnCreate fixes its range and step after the base setup.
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
	public class ProgramMode : IntReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Program Mode", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "uint8";

		public override string Type => "D1";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => true;
		#endregion

		#region Constructors

		public ProgramMode()
		{ }

		// This constructor is needed for serialization.
		public ProgramMode(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion
        protected override void OnCreate()
        {
            // Runs the base creation steps before this class sets its own limits, so the limits
            // below replace any the base chose.
            base.OnCreate();

            // Min 0, max 2 and step 1 leave three modes: 0, 1 and 2, each one step apart.
            MinValue = 0;
            MaxValue = 2;
            StepValue = 1;
        }
    }
}
