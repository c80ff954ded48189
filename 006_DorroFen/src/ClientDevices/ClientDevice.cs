/*
 * Models client devices as nodes that pass actions to connected clients and track their connection
 * state. SetClientAction stamps each action with the time, drops entries older than one minute and
 * stores the newest action in NewActionObject. GetClientActions returns everything newer than a
 * client's last check. SetOnline records the connection state and whether the caller's address
 * shares the server LAN's classful network prefix. ClientDevicePush adds push forwarding flags, a
 * token and conversion of the legacy EnablePush setting. iOSClient sends pushes through the
 * messages host, and WindowsClient queues program, sleep and shutdown actions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon;
using BOSCommon.Client.Actions;
using TelvaZo.Nodes;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Obsolete;
using BOSCommon.References;
using BOSCommon.ValueTypes;

namespace DorroFen.ClientDevices
{
    [Serializable]
    public class ClientDevice : NodeBase
    {
        /// <summary>
        /// Timestamped actions waiting for clients to poll; only SetClientAction prunes it, so old
        /// entries stay until the next action is set.
        /// </summary>
        private List<ActionAndTime> _clientActions = new List<ActionAndTime>();
        /// <summary>
        /// Backing field for Theme; OnCreate fills it with an empty NodeReference so new nodes
        /// never start with null.
        /// </summary>
        private NodeReference _theme;

        /// <summary>
        /// Hidden from property grids; the setter replaces the whole list and raises a change
        /// notification rather than merging entries.
        /// </summary>
        [Browsable(false)]
        public List<ActionAndTime> ClientActions
        {
            get => _clientActions;
            set
            {
                _clientActions = value;
                OnPropertyChanged("ClientActions");
            }
        }

        private bool _online;

        /// <summary>
        /// Backing field for OnLocalNetwork, written in this code only through SetOnline.
        /// </summary>
        private bool _onlineLocal;
        /// <summary>
        /// Holds just the latest action given to SetClientAction, while ClientActions keeps the
        /// recent history.
        /// </summary>
        private object _newActionObject;

        public ClientDevice()
        {
        }

        /// <summary>
        /// Deserialization constructor; restoring state is left to NodeBase.
        /// </summary>
        public ClientDevice(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        ///     On Create
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            Theme = new NodeReference();
        }

        /// <summary>
        ///     The user name.
        /// </summary>
        public string UserName => Parent?.Host?.Name;

        /// <summary>
        ///     The device name.
        /// </summary>
        public string DeviceName => Host?.Name;

        /// <summary>
        ///     Default visualization theme.
        /// </summary>
        [NodeSetting(DisplayName = "Theme", Category = "Visualization", Description = "Default visualization theme.",
            ObjectReferenceTypeFilter = "TelvaZo.Nodes.MainNode, TelvaZo")]
        public NodeReference Theme
        {
            get => _theme;
            set
            {
                _theme = value;
                OnPropertyChanged("Theme");
            }
        }

        /// <summary>
        ///     Is device connected.
        /// </summary>
        [NodeValue(DisplayName = "Online", Description = "Connection state of the device.", Template = "Label",
            ReadOnly = true)]
        public bool Online
        {
            get => _online;
            set
            {
                _online = value;
                OnPropertyChanged("Online");
            }
        }

        /// <summary>
        ///     Is device on local network.
        /// </summary>
        [NodeValue(DisplayName = "On Local Network", Description = "Device is connected from local network.",
            Template = "Label", ReadOnly = true)]
        public bool OnLocalNetwork
        {
            get => _onlineLocal;
            protected set
            {
                // The protected setter means outside callers change this only through SetOnline,
                // which compares the caller's address with the LAN address.
                _onlineLocal = value;
                OnPropertyChanged("OnLocalNetwork");
            }
        }

        [NodeFunction(DisplayName = "Play Sound", Description = "Plays audio file on connected client devices.")]
        public void PlaySound(PlaySound sound)
        {
            SetClientAction(sound);
        }

        [NodeFunction(DisplayName = "Speak Text", Description = "Starts text to speech on connected client devices.")]
        public void SpeakText(CMString text)
        {
            var speakText = new SpeakText
            {
                Text = text.ToString()
            };

            SetClientAction(speakText);
        }

        [NodeFunction(DisplayName = "Show Panel", Description = "Shows a theme panel on connected client devices.")]
        public void ShowPanel(ThemePanelReference panelPath)
        {
            // Init runs with this node's Host before LinkString is read, so the path sent to
            // clients is the one produced after that initialisation.
            panelPath.Init(Host, null);

            var showPanel = new ShowPanel
            {
                PanelPath = panelPath.LinkString
            };

            SetClientAction(showPanel);
        }

        public object NewActionObject
        {
            get => _newActionObject;
            set
            {
                _newActionObject = value;
                OnPropertyChanged("NewActionObject");
            }
        }

        /// <summary>Stops the system asynchronous.</summary>
        protected override async Task OnStopAsync()
        {
            // The base stop completes first, and only then is this device's session closed on the
            // server.
            await base.OnStopAsync();

            Host.Server.CloseSession(this);
        }

        /// <summary>
        ///     Set client action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void SetClientAction(object action)
        {
            // Expired entries are gathered first and removed in a second loop, because removing
            // from a List inside its own foreach throws InvalidOperationException.
            var deleteList = new List<ActionAndTime>();
            foreach (var act in ClientActions)
            {
                // The cutoff is one minute before now in local time: an action stamped 61 seconds
                // ago is dropped, and one stamped 59 seconds ago stays.
                if (act.Time < DateTime.Now.AddMinutes(-1))
                {
                    deleteList.Add(act);
                }
            }

            foreach (var act in deleteList)
            {
                ClientActions.Remove(act);
            }

            // The new action gets the current local time, which GetClientActions compares with a
            // client's last check time.
            ClientActions.Add(new ActionAndTime(action, DateTime.Now));

            // Setting NewActionObject raises its change notification, so listeners get the newest
            // action without scanning the list.
            NewActionObject = action;
        }

        /// <summary>
        /// Returns actions stamped strictly after lastCheckTime, so an action with exactly that
        /// time is left out; any exception during the scan yields an empty list instead of
        /// propagating.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<ActionAndTime> GetClientActions(DateTime lastCheckTime)
        {
            try
            {
                var list = new List<ActionAndTime>();
                foreach (var act in ClientActions)
                {
                    if (act.Time > lastCheckTime)
                    {
                        list.Add(act);
                    }
                }

                return list;
            }
            catch (Exception)
            {
                return new List<ActionAndTime>();
            }
        }

        /// <summary>
        ///     Sets the online.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="ip">The ip.</param>
        public void SetOnline(bool value, string ip)
        {
            // Online is assigned only on a real change, so its notification fires once per
            // transition.
            if (Online != value)
            {
                Online = value;
            }

            // A null or empty ip counts as not local, so OnLocalNetwork is cleared in that case
            // too.
            if (IsLocalIpAddress(ip))
            {
                if (!OnLocalNetwork)
                {
                    OnLocalNetwork = true;
                }
            }
            else if (OnLocalNetwork)
            {
                OnLocalNetwork = false;
            }
        }

        /// <summary>
        ///     Determines whether [is local ip address] [the specified calling address].
        /// </summary>
        /// <param name="callingAddress">The calling address.</param>
        /// <returns><c>true</c> if [is local ip address] [the specified calling address]; otherwise, <c>false</c>.</returns>
        public bool IsLocalIpAddress(string callingAddress)
        {
            try
            {
                if (string.IsNullOrEmpty(callingAddress))
                {
                    return false;
                }

                // Parse throws on malformed text, and the catch below turns that, like any failure
                // in this block, into false.
                var ip = IPAddress.Parse(callingAddress);
                var value = false;

                // The comparison is against the local IP configured in the server's network
                // settings.
                var lanAddress = Host.Server.NetworkSettings.LocalIP;
                var address = ip.GetAddressBytes();
                var lan = lanAddress.GetAddressBytes();
                // The first byte picks a classful prefix length: up to 0x7F compares one byte,
                // 0x80–0xBF compares two and 0xC0–0xDF compares three, while 0xE0 and above leave
                // value false.
                var x = address[0];
                if (x <= 0x7F)
                {
                    value = address[0] == lan[0];
                }
                else if (x >= 0x80 && x <= 0xBF)
                {
                    value = address[0] == lan[0] && address[1] == lan[1];
                }
                else if (x >= 0xC0 && x <= 0xDF)
                {
                    // For example, a caller and a LAN address that both start with byte 200 match
                    // only if their second and third bytes also match; a different third byte
                    // gives false.
                    value = address[0] == lan[0] && address[1] == lan[1] && address[2] == lan[2];
                }

                if (value)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }

    [Serializable]
    public class ClientDevicePush : ClientDevice, IConvertSettings
    {
        /// <summary>
        /// Used both as a change-notification name and as the setting name ConvertSettings looks
        /// for, so renaming it affects both.
        /// </summary>
        private const string LegacyEnablePushName = "EnablePush";

        private bool _forwardAlert;
        private bool _forwardEvents;
        private string _pushToken;

        public ClientDevicePush()
        {
        }

        public ClientDevicePush(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        ///     On Create
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // New push devices forward both alerts and events by default.
            ForwardAlert = true;
            ForwardEvent = true;
        }

        /// <summary>
        ///     Enable alert forwarding via push notifications.
        /// </summary>
        [NodeSetting(DisplayName = "Forward Alert", Description = "Enable alert forwarding via push notifications.")]
        public bool ForwardAlert
        {
            get => _forwardAlert;
            set
            {
                _forwardAlert = value;
                // EnablePush is derived from both flags, so each flag change also raises a
                // notification under the legacy name.
                OnPropertyChanged(LegacyEnablePushName);
                OnPropertyChanged("ForwardAlert");
            }
        }

        /// <summary>
        ///     Enable event forwarding via push notifications.
        /// </summary>
        [NodeSetting(DisplayName = "Forward Event", Description = "Enable event forwarding via push notifications.")]
        public bool ForwardEvent
        {
            get => _forwardEvents;
            set
            {
                _forwardEvents = value;
                OnPropertyChanged(LegacyEnablePushName);
                OnPropertyChanged("ForwardEvent");
            }
        }

        /// <summary>
        ///     Enable push notifications for this client device.
        /// </summary>
        [Browsable(false)]
        public bool EnablePush
        {
            // True when either flag is set: ForwardAlert true with ForwardEvent false reads true.
            // Writing a value sets both flags to it.
            get => ForwardAlert || ForwardEvent;
            set
            {
                ForwardAlert = value;
                ForwardEvent = value;
                OnPropertyChanged(LegacyEnablePushName);
            }
        }

        /// <summary>
        ///     The device token to push notifications to this client device.
        /// </summary>
        [NodeSetting(DisplayName = "Token", Description = "Device token for push notification service.",
            ReadOnly = true)]
        public string PushToken
        {
            get => _pushToken;
            set
            {
                _pushToken = value;
                OnPropertyChanged("PushToken");
            }
        }

        protected bool IsForwardingEnabled(PushNotificationType type)
        {
            // Any value other than Critical and Event, not only Alert, is governed by
            // ForwardAlert.
            switch (type)
            {
                // Critical always forwarded
                case PushNotificationType.Critical:
                    return true;
                // Event
                case PushNotificationType.Event:
                    return ForwardEvent;
                // Alert
                default:
                    return ForwardAlert;
            }
        }

        /// <summary>
        ///     Sets the token.
        /// </summary>
        /// <param name="pushToken">The push token.</param>
        public void SetToken(string pushToken)
        {
            PushToken = pushToken;
        }

        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // Only the first entry named EnablePush is read, and null entries are skipped by the
            // null-conditional.
            var legacyEnabled = input.FirstOrDefault(x => x?.Name == LegacyEnablePushName)?.Value;
            // A missing entry or a non-bool value leaves the list untouched.
            if (legacyEnabled is not bool enabled) return input;

            // The same list is changed in place and returned. For example, an input holding only
            // EnablePush=false gains ForwardAlert=false and ForwardEvent=false, while an existing
            // ForwardAlert entry is kept as it is.
            AddForwarding(input, nameof(ForwardAlert), enabled);
            AddForwarding(input, nameof(ForwardEvent), enabled);

            return input;
        }

        private static void AddForwarding(List<NodeSettingData> settings, string settingName, bool value)
        {
            // All is true on an empty list, so the setting is added then; an existing entry with
            // the same name wins over the legacy value.
            if (settings.All(x => x?.Name != settingName))
            {
                settings.Add(new NodeSettingData(settingName, value));
            }
        }
    }

    /// <summary>
    ///     Class iOSClient.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "iOS Client", Icon = "iOSClient.svg", Info = "iOS client device.", Parents = "DorroFen.User, DorroFen")]
    public class iOSClient : ClientDevicePush
    {
        public iOSClient()
        {
        }

        public iOSClient(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeFunction(DisplayName = "Open Url", Description = "Opens URL in android browser on device running BOSClient.")]
        public void OpenUrl(string url)
        {
            // RunProgram2 carries fields for each platform, and only the iOS ones are set here.
            var runProgram = new RunProgram2
            {
                IOSEnable = true,
                IOSUrl = url
            };

            SetClientAction(runProgram);
        }

        /// <summary>Sends a notification to iOS.</summary>
        /// <param name="message">The message.</param>
        [NodeFunction(DisplayName = "Send Notification", Description = "Sends iOS push notification.")]
        public void SendNotification(string message)
        {
            // Plain notifications use the Event type, so ForwardEvent controls whether they are
            // sent.
            QueuePush(message, PushNotificationType.Event);
        }
        [NodeFunction(DisplayName = "Send Alert Notification", Description = "Sends iOS alert push notification.")]
        public void SendAlertNotification(string message)
        {
            QueuePush(message, PushNotificationType.Alert);
        }
        [NodeFunction(DisplayName = "Send Critical Notification", Description = "Sends iOS critical push notification.")]
        public void SendCriticalNotification(string message)
        {
            QueuePush(message, PushNotificationType.Critical);
        }

        private void QueuePush(string message, PushNotificationType type)
        {
            // A disabled type returns silently, and nothing is queued or reported.
            if (!IsForwardingEnabled(type))
            {
                return;
            }

            // The messages host function gets the user, device, token, message and the type's wire
            // value. UserName and DeviceName come from the parent's host and this node's host and
            // may be null.
            Host.MessagesHost.CallFunction("SendIOSPush", UserName, DeviceName, PushToken, message, PushNotificationTypes.ToWireValue(type));
        }
    }

    /// <summary>
    ///     Class WindowsClient.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Windows Client", Icon = "WindowsClient.svg", Info = "Windows client device.", Parents = "DorroFen.User, DorroFen")]
    public class WindowsClient : ClientDevice
    {
        public WindowsClient()
        {
        }

        public WindowsClient(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeFunction(DisplayName = "Run Program", Description = "Runs an application on machine running BOSClient.")]
        public void RunProgram(string programName, string arguments, string workingDirectory)
        {
            var runProgram = new RunProgram2
            {
                WinEnable = true,
                WinProgramName = programName,
                WinProgramArguments = arguments,
                WinWorkingDirectory = workingDirectory
            };

            SetClientAction(runProgram);
        }

        [NodeFunction(DisplayName = "Sleep Mode", Description = "Puts the computer running BOSClient application to sleep.")]
        public void SleepMode()
        {
            // Fully qualified because inside this class the name SleepMode resolves to the method,
            // not to the action type.
            var sleep = new BOSCommon.Client.Actions.SleepMode();

            SetClientAction(sleep);
        }

        [NodeFunction(DisplayName = "Shutdown", Description = "Turns OFF the computer running BOSClient application.")]
        public void Shutdown()
        {
            // Qualified for the same reason, since Shutdown names this method inside the class.
            var shutdown = new BOSCommon.Client.Actions.Shutdown();

            SetClientAction(shutdown);
        }
    }
}
