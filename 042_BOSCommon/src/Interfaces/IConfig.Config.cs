using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Client;
using BOSCommon.Node.Common;
using BOSCommon.References;

namespace BOSCommon.Interfaces
{
    /// <summary>The configurator session's calls the tree view, the panels and the editors make.</summary>
    public partial interface IConfig
    {
        /// <summary>The client of the server this session is logged in to.</summary>
        WebClient WebClient { get; }

        /// <summary>The configurator's copy of the server's tree (its root).</summary>
        NodeHost Configuration { get; }

        /// <summary>The session's tree view (a NodeTreeView), for dialogs that show a copy of it.</summary>
        object GetConfigNodes();

        void ShowSettings(NodeHost host);

        void ShowValueSettings(NodeHost host);

        void ShowFunctions(NodeHost host);

        /// <summary>Shows the help of a node type ("Namespace.Type, Assembly").</summary>
        void ShowHelp(string typeString);

        void SelectNode(string path);

        /// <summary>Shows the subtree of the host again (its nodes changed).</summary>
        void RefreshTreeNode(NodeHost host);

        void RefreshSubnodes(NodeHost host);

        /// <summary>A copy of the node at path with its subtree, as the server has it now.</summary>
        NodeHost GetNodeCopy(string path);

        /// <summary>The node object at path in the session's tree.</summary>
        object GetNodeObject(string path);

        /// <summary>Sets a value of the node on the server.</summary>
        Task SetValueAsync(NodeHost host, string name, object value, CancellationToken token);

        /// <summary>Paths of the nodes whose references point at the node at path (or below it).</summary>
        List<string> FindExternalUsages(string path);

        /// <summary>The icon (a file name such as "Area.svg") as image of the size.</summary>
        System.Drawing.Image GetIcon(string icon, int size);

        /// <summary>An image from file bytes, scaled to the size.</summary>
        System.Drawing.Bitmap GetImageFromArray(byte[] source, string name, int size);

        /// <summary>Downloads the referenced image for the size (ImageReference.GetMediaBuffer then has it); returns it as image, or null.</summary>
        object GetMedia(ImageReference image, int size);

        /// <summary>Plays a sound node's file on this computer.</summary>
        void PlaySound(string path);

        Task ToggleMessagingAsync();

        Task ImportNodeAsync();

        void ExportNode();

        void Undo();

        void Redo();
    }
}
