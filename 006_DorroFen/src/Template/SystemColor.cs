/*
 * One named system color, stored as a node setting under a SystemColors node.
 */
using System;
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Helpers;

namespace DorroFen.Template
{
    [NodeInfo(
    DisplayName = "Color",
    Icon = "Template.svg",
    Info = "System color.",
    Parents = "DorroFen.Template.SystemColors, DorroFen",
    FolderNode = true
    )]
    [Serializable]
    public class SystemColor : NodeBase
    {
        private Color color;

        public SystemColor()
        {
        }

        public SystemColor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        /// <summary>
        /// A newly created node starts with a default-constructed Color, so the setting has a value
        /// from creation.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Color = new Color();
        }

        [NodeSetting(DisplayName = "Color")]
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                this.OnPropertyChanged("Color");
            }
        }
    }
}
