/*
 * Exposes a rotation direction that can be read, written and notified, using the "int" format and
 * the "28" type code under a setting filter that names System.Int32. OnCreate fixes it to whole
 * steps between 0 and 1.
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
	public class RotationDirection : IntReference
    {
        #region Properties

        [SettingInfo(DisplayName = "Rotation Direction", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
        public override ValueReference ValueReference
        {
            get { return valueReference; }
            set { valueReference = value; OnPropertyChanged("ValueReference"); }
        }
        private ValueReference valueReference;

        public override string Format => "int";

        public override string Type => "28";

        protected override bool IsDouble => false;

        protected override bool SupportsRead => true;

        public override bool SupportsWrite => true;

        protected override bool SupportsNotify => true;

        protected override bool SupportsMinValue => true;

        protected override bool SupportsMaxValue => true;

        protected override bool SupportsStepValue => true;
        #endregion

        #region Constructors

        public RotationDirection()
		{ }

		// This constructor is needed for serialization.
		public RotationDirection(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{ }
        #endregion

        protected override void OnCreate()
        {
            // base.OnCreate runs before the assignments, so the base setup stays in place and
            // these limits override any it makes.
            base.OnCreate();

			// Min 0, max 1 and step 1 leave two settings, 0 and 1, exactly one step apart.
			MinValue = 0;
			MaxValue = 1;
			StepValue = 1;
        }
    }
}
