/*
 * Reads the referenced node value as a GoogleColor; the serialization constructor restores the
 * reference from the fields the base saved.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using SollaRex.Common.States;

namespace SollaRex.Common.References
{
    /// <summary>Colour value reference; reads as a GoogleColor with the packed RGB number.</summary>
    [Serializable]
    public class GoogleValueRGB : GoogleValueReferenceBase
    {
        public GoogleValueRGB() : base()
        { }

        public GoogleValueRGB(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        public override object GetValue()
        {
            if (this.Value is Color color)
                return new GoogleColor(color);

            // Any value that is not a Color, null included, reads as the GoogleColor of a default
            // Color instead of throwing.
            return new GoogleColor(new Color());
        }
    }
}
