/*
 * Keeps multi-column DataGridView sorting in a list of SortDescriptor shared by three extension
 * methods. UpdateSortState changes the list for a clicked column, ApplySorting reorders the grid
 * rows by it with DataGridViewRowComparer, and UpdateSortGlyphs shows each column's direction in
 * its header.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig.Editors.Common.Config.Helpers;

public static class SortExtensions
{
    /// <summary>
    /// The descriptor is looked up before any clearing, so clicking a sorted column again flips its
    /// direction. Example: state [Name asc] and a click on Name without Shift gives [Name desc]; a
    /// Shift-click on Age instead gives [Name asc, Age asc].
    /// </summary>
    public static void UpdateSortState(this List<SortDescriptor> state, string columnName, bool shiftPressed)
    {
        var existing = state.FirstOrDefault(x => x.ColumnName == columnName);

        if (!shiftPressed)
        {
            state.Clear();
        }

        if (existing == null)
        {
            state.Add(new SortDescriptor(columnName, ListSortDirection.Ascending));
        }
        else
        {
            existing.Direction = existing.Direction == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            if (!state.Contains(existing))
            {
                state.Add(existing);
            }
        }
    }

    public static void ApplySorting(this List<SortDescriptor> state, DataGridView grid)
    {
        if (state.Count == 0)
        {
            return;
        }

        // The new-row placeholder is left out of sorting, and the sorted rows are added back after
        // Clear.
        var rows = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList();

        rows.Sort(new DataGridViewRowComparer(state));

        grid.SuspendLayout();
        grid.Rows.Clear();
        grid.Rows.AddRange(rows.ToArray());
        grid.ResumeLayout();
    }

    /// <summary>
    /// Columns absent from the state get no glyph, so glyphs always match the current state.
    /// </summary>
    public static void UpdateSortGlyphs(this List<SortDescriptor> state, DataGridView grid)
    {
        foreach (DataGridViewColumn col in grid.Columns)
        {
            var sort = state.FirstOrDefault(s => s.ColumnName == col.Name);

            if (sort != null)
            {
                col.HeaderCell.SortGlyphDirection =
                    sort.Direction == ListSortDirection.Ascending
                        ? SortOrder.Ascending
                        : SortOrder.Descending;
            }
            else
            {
                col.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
        }
    }
}
