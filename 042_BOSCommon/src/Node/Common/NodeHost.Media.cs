using System.Collections.Generic;
using System.IO;
using System.Linq;
using BOSCommon.Interfaces;
using BOSCommon.References;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// What the media, image and sound panels of the configurator do with the nodes of the media
    /// library: build a tree of files to import, upload and download a node's file, and take a
    /// subtree again from the server after the server changed it.
    /// </summary>
    public partial class NodeHost
    {
        /// <summary>The nodes below this one whose node object is of the type named (see GetDescendantsOfType).</summary>
        public List<NodeHost> GetSubnodes(string typeString)
        {
            return GetDescendantsOfType(typeString).ToList();
        }

        /// <summary>Adds a node with the node object under this one (see AddSubnode) and returns it.</summary>
        public NodeHost InsertNodeObject(string name, NodeBase nodeObject)
        {
            return AddSubnode(name, nodeObject);
        }

        /// <summary>Takes the file at the local path as the node's file; it goes to the server with the node.</summary>
        public void SetMediaUploadFile(string file)
        {
            using (Stream stream = File.OpenRead(file))
            {
                SetMediaFile(stream);
            }
        }

        /// <summary>The node's file (image, sound), from the server when not loaded yet.</summary>
        public Stream GetMediaFile()
        {
            DownloadMediaFile(Path);
            if (MediaFile == null)
            {
                throw new FileNotFoundException($"{Path} has no file.");
            }

            return new MemoryStream(MediaFile, false);
        }

        /// <summary>Gives this node and its subtree (a tree built in the configurator, not yet added) the configurator session.</summary>
        public void Init(IConfig config)
        {
            foreach (NodeHost host in this)
            {
                host.Config = config;
            }
        }

        /// <summary>Forgets the files and images loaded for this node and its subtree: they are taken from the server again when shown.</summary>
        public void ResetIcons()
        {
            foreach (NodeHost host in this)
            {
                host.MediaFile = null;
            }

            ImageReference.ClearMediaBuffers();
        }

        /// <summary>
        /// Takes the subtree below this node again from the server (after a server function changed
        /// it); the node itself stays. Nothing happens for a node the server does not have.
        /// </summary>
        public void ReloadFromServer()
        {
            NodeHost fresh = ServerClient?.GetNode(Path);
            if (fresh == null)
            {
                return;
            }

            foreach (NodeHost child in GetChildren())
            {
                Detach(child);
            }

            foreach (NodeHost child in fresh.GetChildren())
            {
                fresh.Detach(child);
                Attach(child, -1);
                child.InitConfig(this);
                child.MarkOnServer();
                child.InitReferences();
            }
        }
    }
}
