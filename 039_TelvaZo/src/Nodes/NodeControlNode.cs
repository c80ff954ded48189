/*
 * Defines a control node that shows another node's name: NameNode points at that node, and its
 * name is written into the first entry of Controls. OnInit writes the name once and hooks a rename
 * callback, which rewrites it and notifies usages whenever the referenced node is renamed.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon.References.Common;
using TelvaZo.Controls;

namespace TelvaZo.Nodes
{
	[Serializable]
    [NodeInfo
    (
        DisplayName = "Control",
        Icon = "MainNode.svg",
        Info = "Home panel of a visualization theme.",
        Controls = "TelvaZo.Controls.NodeControl, TelvaZo",
        ConfigPanel = "Theme.Config.ThemeEditorWeb",
        Catergory = "Themes",
        NodeIcon = true
    )]
    public class NodeControlNode : PanelBase
	{
        public NodeControlNode() : base()
        {
        }
        public NodeControlNode(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
      	}

        protected override void OnCreate()
        {
            base.OnCreate();
            // Starts with an empty reference, so OnInit finds a non-null NameNode before one is
            // chosen.
            NameNode = new NodeReference();
        }
        private NodeReference mNameNode;
		[NodeSetting(DisplayName = "Name Node", Category = "\tObject")]
        public NodeReference NameNode
        {
			get
			{
                return mNameNode;
			}
			set
			{
                mNameNode = value;
                OnPropertyChanged("NameNode");
			}
		}
		protected override void OnInit()
        {
            base.OnInit();
            // Assigned rather than added, so each init replaces any earlier rename handler. The
            // text goes only into the first control, and only when at least one control exists.
            NameNode.ObjectRenamed = NameNode_ReferenceChanged;
            if(NameNode.ReferencedHost != null)
            {
                string text = NameNode.ReferencedHost.Name;

                if (Controls.Count > 0 )
                {
                    NodeControl.SetText(Controls[0], text);
                    Host.ForcePropertyChange("Controls");
                }
            }
        }

        /// <summary>
        /// Unlike OnInit, this path also calls NotifyUsages, so nodes using this control pick up
        /// the new name after a rename.
        /// </summary>
        private void NameNode_ReferenceChanged()
        {
            string text = NameNode.ReferencedHost.Name;

            if (Controls.Count > 0)
            {
                NodeControl.SetText(Controls[0], text);
                Host.ForcePropertyChange("Controls");
                Host.NotifyUsages();
            }
        }
    }
}
