/*
 * Defines a folder node for a building area that creates Devices, Tasks and Themes subnodes on
 * initialization when it has no children, leaving any existing children untouched.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Area", Icon = "Area.svg", Info = "Contains building areas.", Parents = "DorroFen.Areas, DorroFen", FolderNode = true)]
    public class Area : NodeBase
    {
        public Area() : base()
        {
        }
        /// <summary>
        /// Deserialization constructor that passes stored data to the base class.
        /// </summary>
        public Area(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnInit()
        {
            base.OnInit();
            if (Host.GetChildrenCount() == 0)
            {
                Host.AddSubnode("Devices", new Devices());
                Host.AddSubnode("Tasks", new Tasks());
                Host.AddSubnode("Themes", new Themes());
            }
        }
    }
}
