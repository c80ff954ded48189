using System.Text.RegularExpressions;

namespace BOSCommon.Helpers
{
    public static class NameCapitalizer
    {
        private static readonly Regex mWordStart = new Regex(@"(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])");

        /// <summary>A PascalCase name as words: "OnOffLight" gives "On Off Light", "HTTPServer" gives "HTTP Server".</summary>
        public static string SplitCamelCase(string name)
        {
            return name == null ? null : mWordStart.Replace(name, " ");
        }
    }
}
