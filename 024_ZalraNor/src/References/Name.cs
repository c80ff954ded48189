/*
 * Holds a stored text name rather than a bound value: SetValue and GetValue both go through
 * NameValue, and each write passes through the UTF-8 byte-length helper with a limit of 64 before
 * it is kept. Reads are allowed; writes and notifications are not. IsSet reports true whatever the
 * name holds.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using ZalraNor.Common;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class Name : ReferenceBase
	{
		#region Properties

		[SettingInfo]
		public string NameValue
		{
			// The helper's result, not the raw input, is what gets stored, so the getter returns
			// the limited string.
			set { mNameValue = StringEncodingHelper.GetStringByUTF8MaximumByteLength(value, 64); OnPropertyChanged("NameValue"); }
			get { return mNameValue; }
		}
		private string mNameValue;

		public override string Format => "string";

		public override string Type => "23";

		public override ValueReference ValueReference
		{
			get { return valueReference; }
			set { valueReference = value; OnPropertyChanged("ValueReference"); }
		}
		private ValueReference valueReference;

		protected override bool IsDouble => false;

		protected override bool SupportsRead => true;

		public override bool SupportsWrite => false;

		protected override bool SupportsNotify => false;

		protected override bool SupportsMinValue => false;

		protected override bool SupportsMaxValue => false;

		protected override bool SupportsStepValue => false;
		#endregion

		#region Constructors
		public Name()
		{ }

		// This constructor is needed for serialization.
		public Name(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
		#endregion

		#region Methods
		public override bool IsSet()
		{
			return true;
		}
		
		public override void SetValue(object value)
		{
			// Convert.ToString turns a null object into an empty string, so NameValue receives
			// empty text rather than null.
			NameValue = Convert.ToString(value);
		}

		public override object GetValue()
		{
			return NameValue;
		}
		#endregion
	}
}
