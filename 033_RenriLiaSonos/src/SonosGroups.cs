/*
 * Declares the serializable Groups system node with only a default and a serialization
 * constructor; SonosGroup nodes name it as their parent.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.Sonos
{
	[Serializable]
	[NodeInfoAttribute (DisplayName = "Groups", Icon = "Group.svg", Info = "Sonos groups.", SystemNode = true)]
	public class SonosGroups : NodeBase
	{
		#region Constructors

		public SonosGroups () { }
		public SonosGroups (SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
		#endregion
	}
}
