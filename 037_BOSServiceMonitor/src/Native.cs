/*
 * Gathers the Win32 constants, structures and entry points that a window, its message loop, its
 * painting and its notification-area icon need, bound through source-generated LibraryImport,
 * which is why the class is partial and unsafe. The structures hold only blittable fields
 * (integers, handles, raw pointers, fixed inline buffers and an unmanaged function pointer), so
 * callers pass them by address without any marshalling step. Win32 sets the order of use: a class
 * registered with RegisterClassExW can then be named in CreateWindowExW, the window receives
 * messages through GetMessageW, TranslateMessage and DispatchMessageW, and every BeginPaint is
 * matched by EndPaint. Imports marked SetLastError keep the Win32 error code for
 * Marshal.GetLastPInvokeError after a failed call.
 */
using System;
using System.Runtime.InteropServices;

namespace BOSServiceMonitor;

/// <summary>
/// The Win32 functions, structures and constants the monitor window uses (user32, gdi32, shell32, kernel32).
/// </summary>
internal static unsafe partial class Native
    {
    /// <summary>
    /// The library names are constants because attribute arguments must be compile-time constants.
    /// </summary>
    private const String User32 = "user32.dll";
    private const String Gdi32 = "gdi32.dll";
    private const String Shell32 = "shell32.dll";
    private const String Kernel32 = "kernel32.dll";

    // Window messages.
    public const UInt32 WM_DESTROY = 0x0002;
    public const UInt32 WM_SIZE = 0x0005;
    public const UInt32 WM_PAINT = 0x000F;
    public const UInt32 WM_SETCURSOR = 0x0020;
    public const UInt32 WM_SETFONT = 0x0030;
    public const UInt32 WM_COMMAND = 0x0111;
    public const UInt32 WM_TIMER = 0x0113;
    public const UInt32 WM_LBUTTONUP = 0x0202;
    public const UInt32 WM_RBUTTONUP = 0x0205;
    /// <summary>
    /// WM_APP is the first message number free for private use, so private messages are formed as
    /// WM_APP plus an offset, staying below 0xC000.
    /// </summary>
    public const UInt32 WM_APP = 0x8000;

    // WM_SIZE kind, WM_SETCURSOR hit test, dialog command.
    public const Int32 SIZE_MINIMIZED = 1;
    public const Int32 HTCLIENT = 1;
    public const Int32 IDCANCEL = 2;

    // Window styles.
    public const UInt32 WS_OVERLAPPED = 0x00000000;
    public const UInt32 WS_CAPTION = 0x00C00000;
    public const UInt32 WS_SYSMENU = 0x00080000;
    public const UInt32 WS_MINIMIZEBOX = 0x00020000;
    public const UInt32 WS_CHILD = 0x40000000;
    public const UInt32 WS_VISIBLE = 0x10000000;
    public const UInt32 WS_TABSTOP = 0x00010000;
    public const UInt32 WS_EX_CONTROLPARENT = 0x00010000;

    // Button styles.
    public const UInt32 BS_PUSHBUTTON = 0x00000000;
    public const UInt32 BS_DEFPUSHBUTTON = 0x00000001;

    // Window class.
    public const UInt32 CS_HREDRAW = 0x0002;
    public const UInt32 CS_VREDRAW = 0x0001;
    public const Int32 COLOR_WINDOW = 5;
    /// <summary>
    /// 0x80000000 does not fit in Int32, so unchecked reinterprets the bits as Int32.MinValue;
    /// passed as x or width, it lets CreateWindowExW choose the position or size.
    /// </summary>
    public const Int32 CW_USEDEFAULT = unchecked((Int32)0x80000000);

    // ShowWindow commands.
    public const Int32 SW_HIDE = 0;
    public const Int32 SW_SHOWNORMAL = 1;
    public const Int32 SW_RESTORE = 9;

    // Message boxes.
    public const UInt32 MB_OK = 0x00000000;
    public const UInt32 MB_ICONERROR = 0x00000010;

    // Drawing.
    public const Int32 TRANSPARENT = 1;
    public const UInt32 DT_CENTER = 0x00000001;
    public const UInt32 DT_CALCRECT = 0x00000400;
    public const UInt32 DT_NOPREFIX = 0x00000800;
    public const UInt32 DI_NORMAL = 0x0003;

    // Fonts.
    public const Int32 FW_NORMAL = 400;
    public const UInt32 DEFAULT_CHARSET = 1;
    public const UInt32 CLEARTYPE_QUALITY = 5;

    // Icons and cursors (MAKEINTRESOURCE ids).
    public const nint IDI_APPLICATION = 32512;
    /// <summary>
    /// These are resource ids, not handles: passed with a null instance to LoadCursorW or
    /// LoadImageW, they select a system cursor or icon. IDI_APPLICATION and IDC_ARROW can share
    /// 32512 because icons and cursors are separate namespaces.
    /// </summary>
    public const nint IDC_ARROW = 32512;
    public const nint IDC_HAND = 32649;
    public const UInt32 IMAGE_ICON = 1;
    /// <summary>
    /// With LR_SHARED, LoadImageW returns a handle owned by the system that the caller must not
    /// destroy.
    /// </summary>
    public const UInt32 LR_SHARED = 0x00008000;
    /// <summary>
    /// The small-icon width and height from GetSystemMetrics give the size to request for a tray or
    /// caption icon.
    /// </summary>
    public const Int32 SM_CXSMICON = 49;
    public const Int32 SM_CYSMICON = 50;

    // Notification area.
    public const UInt32 NIM_ADD = 0x00000000;
    public const UInt32 NIM_MODIFY = 0x00000001;
    public const UInt32 NIM_DELETE = 0x00000002;
    /// <summary>
    /// The NIF_ flags tell Shell_NotifyIconW which NOTIFYICONDATAW fields are valid; a field
    /// without its flag is ignored.
    /// </summary>
    public const UInt32 NIF_MESSAGE = 0x00000001;
    public const UInt32 NIF_ICON = 0x00000002;
    public const UInt32 NIF_TIP = 0x00000004;

    /// <summary>
    /// Matches the native POINT layout. GetCursorPos fills it in screen coordinates, and
    /// ScreenToClient converts it in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
        {
        public Int32 X;
        public Int32 Y;
        }

    /// <summary>
    /// Uses the same field order as the native RECT. Right and Bottom are exclusive edges, which
    /// Width, Height and Contains rely on.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
        {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;
        public Int32 Bottom;

        public RECT(Int32 left, Int32 top, Int32 right, Int32 bottom)
            {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            }

        /// <summary>
        /// For RECT(10, 20, 110, 70), Width is 100 and Height is 50, and Contains(110, 30) is false
        /// because the right edge lies outside.
        /// </summary>
        public readonly Int32 Width => Right - Left;

        public readonly Int32 Height => Bottom - Top;

        /// <summary>
        /// True when the point lies inside (right and bottom edges excluded, like PtInRect).
        /// </summary>
        public readonly Boolean Contains(Int32 x, Int32 y)
            => x >= Left && x < Right && y >= Top && y < Bottom;
        }

    /// <summary>
    /// GetMessageW fills this, and it is passed unchanged to IsDialogMessageW, TranslateMessage and
    /// DispatchMessageW. pt is the cursor position in screen coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
        {
        public IntPtr hwnd;
        public UInt32 message;
        public IntPtr wParam;
        public IntPtr lParam;
        public UInt32 time;
        public POINT pt;
        }

    /// <summary>
    /// BeginPaint fills this, and EndPaint must receive the same instance. rcPaint is the area that
    /// needs repainting, in client coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PAINTSTRUCT
        {
        public IntPtr hdc;
        public Int32 fErase;
        public RECT rcPaint;
        public Int32 fRestore;
        public Int32 fIncUpdate;
        /// <summary>
        /// A fixed buffer keeps the 32 reserved bytes inline, so the struct stays blittable and has
        /// its native size.
        /// </summary>
        public fixed Byte rgbReserved[32];
        }

    [StructLayout(LayoutKind.Sequential)]
    public struct WNDCLASSEXW
        {
        /// <summary>
        /// cbSize must be set to sizeof(WNDCLASSEXW) before RegisterClassExW, which fails
        /// otherwise.
        /// </summary>
        public UInt32 cbSize;
        public UInt32 style;
        /// <summary>
        /// This is an unmanaged function pointer rather than a delegate. Its target must be a
        /// static method marked UnmanagedCallersOnly, so no delegate object has to be kept alive
        /// while the class is registered.
        /// </summary>
        public delegate* unmanaged<IntPtr, UInt32, IntPtr, IntPtr, IntPtr> lpfnWndProc;
        public Int32 cbClsExtra;
        public Int32 cbWndExtra;
        public IntPtr hInstance;
        public IntPtr hIcon;
        public IntPtr hCursor;
        public IntPtr hbrBackground;
        /// <summary>
        /// Char pointers instead of strings keep the struct blittable; the class name they point to
        /// must stay fixed in memory while RegisterClassExW runs.
        /// </summary>
        public Char* lpszMenuName;
        public Char* lpszClassName;
        public IntPtr hIconSm;
        }

    /// <summary>
    /// This layout, extending up to hBalloonIcon, is the largest form of NOTIFYICONDATAW. The
    /// cbSize value, set from sizeof, tells the shell which form it receives.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NOTIFYICONDATAW
        {
        public UInt32 cbSize;
        public IntPtr hWnd;
        public UInt32 uID;
        public UInt32 uFlags;
        public UInt32 uCallbackMessage;
        public IntPtr hIcon;
        /// <summary>
        /// Holds 128 UTF-16 characters including the terminating null, so a tooltip has at most 127
        /// characters.
        /// </summary>
        public fixed Char szTip[128];
        public UInt32 dwState;
        public UInt32 dwStateMask;
        public fixed Char szInfo[256];
        public UInt32 uTimeoutOrVersion;
        public fixed Char szInfoTitle[64];
        public UInt32 dwInfoFlags;
        public Guid guidItem;
        public IntPtr hBalloonIcon;
        }

    /// <summary>
    /// Low 16 bits of a message parameter, unsigned (command ids, hit-test codes, tray events).
    /// </summary>
    public static Int32 LOWORD(IntPtr value)
        => unchecked((Int32)((Int64)value & 0xFFFF));

    /// <summary>
    /// Low 16 bits of a message parameter as a signed value (the x of a mouse position).
    /// </summary>
    public static Int32 SignedLOWORD(IntPtr value)
        => unchecked((Int16)(Int64)value);

    /// <summary>
    /// Bits 16 to 31 of a message parameter as a signed value (the y of a mouse position).
    /// </summary>
    public static Int32 SignedHIWORD(IntPtr value)
        => unchecked((Int16)((Int64)value >> 16));

    // kernel32

    [LibraryImport(Kernel32, StringMarshalling = StringMarshalling.Utf16, SetLastError = true)]
    public static partial IntPtr GetModuleHandleW(String? moduleName);

    // user32: window class, window and message loop

    [LibraryImport(User32, SetLastError = true)]
    public static partial UInt16 RegisterClassExW(WNDCLASSEXW* windowClass);

    /// <summary>
    /// Returns zero on failure and keeps the reason for GetLastPInvokeError. param reaches the
    /// window procedure with WM_CREATE.
    /// </summary>
    [LibraryImport(User32, StringMarshalling = StringMarshalling.Utf16, SetLastError = true)]
    public static partial IntPtr CreateWindowExW(UInt32 exStyle, String className, String windowName, UInt32 style,
        Int32 x, Int32 y, Int32 width, Int32 height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

    /// <summary>
    /// Grows a client-area rectangle in place to the outer window size for the given styles, so a
    /// window can be created with an exact client size.
    /// </summary>
    [LibraryImport(User32, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean AdjustWindowRectEx(RECT* rect, UInt32 style, [MarshalAs(UnmanagedType.Bool)] Boolean menu, UInt32 exStyle);

    /// <summary>
    /// Messages that a window procedure does not handle must be passed here to get default
    /// behaviour, such as closing from the system menu.
    /// </summary>
    [LibraryImport(User32)]
    public static partial IntPtr DefWindowProcW(IntPtr window, UInt32 message, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// A null argument matches any class or title; the call returns zero when no top-level window
    /// matches.
    /// </summary>
    [LibraryImport(User32, StringMarshalling = StringMarshalling.Utf16)]
    public static partial IntPtr FindWindowW(String? className, String? windowName);

    /// <summary>
    /// Returns the same number in every process for the same name, which lets separate processes
    /// agree on a message; it returns zero on failure.
    /// </summary>
    [LibraryImport(User32, StringMarshalling = StringMarshalling.Utf16, SetLastError = true)]
    public static partial UInt32 RegisterWindowMessageW(String name);

    /// <summary>
    /// Returns Int32, not Boolean: the result is -1 on error, 0 when WM_QUIT arrives and positive
    /// otherwise, so a loop that tests only for nonzero would also continue on -1.
    /// </summary>
    [LibraryImport(User32)]
    public static partial Int32 GetMessageW(MSG* message, IntPtr window, UInt32 filterMin, UInt32 filterMax);

    /// <summary>
    /// Returns true when it has handled the message (Tab, Enter or Escape among child controls);
    /// such a message must not then be translated or dispatched again.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean IsDialogMessageW(IntPtr dialog, MSG* message);

    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean TranslateMessage(MSG* message);

    [LibraryImport(User32)]
    public static partial IntPtr DispatchMessageW(MSG* message);

    /// <summary>
    /// Queues the message and returns at once, so the message may be handled after the caller moves
    /// on. SendMessageW waits for the window procedure instead and returns its result.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean PostMessageW(IntPtr window, UInt32 message, IntPtr wParam, IntPtr lParam);

    [LibraryImport(User32)]
    public static partial IntPtr SendMessageW(IntPtr window, UInt32 message, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Posts WM_QUIT, which makes GetMessageW return 0 and ends the loop; the exit code arrives in
    /// the message's wParam.
    /// </summary>
    [LibraryImport(User32)]
    public static partial void PostQuitMessage(Int32 exitCode);

    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean ShowWindow(IntPtr window, Int32 command);

    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean UpdateWindow(IntPtr window);

    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean SetForegroundWindow(IntPtr window);

    /// <summary>
    /// Lets the process with that id take the foreground through SetForegroundWindow, which the
    /// system may otherwise refuse.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean AllowSetForegroundWindow(UInt32 processId);

    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean EnableWindow(IntPtr window, [MarshalAs(UnmanagedType.Bool)] Boolean enable);

    [LibraryImport(User32, StringMarshalling = StringMarshalling.Utf16)]
    public static partial Int32 MessageBoxW(IntPtr owner, String text, String caption, UInt32 type);

    // user32: timer, DPI, cursor, icons

    [LibraryImport(User32, SetLastError = true)]
    public static partial UIntPtr SetTimer(IntPtr window, UIntPtr id, UInt32 milliseconds, IntPtr timerProc);

    /// <summary>
    /// With a window and a null timer procedure, each SetTimer period posts WM_TIMER with the id in
    /// wParam. KillTimer must receive the same window and id.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean KillTimer(IntPtr window, UIntPtr id);

    /// <summary>
    /// The system DPI is 96 at 100% scaling. Dividing by 96 gives the scale factor: 144 gives 1.5,
    /// so a 16-pixel margin becomes 24.
    /// </summary>
    [LibraryImport(User32)]
    public static partial UInt32 GetDpiForSystem();

    [LibraryImport(User32)]
    public static partial Int32 GetSystemMetrics(Int32 index);

    [LibraryImport(User32)]
    public static partial IntPtr LoadCursorW(IntPtr instance, IntPtr cursorName);

    /// <summary>
    /// Called while handling WM_SETCURSOR when the low word of lParam is HTCLIENT, it changes the
    /// cursor over the client area. It returns the previous cursor.
    /// </summary>
    [LibraryImport(User32)]
    public static partial IntPtr SetCursor(IntPtr cursor);

    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean GetCursorPos(POINT* point);

    /// <summary>
    /// Converts a screen point in place to the window's client coordinates, so a GetCursorPos
    /// result can be tested against client rectangles with RECT.Contains.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean ScreenToClient(IntPtr window, POINT* point);

    /// <summary>
    /// name is a resource id passed in a pointer-sized value. Sizes from SM_CXSMICON and
    /// SM_CYSMICON select the small image of an icon.
    /// </summary>
    [LibraryImport(User32)]
    public static partial IntPtr LoadImageW(IntPtr instance, IntPtr name, UInt32 type, Int32 width, Int32 height, UInt32 load);

    // user32: painting

    [LibraryImport(User32)]
    public static partial IntPtr BeginPaint(IntPtr window, PAINTSTRUCT* paint);

    /// <summary>
    /// BeginPaint validates the update region and returns the DC, and EndPaint with the same
    /// PAINTSTRUCT releases it, so each WM_PAINT needs both calls, in that order.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean EndPaint(IntPtr window, PAINTSTRUCT* paint);

    /// <summary>
    /// A null rect invalidates the whole client area. The repaint happens later through WM_PAINT,
    /// not during this call.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean InvalidateRect(IntPtr window, RECT* rect, [MarshalAs(UnmanagedType.Bool)] Boolean erase);

    /// <summary>
    /// A count of -1 means the text is null-terminated. With DT_CALCRECT the call draws nothing and
    /// only adjusts rect to fit the text, so a layout can be measured before drawing.
    /// </summary>
    [LibraryImport(User32, StringMarshalling = StringMarshalling.Utf16)]
    public static partial Int32 DrawTextW(IntPtr dc, String text, Int32 count, RECT* rect, UInt32 format);

    /// <summary>
    /// DI_NORMAL draws the icon through its mask, so the background shows around it; width and
    /// height scale the image.
    /// </summary>
    [LibraryImport(User32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean DrawIconEx(IntPtr dc, Int32 x, Int32 y, IntPtr icon, Int32 width, Int32 height,
        UInt32 step, IntPtr flickerFreeBrush, UInt32 flags);

    // gdi32

    [LibraryImport(Gdi32, StringMarshalling = StringMarshalling.Utf16)]
    public static partial IntPtr CreateFontW(Int32 height, Int32 width, Int32 escapement, Int32 orientation, Int32 weight,
        UInt32 italic, UInt32 underline, UInt32 strikeOut, UInt32 charSet, UInt32 outPrecision, UInt32 clipPrecision,
        UInt32 quality, UInt32 pitchAndFamily, String faceName);

    /// <summary>
    /// Returns the object it replaced, which should be selected back before the DC is released.
    /// </summary>
    [LibraryImport(Gdi32)]
    public static partial IntPtr SelectObject(IntPtr dc, IntPtr gdiObject);

    /// <summary>
    /// TRANSPARENT leaves the background behind the glyphs unpainted when text is drawn.
    /// </summary>
    [LibraryImport(Gdi32)]
    public static partial Int32 SetBkMode(IntPtr dc, Int32 mode);

    /// <summary>
    /// color is a COLORREF in 0x00BBGGRR order, with red in the low byte, so 0x000000FF is pure
    /// red.
    /// </summary>
    [LibraryImport(Gdi32)]
    public static partial UInt32 SetTextColor(IntPtr dc, UInt32 color);

    // shell32

    [LibraryImport(Shell32)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static partial Boolean Shell_NotifyIconW(UInt32 message, NOTIFYICONDATAW* data);
    }
