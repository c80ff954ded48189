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
    /// <summary>
    /// Folder node holding the default settings for one control type, with named templates below
    /// it.
    /// </summary>
    [NodeInfo(
        DisplayName = "Control Template",
        Icon = "Template.svg",
        Info = "Default control template.",
        ConfigPanel = "Theme.Config.ControlTemplatePanel",
        FolderNode = true,
        SystemNode = true,
        Movable = true,
        UnsortedNode = true
    )]
    [Serializable]
    public class ControlType : ControlTemplate
    {
        public ControlType()
        {
        }

        public ControlType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        public IThemeControl GetControl(string templateName)
        {
            // The name "Default" selects this node's own Control; any other name is searched for
            // among the child templates by their Template Name.
            if(templateName == "Default")
            {
                return Control;
            }
            // The first child template of that name gives its Control; with none the result is null.
            return Host.GetChildrensNodeObjectsOfType<ControlTemplate>().FirstOrDefault(set => set.TemplateName == templateName)?.Control;
        }
    }
}
