/*
 * Defines a writable reference on top of IntReference that can be read, notified on and bounded.
 * Format and Type return fixed strings. The linked value source lives in a private field behind
 * ValueReference. OnCreate sets the range to 0 to 100 in steps of 1 after the base setup has run.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class Saturation : IntReference
    {
        #region VARIABLES
        /// <summary>
        /// Linked value source; it stays null until something assigns ValueReference.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        #endregion

        #region CONSTRUCTOR
        public Saturation()
            : base() { }

        /// <summary>
        /// Deserialization constructor that passes info and context unchanged to the base
        /// constructor.
        /// </summary>
        public Saturation(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "float"; } }
        public override string Type { get { return "2F"; } }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        public override bool SupportsWrite { get { return true; } }
        protected override bool SupportsNotify { get { return true; } }
        protected override bool SupportsMinValue { get { return true; } }
        protected override bool SupportsMaxValue { get { return true; } }
        protected override bool SupportsStepValue { get { return true; } }

        [SettingInfo(DisplayName = "Saturation", ObjectReferenceTypeFilter = Constants.INT_OBJECT_REF_TYPE_FILTER)]
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                val = value;
                // The name is passed as a string literal, so renaming the property does not update
                // it.
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// The range is assigned after base.OnCreate, so these values replace any the base call
        /// sets. 0 to 100 in steps of 1 allows 101 values.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MinValue = 0;
            MaxValue = 100;
            StepValue = 1;
        }
        #endregion
    }
}
