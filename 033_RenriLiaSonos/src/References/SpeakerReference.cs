/*
 * Declares a serializable reference type that adds nothing to ReferenceBase beyond a default
 * constructor and a serialization constructor.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References.Common;

namespace RenriLia.Sonos.References
{
	[Serializable]
	public class SpeakerReference : ReferenceBase
	{
		public SpeakerReference() { }
		public SpeakerReference(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
	}
}
