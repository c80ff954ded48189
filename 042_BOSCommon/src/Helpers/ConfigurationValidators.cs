using System.Linq;

namespace BOSCommon.Helpers
{
    /// <summary>
    /// Checks of node names. A name is one step of a node path ("General\Users\Ann") and of the
    /// media file paths made from it, so it may hold no path or file-name separator.
    /// </summary>
    public static class ConfigurationValidators
    {
        private static readonly char[] IllegalChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>True when the name is empty or holds a character a node name can not have.</summary>
        public static bool CheckIfObjectContainsIllegalChars(string name)
        {
            return string.IsNullOrWhiteSpace(name) || name.Any(c => char.IsControl(c) || IllegalChars.Contains(c));
        }
    }
}
