/*
 * General is a system folder node that, on initialisation, makes its subnodes match the server's
 * hardware type. Jigsaw is created on Win or Linux and Colibri on RenriLia. The API node is
 * created on every hardware type, and each of the three nodes is created from its
 * assembly-qualified type name through reflection only when no node of that name exists yet. After
 * these additions, an existing Jigsaw or Colibri node that does not fit the current hardware is
 * removed, so loading a building on different hardware leaves only the matching nodes.
 */
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "General", Icon = "General.svg", Info = "General building settings.", FolderNode = true, UnsortedNode = true, SystemNode = true)]

    public class General : NodeBase
    {
        #region Constructors

        public General()
        {

        }

        public General(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        #endregion

        #region System Functions
        protected override void OnInit()
        {
            base.OnInit();
            if (BOSCommon.Helpers.Instance.BOSServerInstance.Server.HardwareInfo.HardwareType == BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.Win || BOSCommon.Helpers.Instance.BOSServerInstance.Server.HardwareInfo.HardwareType == BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.Linux)
            {
                // The existence check keeps repeated OnInit calls from adding a second Jigsaw
                // node; the node is created by name from the RenriLia.Jigsaw assembly, so this
                // project needs no compile-time reference to that type.
                if (Host.GetNode("Jigsaw", true) == null)
                {
                    Host.AddSubnode("Jigsaw", (NodeBase)Reflector.CreateInstance(Type.GetType("RenriLia.Jigsaw.KNXJigsaw, RenriLia.Jigsaw"))).Move("General", 0);
                }
            }
            // Colibri is only added on RenriLia hardware, at index 0 under General. If both
            // conditions ran, the later Move would place it first.
            if (BOSCommon.Helpers.Instance.BOSServerInstance.Server.HardwareInfo.HardwareType == BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.RenriLia)
            {
                if (Host.GetNode("Colibri", true) == null)
                {
                    Host.AddSubnode("Colibri", (NodeBase)Reflector.CreateInstance(Type.GetType("RenriLia.Colibri.ZwaveColibri, RenriLia.Colibri"))).Move("General", 0);
                }
            }
            // API is checked and added regardless of hardware type, and nothing further down
            // removes it.
            if (Host.GetNode("API", true) == null)
            {
                Host.AddSubnode("API", (NodeBase)Reflector.CreateInstance(Type.GetType("DorroFen.API, DorroFen")));
            }
            // Both lookups run after the adds above, so they also see nodes created moments ago;
            // those nodes already fit the hardware, so the checks below leave them alone.
            NodeHost knxjigsaw = Host.GetNode("Jigsaw", true);
            NodeHost zwave = Host.GetNode("Colibri", true);
            // This is the exact negation of the Win-or-Linux add condition: for example, on
            // RenriLia hardware a Jigsaw node loaded from a saved building is removed.
            if (knxjigsaw != null && (BOSCommon.Helpers.Instance.BOSServerInstance.Server.HardwareInfo.HardwareType != BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.Win && BOSCommon.Helpers.Instance.BOSServerInstance.Server.HardwareInfo.HardwareType != BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.Linux))
            {
                knxjigsaw.Remove();
            }
            // The same mirror rule for Colibri: it survives only on RenriLia, so on Win or Linux a
            // stored Colibri node is removed.
            if (zwave != null && BOSCommon.Helpers.Instance.BOSServerInstance.Server.HardwareInfo.HardwareType != BOSCommon.Helpers.Hardware.HardwareInfo.HardwareTypeEnum.RenriLia)
            {
                zwave.Remove();
            }
        }
        #endregion
    }
}
