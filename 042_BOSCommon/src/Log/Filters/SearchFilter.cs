using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BOSCommon.Log.Common;

namespace BOSCommon.Log.Filters
{
    /// <summary>
    /// A search typed by a user: words separated by spaces ("quoted text" stays one word), each
    /// either plain (found in any column) or "column:word" (found in that column). A row matches
    /// when every word is found, ignoring case.
    /// </summary>
    public class SearchFilter
    {
        public const string HelpText = "Type words to find rows that contain all of them. " +
            "Write column:word to look in one column only, e.g. device:kitchen. Put text with spaces in quotes.";

        private static readonly Regex TermPattern = new Regex("(?:(\\w+):)?(?:\"([^\"]*)\"|(\\S+))");

        /// <summary>The words of the search; ColumnName is empty for a word of any column.</summary>
        public List<SearchFilterColumnDetails> ColumnFilters { get; } = new List<SearchFilterColumnDetails>();

        /// <summary>Reads the search text; "name:" prefixes count only for the given column names.</summary>
        public void SetSearchCriteria(string searchString, IEnumerable<string> columnNames)
        {
            ColumnFilters.Clear();
            var names = new HashSet<string>(columnNames ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            foreach (Match match in TermPattern.Matches(searchString ?? string.Empty))
            {
                string column = match.Groups[1].Success ? match.Groups[1].Value : string.Empty;
                string value = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
                if (column.Length > 0 && !names.Contains(column))
                {
                    // Not a known column: the whole "name:word" is a plain word.
                    value = column + ":" + value;
                    column = string.Empty;
                }
                if (value.Length > 0)
                {
                    ColumnFilters.Add(new SearchFilterColumnDetails(column.ToLowerInvariant(), value));
                }
            }
        }

        /// <summary>True when every word is found in its column (or in any column for plain words).</summary>
        public bool FilterMatch(List<SearchFilterColumnDetails> columns)
        {
            return ColumnFilters.All(term => columns.Any(c =>
                (term.ColumnName.Length == 0 || string.Equals(term.ColumnName, c.ColumnName, StringComparison.OrdinalIgnoreCase))
                && c.ColumnValue.IndexOf(term.ColumnValue, StringComparison.OrdinalIgnoreCase) >= 0));
        }
    }
}
