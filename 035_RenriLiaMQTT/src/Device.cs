/*
 * Adds a folder-like node under a Client that, on init, creates "Subscriptions" and "Publish
 * Messages" children when they are missing. Unlike Client.OnInit, an existing child with either
 * name but of another type is left untouched.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.MQTT
{
	[Serializable]
    [NodeInfo(FolderNode = true, DisplayName = "Device", Icon = "MQTT.svg", Info = "Folder", Parents = "RenriLia.MQTT.Client, RenriLia.MQTT")]
    public class Device : NodeBase
    {
        #region Constructor, OnCreate & OnInit
        public Device() { }

        public Device(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnInit()
        {
            base.OnInit();

            if (Host.GetNode(nameof(Subscriptions), true) == null)
                Host.AddSubnode(nameof(Subscriptions), new Subscriptions());

            if (Host.GetNode("Publish Messages", true) == null)
                Host.AddSubnode("Publish Messages", new PublishMessages());
        }

        #endregion
    }
}
