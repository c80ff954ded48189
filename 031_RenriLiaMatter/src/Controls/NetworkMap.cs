/*
 * Declares a placeable control for a map of the Matter network that may sit inside a frame or a
 * panel node. When created it gets a default size and position, and it names the client-side
 * control type used to render it.
 */
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Controls
{
    [Serializable]
    [ControlInfo(
        DisplayName = "Matter network map",
        Info = "Map of the Matter network: border routers, Thread routers, end devices and the links between them.",
        Icon = "MatterWhite.svg",
        Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class NetworkMap : NodeControlBase
    {
        public NetworkMap() { }

        /// <summary>
        /// Restores the control from serialized data through the base class constructor.
        /// </summary>
        public NetworkMap(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Default of 640 by 480 at the parent's top-left corner, applied after base.OnCreate
            // so these values take precedence over any set there.
            Size = new Size(640, 480);
            Location = new Point(0, 0);
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.Matter.Controls.NetworkMapControl";
    }
}
