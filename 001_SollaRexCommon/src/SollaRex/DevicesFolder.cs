/*
 * Serializable folder node with no behavior of its own. Its NodeInfo Parents string names both
 * Devices and DevicesFolder, and FolderNode is set.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace SollaRex
{
	[NodeInfo(
		DisplayName = "Folder",
		Icon = "Folder.svg",
		Info = "Folder for Google Home devices.",
		Parents = nameof(SollaRex) + "." + nameof(SollaRex.Devices) + ", " + nameof(SollaRex) + "; " +
			nameof(SollaRex) + "." + nameof(SollaRex.DevicesFolder) + ", " + nameof(SollaRex) + ";",
		FolderNode = true)]
	[Serializable]
    public class DevicesFolder : NodeBase
    {
		public DevicesFolder()
        {
        }

        public DevicesFolder(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
