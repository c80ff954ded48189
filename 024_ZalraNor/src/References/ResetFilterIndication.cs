/*
 * Exposes a write-only control: reads and notifications are off, writes are on. The value is a
 * "uint8" with the "AD" type code under a setting filter that names System.Int32. OnCreate bounds
 * it to 0 and 1 without a step.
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
	public class ResetFilterIndication : IntReference
	{
		#region Properties

		/// <summary>
		/// The display name shown in settings is "Reset Filter Indication".
		/// Anyone searching the settings by name must use that label.
		/// </summary>
		[SettingInfo(DisplayName = "Reset Filter Indication", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "uint8";

		public override string Type => "AD";

		protected override bool IsDouble => false;

		/// <summary>
		/// Read and notify are both false, so as far as these flags go this reference carries no
		/// state back to its consumers and only takes values.
		/// </summary>
		protected override bool SupportsRead => false;

		public override bool SupportsWrite => true;

		protected override bool SupportsNotify => false;

		protected override bool SupportsMinValue => true;

		protected override bool SupportsMaxValue => true;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public ResetFilterIndication()
		{ }

		// This constructor is needed for serialization.
		public ResetFilterIndication(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion
        protected override void OnCreate()
        {
            base.OnCreate();

            // The base setup has already run, so these limits replace any it set. With no step,
            // 0.0 and 1.0 are the only bounds given.
            MinValue = 0.0;

            MaxValue = 1.0;
        }
    }
}
