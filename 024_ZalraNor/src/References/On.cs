/*
 * Exposes an on/off switch as a boolean that can be read, written and notified, using the "bool"
 * format and the "25" type code.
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
	public class On : BoolReference
	{
		#region Properties

		[SettingInfo(DisplayName = "On", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			// The field is assigned before OnPropertyChanged runs, so listeners that read
			// ValueReference get the new reference.
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "bool";

		public override string Type => "25";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		/// <summary>
		/// Write support is public while the other capability flags are protected, so outside code
		/// can check writability directly.
		/// </summary>
		public override bool SupportsWrite => true;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => false;

		protected override bool SupportsMaxValue => false;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public On()
		{ }

		// This constructor is needed for serialization.
		public On(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion
    }
}
