/*
 * Exposes a switch event as a read-only, notifying "uint8" value with the "73" type code, limited
 * to 0 through 2 in steps of 1. Its GetValue override does not consult the bound reference and
 * returns fixed text instead.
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
	public class ProgrammableSwitchEvent : IntReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Programmable Switch Event", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "uint8";

		public override string Type => "73";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => true;
		#endregion

		#region Constructors

		public ProgrammableSwitchEvent()
		{ }

		// This constructor is needed for serialization.
		public ProgrammableSwitchEvent(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion

        protected override void OnCreate()
        {
            // Base creation runs first, so the limits set here overwrite any the base set.
            base.OnCreate();

            // Three event values fit this range: 0, 1 and 2, each one step of 1 apart.
            MinValue = 0;
            MaxValue = 2;
            StepValue = 1;
        }

        public override object GetValue()
        {
            // The result is the four-character string "null", not a null reference, so callers get
            // a non-null string object whatever the bound reference holds.
            return "null";
        }
    }
}
