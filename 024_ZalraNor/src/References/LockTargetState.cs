/*
 * Describes the requested lock state as a writable, readable and notifying integer reference with
 * format "uint8" and a fixed type code. Range support is on. The local ValueReference field backs
 * the bound setting, and OnCreate sets two-state limits.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class LockTargetState : IntReference
	{
		ValueReference valueReference;

		public LockTargetState()
		{
		}

		public LockTargetState(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "uint8"; } }

		public override string Type { get { return "1E"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		/// <summary>
		/// SupportsWrite is true, while the paired LockCurrentState keeps it false.
		/// </summary>
		public override bool SupportsWrite => true;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Lock Target State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// These are assigned after base.OnCreate(). The range 0 to 1 at step 1 gives two values,
		/// fewer than the four that LockCurrentState allows.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			MinValue = 0;
			MaxValue = 1;
			StepValue = 1;
		}
	}
}
