using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace ObdaLio
{
    /// <summary>
    /// Folder for Alexa endpoints; may be nested under an endpoint group or another folder. Its
    /// endpoints belong to the group above it.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Folder",
        Icon = "Folder.svg",
        Info = "Folder for Alexa endpoints.",
        Parents = "ObdaLio.Endpoints, ObdaLio; ObdaLio.EndpointsFolder, ObdaLio",
        FolderNode = true)]
    public class EndpointsFolder : NodeBase
    {
        public EndpointsFolder()
        {
        }

        public EndpointsFolder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
    }
}
