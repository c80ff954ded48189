/*
 * Reads a referenced value as a bool for Google state reports, converting it with
 * Convert.ToBoolean. When no value is stored it returns false, so callers can unbox the result to
 * bool without a null check.
 */
using SollaRex.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace SollaRex.Common.References
{
    [Serializable]
    public class GoogleValueBoolean : GoogleValueReferenceBase
    {
        public GoogleValueBoolean() : base()
        { }

        public GoogleValueBoolean(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        public override object GetValue()
        {
            if (this.Value != null)
                return Convert.ToBoolean(this.Value);

            return false;
        }
    }
}
