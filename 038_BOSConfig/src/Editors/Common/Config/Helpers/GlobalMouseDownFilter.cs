/*
 * Ends the edit and clears the selection of one DataGridView when any mouse button is pressed
 * outside it. Installed as an application message filter, it sees button-down messages before they
 * are dispatched and never consumes them. Clicks are ignored while the grid is disposed or has no
 * handle, while the optional callback asks to keep state, or when the grid is neither editing nor
 * focused. During an edit they are also ignored when they land in an open combo list, inside a
 * DropDownForm, or in another modal form.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BOSConfig.Editors.Common.Config.Controls;

namespace BOSConfig.Editors.Common.Config.Helpers;

internal sealed class GlobalMouseDownFilter : IMessageFilter
{
    private readonly DataGridView _grid;
    /// <summary>
    /// Optional callback; returning true leaves the grid untouched for that click.
    /// </summary>
    private readonly Func<bool>? _suppressClear;

    public GlobalMouseDownFilter(DataGridView grid, Func<bool>? suppressClear = null)
    {
        _grid = grid;
        _suppressClear = suppressClear;
    }

    [DllImport("user32.dll")]
    private static extern IntPtr GetParent(IntPtr hWnd);

    public bool PreFilterMessage(ref Message m)
    {
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_RBUTTONDOWN = 0x0204;
        const int WM_MBUTTONDOWN = 0x0207;

        switch (m.Msg) {
            case WM_LBUTTONDOWN:
            case WM_RBUTTONDOWN:
            case WM_MBUTTONDOWN:
            {
                if (_grid.IsDisposed || !_grid.IsHandleCreated) return false;
                if (_suppressClear?.Invoke() == true) return false;
                if (!_grid.IsCurrentCellInEditMode && !_grid.ContainsFocus) return false;

                // click inside the grid, ignore
                Rectangle gridRect   = _grid.RectangleToScreen(_grid.ClientRectangle);
                Point     screenPos  = Control.MousePosition;
                // The cursor position and the grid's client area are both in screen coordinates,
                // so they can be compared directly.
                if (gridRect.Contains(screenPos)) return false;

                try {
                    if (_grid.IsCurrentCellInEditMode) {
                        // An open combo list lies outside the grid's rectangle, so ending the edit
                        // here would discard the pick.
                        if (_grid.EditingControl is ComboBox { DroppedDown: true }) return false;

                        if (IsInsideDropDownForm(m.HWnd)) return false;

                        var activeForm = Form.ActiveForm;
                        // A click in a modal dialog other than the grid's own form keeps the edit
                        // open.
                        if (activeForm != null && activeForm != _grid.FindForm() && activeForm.Modal)
                            return false;

                        // EndEdit commits the edited value before the current cell is cleared.
                        _grid.EndEdit();
                    }

                    _grid.ClearSelection();
                    // Exceptions thrown by the grid here are swallowed, so the click still
                    // proceeds.
                    _grid.CurrentCell = null;
                }
                catch (Exception)
                {
                    /* swallow */
                }

                return false;   // allow the click to proceed
            }
        }
        return false;
    }
    
    /// <summary>
    /// Walks from the clicked window up its parent chain and returns true if any window in it is a
    /// DropDownForm, so clicks in that form's child windows count too.
    /// </summary>
    private static bool IsInsideDropDownForm(nint hWnd)
    {
        nint h = hWnd;
        while (h != 0)
        {
            if (Control.FromHandle(h) is DropDownForm) return true;
            h = GetParent(h);
        }
        return false;
    }
}
