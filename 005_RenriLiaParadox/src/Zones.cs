/*
 * A system folder node with no behaviour of its own. Zone nodes sit under it, and each Zone
 * reaches the Paradox node through this folder's parent.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;

namespace RenriLia.Paradox
{
	[NodeInfo(DisplayName = "Zones", Icon = "BinaryInput.svg", Info = "Folder for Paradox devices.", SystemNode = true)]
	[Serializable]
	public class Zones : NodeBase
	{
		public Zones() : base()
		{
		}

		public Zones(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			
		}
	}
}
