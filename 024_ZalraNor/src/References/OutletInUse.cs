/*
 * Reports whether an outlet is in use as a read-only boolean that notifies on change, with the
 * "bool" format and the "26" type code. No range or step applies.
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
	public class OutletInUse : BoolReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Outlet In Use", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		/// <summary>
		/// Backing field for the overridden ValueReference; this class declares its own rather than
		/// using one from the base.
		/// </summary>
		private ValueReference valueReference;

		public override string Format => "bool";

		public override string Type => "26";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		/// <summary>
		/// SupportsWrite is false, so callers that check it treat the outlet state as report-only.
		/// </summary>
		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => false;

		protected override bool SupportsMaxValue => false;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public OutletInUse()
		{ }

		// This constructor is needed for serialization.
		public OutletInUse(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
		#endregion
	}
}
