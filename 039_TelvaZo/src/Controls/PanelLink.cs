/*
 * PanelLink is a ButtonLink that changes only its defaults and the client control type. OnCreate,
 * after base creation, sets a panel-link image and a 120 by 40 size, and UIControlType names the
 * client control that renders it.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.References;
using TelvaZo.Common;
using System;
using System.Runtime.Serialization;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Control that links to another panel in current theme.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Panel Link", Info = "Control that links to another panel in current theme.", Icon = "PanelLink.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class PanelLink : ButtonLink
    {
        public PanelLink() 
        {
            
        }

        public PanelLink(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Image = new ImageReference("PanelLink.svg");
            // Assigned after base.OnCreate, so these values replace whatever the base set.
            Size = new Size(120, 40);
        }

        [BOSCommon.Object.Attributes.SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.PanelLinkControl"; }
        }
    }
}
