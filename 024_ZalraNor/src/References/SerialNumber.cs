/*
 * Holds a fixed text value for a read-only string reference instead of a numeric range. The text
 * lives in serialNumber behind SerialNumberValue. SetValue fills it, while GetValue and IsSet read
 * it, so all three work on the same stored string. Notification, minimum, maximum and step support
 * are all turned off.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using ZalraNor.References.Base;
using System.Runtime.Serialization;

namespace ZalraNor.References
{
    [Serializable]
    public class SerialNumber : ReferenceBase
    {
        #region VARIABLES
        /// <summary>
        /// Linked value source; none of IsSet, SetValue or GetValue consults it.
        /// </summary>
        private BOSCommon.References.ValueReference val;
        /// <summary>
        /// The stored text itself, and the only state those three methods touch.
        /// </summary>
        private string serialNumber;
        #endregion

        #region CONSTRUCTOR
        public SerialNumber()
            : base() { }

        public SerialNumber(SerializationInfo info, StreamingContext contex)
            : base(info, contex) { }
        #endregion

        #region PROPERTIES
        public override string Format { get { return "string"; } }
        public override string Type { get { return "30"; } }

        /// <summary>
        /// Unlike SerialNumberValue, this property carries no SettingInfo attribute.
        /// </summary>
        public override BOSCommon.References.ValueReference ValueReference
        {
            get { return val; }
            set
            {
                val = value;
                OnPropertyChanged("ValueReference");
            }
        }

        protected override bool IsDouble { get { return false; } }
        protected override bool SupportsRead { get { return true; } }
        public override bool SupportsWrite { get { return false; } }
        /// <summary>
        /// Notification and every range flag are off, so no minimum, maximum or step is set
        /// anywhere in this class.
        /// </summary>
        protected override bool SupportsNotify { get { return false; } }
        protected override bool SupportsMinValue { get { return false; } }
        protected override bool SupportsMaxValue { get { return false; } }
        protected override bool SupportsStepValue { get { return false; } }

        [SettingInfo(DisplayName = "Serial Number")]
        public string SerialNumberValue
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                OnPropertyChanged("SerialNumberValue");
            }
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Counts as set only when the stored text is neither null nor empty.
        /// </summary>
        public override bool IsSet()
        {
            return !string.IsNullOrEmpty(SerialNumberValue);
        }

        /// <summary>
        /// Convert.ToString turns any input into text, so 12345 becomes "12345". A null input
        /// yields an empty string, which IsSet then reports as unset.
        /// </summary>
        public override void SetValue(object value)
        {
            SerialNumberValue = System.Convert.ToString(value);
        }

        /// <summary>
        /// Returns the stored text as an object, possibly null if nothing was ever assigned.
        /// </summary>
        public override object GetValue()
        {
            return SerialNumberValue;
        }
        #endregion
    }
}
