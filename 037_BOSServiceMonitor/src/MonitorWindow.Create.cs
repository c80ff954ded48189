using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace BOSServiceMonitor;

internal sealed partial class MonitorWindow
    {
    private const String FontFace = "Segoe UI";

    private const Int32 ButtonWidth = 86;
    private const Int32 ButtonGap = 6;

    /// <summary>
    /// Registers the window class (with <see cref="WindowProcedure"/>), creates the window, its fonts, icons
    /// and the Start, Stop and Hide buttons, makes the window's thread run awaited continuations, shows the
    /// window and starts the status refresh timer.
    /// </summary>
    private unsafe void Create()
        {
        IntPtr instance = Native.GetModuleHandleW(null);

        _icon = Icon(instance, Scale(64), Scale(64));
        _smallIcon = Icon(instance, Native.GetSystemMetrics(Native.SM_CXSMICON), Native.GetSystemMetrics(Native.SM_CYSMICON));
        _hand = Native.LoadCursorW(0, Native.IDC_HAND);

        _textFont = Font(FontFace, 13, underline: false);
        _linkFont = Font(FontFace, 13, underline: true);
        _buttonFont = Font(FontFace, 12, underline: false);

        fixed (Char* className = ClassName)
            {
            Native.WNDCLASSEXW windowClass = new Native.WNDCLASSEXW
                {
                cbSize = (UInt32)sizeof(Native.WNDCLASSEXW),
                style = Native.CS_HREDRAW | Native.CS_VREDRAW,
                lpfnWndProc = &WindowProcedure,
                hInstance = instance,
                hIcon = _icon,
                hIconSm = _smallIcon,
                hCursor = Native.LoadCursorW(0, Native.IDC_ARROW),
                hbrBackground = Native.COLOR_WINDOW + 1,
                lpszClassName = className
                };

            if (Native.RegisterClassExW(&windowClass) == 0)
                throw new Win32Exception(Marshal.GetLastPInvokeError());
            }

        // The window's outer size that gives the designed client area at this DPI.
        Native.RECT frame = new Native.RECT(0, 0, Scale(ClientWidth), Scale(ClientHeight));
        Native.AdjustWindowRectEx(&frame, Style, false, Native.WS_EX_CONTROLPARENT);

        _window = Native.CreateWindowExW(Native.WS_EX_CONTROLPARENT, ClassName, Title, Style,
            Native.CW_USEDEFAULT, Native.CW_USEDEFAULT, frame.Width, frame.Height, 0, 0, instance, 0);
        if (_window == 0)
            throw new Win32Exception(Marshal.GetLastPInvokeError());

        _start = Button(instance, StartButton, "Start", 0, Native.BS_PUSHBUTTON);
        _stop = Button(instance, StopButton, "Stop", ButtonWidth + ButtonGap, Native.BS_PUSHBUTTON);
        Button(instance, HideButton, "Hide", ClientWidth - 2 * Margin - ButtonWidth, Native.BS_DEFPUSHBUTTON);
        Native.EnableWindow(_start, false);
        Native.EnableWindow(_stop, false);

        // Awaits in RefreshAsync continue on this thread through the message loop.
        _context = new WindowContext(_window);
        SynchronizationContext.SetSynchronizationContext(_context);

        Native.ShowWindow(_window, Native.SW_SHOWNORMAL);
        Native.UpdateWindow(_window);

        if (Native.SetTimer(_window, RefreshTimer, RefreshMilliseconds, 0) == 0)
            throw new Win32Exception(Marshal.GetLastPInvokeError());
        _ = RefreshAsync();
        }
    }
