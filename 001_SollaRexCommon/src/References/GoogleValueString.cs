using System;
using System.Runtime.Serialization;

namespace SollaRex.Common.References
{
    /// <summary>Text value reference; reads as an empty text when no value is present.</summary>
    [Serializable]
    public class GoogleValueString : GoogleValueReferenceBase
    {
        public GoogleValueString() : base()
        { }

        public GoogleValueString(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return this.Value?.ToString() ?? string.Empty;
        }
    }
}
