using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BOSConfig.Helpers;

/// <summary>
/// A scope that stops a window from drawing itself, and draws it again when the scope is disposed.
/// </summary>
public sealed class RedrawSuspension : IDisposable
{
    [DllImport("user32.dll")]
    private static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, IntPtr lParam);

    private const int WM_SETREDRAW = 0x000B;

    private readonly Control _control;

    /// <summary>
    /// Private so that instances are only created through Suspend, after the handle checks.
    /// </summary>
    private RedrawSuspension(Control control)
    {
        _control = control;
        SendMessage(control.Handle, WM_SETREDRAW, false, IntPtr.Zero);
    }

    /// <summary>
    /// Returns null if the window is null, already disposed or has no handle yet.
    /// </summary>
    public static IDisposable? Suspend(Control? control)
    {
        // Reading Handle on a control without one would create the handle, so this check has to
        // come first.
        if (control is null || control.IsDisposed || !control.IsHandleCreated)
        {
            return null;
        }
        return new RedrawSuspension(control);
    }

    public void Dispose()
    {
        // The window can have been disposed while drawing was suspended, it's gone without ever drawing again then.
        if (_control.IsDisposed || !_control.IsHandleCreated)
        {
            return;
        }

        SendMessage(_control.Handle, WM_SETREDRAW, true, IntPtr.Zero);
        // Turning redraw back on does not repaint what changed while it was off, so the control
        // and its children are invalidated.
        _control.Invalidate(true);
    }
}
