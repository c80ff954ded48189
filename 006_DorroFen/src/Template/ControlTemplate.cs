/*
 * A named variant of a theme control's settings, held as a child of a control-type node. On init
 * it takes the control type from its parent template and makes sure Control holds an instance of
 * exactly that type. Type is an assembly-qualified type name resolved with System.Type.GetType.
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
        DisplayName = "Control Template",
        Icon = "Template.svg",
        Info = "Control template.",
        ConfigPanel = "Theme.Config.ControlTemplatePanel",
        Parents = "DorroFen.Template.ControlType, DorroFen",
        UnsortedNode = true
    )]
    [Serializable]
    public class ControlTemplate : NodeBase
    {
        private string templateName;
        private string templateId;
        private string type;
        private IThemeControl control;

        public ControlTemplate()
        {
        }

        public ControlTemplate(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        [NodeSetting(DisplayName = "Template Name")]
        public string TemplateName
        {
            get { return templateName; }
            set
            {
                templateName = value;
                this.OnPropertyChanged("TemplateName");
            }
        }

        [NodeSetting(DisplayName = "Template ID", ReadOnly = true)]
        public string TemplateID
        {
            get { return templateId; }
            set
            {
                templateId = value;
                this.OnPropertyChanged("TemplateID");
            }
        }       

        [NodeSetting(DisplayName = "Control Type", ReadOnly = true)]
        public string Type
        {
            get { return type; }
            set
            {
                type = value;
                this.OnPropertyChanged("Type");
            }
        }

        [NodeSetting(DisplayName = "Control Settings")]
        public IThemeControl Control
        {
            get { return control; }
            set
            {
                control = value;
                this.OnPropertyChanged("Control");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Any ControlTemplate parent, including a ControlType since that class derives from
            // this one, passes its Type down; with another parent or none, Type stays as stored.
            var themeControl = Host.Parent?.NodeObject as ControlTemplate;
            if (themeControl != null)
            {
                Type = themeControl.Type;
            }

            if (!string.IsNullOrEmpty(Type))
            {
                // A new default instance is created when Control is null or of a different class
                // than Type names; if Type changes from a button type to a label type, the old
                // settings object is replaced and its values are not carried over.
                if (Control == null || Control != null && System.Type.GetType(Type) != Control.GetType())
                {
                    Control = (IThemeControl)Activator.CreateInstance(System.Type.GetType(Type));
                }
            }
        }
    }
}
