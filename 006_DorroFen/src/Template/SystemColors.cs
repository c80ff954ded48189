/*
 * Folder of system colors that exposes its child color nodes as a list and sets one color by node
 * path.
 */
using System;
using System.IO;
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Helpers;
using System.Linq;
using System.Collections.Generic;

namespace DorroFen.Template
{
    [NodeInfo(
        DisplayName = "Colors",
        Icon = "Template.svg",
        Info = "Default system colors.",
        FolderNode = true,
        SystemNode = true,
        Movable = true,
        UnsortedNode = true
    )]
    [Serializable]
    public class SystemColors : NodeBase
    {
        public SystemColors()
        {
        }

        public SystemColors(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeFunction(Hidden = true)]
        public List<BOSCommon.Drawing.SystemColor> GetSystemColors()
        {
            // SystemColor here is this namespace's node class, which C# prefers over the
            // BOSCommon.Drawing type of the same name; each child becomes a Drawing.SystemColor of
            // its node name, color and full node path.
            return Host.GetChildrensNodeObjectsOfType<SystemColor>().Select(nh => new BOSCommon.Drawing.SystemColor(nh.Host.Name, nh.Color, nh.Host.Path)).ToList();
        }

        [NodeFunction(Hidden = true)]
        public void SetSystemColor(string path, BOSCommon.Drawing.Color value)
        {
            // No node at path leaves everything unchanged.
            var node = Host.GetNode(path, true);
            node?.SetSetting("Color", value, false);
        }
    }
}
