/*
 * Runs a native Win32 window that watches the bOS Windows service. A one-second timer polls the
 * service state and the port settings, enables Start or Stop to match, and repaints centered text
 * and clickable links. Messages from the loop in Run pass through the static WindowProcedure to
 * the instance in _current, then to Handle and Command. Minimizing, Hide or Escape swaps the
 * window for a notification-area icon. Clicking that icon, or a ShowRequest posted by ShowRunning
 * to a window found by class name, brings the window back. WindowContext queues posted callbacks
 * and runs them on the window thread when RunContinuations arrives.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Helpers;
using BOSServer.Helpers;

namespace BOSServiceMonitor;

internal sealed partial class MonitorWindow
    {
    public const String Title = "bOS Service Monitor";

    /// <summary>
    /// ShowRunning looks for an existing monitor window by this class name.
    /// </summary>
    private const String ClassName = "BOSServiceMonitor";
    private const String ServiceName = "RenriLia bOS Service";

    private const Int32 HideButton = 1;
    private const Int32 StartButton = 101;
    private const Int32 StopButton = 102;

    private const UIntPtr RefreshTimer = 1;
    private const UInt32 RefreshMilliseconds = 1000;

    /// <summary>
    /// Private messages are offsets from WM_APP so Handle can tell them apart from system messages.
    /// </summary>
    private const UInt32 TrayCallback = unchecked(Native.WM_APP + 1);
    private const UInt32 ShowRequest = unchecked(Native.WM_APP + 2);
    private const UInt32 RunContinuations = unchecked(Native.WM_APP + 3);

    private const UInt32 TrayIconId = 1;
    private const UInt32 Style = Native.WS_OVERLAPPED | Native.WS_CAPTION | Native.WS_SYSMENU | Native.WS_MINIMIZEBOX;

    private const Int32 ClientWidth = 369;
    private const Int32 ClientHeight = 333;
    private const Int32 Margin = 10;

    /// <summary>
    /// An unmanaged callback cannot capture an instance, so WindowProcedure reads the monitor from
    /// here. Messages for any other handle, including any that arrive before _window is set, go to
    /// DefWindowProcW.
    /// </summary>
    private static MonitorWindow? _current;

    /// <summary>
    /// System DPI, relative to a 96-DPI baseline; Scale uses it for every layout value.
    /// </summary>
    private readonly Int32 _dpi = unchecked((Int32)Native.GetDpiForSystem());
    private readonly String _version = Instance.GlobalVariables.GetBosBuildVersionString();
    /// <summary>
    /// Explorer broadcasts this message when the taskbar is recreated, which clears existing tray
    /// icons.
    /// </summary>
    private readonly UInt32 _taskbarCreated = Native.RegisterWindowMessageW("TaskbarCreated");

    private WindowContext? _context;
    private IntPtr _window;
    private IntPtr _start;
    private IntPtr _stop;
    private IntPtr _textFont;
    private IntPtr _linkFont;
    private IntPtr _buttonFont;
    private IntPtr _icon;
    private IntPtr _smallIcon;
    private IntPtr _hand;

    /// <summary>
    /// Empty until the first refresh; an empty URL gives an empty link rectangle, so nothing is
    /// clickable.
    /// </summary>
    private String _status = "";
    private String _http = "";
    private String _https = "";

    /// <summary>
    /// Hit-test rectangles recorded by Paint. They stay empty until the first paint.
    /// </summary>
    private Native.RECT _websiteLink;
    private Native.RECT _httpLink;
    private Native.RECT _httpsLink;

    private Boolean _inTray;
    /// <summary>
    /// Stops a timer tick from starting a second refresh while an earlier one is still awaiting the
    /// port settings.
    /// </summary>
    private Boolean _refreshing;
    /// <summary>
    /// Limits the status error box to one per run, so a failure repeated every second does not keep
    /// popping it up.
    /// </summary>
    private Boolean _errorShown;

    public static unsafe Int32 Run()
        {
        MonitorWindow monitor = new MonitorWindow();
        _current = monitor;
        monitor.Create();

        Native.MSG message = default;
        // GetMessageW returns 0 for WM_QUIT and -1 on failure; both end the loop. The exit code is
        // WM_QUIT's wParam, which is 0 from WM_DESTROY.
        while (Native.GetMessageW(&message, 0, 0, 0) > 0)
            {
            // IsDialogMessageW provides Tab navigation between the buttons and turns Escape into
            // an IDCANCEL command.
            if (!Native.IsDialogMessageW(monitor._window, &message))
                {
                Native.TranslateMessage(&message);
                Native.DispatchMessageW(&message);
                }
            }

        return unchecked((Int32)message.wParam);
        }

    public static void ShowRunning()
        {
        IntPtr existing = Native.FindWindowW(ClassName, null);
        if (existing == 0)
            return;

        // Lets the process that owns the found window take the foreground when ShowFromTray calls
        // SetForegroundWindow.
        Native.AllowSetForegroundWindow(UInt32.MaxValue);
        Native.PostMessageW(existing, ShowRequest, 0, 0);
        }

    [UnmanagedCallersOnly]
    private static IntPtr WindowProcedure(IntPtr window, UInt32 message, IntPtr wParam, IntPtr lParam)
        {
        // Exceptions must not cross the unmanaged boundary, so they are shown in a message box and
        // default processing still runs.
        try
            {
            MonitorWindow? monitor = _current;
            if (monitor != null && monitor._window == window)
                {
                IntPtr? result = monitor.Handle(message, wParam, lParam);
                if (result.HasValue)
                    return result.Value;
                }
            }
        catch (Exception exception)
            {
            Native.MessageBoxW(window, exception.Message, Title, Native.MB_ICONERROR);
            }

        return Native.DefWindowProcW(window, message, wParam, lParam);
        }

    /// <summary>
    /// Returns null to let DefWindowProcW handle the message; any value is returned to Windows as
    /// the result.
    /// </summary>
    private IntPtr? Handle(UInt32 message, IntPtr wParam, IntPtr lParam)
        {
        switch (message)
            {
            case Native.WM_PAINT:
                Paint();
                return 0;

            // The task is discarded; RefreshAsync catches its own exceptions.
            case Native.WM_TIMER when wParam == unchecked((IntPtr)RefreshTimer):
                _ = RefreshAsync();
                return 0;

            case RunContinuations:
                _context?.Run();
                return 0;

            case Native.WM_COMMAND:
                return Command(Native.LOWORD(wParam));

            case Native.WM_SIZE when wParam == Native.SIZE_MINIMIZED:
                HideToTray();
                return 0;

            // WM_SETCURSOR has no coordinates, so LinkUnderCursor reads the cursor position.
            // Returning 1 keeps the hand cursor; otherwise default handling sets the arrow.
            case Native.WM_SETCURSOR when wParam == _window && Native.LOWORD(lParam) == Native.HTCLIENT:
                if (LinkUnderCursor() != null)
                    {
                    Native.SetCursor(_hand);
                    return 1;
                    }
                break;

            case Native.WM_LBUTTONUP:
                {
                // Coordinates are read as signed because client coordinates can be negative.
                String? url = LinkAt(Native.SignedLOWORD(lParam), Native.SignedHIWORD(lParam));
                if (url != null)
                    Open(url);
                return 0;
                }

            case TrayCallback:
                // The low word of lParam holds the mouse message over the icon; either button
                // release restores the window.
                UInt32 eventType = (UInt32)Native.LOWORD(lParam);
                if (eventType == Native.WM_LBUTTONUP || eventType == Native.WM_RBUTTONUP)
                    ShowFromTray();
                return 0;

            case ShowRequest:
                ShowFromTray();
                return 0;

            case Native.WM_DESTROY:
                Native.KillTimer(_window, RefreshTimer);
                if (_inTray)
                    NotifyIcon(Native.NIM_DELETE);
                Native.PostQuitMessage(0);
                return 0;
            }

        // Re-adds the icon after a taskbar restart, but only while the window is hidden in the
        // tray.
        if (message == _taskbarCreated && _inTray)
            NotifyIcon(Native.NIM_ADD);

        return null;
        }

    private IntPtr? Command(Int32 id)
        {
        switch (id)
            {
            case HideButton:
            case Native.IDCANCEL:
                HideToTray();
                return 0;

            case StartButton:
                Control(start: true);
                return 0;

            case StopButton:
                Control(start: false);
                return 0;
            }

        return null;
        }

    private async Task RefreshAsync()
        {
        if (_refreshing)
            return;

        _refreshing = true;
        try
            {
            using ServiceController service = new ServiceController(ServiceName);
            ServiceControllerStatus status = service.Status;
            (Int32 httpPort, Int32 httpsPort) = await PortSettings.ReadOrCreateAsync();

            // Start is enabled only when the service is stopped, Stop only when it is running or
            // paused; pending states disable both.
            Native.EnableWindow(_start, status == ServiceControllerStatus.Stopped);
            Native.EnableWindow(_stop, status is ServiceControllerStatus.Running or ServiceControllerStatus.Paused);
            Display($"bOS Service {status}", $"http://localhost:{httpPort}/", $"https://localhost:{httpsPort}/");
            }
        catch (Exception exception)
            {
            Native.EnableWindow(_start, false);
            Native.EnableWindow(_stop, false);
            // Empty URLs make Paint record empty rectangles, so the links stop responding while
            // the error lasts.
            Display("bOS Service Error", "", "");

            if (!_errorShown)
                {
                _errorShown = true;
                Native.MessageBoxW(_window, $"Error getting service status. {exception.Message}", Title, Native.MB_ICONERROR);
                }
            }
        finally
            {
            _refreshing = false;
            }
        }

    private unsafe void Display(String status, String http, String https)
        {
        // Skips the repaint when nothing changed, so the one-second poll does not redraw the
        // window every tick.
        if (status == _status && http == _http && https == _https)
            return;

        Boolean statusChanged = status != _status;

        _status = status;
        _http = http;
        _https = https;
        Native.InvalidateRect(_window, null, true);

        // The tray tip shows only the status, so a change in URL alone does not update the icon.
        if (_inTray && statusChanged)
            NotifyIcon(Native.NIM_MODIFY);
        }

    private unsafe void Paint()
        {
        Native.PAINTSTRUCT paint;
        IntPtr dc = Native.BeginPaint(_window, &paint);
        try
            {
            Native.SetBkMode(dc, Native.TRANSPARENT);
            Native.SetTextColor(dc, Rgb(0, 0, 0));

            // The layout is in 96-DPI units, stacked as icon 0–103, website 103–135, version
            // 135–172, status 172–209, HTTP 209–225 and HTTPS 225–241.
            Int32 icon = Scale(64);
            Native.RECT iconBand = Band(top: 0, height: 103);
            Native.DrawIconEx(dc, iconBand.Left + (iconBand.Width - icon) / 2, iconBand.Top + (iconBand.Height - icon) / 2,
                _icon, icon, icon, 0, 0, Native.DI_NORMAL);

            // Link text uses the link font, and the rectangles it returns become the click targets
            // for LinkAt. The previous font is restored before EndPaint.
            IntPtr previousFont = Native.SelectObject(dc, _linkFont);
            _websiteLink = Centered(dc, Instance.GlobalVariables.WebsiteName, Band(103, 32));
            _httpLink = Centered(dc, _http, Band(209, 16));
            _httpsLink = Centered(dc, _https, Band(225, 16));

            Native.SelectObject(dc, _textFont);
            Centered(dc, $"RenriLia bOS Server\nVersion {_version}", Band(135, 37));
            Centered(dc, _status, Band(172, 37));
            Native.SelectObject(dc, previousFont);
            }
        finally
            {
            Native.EndPaint(_window, &paint);
            }
        }

    /// <summary>
    /// A full-width strip inside the margins. At 96 DPI, Band(209, 16) is left 10, top 219, right
    /// 359, bottom 235.
    /// </summary>
    private Native.RECT Band(Int32 top, Int32 height)
        => new Native.RECT(
            Scale(Margin),
            Scale(Margin + top),
            Scale(ClientWidth - Margin),
            Scale(Margin + top + height));

    /// <summary>
    /// DT_CALCRECT only measures the text within the band's width. The measured box is then
    /// centered on both axes, drawn, and returned as the text's clickable area.
    /// </summary>
    private static unsafe Native.RECT Centered(IntPtr dc, String text, Native.RECT band)
        {
        // Empty text returns an empty rectangle, which contains no point.
        if (text.Length == 0)
            return default;

        Native.RECT measured = band;
        Native.DrawTextW(dc, text, -1, &measured, Native.DT_CENTER | Native.DT_NOPREFIX | Native.DT_CALCRECT);

        Int32 left = band.Left + (band.Width - measured.Width) / 2;
        Int32 top = band.Top + (band.Height - measured.Height) / 2;
        Native.RECT bounds = new Native.RECT(left, top, left + measured.Width, top + measured.Height);
        Native.DrawTextW(dc, text, -1, &bounds, Native.DT_CENTER | Native.DT_NOPREFIX);

        return bounds;
        }

    /// <summary>
    /// Checked in paint order; the bands do not overlap, so at most one link matches.
    /// </summary>
    private String? LinkAt(Int32 x, Int32 y)
        {
        if (_websiteLink.Contains(x, y))
            return Instance.GlobalVariables.WebsiteUrl;
        if (_httpLink.Contains(x, y))
            return _http;
        if (_httpsLink.Contains(x, y))
            return _https;

        return null;
        }

    private unsafe String? LinkUnderCursor()
        {
        Native.POINT cursor;
        Native.GetCursorPos(&cursor);
        Native.ScreenToClient(_window, &cursor);
        return LinkAt(cursor.X, cursor.Y);
        }

    private void Open(String url)
        {
        try
            {
            // Shell execution opens the URL with its registered handler. The returned Process, if
            // any, is disposed at once because it is not needed.
            ProcessStartInfo startInfo = new ProcessStartInfo(url) { UseShellExecute = true };
            Process.Start(startInfo)?.Dispose();
            }
        catch (Win32Exception exception)
            {
            Native.MessageBoxW(_window, exception.Message, Title, Native.MB_ICONERROR);
            }
        }

    private void HideToTray()
        {
        // Repeated hide requests do nothing, so no second NIM_ADD is sent.
        if (_inTray)
            return;

        _inTray = true;
        // The icon is added before hiding, so the window can be reached again.
        NotifyIcon(Native.NIM_ADD);
        Native.ShowWindow(_window, Native.SW_HIDE);
        }

    private void ShowFromTray()
        {
        if (_inTray)
            {
            _inTray = false;
            NotifyIcon(Native.NIM_DELETE);
            }

        // SW_RESTORE also undoes a minimize, which is how a minimized window arrives in the tray.
        Native.ShowWindow(_window, Native.SW_RESTORE);
        Native.SetForegroundWindow(_window);
        }

    private unsafe void NotifyIcon(UInt32 action)
        {
        // Add, modify and delete all use the same structure; Windows identifies the icon by hWnd
        // together with uID.
        Native.NOTIFYICONDATAW icon = new Native.NOTIFYICONDATAW
            {
            cbSize = (UInt32)sizeof(Native.NOTIFYICONDATAW),
            hWnd = _window,
            uID = TrayIconId,
            uFlags = Native.NIF_MESSAGE | Native.NIF_ICON | Native.NIF_TIP,
            uCallbackMessage = TrayCallback,
            hIcon = _smallIcon
            };

        // szTip holds 128 chars including the terminator. At most 127 are copied, so the last char
        // stays zero from initialization.
        ReadOnlySpan<Char> tip = _status.AsSpan(0, Math.Min(_status.Length, 127));
        tip.CopyTo(new Span<Char>(icon.szTip, 128));

        Native.Shell_NotifyIconW(action, &icon);
        }

    private IntPtr Button(IntPtr instance, Int32 id, String text, Int32 left, UInt32 kind)
        {
        // All buttons share one row at y 295 with height 28, ending at 323 inside the 333-unit
        // client height.
        IntPtr button = Native.CreateWindowExW(0, "BUTTON", text,
            Native.WS_CHILD | Native.WS_VISIBLE | Native.WS_TABSTOP | kind,
            Scale(Margin + left), Scale(295), Scale(ButtonWidth), Scale(28),
            _window, id, instance, 0);
        Native.SendMessageW(button, Native.WM_SETFONT, _buttonFont, 1);
        return button;
        }

    private IntPtr Font(String face, Int32 pixels, Boolean underline)
        => Native.CreateFontW(-Scale(pixels), 0, 0, 0, Native.FW_NORMAL, 0,
            underline ? 1u : 0u, 0, Native.DEFAULT_CHARSET, 0, 0,
            Native.CLEARTYPE_QUALITY, 0, face);

    private static IntPtr Icon(IntPtr instance, Int32 width, Int32 height)
    {
        // Tries the module's own icon first and falls back to the shared system default
        // application icon.
        IntPtr icon = Native.LoadImageW(instance, Native.IDI_APPLICATION, Native.IMAGE_ICON, width, height, 0);
        return icon != 0 ? icon : Native.LoadImageW(0, Native.IDI_APPLICATION, Native.IMAGE_ICON, width, height, Native.LR_SHARED);
    }

    /// <summary>
    /// Adding 48 (half of 96) rounds to the nearest pixel. At 144 DPI, Scale(64) = (9216 + 48) / 96
    /// = 96.
    /// </summary>
    private Int32 Scale(Int32 pixels)
        => (pixels * _dpi + 48) / 96;

    private static UInt32 Rgb(Byte red, Byte green, Byte blue)
        => (UInt32)red | ((UInt32)green << 8) | ((UInt32)blue << 16);

    /// <summary>
    /// Any thread can post callbacks here. They run on the window thread once the RunContinuations
    /// message is dispatched.
    /// </summary>
    private sealed class WindowContext : SynchronizationContext
        {
        private IntPtr _window;
        private readonly ConcurrentQueue<(SendOrPostCallback Callback, Object? State)> _posted = new ConcurrentQueue<(SendOrPostCallback, Object?)>();

        public WindowContext(IntPtr window)
            {
            _window = window;
            }

        public override void Post(SendOrPostCallback callback, Object? state)
            {
            _posted.Enqueue((callback, state));
            // Posts one message per callback. Run drains the whole queue, so later messages may
            // find it empty, which is harmless.
            Native.PostMessageW(_window, RunContinuations, 0, 0);
            }

        /// <summary>
        /// Copies share this queue and window, so every post ends up in the same place.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        public void Run()
            {
            // Callbacks enqueued while draining run in the same pass.
            while (_posted.TryDequeue(out var item))
                item.Callback(item.State);
            }
        }
    }
