/*
 * Represents an Android device node whose exposed functions either hand a RunProgram2 client
 * action to SetClientAction or forward a push message through the host's messaging functions. The
 * two action functions differ only in the AndroidEnable mode and in which field carries the
 * argument: a package name for App, a URL for Url. The three notification functions share
 * QueuePush and differ only in the PushNotificationType they pass. Push delivery relies on
 * inherited state: IsForwardingEnabled decides per type, and UserName, DeviceName and PushToken
 * identify the target.
 */
using System.Runtime.Serialization;
using BOSCloud.Data;
using BOSCommon;
using BOSCommon.Client.Actions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace DorroFen.ClientDevices
{
    [NodeInfo(DisplayName = "Android Client", Icon = "AndroidClient.svg", Info = "Android client device.", Description = "Android Client node represents device running CMCilent for Android.", Parents = $"DorroFen.User, DorroFen")]
    [Serializable]
    public class AndroidClient : ClientDevicePush
    {
        public AndroidClient()
        {
        }

        /// <summary>
        /// Deserialization constructor; restoring state is left entirely to the base class, which
        /// reads it from info.
        /// </summary>
        public AndroidClient(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [NodeFunction(DisplayName = "Run Program", Description = "Runs android application on device running BOSClient.")]
        public void RunProgram(string packageName)
        {
            var setAction = new RunProgram2 { AndroidEnable = AndroidProgStartEnable.App, AndroidProgramName = packageName };
            SetClientAction(setAction);
        }

        [NodeFunction(DisplayName = "Open Url", Description = "Opens URL in android browser on device running BOSClient.")]
        public void OpenUrl(string url)
        {
            var setAction = new RunProgram2 { AndroidEnable = AndroidProgStartEnable.Url, AndroidUrl = url };
            SetClientAction(setAction);
        }

        [NodeFunction(DisplayName = "Send Notification", Description = "Sends Android push notification.")]
        public void SendNotification(string message)
        {
            QueuePush(message, PushNotificationType.Normal);
        }

        [NodeFunction(DisplayName = "Send Alert Notification", Description = "Sends Android alert push notification.")]
        public void SendAlertNotification(string message)
        {
            QueuePush(message, PushNotificationType.Alert);
        }

        [NodeFunction(DisplayName = "Send Critical Notification", Description = "Sends Android critical push notification.")]
        public void SendCriticalNotification(string message)
        {
            QueuePush(message, PushNotificationType.Critical);
        }

        private void QueuePush(string message, PushNotificationType type)
        {
            // A disabled type is dropped silently, so nothing is sent, logged or reported back to
            // the caller.
            if (!IsForwardingEnabled(type))
            {
                return;
            }

            // Sends by function name through the host's messaging functions; the type is converted
            // with ToWireValue rather than passed as the enum.
            Host.MessagesHost.CallFunction("SendAndroidPush", UserName, DeviceName, PushToken, message, PushNotificationTypes.ToWireValue(type));
        }
    }
}
