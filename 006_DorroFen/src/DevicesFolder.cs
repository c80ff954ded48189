/*
 * Folder node for organising devices; its Parents list allows it under the Devices root or inside
 * another DevicesFolder, so folders can nest to any depth, and it adds no logic beyond NodeBase.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Devices", Icon = "DeviceFolder.svg", Info = "Contains devices and input/output data.", Parents = "DorroFen.Devices, DorroFen; DorroFen.DevicesFolder, DorroFen", FolderNode = true)]
    public class DevicesFolder : NodeBase
    {
        #region Constructors

        public DevicesFolder()
        {

        }

        public DevicesFolder(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }
        #endregion

    }


}
