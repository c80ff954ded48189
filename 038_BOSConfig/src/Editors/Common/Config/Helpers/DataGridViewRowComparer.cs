/*
 * Compares DataGridView rows for a multi-column sort. Each SortDescriptor in turn names a column
 * and a direction, and the first column whose cell values differ decides the result. CompareValues
 * puts nulls first and compares strings that both contain digits in natural order. Other strings
 * are compared case-insensitively in the current culture, same-typed IComparable values directly,
 * and everything else by ToString.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BOSConfig.Editors.Common.Config.Helpers;

public class DataGridViewRowComparer : IComparer<DataGridViewRow>
{
    private readonly List<SortDescriptor> _sorts;

    public DataGridViewRowComparer(List<SortDescriptor> sorts)
    {
        _sorts = sorts;
    }

    public int Compare(DataGridViewRow? x, DataGridViewRow? y)
    {
        foreach (var sort in _sorts)
        {
            object? vx = x.Cells[sort.ColumnName].Value;
            object? vy = y.Cells[sort.ColumnName].Value;

            int result = CompareValues(vx, vy);
            if (result != 0)
                return sort.Direction == ListSortDirection.Ascending ? result : -result;
        }
        return 0;
    }

    private static int CompareValues(object? a, object? b)
    {
        if (a == null && b == null) return 0;
        if (a == null) return -1;
        if (b == null) return 1;

        if (a is string sa && b is string sb)
        {
            // Natural order needs digits on both sides; "Item10" vs "Item" falls back to the
            // culture comparison.
            if (ContainsDigit(sa) && ContainsDigit(sb))
                return NaturalCompare(sa, sb);
            return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
        }

        // The type check keeps CompareTo from receiving an unlike type, such as an int against a
        // long, which would throw.
        if (a.GetType() == b.GetType() && a is IComparable ic)
            return ic.CompareTo(b);

        return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
    }

    private static bool ContainsDigit(string text)
    {
        foreach (char c in text)
            if (char.IsDigit(c)) return true;
        return false;
    }
    
    /// <summary>
    /// Walks both strings together. A digit run on both sides is read as a whole number and
    /// compared by value; other characters are compared one at a time after ToUpperInvariant.
    /// Example: "Row9" vs "Row10" matches R, o and w, then 9 &lt; 10 returns -1, where plain text
    /// order would put Row10 first. When either string runs out, the shorter one sorts first.
    /// </summary>
    private static int NaturalCompare(string a, string b)
    {
        int ia = 0, ib = 0;
        while (ia < a.Length && ib < b.Length)
        {
            char ca = a[ia], cb = b[ib];

            if (char.IsDigit(ca) && char.IsDigit(cb))
            {
                long numA = ReadNumber(a, ref ia);
                long numB = ReadNumber(b, ref ib);
                int numCompare = numA.CompareTo(numB);
                if (numCompare != 0) return numCompare;
            }
            else
            {
                int charCompare = char.ToUpperInvariant(ca).CompareTo(char.ToUpperInvariant(cb));
                if (charCompare != 0) return charCompare;
                ia++;
                ib++;
            }
        }
        return a.Length.CompareTo(b.Length);
    }

    /// <summary>
    /// Builds the value of the digit run and leaves index just past it; e.g. "42a" starting at 0
    /// returns 42 with index 2.
    /// </summary>
    private static long ReadNumber(string text, ref int index)
    {
        long result = 0;
        while (index < text.Length && char.IsDigit(text[index]))
        {
            result = result * 10 + (text[index] - '0');
            index++;
        }
        return result;
    }
}
