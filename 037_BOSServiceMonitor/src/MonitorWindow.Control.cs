using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace BOSServiceMonitor;

internal sealed partial class MonitorWindow
    {
    /// <summary>
    /// Asks the service control manager to start or stop the bOS service. The buttons stay disabled until the
    /// next refresh shows the new state; a refusal (most often: not run as administrator) is shown in a box.
    /// </summary>
    private void Control(Boolean start)
        {
        Native.EnableWindow(_start, false);
        Native.EnableWindow(_stop, false);

        try
            {
            using ServiceController service = new ServiceController(ServiceName);
            if (start)
                service.Start();
            else
                service.Stop();
            }
        catch (Exception exception) when (exception is InvalidOperationException or Win32Exception)
            {
            // The controller wraps the Win32 reason (e.g. access denied) as the inner exception.
            String reason = exception.InnerException?.Message ?? exception.Message;
            String action = start ? "starting" : "stopping";
            Native.MessageBoxW(_window, $"Error {action} {ServiceName}. {reason}", Title, Native.MB_ICONERROR);
            }

        _ = RefreshAsync();
        }
    }
