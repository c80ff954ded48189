/*
 * Folder node for EIB data points. Its NodeInfo lets it sit under a KNX node or another KNXFolder,
 * and it holds no state of its own.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;

namespace RenriLia.EIB
{
    [NodeInfo(DisplayName = "KNX", Icon = "DeviceFolder.svg", Info = "Folder for EIB data points.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB", FolderNode = true)]
	[Serializable]
	public class KNXFolder : NodeBase
	{
		public KNXFolder()
		{
		}

		#region Serializable

		public KNXFolder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		#endregion Serializable
	}
}
