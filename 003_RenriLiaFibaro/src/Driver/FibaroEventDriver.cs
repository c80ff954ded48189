/*
 * Keeps node values current by long-polling the controller's refreshStates endpoint on a
 * background task. StartAsync creates a cancellation source and starts EventsWorkerAsync;
 * StopAsync cancels it and waits for the task. The worker first obtains a "last" marker, then
 * repeatedly asks for everything after that marker. Each reply goes to CheckEvents for scene key
 * presses and to CheckChanges for property updates, and both locate their target values through
 * FibaroDriver.FindValue.
 */
using BOSCommon.Drivers;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Values;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace RenriLia.Fibaro.Driver;

public class FibaroEventDriver(Fibaro fibaro) : BOSHttpClientJson(fibaro)
{
    #region Global variables


    /// <summary>
    /// Created in StartAsync and read by the worker loop on every pass; StopAsync cancels it to end
    /// the loop.
    /// </summary>
    private CancellationTokenSource mCancellationToken;

    private Task mEventsWorker;

    private readonly Fibaro mDevice = fibaro;

    #endregion

    #region BOSHttpClientJson

    public override string BaseUri => mDevice.Url;

    public override TimeSpan Timeout => new TimeSpan(0, 0, 1, 0, 0);

    public override NetworkCredential Credentials => new NetworkCredential(mDevice.Username, mDevice.Password);

    #endregion

    #region Public methods

    public override async Task StartAsync()
    {
        await base.StartAsync();
        mCancellationToken = new CancellationTokenSource();
        mEventsWorker = Task.Run(EventsWorkerAsync);
    }

    public override async Task StopAsync()
    {
        await base.StopAsync();

        // Only a started driver has a token source. The worker is awaited so that StopAsync
        // returns after the loop has exited. The loop checks the token only between requests.
        if (mCancellationToken != null)
        {
            mCancellationToken?.Cancel();
            if (!mEventsWorker.IsCompleted)
            {
                await mEventsWorker;
            }
            mEventsWorker = null;
        }
    }

    #endregion

    #region Private methods

    private async Task EventsWorkerAsync()
    {
        try
        {
            // last is the change marker; null means a fresh marker must be fetched before polling
            // resumes.
            int? last = null;

            while (!mCancellationToken.IsCancellationRequested)
            {
                if (last == null)
                {
                    // Repeats until a reply carries a "last" value or a stop is requested; null
                    // replies and errors retry immediately.
                    while (!mCancellationToken.IsCancellationRequested)
                    {
                        try
                        {
                            var data = await GetJsonAsync("api/refreshStates");
                            if (data == null) continue;

                            var jObjectResponse = (JObject)JToken.Parse(data);
                            last = jObjectResponse["last"]?.ToObject<int>();

                            if (last != null) break;
                        }
                        catch (Exception exception)
                        {
                            Device.DeviceException("RequestLastParam", exception);
                        }
                    }
                }

                try
                {
                    // Asks only for what happened after the marker, e.g.
                    // api/refreshStates?last=1234.
                    var response = await GetJsonAsync($"api/refreshStates?last={last}");
                    if (response == null)
                    {
                        // A null reply drops the marker, so the next pass starts again from a
                        // fresh one.
                        last = null;
                        continue;
                    }
                    var jObjectResponse = (JObject)JToken.Parse(response);
                    // Scene events and value changes in the same reply are both applied.
                    CheckEvents(jObjectResponse);
                    CheckChanges(jObjectResponse);

                    // If the reply has no "last", the marker becomes null and the next pass starts
                    // again from a fresh one.
                    last = jObjectResponse["last"]?.ToObject<int>();
                }
                catch (Exception exception)
                {
                    Device.DeviceException("SubscribeToEvent", exception);
                    // Any error also resets the marker, so polling resumes from a fresh one.
                    last = null;
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Handles every scene event in the reply; returns true if at least one was handled.
    /// </summary>
    private bool CheckEvents(JObject jObjectResponse)
    {
        var handled = false;
        var eventsArray = (JArray)jObjectResponse["events"];
        foreach (var eventArrayElement in eventsArray)
        {
            //CentralSceneEvent
            var type = eventArrayElement["type"]?.ToString();

            if (type != "CentralSceneEvent") continue;

            // Find devices which have this central scene event
            foreach (var node in mDevice.GetNodes())
            {
                // Only nodes whose DeviceType contains "remote" are searched. The event's data.id
                // and data.keyId select the CentralController subnode, and data.keyAttribute
                // becomes its value.
                if (!node.DeviceType.ToLower().Contains("remote")) continue;

                var deviceId = eventArrayElement["data"]?["id"]?.ToObject<int>();
                var keyId = eventArrayElement["data"]?["keyId"]?.ToObject<int>();
                var valueNodeValue = FibaroDriver.FindValue(node, deviceId, keyId);
                if (valueNodeValue == null) continue;

                var keyAttribute = eventArrayElement["data"]?["keyAttribute"];
                if (keyAttribute == null) continue;

                valueNodeValue.UpdateValue((string)keyAttribute);
            }

            // This is set for every CentralSceneEvent seen, whether or not any node matched it.
            handled = true;
        }

        return handled;
    }

    /// <summary>
    /// Each change entry is matched by id against every node, using the Id-only lookup. Fields
    /// present in the entry are applied in a fixed order: power, value, alarmLevel, lastColorSet,
    /// then brightness. So a change carrying value 80 and brightness 60 calls UpdateValue with 80
    /// first and 60 last.
    /// </summary>
    private void CheckChanges(JObject jObjectResponse)
    {
        var changes = (JArray)jObjectResponse["changes"];
        foreach (var change in changes)
        {

            var id = change["id"]?.ToObject<int>();
            // Find devices with this id
            foreach (var node in mDevice.GetNodes())
            {
                // Every node is searched, so a value with this Id under several nodes is updated
                // in each.
                var valueNodeValue = FibaroDriver.FindValue(node, id, -1);
                if (valueNodeValue == null) continue;

                var power = change["power"];
                var value = change["value"];
                var lastColorSet = change["lastColorSet"];
                var brightness = change["brightness"];
                var alarmLevel = change["alarmLevel"];

                if (power != null)
                {
                    valueNodeValue.UpdatePower(power);
                }

                if (value != null)
                {
                    valueNodeValue.UpdateValue(value);
                }

                if (alarmLevel != null)
                {
                    valueNodeValue.UpdateValue(alarmLevel);
                }

                // Manual color update of color switches
                if (lastColorSet != null)
                {
                    valueNodeValue.UpdateValue(lastColorSet);
                }

                if (brightness != null)
                {
                    valueNodeValue.UpdateValue(brightness);
                }
            }
        }
    }


    #endregion
}
