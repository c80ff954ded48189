/*
 * Holds the model name as a plain string reference on ReferenceBase, built the same way as
 * Manufacturer and FirmwareRevision. SetValue, IsSet and GetValue all go through ModelValue, which
 * raises a change notification when assigned. It reports the format "string" and a fixed type
 * code, and it is read-only with no notify or range support.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class Model : ReferenceBase
	{
		ValueReference valueReference;
		string modelValue;

		public Model()
		{
		}
		public Model(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}
		public override string Format { get { return "string"; } }
		public override string Type { get { return "21"; } }

		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => false;
		protected override bool SupportsMinValue => false;
		protected override bool SupportsMaxValue => false;
		protected override bool SupportsStepValue => false;

		[SettingInfo(DisplayName = "Model")]
		public string ModelValue { get { return modelValue; } set { modelValue = value; OnPropertyChanged("ModelValue"); } }

		/// <summary>
		/// Returns false for both a null model and an empty one, so a fresh instance is not set.
		/// </summary>
		public override bool IsSet()
		{
			return !string.IsNullOrEmpty(ModelValue);
		}
		/// <summary>
		/// Convert.ToString means a null input is stored as an empty string, not as null; either
		/// way IsSet then returns false.
		/// </summary>
		public override void SetValue(object value)
		{
			ModelValue = Convert.ToString(value);
		}

		/// <summary>
		/// Returns the raw stored string, which is null until something is assigned.
		/// </summary>
		public override object GetValue()
		{
			return ModelValue;
		}
	}
}
