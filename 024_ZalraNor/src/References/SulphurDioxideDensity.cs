/*
 * Defines a read-only reference on IntReference that supports notification, a minimum and a
 * maximum, but no step. Format and Type are fixed strings. The source sits in a private field
 * behind ValueReference. OnCreate sets the range to 0 to 1000 after the base setup and sets no
 * step.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SulphurDioxideDensity : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Linked value source for ValueReference; null until assigned.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public SulphurDioxideDensity()
            : base() { }

        public SulphurDioxideDensity(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "float"; } }
        public override string Type { get { return "C5"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        /// <summary>
        /// Writes are not supported, only reads and notification.
        /// </summary>
        public override bool SupportsWrite { get { return false; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        /// <summary>
        /// Step support is off, and OnCreate leaves StepValue untouched to match.
        /// </summary>
        protected override bool SupportsStepValue { get { return false; } }

        /// <summary>
        /// The setting is filtered to integer object references only.
        /// </summary>
        [SettingInfo(DisplayName = "Sulphur Dioxide Density", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// base.OnCreate is called before the bounds are set, so these take effect last.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            // With no step set, only the two ends, 0 and 1000, are fixed here.
            MaxValue = 1000;
        }
        #endregion
    }
}
