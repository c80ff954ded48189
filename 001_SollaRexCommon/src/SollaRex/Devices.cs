/*
 * Answers smart-home intent requests for the Device nodes below this node and pushes their state
 * changes to an HTTP report-state endpoint. ProcessRequest dispatches SYNC, QUERY and EXECUTE to
 * Sync, Query and Execute, each of which finds Device nodes among the host's descendants. State
 * updates enter through EnqeueReportState into a lock-guarded pending list. A one-shot 3 s timer,
 * restarted on every enqueue, flushes that list. A SYNC also restarts a 15 s timer that enqueues
 * every device's state. OnInit must run before requests arrive, because it creates both timers and
 * the list.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using SollaRex.Common;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using Timer = System.Timers.Timer;

namespace SollaRex
{
    [NodeInfo(
        DisplayName = "Devices",
        Icon = "GoogleSmartHome.svg",
        Info = "Google smart home devices node.",
        Parents = nameof(SollaRex) + "." + nameof(GoogleSmartHome) + ", " + nameof(SollaRex))]
    [Serializable]
    public class Devices : NodeBase
    {
		#region Constructors

		public Devices()
        {
        }

        public Devices(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Guards mPendingStates and the restart of mReportStateDelay. The flush holds it for the
        /// whole send, so enqueuers wait until the sent list is cleared.
        /// </summary>
        private readonly object mLock = new object();

        /// <summary>
        /// States waiting for the next flush, with at most one entry per DeviceId.
        /// </summary>
        private List<DeviceInfo> mPendingStates;

        /// <summary>
        /// Debounce timer: because each enqueue restarts it, the flush comes 3 s after the last
        /// enqueue. For example, enqueues at 0 s and 2 s flush once at about 5 s.
        /// </summary>
        private Timer mReportStateDelay;
        private Timer mSyncReportStateTimer;

        #endregion Fields

        #region Methods


        protected override void OnInit()
        {
            base.OnInit();

            // AutoReset false makes each timer fire once per Start. Elapsed runs on a thread-pool
            // thread, hence the lock in the handlers.
            mReportStateDelay = new Timer(3000) { AutoReset = false };
            mReportStateDelay.Elapsed += OnReportStateDelayElapsed;

            mSyncReportStateTimer = new Timer(15000) { AutoReset = false}; // 15 sec after SYNC send report because it's possible it can arrive before sync response.
            mSyncReportStateTimer.Elapsed += SyncReportStateTimer_Elapsed;

            lock (mLock)
            {
                mPendingStates = new List<DeviceInfo>();
            }
        }


        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            
            // The null checks let a repeated stop pass without touching an already disposed timer.
            if (mReportStateDelay != null)
            {
                mReportStateDelay.Elapsed -= OnReportStateDelayElapsed;
                mReportStateDelay.Stop();
                mReportStateDelay.Dispose();
                mReportStateDelay = null;
            }
            if (mSyncReportStateTimer != null)
            {
                mSyncReportStateTimer.Elapsed -= SyncReportStateTimer_Elapsed;
                mSyncReportStateTimer.Stop();
                mSyncReportStateTimer.Dispose();
                mSyncReportStateTimer = null;
            }
        }


        /// <summary>
        /// Processes request from Google.
        /// </summary>
        /// <param name="request">Request from google.</param>
        /// <returns>Returns responce to Google server.</returns>
        public object ProcessRequest(SollaRex.Common.Request request)
        {
            // Only the first input whose intent matches a case is handled, because every case
            // returns. Inputs with other intents are skipped, and null is returned when none
            // match.
            foreach (RequestInput input in request.Inputs)
            {
                switch (input.Intent)
                {
                    case "action.devices.SYNC":
                        // Marks the user as connected and restarts the 15 s timer. Repeated SYNCs
                        // therefore push the follow-up state report back to 15 s after the last
                        // one.
                        Host.UsersHost.CallFunction("GoogleHomeAPISetConnectedStatus", request.Email, true);
                        mSyncReportStateTimer.Stop(); // must reset timer so it counts again
                        mSyncReportStateTimer.Start();
                        ResponseSyncPayload syncResponse = Sync(request.Email);
                        return new Response(request.RequestId, JObjectConvert.GetJObject(syncResponse));

                    case "action.devices.QUERY":
                        ResponseQueryPayload queryResponse = Query(input);
                        return new Response(request.RequestId, JObjectConvert.GetJObject(queryResponse));

                    case "action.devices.EXECUTE":
                        ResponseExecutePayload executeResponse = Execute(input);
                        return new Response(request.RequestId, JObjectConvert.GetJObject(executeResponse));

                    // DISCONNECT only records the user as not connected and answers with an empty
                    // JSON object.
                    case "action.devices.DISCONNECT":
                        Host.UsersHost.CallFunction("GoogleHomeAPISetConnectedStatus", request.Email, false);
                        return new JObject();
                }
            }

            // Google doesn't accepts responses with status codes different then 200 
            return null;
        }


        /// <summary>
        /// Puts devices to queue for updating status in Google service.
        /// </summary>
        /// <param name="deviceInfo">Information about devices to update.</param>
        public void EnqeueReportState(DeviceInfo deviceInfo)
        {
            // States with no properties are dropped without touching the timer. State must not be
            // null here, because Count is read directly.
            if (deviceInfo.State.Count <= 0)
                return;

            lock (mLock)
            {
                // For a known id only State is overwritten and the stored Notification stays.
                // Otherwise the passed object itself is queued.
                DeviceInfo dev = mPendingStates.FirstOrDefault((x) => x.DeviceId == deviceInfo.DeviceId);
                if (dev != null)
                {
                    dev.State = deviceInfo.State;
                }
                else
                {
                    mPendingStates.Add(deviceInfo);
                }

                // Stop followed by Start restarts the 3 s countdown, so a burst of changes goes
                // out as one report.
                mReportStateDelay.Stop();
                mReportStateDelay.Start();
            }
        }


        /// <summary>
        /// Sends notification with delay.
        /// </summary>
        /// <param name="deviceInfo">Notification device info.</param>
        public async Task SendNotificationAsync(DeviceInfo deviceInfo)
        {
            // Sends at once as a one-device report, bypassing the pending list and the delay
            // timer.
            await ReportStateAndNotificationAsync(new List<DeviceInfo>() { deviceInfo });
        }


        /// <summary>
        /// Occurs after report state delay elapsed.
        /// </summary>
        private void OnReportStateDelayElapsed(object sender, ElapsedEventArgs e)
        {
            // Blocks this timer thread under the lock until the report is sent. The list is
            // therefore not changed while it is enumerated, and no enqueue is lost between the
            // send and Clear.
            lock (mLock)
            {
                if (mPendingStates?.Count > 0)
                {
                    // Sends update to Google.
                    ReportStateAndNotificationAsync(mPendingStates).GetAwaiter().GetResult();

                    // Clears all pending states after reporting.
                    mPendingStates.Clear();
                }
            }
        }


        /// <summary>
        /// Reports devices state to Google.
        /// </summary>
        private async Task ReportStateAndNotificationAsync(List<DeviceInfo> devices)
        {
            // Merges all devices into one payload keyed by DeviceId. Dictionary.Add throws on a
            // repeated id, which the one-entry-per-id pending list avoids.
            Dictionary<string, object> allStates = new Dictionary<string, object>();
            Dictionary<string, object> allNotifications = new Dictionary<string, object>();
            foreach (DeviceInfo device in devices)
            {
                if (device.State != null)
                {
                    allStates.Add(device.DeviceId, device.State);
                }

                if (device.Notification != null)
                {
                    allNotifications.Add(device.DeviceId, device.Notification);
                }
            }

            // Fresh request and event ids on each call. The same object is posted for every user,
            // and only AgentUserId changes between posts.
            var reportState = new ReportState()
            {
                RequestId = Guid.NewGuid().ToString(),
                EventId = Guid.NewGuid().ToString()
            };

            if (allStates.Count > 0)
            {
                reportState.Payload.Devices.States = allStates;
            }
            if (allNotifications.Count > 0)
            {
                reportState.Payload.Devices.Notifications = allNotifications;
            }

            // Each user returned for this node's path gets their own post.
            var userEmails = (List<string>)Host.UsersHost.CallFunction("GetUserEmailsByGoogleHomeDevicesPath", Host.Path);
            try
            {
                // An exception here, from the client, a post or the status call, ends the loop and
                // is swallowed. Users after the failing one get no update.
                var client = new HttpClient() { BaseAddress = new Uri(BOSCommon.Helpers.BOSUrls.APIUrl) };
                foreach (string agentId in userEmails)
                {
                    reportState.AgentUserId = agentId;
                    var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(JObjectConvert.GetJObject(reportState)),
                        Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync("api/GoogleSmartHome/ReportState", content);
                    // If the response body contains the text false anywhere, that user is marked
                    // as not connected; any other body leaves the status unchanged.
                    if ((await response.Content.ReadAsStringAsync()).Contains("false"))
                    {
                        await Host.UsersHost.CallFunctionAsync("GoogleHomeAPISetConnectedStatus", CancellationToken.None, agentId, false);
                    }
                }
            }
            catch { }   // Could not sent update to the clients.
        }


        /// <summary>
        /// Returns all devices.
        /// </summary>
        /// <param name="userEmail">User email.</param>
        /// <returns>Returns list of devices.</returns>
        private ResponseSyncPayload Sync(string userEmail)
        {
            // Devices whose GetAttributes returns null for this host's name are left out. The
            // email is lower-cased before it is used as agentUserId.
            var devicesList = Host.GetDescendantsNodeObjectsOfType<Device>();

            var payload = new ResponseSyncPayload(userEmail.ToLower(),
                devicesList.Select(device => device.GetAttributes(Host.Name)).Where(x => x != null).ToList());

            return payload;
        }


        /// <summary>
        /// Returns states of devices.
        /// </summary>
        /// <param name="request">Query to process.</param>
        /// <returns>Returns states of devices.</returns>
        private ResponseQueryPayload Query(RequestInput request)
        {
            // Repeated ids are collapsed with Distinct before lookup. Ids with no matching Device
            // are left out of the response rather than reported as errors.
            RequestPayloadDevices payload = request.Payload.ToObject<RequestPayloadDevices>();
            var query = new ResponseQueryPayload();

            // It's possible so many devices ask same state (duplicates)
            foreach (string csLocalId in payload.Devices.Select((x) => x.Id).Distinct().ToList())
            {
                Device device = GetDevice(csLocalId);
                if (device != null)
                {
                    // The entry is keyed by the returned info's DeviceId, not by the queried id.
                    DeviceInfo info = device.GetStates(false);
                    query.AddDeviceState(info.DeviceId, info.State);
                }
            }

            return query;
        }


        /// <summary>
        /// Executes user specific commands.
        /// </summary>
        /// <param name="request">Execute request.</param>
        /// <returns>Returns execution result.</returns>
        private ResponseExecutePayload Execute(RequestInput request)
        {
            var executePayload = new ResponseExecutePayload();
            var commands = request.Payload.ToObject<RequestPayloadCommands>();

            // Each device of each command yields one result. An unknown id gets an ERROR entry
            // carrying only its id, and repeated ids are folded into one entry.
            foreach (RequestCommand requestCommand in commands.Commands)
            {
                foreach (GoogleDevice device in requestCommand.Devices)
                {
                    Device csDevice = GetDevice(device.Id);
                    ResponseExecuteCommand executeCommand;
                    if (csDevice != null)
                    {
                        executeCommand = csDevice.Execute(requestCommand.Execution);
                    }
                    else
                    {
                        executeCommand = new ResponseExecuteCommand();
                        executeCommand.Ids.Add(device.Id);
                        executeCommand.Status = ExecuteStateEnum.ERROR.ToString();
                    }

                    GroupExecuteResults(executePayload, executeCommand);
                }
            }

            return executePayload;
        }


        /// <summary>
        /// Groups executed commands results.
        /// </summary>        
        private void GroupExecuteResults(ResponseExecutePayload response, ResponseExecuteCommand executeResponse)
        { 
            // Looks up the existing entry by this result's first id, so every result must carry at
            // least one id; the not-found branch in Execute adds exactly one.
            ResponseExecuteCommand executed = response.Commands.SingleOrDefault((x) => x.Ids.Contains(executeResponse.Ids[0]));
            if (executed == null)
            {
                response.Commands.Add(executeResponse);
                return;
            }

            // For a repeated id the later result wins on States and Status, while the earlier
            // ErrorCode, ChallengeNeeded and Ids stay. For example, ERROR followed by SUCCESS ends
            // as SUCCESS.
            executed.States = executeResponse.States;
            executed.Status = executeResponse.Status;
        }


        /// <summary>
        /// Gets device by its id.
        /// </summary>
        /// <param name="id">MivoRix device local id.</param>
        /// <returns>Device or null if not found.</returns>
        private Device GetDevice(string id)
        {
            // A device matches when its host Guid, in Guid.ToString's hyphenated lower-case form,
            // equals the id exactly. Every call scans all descendants.
            Device device = Host.GetDescendantsNodeObjectsOfType<Device>()
                .SingleOrDefault((dev) => dev.Host.Guid.ToString() == id);

            return device;
        }


        /// <summary>
        /// Sends report state to Google service.
        /// </summary>
        private void SendStateReportWithDelay()
        {
            // Enqueues fresh states from every Device, so they all go out together in one
            // debounced flush; empty states are dropped.
            var devicesList = Host.GetDescendantsNodeObjectsOfType<Device>();
            foreach(DeviceInfo info in devicesList.Select((x) => x.GetStates(true)).ToList())
            {
                EnqeueReportState(info);
            }
        }


        private void SyncReportStateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendStateReportWithDelay();
        }


        #endregion Methods
    }
}
