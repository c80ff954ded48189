using BOSCommon.Client;
using BOSCommon.Interfaces;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The configurator's side of the tree: in its copy of the server's tree every node knows the
    /// configurator session (Config), and the changes made on it (AddSubnode, AddSubnodeCopy, Remove, Rename,
    /// Move, SetSetting) are first sent to the server through Config.WebClient; a change the
    /// server refuses throws and is not made. On the server Config is null.
    /// </summary>
    public partial class NodeHost
    {
        /// <summary>Gives this node and its subtree the configurator session (Config) of the node given (a detached copy: the node it was copied under).</summary>
        public void InitConfig(NodeHost parent)
        {
            foreach (NodeHost host in this)
            {
                host.Config = parent?.Config;
            }
        }

        /// <summary>
        /// True for a node the server has too (loaded from it, or sent to it). A node added while
        /// its parent is not yet sent (in the parent's OnCreate) goes with the parent.
        /// </summary>
        private bool mOnServer;

        /// <summary>The client that mirrors changes of this node; null on the server and for nodes not yet sent.</summary>
        private WebClient ServerClient => mOnServer ? Config?.WebClient : null;

        /// <summary>Marks this node and its subtree as the server's (the configurator calls it on the tree it downloaded, after InitConfig).</summary>
        public void MarkOnServer()
        {
            foreach (NodeHost host in this)
            {
                host.mOnServer = true;
            }
        }

        /// <summary>Sends a node just added under this one to the server; when the server refuses it, it is taken out again.</summary>
        private void SendAdded(NodeHost host)
        {
            host.InitConfig(this);
            WebClient client = ServerClient;
            if (client == null)
            {
                return;
            }

            try
            {
                client.AddNode(Path, host);
            }
            catch
            {
                Detach(host);
                throw;
            }

            host.MarkOnServer();
        }
    }
}
