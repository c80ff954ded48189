using BOSCommon.Node.Common;

namespace BOSCommon.Config
{
    /// <summary>
    /// A part's own tool strip for a node (its NodeInfo ConfigStrip, e.g. "General.Config.UserStrip"):
    /// the configurator shows it above the selected node's settings and hands it the node.
    /// </summary>
    public interface IConfigStrip
    {
        /// <summary>Takes the node whose actions the strip offers.</summary>
        void LoadPanel(NodeHost selectedObject);
    }
}
