/*
 * Declares the serializable Speakers system node that SonosMaster creates on first init and under
 * which discovered Sonos speaker nodes are added.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.Sonos
{
	[Serializable]
	[NodeInfoAttribute (DisplayName = "Speakers", Icon = "Speaker.svg", Info = "Sonos speakers.", SystemNode = true)]
	public class SonosSpeakers : NodeBase
	{
		#region Constructors

		public SonosSpeakers () { }
		public SonosSpeakers (SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
		#endregion
	}
}
