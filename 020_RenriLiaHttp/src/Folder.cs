/*
 * A serializable folder node with no logic of its own, used to group child nodes under a BasicHttp
 * device or under another Folder.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.ComponentModel;

namespace RenriLia.Http
{
	[Serializable, NodeInfo(DisplayName = "Folder", Icon = "DeviceFolder.svg", Info = "Folder", Parents = "RenriLia.Http.BasicHttp, RenriLia.Http; RenriLia.Http.Folder, RenriLia.Http", FolderNode = true)]
	public class Folder : NodeBase
	{
		public Folder() : base()
		{
		}

		public Folder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
		}
	}
}
