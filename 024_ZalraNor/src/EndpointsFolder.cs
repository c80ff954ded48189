/*
 * Declares a serializable folder node that can sit under Endpoints or under another such folder,
 * with no logic beyond its two constructors.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace ZalraNor;

[NodeInfo(DisplayName = "Folder", Icon = "Folder.svg", Info = "Folder for HomeKit endpoints.", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor;", FolderNode = true)]
[Serializable]
public class  EndpointsFolder : NodeBase
{
    public EndpointsFolder()
    {
    }

    public EndpointsFolder(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
