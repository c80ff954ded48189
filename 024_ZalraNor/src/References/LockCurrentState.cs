/*
 * Reports the current lock state as an integer reference with format "int" and a fixed type code.
 * It can be read and notified but not written. Unlike the other 0/1 flags it allows a small
 * enumerated range, which is set in OnCreate after the base has initialised.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class LockCurrentState : IntReference
	{
		ValueReference valueReference;

		public LockCurrentState()
		{
		}

		public LockCurrentState(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "int"; } }

		public override string Type { get { return "1D"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		public override bool SupportsWrite => false;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Lock Current State", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// From 0 to 3 at step 1 there are four allowed values: 0, 1, 2 and 3. This is wider than
		/// LockTargetState, which stops at 1.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			MinValue = 0;
			MaxValue = 3;
			StepValue = 1;
		}
	}
}
