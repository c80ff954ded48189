/*
 * Finds Hue bridges by querying mDNS for the _hue._tcp service. Each answer that carries an IPv4
 * address is reported to the driver as HueBridgeDiscoveryData, using https when the advertised
 * port is 443 and http otherwise.
 */
using BOSCommon.Drivers.Discovery;
using RenriLia.HUE.Common;
using Makaretu.Dns;
using System.Linq;
using System.Net;

namespace RenriLia.HUE.Driver;

public class HueMdnsDiscovery : DiscoveryDriver
{
    #region Constants

    private const string _hueServiceType = "_hue._tcp";
    private const int _httpsPort = 443;
    private const string _httpsScheme = "https";
    private const string _httpScheme = "http";
    #endregion

    #region Fields

    private ServiceDiscovery _serviceDiscovery;

    #endregion

    #region Public Methods

    public override void Connect()
    {
        _serviceDiscovery = new ServiceDiscovery();
        _serviceDiscovery.QueryServiceInstances(new DomainName(_hueServiceType));
        _serviceDiscovery.ServiceInstanceDiscovered += ServiceInstanceDiscovered;
    }

    public override void Disconnect()
    {
        _serviceDiscovery?.Dispose();
    }

    #endregion

    #region Event Handlers

    private void ServiceInstanceDiscovered(object sender, ServiceInstanceDiscoveryEventArgs e)
    {
        // Answers for other service instances are ignored.
        if (!e.ServiceInstanceName.ToString().Contains("_hue"))
        {
            return;
        }

        // The port comes from the first SRV record; without one it is 0, which selects http.
        int port = e.Message.AdditionalRecords.OfType<SRVRecord>().FirstOrDefault()?.Port ?? 0;
        string scheme = port == _httpsPort ? _httpsScheme : _httpScheme;

        // Only the first A record is used, so an answer that lists only IPv6 addresses is dropped.
        IPAddress ip = e.Message.AdditionalRecords.OfType<ARecord>().FirstOrDefault()?.Address;

        if (ip is null)
        {
            return;
        }

        Driver?.OnDiscovery(new HueBridgeDiscoveryData(ip.ToString(), scheme));
    }

    #endregion

    #region Properties

    public override int WaitTime => 5000;

    #endregion
}
