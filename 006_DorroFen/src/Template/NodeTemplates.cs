/*
 * Root of the node template tree. On init, a root named Devices or Tasks rebuilds its children to
 * mirror the available sub-object types of the matching DorroFen type, reusing children by their
 * Type setting and adding or removing others, then records that type in Type. A root with any
 * other name is left untouched. GetTemplates later finds the template node for a given type.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Linq;

namespace DorroFen.Template
{
    [NodeInfo(
        DisplayName = "Nodes",
        Icon = "Template.svg",
        Info = "Node templates.",
        FolderNode = true,
        PreventDelete = true,
        PreventRename = true)]
    [Serializable]
    public class NodeTemplates : NodeBase
    {
        private string type;

        public NodeTemplates()
        {
        }

        public NodeTemplates(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeSetting(DisplayName = "Node Type", ReadOnly = true)]
        public string Type
        {
            get { return type; }
            set
            {
                type = value;
                this.OnPropertyChanged("Type");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            InitTemplates();
        }

        private void InitTemplates()
        {
            if (Host.Name == "Devices")
            {
                ConstructTreeFromDeviceHolder(Host, "DorroFen.Devices, DorroFen");
                Type = "DorroFen.Devices, DorroFen";
            }
            if (Host.Name == "Tasks")
            {
                ConstructTreeFromDeviceHolder(Host, "DorroFen.Tasks, DorroFen");
                Type = "DorroFen.Tasks, DorroFen";
            }
        }

        public void ConstructTreeFromDeviceHolder(NodeHost host, string nodeType)
        {
            // this functin will construct the host tree to the parallal of Device holder tree in NetworkNode
            var subs = BOSCommon.Helpers.Namespace.NamespaceBrowser.GetAvailableSubObjectsWithFirstType(nodeType);

            // Each available sub-object keeps any child whose Type setting matches it, renaming
            // that child to the current display name; a missing one is built as a NodeTemplate,
            // added through AddSubnodeCopy, and only the returned node is recursed into with the
            // sub-object's type.
            foreach (var sub in subs)
            {
                bool found = false;
                foreach (var su in host.GetChildren())
                {
                    if ((string)su.GetSetting("Type") == sub.Type)
                    {
                        found = true;
                        su.Name = sub.DisplayName;
                    }
                }

                if (!found)
                {
                    NodeHost h = new NodeHost(sub.DisplayName, Host, new NodeTemplate() { Type = sub.Type });
                    var subn = host.AddSubnodeCopy(h);

                    ConstructTreeFromDeviceHolder(subn, sub.Type);
                }
            }

            // remove subnode of current node that are not in list
            var subsToRemove = new System.Collections.Generic.List<NodeHost>();
            foreach (var su in host.GetChildren())
            {
                bool found = false;
                foreach (var sub in subs)
                {
                    if ((string)su.GetSetting("Type") == sub.Type)
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    // A child whose type is no longer offered is still kept if it or any
                    // descendant is an EmptyNode holding an unresolved node object.
                    if (!su.GetNodeWithDescendants().Any(x => x.NodeObject is EmptyNode e && e.UnresolvedNodeObject != null))
                    {
                        subsToRemove.Add(su);
                    }
                }
            }
            foreach (var subrem in subsToRemove)
            {
                subrem.Remove();
            }
        }

        /// <summary>
        /// Returns this root's host when Type matches; otherwise asks each NodeTemplate child in
        /// turn and returns the first hit, or null when none matches.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public NodeHost GetTemplates(string type)
        {
            if (Type == type)
                return Host;
            foreach (var nhnt in Host.GetChildren())
            {
                if (nhnt.NodeObject is NodeTemplate nt)
                {
                    var nthost = nt.SearchTemplates(type);
                    if (nthost != null)
                        return nthost;
                }
            }
            return null;
        }
    }
}
