using BOSCommon.Client;
using BOSCommon.Interfaces;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The configurator's side of the tree: its copy of the server's tree knows the configurator
    /// session (Config), and the changes made on it (AddSubnode, AddSubnodeCopy, Remove, Rename,
    /// Move, SetSetting) are first sent to the server through Config.WebClient; a change the
    /// server refuses throws and is not made. On the server Config is null.
    /// </summary>
    public partial class NodeHost
    {
        private IConfig mConfig;
        private NodeHost mConfigParent;

        /// <summary>The configurator session of this tree (set on the root); null on the server.</summary>
        public IConfig Config
        {
            get => mConfig ?? mParent?.Config ?? mConfigParent?.Config;
            set => mConfig = value;
        }

        /// <summary>Makes a detached copy (e.g. for the clipboard) use the session of the node it was copied under.</summary>
        public void InitConfig(NodeHost parent)
        {
            mConfigParent = parent;
        }

        /// <summary>
        /// True for a node the server has too (loaded from it, or sent to it). A node added while
        /// its parent is not yet sent (in the parent's OnCreate) goes with the parent.
        /// </summary>
        private bool mOnServer;

        /// <summary>The client that mirrors changes of this node; null on the server and for nodes not yet sent.</summary>
        private WebClient ServerClient => mOnServer ? Config?.WebClient : null;

        /// <summary>Marks this node and its subtree as the server's (the configurator calls it on the tree it downloaded).</summary>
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
