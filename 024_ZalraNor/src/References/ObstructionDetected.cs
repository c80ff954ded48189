/*
 * Reports an obstruction flag as a read-only boolean that notifies on change, using the "bool"
 * format and the "24" type code. Writes, limits and step are all switched off.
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
	public class ObstructionDetected : BoolReference
	{
		#region Properties

		/// <summary>
		/// The filter string gives the boolean type by assembly-qualified name;
		/// System.Private.CoreLib is the .NET core library that holds System.Boolean.
		/// </summary>
		[SettingInfo(DisplayName = "Obstruction Detected", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "bool";

		public override string Type => "24";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => false;

		protected override bool SupportsMaxValue => false;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public ObstructionDetected()
		{ }

		// This constructor is needed for serialization.
		public ObstructionDetected(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
		#endregion
	}
}
