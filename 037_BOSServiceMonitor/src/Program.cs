using System.ServiceProcess;

namespace BOSServiceMonitor;

/// <summary>
/// Entry point of the bOS service monitor window.
///
/// Single instance enforced via a named Mutex; second launch just
/// brings the existing window forward.
/// </summary>
internal static class Program
{
    private const string MutexName = "Local\\8b0e121a-7688-458d-b943-6063d57dde0f";

    /// <summary>
    /// Required for the window and message box on this thread.
    /// </summary>
    [STAThread]
    private static int Main()
    {
        // The mutex stays owned until this using scope ends, so it blocks other launches for the
        // whole Run call. The "Local\" prefix limits that to the current session.
        using var mutex = new Mutex(initiallyOwned: true, MutexName, out var createdNew);
        if (!createdNew)
        {
            MonitorWindow.ShowRunning();
            return 0;
        }

        try
        {
            return MonitorWindow.Run();
        }
        catch (Exception ex)
        {
            // Window handle 0 means the box has no owner window.
            Native.MessageBoxW(0, ex.Message, "bOS Service Monitor", Native.MB_OK | Native.MB_ICONERROR);
            return 1;
        }
    }
}
