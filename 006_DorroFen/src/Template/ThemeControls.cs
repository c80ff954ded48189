/*
 * Keeps one ControlType child for each registered control type that has templates. On init the
 * children are renamed, added or removed to match NamespaceBrowser.Controls. GetControlTemplates
 * gives the node path of the child for a type.
 */
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace DorroFen.Template
{
     [NodeInfo(
        DisplayName = "Theme",
        Icon = "Template.svg",
        Info = "Theme control templates.",
        FolderNode = true,
        SystemNode = true
     )]
     [Serializable]
    public class ThemeControls : NodeBase
    {
        public ThemeControls()
        {
        }

        public ThemeControls(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        protected override void OnInit()
        {
            base.OnInit();
            InitTemplates();
        }

        private void InitTemplates()
        {
            // The children are copied to a list first, so nodes added below are not visited by the
            // removal loop; every child must hold a ControlType, or the casts throw
            // InvalidCastException.
            var ctrls = Host.GetChildren().ToList();
            foreach (var ctrlType in NamespaceBrowser.Controls)
            {
                if (ctrlType.HasTemplates)
                {
                    bool found = false;
                    foreach (var su in ctrls)
                    {
                        // A child is matched by its stored Type and renamed to the current display
                        // name; a control type with no child gets a new ControlType added as a
                        // copy.
                        if (((ControlType)su.NodeObject).Type == ctrlType.Type)
                        {
                            found = true;
                            su.Name = ctrlType.DisplayName;
                        }
                    }

                    if (!found)
                    {
                        NodeHost h = new NodeHost(ctrlType.DisplayName, Host, new ControlType() { Type = ctrlType.Type });
                        Host.AddSubnodeCopy(h);
                    }
                }
            }

            // remove subnode of current node that are not in list
            var subsToRemove = new System.Collections.Generic.List<NodeHost>();
            foreach (var su in ctrls)
            {
                bool found = false;
                foreach (var ctrlType in NamespaceBrowser.Controls)
                {
                    // A child is kept only if its type is still registered and still has
                    // templates.
                    if (((ControlType)su.NodeObject).Type == ctrlType.Type && ctrlType.HasTemplates)
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    subsToRemove.Add(su);
                }
            }
            foreach (var subrem in subsToRemove)
            {
                subrem.Remove();
            }
        }

        [NodeFunction(Hidden = true)]
        public string GetControlTemplates(string type)
        {
            // The first child whose Type equals type gives its path; null when none matches.
            foreach (var su in Host.GetChildren())
            {
                if (((ControlType)su.NodeObject).Type == type)
                    return su.Path;
            }
            return null;
        }
    }
}
