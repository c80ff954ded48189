/*
 * Finds KNX IP devices on the network and reports each one to the driver as a discovery row.
 * Connect creates a cancellation source and starts the search, and each device found is handed to
 * Driver.OnDiscovery. Disconnect cancels that same source to end the search, so it relies on
 * Connect having run first.
 */
using RenriLia.EIB.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using Knx.Falcon;
using Knx.Falcon.Discovery;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenriLia.EIB.Driver.Discovery
{
    [Serializable]
    public class KNXDiscoveryData : DiscoveryData
    {
        public override List<string> Columns => new() { "Address", "Port", "Name" };
        public override List<int> Widths => new() { 250, 150, -1 };

        public string Name { get; set; }
        public int Port { get; set; }
    }
    internal class KNXFalconDiscovery : DiscoveryDriver
    {
        CancellationTokenSource mCancellationTokenSource;

        public override void Connect()
        {
            mCancellationTokenSource = new CancellationTokenSource();

            // The returned task is not awaited, so Connect returns at once and results arrive
            // later through Driver.OnDiscovery.
            DiscoveryAsync();
        }

        async Task DiscoveryAsync()
        {
            try
            {
                var discovery = new IpDeviceDiscovery();
                await Async.ForEach(discovery.DiscoverAsync(mCancellationTokenSource.Token), ip =>
                {
                    Driver.OnDiscovery(new KNXDiscoveryData() { Name = ip.FriendlyName, Address = ip.DiscoveryEndpoint.Address.ToString(), Port = ip.DiscoveryEndpoint.Port });
                });
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Cancellation from Disconnect ends in the empty catch above, so only other
                // exceptions reach this debug log.
                Driver.WriteDebug(DebugLogSourceType.Error, $"{nameof(KNXFalconDiscovery)}.{nameof(DiscoveryAsync)} error: {ex.ToString()}");
            }
        }

        public override void Disconnect()
        {
            mCancellationTokenSource.Cancel();
        }
    }
}
