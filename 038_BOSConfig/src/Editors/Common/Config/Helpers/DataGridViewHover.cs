/*
 * Highlights the row under the mouse in a DataGridView and draws combo box editors on a white
 * background. The constructor turns on the grid's non-public DoubleBuffered property by
 * reflection. Attach hooks the mouse and editing events, and Detach clears the highlight before
 * unhooking them. The hovered row index and its saved back color are the shared state: moving to a
 * new row first restores the old row through ResetHover, then saves the new row's color and
 * overrides it.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BOSConfig.Editors.Common.Config.Helpers;

public class DataGridViewHover
{
    private readonly DataGridView _dgv;
    /// <summary>
    /// -1 means no row is highlighted; header cells also report row -1, so hovering them leaves
    /// nothing highlighted.
    /// </summary>
    private int _hoveredRow = -1;
    /// <summary>
    /// The row's own DefaultCellStyle back color before highlighting; Color.Empty means it inherits
    /// the grid's colors.
    /// </summary>
    private Color _originalRowColor = Color.Empty;
    private readonly Color _hoverColor = Color.LightBlue;

    public DataGridViewHover(DataGridView dgv)
    {
        _dgv = dgv;
        EnableDoubleBuffering(_dgv);
    }
    
    private void EnableDoubleBuffering(DataGridView dgv)
    {
        // DoubleBuffered is protected on Control, so it is set through reflection; the
        // null-conditional skips the call if the property is not found.
        typeof(DataGridView)
            .GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
            ?.SetValue(dgv, true);
    }

    public void Attach()
    {
        _dgv.CellMouseMove += Dgv_CellMouseMove;
        _dgv.CellMouseLeave += Dgv_CellMouseLeave;
        _dgv.EditingControlShowing += Dgv_EditingControlShowing;
    }

    public void Detach()
    {
        ResetHover();
        _dgv.CellMouseMove -= Dgv_CellMouseMove;
        _dgv.CellMouseLeave -= Dgv_CellMouseLeave;
        _dgv.EditingControlShowing -= Dgv_EditingControlShowing;
    }

    /// <summary>
    /// Restores the saved color only while the row still shows the hover color, so a color set
    /// meanwhile by other code is kept. The loop afterwards resets every row still carrying the
    /// hover color to Color.Empty, covering rows the saved index no longer points to.
    /// </summary>
    public void ResetHover()
    {
        // restore previous row
        if (_hoveredRow >= 0 && _hoveredRow < _dgv.Rows.Count &&
            _dgv.Rows[_hoveredRow].DefaultCellStyle.BackColor == _hoverColor)
        {
            _dgv.Rows[_hoveredRow].DefaultCellStyle.BackColor = _originalRowColor;
        }

        _hoveredRow = -1;
        _originalRowColor = Color.Empty;
        
        // fallback: clear any leftover hover color
        foreach (DataGridViewRow row in _dgv.Rows)
        {
            if (row.DefaultCellStyle.BackColor == _hoverColor)
                row.DefaultCellStyle.BackColor = Color.Empty;
        }
    }

    private void Dgv_CellMouseMove(object? sender, DataGridViewCellMouseEventArgs e)
    {
        // Moves within the same row do nothing, so each row's color is saved once per visit.
        if (e.RowIndex == _hoveredRow) return;

        ResetHover();

        _hoveredRow = e.RowIndex;
        if (_hoveredRow >= 0 && _hoveredRow < _dgv.Rows.Count)
        {
            var currentColor = _dgv.Rows[_hoveredRow].DefaultCellStyle.BackColor;
            // Not saving the hover color itself keeps a row from being "restored" to light blue.
            if (currentColor != _hoverColor)
                _originalRowColor = currentColor;

            _dgv.Rows[_hoveredRow].DefaultCellStyle.BackColor = _hoverColor;
        }
    }

    private void Dgv_CellMouseLeave(object? sender, DataGridViewCellEventArgs e)
    {
        ResetHover();
    }

    private void Dgv_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
    {
        // Only combo box editors are restyled; owner drawing hands each item's painting to
        // ComboBox_DrawItem.
        if (e.Control is not ComboBox combo) return;

        combo.BackColor = Color.White;
        combo.DrawMode = DrawMode.OwnerDrawFixed;

        // The grid can hand the same editing control back on later edits, so removing the handler
        // before adding it keeps exactly one subscription.
        combo.DrawItem -= ComboBox_DrawItem;
        combo.DrawItem += ComboBox_DrawItem;
    }

    private static void ComboBox_DrawItem(object? sender, DrawItemEventArgs e)
    {
        // Index -1 means there is no item to draw, so nothing is painted.
        if (e.Index < 0 || sender is not ComboBox combo)
            return;
        
        bool isSelected =  (e.State & DrawItemState.Selected) == DrawItemState.Selected;

        // Selected items use the system highlight colors; other items get a white background and
        // the combo's own text color.
        var backColor = isSelected ? SystemColors.Highlight : Color.White;
        var textColor = isSelected ? SystemColors.HighlightText : combo.ForeColor;

        using var bgBrush = new SolidBrush(backColor);
        e.Graphics.FillRectangle(bgBrush, e.Bounds);

        var text = combo.GetItemText(combo.Items[e.Index]) ?? "";
        TextRenderer.DrawText(
            e.Graphics,
            text,
            e.Font ?? combo.Font,
            e.Bounds,
            textColor,
            TextFormatFlags.Left);

        e.DrawFocusRectangle();
    }
}
