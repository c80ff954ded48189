/*
 * Binds a boolean mute flag to a chosen value reference and describes it with the "bool" format
 * and the "11A" type code. Reading, writing and change notification are on. Min, max and step
 * limits are off, as a two-state value has no range.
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
	public class Mute : BoolReference
	{
		#region Properties

		[SettingInfo(DisplayName = "Mute", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib;")]
		public override ValueReference ValueReference
		{
			get { return valueReference; }
			// The field is assigned before the change event is raised, so a handler that reads
			// ValueReference already sees the new reference.
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		public override string Format => "bool";

		public override string Type => "11A";

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => true;

		protected override bool SupportsNotify => true;

		protected override bool SupportsMinValue => false;

		protected override bool SupportsMaxValue => false;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors

		public Mute()
		{ }

		// This constructor is needed for serialization.
		public Mute(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
		#endregion
	}
}
