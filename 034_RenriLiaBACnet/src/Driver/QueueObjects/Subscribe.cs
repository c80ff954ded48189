/*
 * Asks the device for a change-of-value subscription on one object, using the subscription id
 * given at construction. The lifetime is SubscriptionTimeMinutes converted to seconds. On success
 * the id is stored on the object and the device is marked online. A timeout marks it offline. The
 * object's pending flag is cleared in every case: sent, skipped, or thrown.
 */
using System;
using System.IO.BACnet;
using BOSCommon.Log.Data;
using BOSCommon.Node.Object;
using System.Threading.Tasks;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Driver.QueueObjects
{
    public class Subscribe : BACnetQueueItem
    {
        private readonly uint _subscribeId;
        
        public Subscribe(BACnetObjectBase bacnetObject, BacnetClient bacnetClient, uint subscribeId) : base(bacnetObject, bacnetClient)
        {
            _subscribeId = subscribeId;
            Name = $"Subscribe {bacnetObject.BacnetDevice.Host.Name} {BACnetObject.ObjectType}:{BACnetObject.ObjectInstance}";
        }

        public override async Task OnSentAsync()
        {
            try
            {
                if (BACnetObject.BacnetDevice.Online)
                    SendSubscribeRequest();
                else
                    BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Skip, device is offline.");
            }
            finally
            {
                // Because this runs in finally, COVSubscriptionPending never stays set after this
                // item runs, even if the request throws.
                BACnetObject.COVSubscriptionPending = false;
            }
            await base.OnSentAsync();
        }
        
        public void SendSubscribeRequest()
        {
            // The lifetime is minutes times 60. For example, 15 becomes 900 seconds.
            IAsyncResult result = BacnetClient.BeginSubscribeCOVRequest(
                BACnetObject.GetAddress(),
                BACnetObject.GetId(),
                _subscribeId,
                false,
                false,
                Convert.ToUInt32(BACnetNode.SubscriptionTimeMinutes * 60));
            
            BacnetClient.EndSubscribeCOVRequest(result, out Exception exception);
            // Success needs both no exception and no Error on the result. The cast throws if the
            // result is not a BacnetAsyncResult.
            BacnetAsyncResult bacnetAsyncResult = (BacnetAsyncResult)result;
            
            if (exception == null && bacnetAsyncResult.Error == null)
            {
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Success");
                BACnetObject.COVSubscriptionId = (int)_subscribeId;
                BACnetObject.BacnetDevice.UpdateOnlineStatus(true);
            }
            else
            { 
                // Prefers the exception's message and falls back to the result's Error message.
                // Either may be null.
                string? xMessage = exception?.Message ?? bacnetAsyncResult.Error?.Message;
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Failed: " + xMessage);
                if (xMessage != null && xMessage.Contains("timeout", StringComparison.OrdinalIgnoreCase))
                    BACnetObject.BacnetDevice.UpdateOnlineStatus(false, BACnetObject.GetAddress());
            }
        }
    }
}
