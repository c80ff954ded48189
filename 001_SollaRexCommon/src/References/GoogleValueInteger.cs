/*
 * Reads a referenced value as an int through Convert.ToInt32 and returns 0 when nothing is stored.
 * A stored double is rounded by the conversion, so 42.7 becomes 43.
 */
using SollaRex.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace SollaRex.Common.References
{
    [Serializable]
    public class GoogleValueInteger : GoogleValueReferenceBase
    {
        public GoogleValueInteger() : base()
        { }

        public GoogleValueInteger(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        public override object GetValue()
        {
            if (this.Value != null)
                return Convert.ToInt32(this.Value);

            return 0;
        }
    }
}
