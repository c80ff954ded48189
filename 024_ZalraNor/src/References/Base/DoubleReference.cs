using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References.Base
{
    public abstract class DoubleReference : ReferenceBase
    {
        public DoubleReference()
        { }

        public DoubleReference(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }

        public override void SetValue(object value)
        {
            // A subclass without write support makes every write a silent no-op, not an error.
            if (!SupportsWrite) return;

            double tempValue = Convert.ToDouble(value);

            if (!ValueReference.Empty)
                ValueReference.SetValue(tempValue);
        }

        public override object GetValue()
        {
            if (!SupportsRead) return null;

            // This is an unboxing cast, so the linked value must be stored as a double; any other
            // boxed type throws InvalidCastException.
            double value = (double)ValueReference.Value;
            return ValidateDoubleValue(value);
        }
    }
}
