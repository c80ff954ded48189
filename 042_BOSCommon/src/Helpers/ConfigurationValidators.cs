using System.Linq;
using BOSCommon.Node.Common;

namespace BOSCommon.Helpers
{
    /// <summary>Checks of node names.</summary>
    public static class ConfigurationValidators
    {
        /// <summary>True when the name holds a character a node name can't have: '\' (the path separator) or '~'.</summary>
        public static bool CheckIfObjectContainsIllegalChars(string name)
        {
            return name != null && (name.Contains(NodeHost.PathSeparator) || name.Contains('~'));
        }

        /// <summary>True when the parent already has a child of this name.</summary>
        public static bool CheckIfObjectAlreadyExists(NodeHost parent, string name)
        {
            return parent.GetChildren().Any(x => x.Name == name);
        }

        /// <summary>The name, or when the parent already has a child of that name, the name followed by the lowest free number ("Lamps1").</summary>
        public static string GetUniqueName(NodeHost parent, string name)
        {
            if (!CheckIfObjectAlreadyExists(parent, name))
            {
                return name;
            }

            int number = 1;
            while (CheckIfObjectAlreadyExists(parent, name + number))
            {
                number++;
            }

            return name + number;
        }
    }
}
