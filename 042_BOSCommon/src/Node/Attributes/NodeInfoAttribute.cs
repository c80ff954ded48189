using System;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// Describes a node type: how it is shown and where it may be added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class NodeInfoAttribute : Attribute
    {
        /// <summary>Name of the node type and default name of a new node.</summary>
        public string DisplayName { get; set; }

        /// <summary>Icon file name, e.g. "Building.svg".</summary>
        public string Icon { get; set; }

        /// <summary>Short description of the node type.</summary>
        public string Info { get; set; }

        /// <summary>Longer description of the node type.</summary>
        public string Description { get; set; }

        /// <summary>Category the type is listed under when a node is added (spelling kept as callers use it).</summary>
        public string Catergory { get; set; }

        /// <summary>
        /// Types the node may be added under, "Namespace.Type, Assembly" separated by ';'.
        /// Empty means any parent.
        /// </summary>
        public string Parents { get; set; }

        /// <summary>The node holds other nodes like a folder.</summary>
        public bool FolderNode { get; set; }

        /// <summary>Created by the system; users do not add it.</summary>
        public bool SystemNode { get; set; }

        /// <summary>Children are kept in the order they were added, not sorted by name.</summary>
        public bool UnsortedNode { get; set; }

        /// <summary>Users can't delete the node.</summary>
        public bool PreventDelete { get; set; }

        /// <summary>Configurator panel shown for the node instead of the settings grid.</summary>
        public string ConfigPanel { get; set; }

        /// <summary>Visualization controls that show the node, "Namespace.Type, Assembly" separated by ';'.</summary>
        public string Controls { get; set; }

        /// <summary>Configurator strip (toolbar) shown above the node's settings.</summary>
        public string ConfigStrip { get; set; }

        /// <summary>The node shows its own content as its icon (e.g. an image file).</summary>
        public bool NodeIcon { get; set; }

        /// <summary>The node stands for a file; its content is loaded and saved as a file.</summary>
        public bool FileNode { get; set; }

        /// <summary>File dialog filter of a file node, e.g. "MP3|*.mp3".</summary>
        public string FileTypeFilter { get; set; }

        /// <summary>The configurator asks for the file when a file node is added.</summary>
        public bool FileLoadOnAdd { get; set; }

        /// <summary>Users may move the node to another place among its siblings.</summary>
        public bool Movable { get; set; }

        /// <summary>Users can't rename the node.</summary>
        public bool PreventRename { get; set; }

        /// <summary>Name of the control template new value controls of the node take.</summary>
        public string DefaultTemplate { get; set; }

        /// <summary>Not finished: the configurator offers it only in development builds.</summary>
        public bool InDevelopment { get; set; }

        /// <summary>At most one node of the type in a configuration: the configurator offers no second one.</summary>
        public bool AllowOnlySingle { get; set; }

        /// <summary>The node runs in a Docker container: offered only when the server supports Docker.</summary>
        public bool RequiresDocker { get; set; }

        /// <summary>The parent types as a list.</summary>
        public string[] GetParents()
        {
            return SplitTypes(Parents);
        }

        internal static string[] SplitTypes(string types)
        {
            if (string.IsNullOrWhiteSpace(types))
            {
                return new string[0];
            }

            return Array.ConvertAll(types.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), x => x.Trim());
        }
    }
}
