/*
 * Names one grid column and its sort direction for DataGridViewRowComparer; the column is fixed,
 * while the direction can be changed in place.
 */
using System.ComponentModel;

namespace BOSConfig.Editors.Common.Config.Helpers;

public class SortDescriptor
{
    public string ColumnName { get; }
    public ListSortDirection Direction { get; set; }

    public SortDescriptor(string columnName, ListSortDirection direction)
    {
        ColumnName = columnName;
        Direction = direction;
    }
}
