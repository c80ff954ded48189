/*
 * Base for integer-backed references that can drive either an int or a bool property. SetValue
 * converts the input, optionally mirrors it against MaxValue, then maps it to a bool when the
 * linked property is boolean. GetValue runs the same steps in reverse order, so a written value
 * reads back unchanged.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References.Base
{
    public abstract class IntReference : ReferenceBase
    {
        private bool invertValue;  

        public IntReference()
        { }

        public IntReference(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }

        public bool InvertValue
        {
            get => invertValue;
            set
            {
                invertValue = value;

                OnPropertyChanged("InvertValue");
            }
        }

        /// <summary>
        /// Writes at or above this threshold store true, and a true value reads back as this
        /// number; subclasses may override both values.
        /// </summary>
        protected virtual int BooleanPositiveValueThreshold
        {
            get => 1;
        }

        protected virtual int BooleanNegativeValue
        {
            get => 0;
        }

        public override void SetValue(object value)
        {
            if (!SupportsWrite) return;

            // Convert.ToInt32 turns null into 0 and rounds halves to even, so 2.5 becomes 2 and
            // 3.5 becomes 4.
            int tempValue = Convert.ToInt32(value);

            // Inversion happens before the bool mapping. With MaxValue 1, writing 0 becomes 1 and
            // so stores true.
            if (InvertValue)
                tempValue = GetInvertedValue(tempValue);

            if (!ValueReference.Empty)
            {
                if (ValueReference.PropertyType == typeof(bool)) 
                {
                    bool booleanValue = false;

                    if (tempValue >= BooleanPositiveValueThreshold)
                        booleanValue = true;

                    ValueReference.SetValue(booleanValue);
                }
                else
                    ValueReference.SetValue(tempValue);
            }
        }

        public override object GetValue()
        {
            if (!SupportsRead) return null;

            int value = Convert.ToInt32(ValueReference.Value);

            if (ValueReference.PropertyType == typeof(bool))
            {
                // A bool converts to 1 or 0, so true reads as the threshold and false as
                // BooleanNegativeValue, before any inversion.
                if (value > 0)
                    value = BooleanPositiveValueThreshold;
                else
                    value = BooleanNegativeValue;
            }

            if (InvertValue)
                value = GetInvertedValue(value);

            return ValidateIntValue(value);
        }

        /// <summary>
        /// Mirrors the value within the range: with MaxValue 100, 30 becomes 70 and 70 becomes 30.
        /// </summary>
        private int GetInvertedValue(int value)
        {
            return ((int)MaxValue - value);
        }
    }
}
