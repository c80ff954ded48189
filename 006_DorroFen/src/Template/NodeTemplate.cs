/*
 * A node in a tree of templates keyed by node type, where each node records in Type the type it
 * stands for.
 */
using System;
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Helpers;
using System.Linq;

namespace DorroFen.Template
{
    [NodeInfo(
        DisplayName = "Node Template",
        Icon = "Template.svg",
        Info = "Default control template.",
        ConfigPanel = "General.Config.Templates.NodeTemplatePanel",
        FolderNode = true,
        SystemNode = true
    )]
    [Serializable]
    public class NodeTemplate : NodeBase
    {
        private string type;

        public NodeTemplate()
        {
        }

        public NodeTemplate(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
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

        /// <summary>
        /// Depth-first search: this node is returned if its Type equals the argument, otherwise
        /// children are searched in order and the first non-null result wins. FirstOrDefault stops
        /// the lazy Select at that hit, and null means no match in this subtree.
        /// </summary>
        public NodeHost SearchTemplates(string type)
        {
            if (Type == type)
                return Host;
            return Host.GetChildrensNodeObjectsOfType<NodeTemplate>().Select(nt => nt.SearchTemplates(type)).FirstOrDefault(nhret => nhret != null);
        }
    }
}
