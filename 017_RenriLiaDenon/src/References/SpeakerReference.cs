/*
 * Serializable reference type that adds nothing to ReferenceBase beyond a default constructor and
 * the serialization constructor.
 */
using BOSCommon.Node.Object;
using BOSCommon.References.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Denon.References
{
    [Serializable]
    public class SpeakerReference : ReferenceBase
    {
        public SpeakerReference() : base() { }
        public SpeakerReference(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
