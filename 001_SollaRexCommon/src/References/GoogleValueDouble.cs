using SollaRex.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace SollaRex.Common.References
{
    /// <summary>
    /// Double value reference; reads as 0.0 when no value is present.
    /// </summary>
    [Serializable]
    public class GoogleValueDouble : GoogleValueReferenceBase
    {
        public GoogleValueDouble() : base()
        { }

        public GoogleValueDouble(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        public override object GetValue()
        {
            if (this.Value != null)
                return Convert.ToDouble(this.Value);

            return 0.0;
        }
    }
}
