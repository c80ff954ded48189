/*
 * Implements a write-only boolean trigger directly on ReferenceBase instead of BoolReference.
 * Incoming values pass through SetValue into IdentifyValue, which raises a change notification,
 * and IsSet is fixed at true. The reference reports the format "bool" and a fixed type code, and
 * no range applies.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class Identify : ReferenceBase
	{
		ValueReference valueReference;
		/// <summary>
		/// The field defaults to false until SetValue or the setting assigns it.
		/// </summary>
		bool identifyValue;

		public Identify()
		{
		}

		public Identify(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "bool"; } }

		public override string Type { get { return "14"; } }

		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => false;
		public override bool SupportsWrite => true;
		protected override bool SupportsNotify => false;
		protected override bool SupportsMinValue => false;
		protected override bool SupportsMaxValue => false;
		protected override bool SupportsStepValue => false;

		[SettingInfo(DisplayName = "Indentify", ReadOnly = true)]
		public bool IdentifyValue { get { return identifyValue; } set { identifyValue = value; OnPropertyChanged("IdentifyValue"); } }

		/// <summary>
		/// Always true, whatever IdentifyValue holds, so this reference counts as set even on a
		/// fresh instance.
		/// </summary>
		public override bool IsSet()
		{
			return true;
		}

		/// <summary>
		/// Convert.ToBoolean maps 0 to false, any other number to true, and null to false. A string
		/// must be "True" or "False" in any case, so "1" throws a FormatException.
		/// </summary>
		public override void SetValue(object value)
		{
			IdentifyValue = Convert.ToBoolean(value);
		}
	}
}
