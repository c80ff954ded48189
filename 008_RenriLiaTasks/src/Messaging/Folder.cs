/*
 * A serializable node that only groups SMS and email message nodes as a folder; both constructors
 * just defer to the base node.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.Messaging
{
	[NodeInfo(DisplayName = "Folder", Icon = "Folder.svg", Info = "Folder for SMS and email messages.",
		FolderNode = true)]
	[Serializable]
	public class Folder : BOSCommon.Node.Common.NodeBase
	{
		public Folder()
		{
		}

		public Folder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}
	}
}
