/*
 * Sends one SubscribeCOV request for an object, using a subscription id supplied by the caller,
 * and logs the outcome. The request counts as successful only when both the out error and the
 * async result's own Error are null. Either failure is logged without throwing.
 */
using BOSCommon.Log.Data;
using RenriLia.BACnet.Common;
using System;
using System.IO.BACnet;

namespace RenriLia.BACnet.Driver.Common
{
    public class BACnetQueueObjectSubscribe : BACnetQueueObject
    {
        private readonly uint mNextSubscribeId;

        public BACnetQueueObjectSubscribe(BACnetObjectBase bacnetObject, uint nextSubscribeId) : base(bacnetObject)
        {
            mNextSubscribeId = nextSubscribeId;
        }

        /// <summary>
        /// Subscribes to the COV states of an object
        /// </summary>
        /// <param name="client"></param>
        public override void Write(BacnetClient client)
        {
            BACnetNode.WriteDebug(DebugLogSourceType.Send, $"Begin Subscribe COV Request with id {mNextSubscribeId}");

            // The lifetime is sent in seconds, converted from the node's minutes setting. For
            // example, 15 minutes gives 900.
            var asyncResult = client.BeginSubscribeCOVRequest(Address, new BacnetObjectId(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance),
                                                mNextSubscribeId, false, false, System.Convert.ToUInt32(BACnetNode.SubscriptionTimeMinutes * 60), false);

            client.EndSubscribeCOVRequest(asyncResult, out var error);

            var bacnetAsyncResult = (BacnetAsyncResult)asyncResult;
            if (error == null && bacnetAsyncResult.Error == null)
            {
                BACnetNode.WriteDebug(DebugLogSourceType.Send, $"Subscribe COV Request was successful for {BACnetObject.ObjectType}:{BACnetObject.ObjectInstance}");
            }
            else
            {
                // When the async result carries its own Error, its message replaces the out
                // error's message in the log.
                var message = error?.Message;
                if (bacnetAsyncResult.Error != null)
                {
                    message = bacnetAsyncResult.Error.Message;
                }
                BACnetNode.WriteDebug(DebugLogSourceType.Send, $"Subscribe COV Request failed for {BACnetObject.ObjectType}:{BACnetObject.ObjectInstance}, message: {message}");
            }
        }
    }
}
