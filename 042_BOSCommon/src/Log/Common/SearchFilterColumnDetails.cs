using System;

namespace BOSCommon.Log.Common
{
    /// <summary>
    /// A column and a value: as a search term ("name:value", the name empty for any column) or as
    /// one column of the row that is checked.
    /// </summary>
    [Serializable]
    public class SearchFilterColumnDetails
    {
        public SearchFilterColumnDetails(string columnName, string columnValue)
        {
            ColumnName = columnName ?? string.Empty;
            ColumnValue = columnValue ?? string.Empty;
        }

        public string ColumnName { get; }

        public string ColumnValue { get; }
    }
}
