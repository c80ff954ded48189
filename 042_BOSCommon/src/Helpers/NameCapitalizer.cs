using System.Text.RegularExpressions;

namespace BOSCommon.Helpers
{
    /// <summary>
    /// Names for people from identifiers.
    /// </summary>
    public static class NameCapitalizer
    {
        /// <summary>
        /// Splits a camel-case name into words: "HeatEcon" gives "Heat Econ", "AuxHeat2" gives "Aux Heat2".
        /// </summary>
        public static string SplitCamelCase(string name)
        {
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }
    }
}
