using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.SMA.Common;
using System;
using System.Threading.Tasks;
using RenriLia.SMA.Driver;
using Newtonsoft.Json.Linq;

namespace RenriLia.SMA.JsonRpc;

/// <summary>
/// Builds the gateway requests and turns their responses into property objects; the results are
/// pushed back into the owning SMAWebBox rather than returned.
/// </summary>
public class SMAWebBoxJsonRpc : SMAWebBoxJsonRpcNamespace {
    public SMAWebBoxDriver Driver { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SMAWebBoxJsonRpc"/> class with the specified client.
    /// </summary>
    /// <param name="client">The client to be used with this SMAWebBoxRpc instance.</param>
    internal SMAWebBoxJsonRpc(SMAWebBoxDriver client) : base(client) {
        Driver = client;
    }

    /// <summary>
    /// Requests the plant overview asynchronously from the SMA WebBox driver.
    /// </summary>
    /// <remarks>
    /// This method calls the "GetPlantOverview" function on the SMA WebBox driver.
    /// The response is then parsed to update the plant data.
    /// </remarks>
    public async Task RequestPlantOverviewAsync() {
        // Errors are logged rather than thrown because StartAsync calls this without awaiting it.
        try {
            var response = await client.CallAsync("GetPlantOverview");
            Driver.SMAWebBoxDevice.UpdatePlantData(response);
        }
        catch (Exception ex) {
            Driver.SMAWebBoxDevice.WriteDebug(DebugLogSourceType.Application, ex.ToString());
        }
    }

    /// <summary>
    /// Parses a JSON response to extract overview information.
    /// </summary>
    /// <param name="msgResponse">A JSON object containing the overview data.</param>
    /// <returns>An instance of <see cref="SMAWebBoxProperties"/> containing parsed data if successful, or <c>null</c> if the JSON structure is invalid.</returns>
    public SMAWebBoxProperties ParsePlantOverview(object msgResponse) {
        // Anything other than a JObject, including the null returned after a failed call, becomes
        // null.
        JObject response = msgResponse as JObject;
        SMAWebBoxProperties data = new();

        if (response == null || response["overview"] is null) {
            return null;
        }

        // The cast throws if "overview" is not an array, and each entry must be an object; only
        // the last entry with a given meta wins.
        foreach (JObject overview in (JArray)response["overview"]) {
            switch ((string)overview["meta"])
            {
                case "GriPwr":
                    data.Power = overview.GetField<double>("value");
                    break;
                case "GriEgyTdy":
                    data.DailyYield = overview.GetField<double>("value");
                    break;
                case "GriEgyTot":
                    data.TotalYield = overview.GetField<double>("value");
                    break;
            }
        }
        return data;
    }

    /// <summary>
    /// Requests the Sunny Boy overview asynchronously for a specified device.
    /// </summary>
    /// <param name="deviceKey">The key of the Sunny Boy device.</param>
    public async Task RequestSunnyBoyOverviewAsync(string deviceKey) {
        // Asks for exactly the three channels that ParseSunnyBoyOverview recognises.
        var keyPair = new JObject();
        keyPair.Add("key", string.Format("{0}", deviceKey));
        var channels = new JArray {"Pac", "Status", "E-Total"};
        keyPair.Add("channels", channels);

        var deviceList = new JArray { keyPair };
        var parameters = new JObject();
        parameters.Add("devices", deviceList);
        // Unlike the plant request, this call is not wrapped in a try block, so exceptions thrown
        // here or while filling the data reach RefreshAsync and end that refresh cycle.
        var response = await client.CallAsync("GetParameter", parameters, client.Password);
        Driver.SMAWebBoxDevice.UpdateDeviceData(response, deviceKey);
    }

    /// <summary>
    /// Parses the response from a Sunny Boy overview request.
    /// </summary>
    /// <param name="msgResponse">The JSON object response from the request.</param>
    /// <returns>
    /// An instance of SMASunnyBoyProperties containing the parsed data if successful;
    /// null if the response is invalid or does not contain the expected 'devices' key.
    /// </returns>
    public SMASunnyBoyProperties ParseSunnyBoyOverview(object msgResponse) {
        JObject response = msgResponse as JObject;
        SMASunnyBoyProperties data = new();

        if (response == null || response["devices"] is null) {
            return null;
        }

        // Channels from every returned device are merged, and later values overwrite earlier ones;
        // a device without a "channels" array throws.
        foreach (JObject device in (JArray)response["devices"]) {
            foreach (JObject channel in (JArray)device["channels"]) {
                switch ((string)channel["meta"])
                {
                    case "Pac":
                        data.Power = channel.GetField<double>("value");
                        break;
                    case "E-Total":
                        data.EnergyTotal = channel.GetField<double>("value");
                        break;
                    case "Status":
                        // Status is kept as the gateway's text and is not mapped to any code.
                        data.Status = channel.GetField<string>("value");
                        break;
                }   
            }
        }
        return data;
    }

    /// <summary>
    /// Requests the overview of a Sunny Island device asynchronously and updates the SMA WebBox device data.
    /// </summary>
    /// <param name="deviceKey">The key identifying the Sunny Island device to request the overview for.</param>
    public async Task RequestSunnyIslandOverviewAsync(string deviceKey) {
        var keyPair = new JObject();
        keyPair.Add("key", string.Format("{0}", deviceKey));
        // The channel names here must match the case labels in ParseSunnyIslandOverview, or those
        // values stay at their defaults.
        var channels = new JArray { "BatSoc", "BatVtg", "BatChrgOp", "Pac" };
        keyPair.Add("channels", channels);

        var deviceList = new JArray { keyPair };
        var parameters = new JObject();
        parameters.Add("devices", deviceList);
        var response = await client.CallAsync("GetParameter", parameters, client.Password);
        Driver.SMAWebBoxDevice.UpdateDeviceData(response, deviceKey);
    }


/// <summary>
/// Parses the response from a Sunny Island overview request.
/// </summary>
/// <param name="msgResponse">The JSON object response from the request.</param>
/// <returns>
/// An instance of <see cref="SMASunnyIslandProperties"/> containing the parsed data if successful;
/// otherwise, <c>null</c>.
/// </returns>
    public SMASunnyIslandProperties ParseSunnyIslandOverview(object msgResponse) {
        JObject response = msgResponse as JObject;
        SMASunnyIslandProperties data = new();

        if (response == null || response["devices"] is null) {
            return null;
        }

        // As with Sunny Boy, all devices' channels are merged and the last matching value wins.
        foreach (JObject device in (JArray)response["devices"]) {
            foreach (JObject channel in (JArray)device["channels"]) {
                switch ((string)channel["meta"]) {
                    case "Pac":
                        data.Power = channel.GetField<double>("value");
                        break;
                    case "BatSoc":
                        data.BatteryChargeLevel = channel.GetField<double>("value");
                        break;
                    case "BatVtg":
                        data.BatteryVoltage = channel.GetField<double>("value");
                        break;
                    case "BatChrgOp":
                        data.BatteryChargeMode = channel.GetField<string>("value");
                        break;
                }
            }
        }
        return data;
    }
}
