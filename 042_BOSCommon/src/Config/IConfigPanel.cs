using BOSCommon.Node.Common;

namespace BOSCommon.Config
{
    /// <summary>
    /// A part's own panel for a node (its NodeInfo ConfigPanel, e.g. "General.Config.MediaPanel"):
    /// the configurator shows it for the selected node and hands it the node.
    /// </summary>
    public interface IConfigPanel
    {
        /// <summary>Shows the node (the configurator's copy of the server's node).</summary>
        void LoadPanel(NodeHost selectedObject);
    }
}
