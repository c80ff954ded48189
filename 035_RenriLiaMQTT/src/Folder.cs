/*
 * Provides a plain folder node allowed under a Subscription or another Folder, so folders can
 * nest. It adds only the two constructors needed for serialization and declares no members of its
 * own.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(FolderNode = true, DisplayName = "Folder", Icon = "DeviceFolder.svg", Info = "Folder", Parents = "RenriLia.MQTT.Subscription, RenriLia.MQTT; RenriLia.MQTT.Folder, RenriLia.MQTT")]
    public class Folder : NodeBase, IParserNodeTag
    {
        #region Constructor, OnCreate & OnInit
        public Folder() { }

        public Folder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
        #endregion
    }
}
