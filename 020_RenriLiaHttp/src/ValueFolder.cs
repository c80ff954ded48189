using System;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.ComponentModel;

namespace RenriLia.Http
{
	/// <summary>
	/// A serializable folder node with no logic of its own that can be placed under an HttpCommand
	/// or nested in another ValueFolder. It groups child nodes and also implements IParserNodeTag.
	/// </summary>
	[Serializable, NodeInfo(DisplayName = "Folder", Icon = "DeviceFolder.svg", Info = "Folder", Parents = "RenriLia.Http.ValueFolder, RenriLia.Http; RenriLia.Http.Commands.HttpCommand, RenriLia.Http", FolderNode = true)]
	public class ValueFolder : NodeBase, IParserNodeTag
	{
		public ValueFolder() : base()
		{
		}

		public ValueFolder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
		}
	}
}
