/*
 * Reads the server's power capabilities into four public flags. The hibernate, reboot, shutdown
 * and suspend calls run only when the matching flag is true. The flags start false, so every power
 * call does nothing until GetPropertiesAsync has filled them.
 */
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace RenriLia.XBMC.XBMC;

public class XbmcSystem : XbmcJsonRpcNamespace
{
    public bool CanShutdown;
    public bool CanSuspend;
    public bool CanHibernate;
    public bool CanReboot;

    internal XbmcSystem(XbmcDriver client)
        : base(client) { }

    #region JsonRpc API

    public async Task GetPropertiesAsync()
    {
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"canreboot", "cansuspend", "canhibernate", "canshutdown"})
        };

        // A non-object response leaves all four flags as they were, and each flag below is
        // likewise kept when its key is absent.
        if (await client.CallAndReturnObjectAsync("System.GetProperties", parameters, false) is not JObject result) return;
        if (result["canshutdown"] != null) CanShutdown = (bool)result["canshutdown"];
        if (result["cansuspend"] != null) CanSuspend = (bool)result["cansuspend"];
        if (result["canhibernate"] != null) CanHibernate = (bool)result["canhibernate"];
        if (result["canreboot"] != null) CanReboot = (bool)result["canreboot"];
    }

    public void Hibernate()
    {
        if (!CanHibernate)
            return;
        // Blocks until the call completes, passing 5000 to CallAsync; no result is read.
        client.CallAsync("System.Hibernate", null, 5000).GetAwaiter().GetResult();
    }

    public void Reboot()
    {
        if (!CanReboot)
            return;
        client.CallAsync("System.Reboot", null, 5000).GetAwaiter().GetResult();
    }

    public void Shutdown()
    {
        if (!CanShutdown)
            return;
        client.CallAsync("System.Shutdown", null, 5000).GetAwaiter().GetResult();
    }

    public void Suspend()
    {
        if (!CanSuspend)
            return;
        client.CallAsync("System.Suspend", null, 5000).GetAwaiter().GetResult();
    }

    #endregion
}
