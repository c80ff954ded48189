/*
 * Describes a writable lock on physical controls as an integer reference with format "uint8" and a
 * fixed type code. Read, write, notify and the range flags are all enabled. The ValueReference is
 * stored locally and announces replacement, and OnCreate makes the value a two-state flag.
 */
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;
using System;
using ZalraNor.References.Base;

namespace ZalraNor.References
{
	[Serializable]
	public class LockPhysicalControls : IntReference
	{
		ValueReference valueReference;

		public LockPhysicalControls()
		{
		}

		public LockPhysicalControls(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{
		}

		public override string Format { get { return "uint8"; } }

		public override string Type { get { return "A7"; } }

		protected override bool IsDouble => false;
		protected override bool SupportsRead => true;
		/// <summary>
		/// Write is enabled here, unlike the read-only flags such as InUse, so the value may be set
		/// as well as read.
		/// </summary>
		public override bool SupportsWrite => true;
		protected override bool SupportsNotify => true;
		protected override bool SupportsMinValue => true;
		protected override bool SupportsMaxValue => true;
		protected override bool SupportsStepValue => true;

		[SettingInfo(DisplayName = "Lock Physical Controls", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
		public override ValueReference ValueReference { get { return valueReference; } set { valueReference = value; OnPropertyChanged("ValueReference"); } }
		/// <summary>
		/// The base runs first, so these limits take precedence. A range of 0 to 1 at step 1 allows
		/// only 0 and 1.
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
