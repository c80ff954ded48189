/*
 * A serializable folder node with no behaviour of its own, allowed under a Basic device or another
 * folder; its constructors only defer to NodeBase.
 */
using System;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.Basic
{
    [NodeInfoAttribute(Icon = "DeviceFolder.svg", DisplayName = "Folder", Info = "Folder", FolderNode = true, Parents = "RenriLia.Basic.BasicDevice, RenriLia.Basic; RenriLia.Basic.Folder, RenriLia.Basic")]
    [Serializable]
    public class Folder : NodeBase, IParserNodeTag
    {
        public Folder() { }

        public Folder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {

        }
    }
}
