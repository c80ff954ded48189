/*
 * Defines an empty grouping node that can sit under the gateway or under another folder, so
 * EnOcean device nodes can be nested.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.EnOcean.Devices
{
  [Serializable]
  [NodeInfo(DisplayName = "En Ocean", Icon = "DeviceFolder.svg", Info = "EnOceanFolder object is used for grouping EnOcean devices.",
            Parents = "RenriLia.EnOcean.EnOceanBBIPGateway, RenriLia.EnOcean;" +
                      "RenriLia.EnOcean.Devices.EnOceanFolder, RenriLia.EnOcean")]
  public class EnOceanFolder : NodeBase
  {
    public EnOceanFolder() { }
    public EnOceanFolder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
  }
}
