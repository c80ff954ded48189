using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;

namespace BOSServer
{
    /// <summary>
    /// The configuration a server starts with when it has none: the Building root with its system
    /// nodes, named and ordered as the configurator sorts them (ConfigTreeViewSorter), and one
    /// administrator account. Node types are created by type name from the plug-in assemblies.
    /// </summary>
    public static class DefaultTree
    {
        /// <summary>Name of the root node.</summary>
        public const string RootName = "Building";

        /// <summary>Type of the root node.</summary>
        public const string RootType = "DorroFen.Building, DorroFen";

        /// <summary>User name of the first administrator; its password is the User node's default.</summary>
        public const string AdminUserName = "admin";

        /// <summary>Parent path, node name and type of each system node, parents first.</summary>
        private static readonly string[][] SystemNodes =
        {
            new[] { "", "General", "DorroFen.General, DorroFen" },
            new[] { "", "Devices", "DorroFen.Devices, DorroFen" },
            new[] { "", "Tasks", "DorroFen.Tasks, DorroFen" },
            new[] { "", "Themes", "DorroFen.Themes, DorroFen" },
            new[] { "", "Areas", "DorroFen.Areas, DorroFen" },
            new[] { "General", "Users", "DorroFen.Users, DorroFen" },
            new[] { "General", "Messaging", "DorroFen.Messaging, DorroFen" },
            new[] { "General", "Translations", "DorroFen.Translations, DorroFen" },
            new[] { "General", "Templates", "DorroFen.Templates, DorroFen" },
            new[] { "General", "Files", "DorroFen.Media, DorroFen" },
            new[] { "General", "Time", "DorroFen.Time, DorroFen" },
            new[] { "General", "Sun", "DorroFen.Sun, DorroFen" },
        };

        /// <summary>
        /// Creates the new tree; each node gets its OnCreate. A type that can't be loaded is
        /// reported and its node left out.
        /// </summary>
        public static NodeHost Create(IBOSServer server, string buildingFilePath)
        {
            NodeHost root = NodeHost.CreateRoot(RootName, CreateNode(RootType, true), server, buildingFilePath);

            foreach (string[] node in SystemNodes)
            {
                NodeBase nodeObject = CreateNode(node[2], false);
                if (nodeObject == null)
                {
                    server.Console("Node type " + node[2] + " not found; " + node[1] + " not created.");
                    continue;
                }

                NodeHost parent = node[0].Length == 0 ? root : root.GetNode(node[0]);
                parent?.AddSubnode(node[1], nodeObject);
            }

            NodeHost admin = root.UsersHost?.AddSubnode("Admin", CreateNode("DorroFen.User, DorroFen", true));
            admin?.SetSetting("Username", AdminUserName);
            return root;
        }

        private static NodeBase CreateNode(string typeName, bool required)
        {
            var type = BosSerializer.ResolveType(typeName);
            if (type == null && required)
            {
                throw new System.TypeLoadException("Node type " + typeName + " not found.");
            }

            return (NodeBase)Reflector.CreateInstance(type);
        }
    }
}
