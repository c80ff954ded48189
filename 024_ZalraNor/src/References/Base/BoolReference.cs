/*
 * Base for references whose linked value is a boolean; only writing is specialised here, and
 * reading is left to the base class.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace ZalraNor.References.Base
{
    public abstract class BoolReference : ReferenceBase
    {
        public BoolReference()
        { }

        public BoolReference(SerializationInfo info, StreamingContext contex) : base(info, contex)
        { }

        public override void SetValue(object value)
        {
            if (!SupportsWrite) return;

            // Convert.ToBoolean turns null into false and any nonzero number into true; a string
            // other than "True" or "False" throws.
            bool tempValue = Convert.ToBoolean(value);

            if (!ValueReference.Empty)
                ValueReference.SetValue(tempValue);
        }
    }
}
